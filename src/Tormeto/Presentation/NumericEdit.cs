/*
 * Wraps a TormetoNumericUpDown spin box and a units label in one UserControl. Most properties
 * forward straight to the spin box, so limits, formatting and the value itself live there. The
 * spin box's ValueChanged is re-raised through the virtual OnValueChanged, and its Validating is
 * passed on through OnValidating, so subscribers see this control as sender and can cancel a new
 * value. Height is pinned to the spin box's height on every resize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tormeto.Presentation
{
    public class NumericEdit : UserControl
    {
        
        public NumericEdit()
        {
            InitializeComponent();

            // The designer makes this control 45 high but the spin box 20, so the handler runs
            // once here to match the spin box before any Resize event arrives.
            this.tormetoNumericUpDown1_Resize(null, EventArgs.Empty);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.panel1 = new System.Windows.Forms.Panel();
            this.unitsLabel = new System.Windows.Forms.Label();
            this.spacer = new System.Windows.Forms.Panel();
            this.tormetoNumericUpDown1 = new Tormeto.Presentation.TormetoNumericUpDown();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.unitsLabel);
            this.panel1.Controls.Add(this.spacer);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(148, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(52, 45);
            this.panel1.TabIndex = 1;
            // 
            // unitsLabel
            // 
            this.unitsLabel.AutoSize = true;
            this.unitsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.unitsLabel.Location = new System.Drawing.Point(5, 0);
            this.unitsLabel.Name = "unitsLabel";
            this.unitsLabel.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.unitsLabel.Size = new System.Drawing.Size(47, 15);
            this.unitsLabel.TabIndex = 3;
            this.unitsLabel.Text = "asdasda";
            // 
            // spacer
            // 
            this.spacer.Dock = System.Windows.Forms.DockStyle.Left;
            this.spacer.Location = new System.Drawing.Point(0, 0);
            this.spacer.Name = "spacer";
            this.spacer.Size = new System.Drawing.Size(5, 45);
            this.spacer.TabIndex = 1;
            // 
            // tormetoNumericUpDown1
            // 
            this.tormetoNumericUpDown1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tormetoNumericUpDown1.LimitCheckingEnabled = true;
            this.tormetoNumericUpDown1.Location = new System.Drawing.Point(0, 0);
            this.tormetoNumericUpDown1.Name = "tormetoNumericUpDown1";
            this.tormetoNumericUpDown1.Size = new System.Drawing.Size(148, 20);
            this.tormetoNumericUpDown1.TabIndex = 2;
            this.tormetoNumericUpDown1.Text = "0.000";
            this.tormetoNumericUpDown1.Validating += new System.EventHandler<System.ComponentModel.CancelEventArgs>(this.tormetoNumericUpDown1_Validating);
            this.tormetoNumericUpDown1.ValueChanged += new System.EventHandler(this.tormetoNumericUpDown1_ValueChanged);
            // 
            // NumericEdit
            // 
            this.Controls.Add(this.tormetoNumericUpDown1);
            this.Controls.Add(this.panel1);
            this.Name = "NumericEdit";
            this.Size = new System.Drawing.Size(200, 45);
            this.Resize += new System.EventHandler(this.tormetoNumericUpDown1_Resize);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion

        #region Required Overrides

        private System.ComponentModel.Container components;
        /// <summary>
        /// Docked right and auto-sized to the units text; the spin box, docked top, takes the width
        /// left of it.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Five-pixel gap between the spin box and the units text, hidden while Units is empty.
        /// </summary>
        private System.Windows.Forms.Panel spacer;
        private System.Windows.Forms.Label unitsLabel;
        private TormetoNumericUpDown tormetoNumericUpDown1;

        #endregion Required Overrides
        #region Public Properties
        public event EventHandler ValueChanged
        {
            add
            {
                _valueChangedEventHandler += value;
            }
            remove
            {
                _valueChangedEventHandler -= value;
            }
        }


        /// <summary>
        /// Get\set the SpinAutoAcceleration value
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(false)]
        [Description("Get\\set the SpinAutoAcceleration state")]
        public bool SpinAutoAcceleration
        {
            get
            {
                return tormetoNumericUpDown1.SpinAutoAcceleration;
            }
            set
            {
                tormetoNumericUpDown1.SpinAutoAcceleration = value;
            }
        }

        /// <summary>
        /// Lowering it below the current value clamps the spin box's value when limit checking is
        /// on, which raises ValueChanged here.
        /// </summary>
        [Category("Data")]
        [Description("Get\\set the maximum possible value")]
        public double Maximum
        {
            get
            {
                return tormetoNumericUpDown1.Maximum;
            }
            set
            {
                tormetoNumericUpDown1.Maximum = value;
            }
        }

        /// <summary>
        /// Minimum
        /// </summary>
        [Category("Data")]
        [Description("Get\\set the minimum possible value")]
        public double Minimum
        {
            get
            {
                return tormetoNumericUpDown1.Minimum;
            }
            set
            {
                tormetoNumericUpDown1.Minimum = value;
            }
        }

        /// <summary>
        /// The spin box ignores an equal value and, with limits on, one outside Minimum to Maximum,
        /// so ValueChanged is raised only when the stored value changes.
        /// </summary>
        [Category("Data")]
        [Description("Get\\set the controls value")]
        public virtual double Value
        {
            get
            {

                return tormetoNumericUpDown1.Value;
            }
            set
            {
                tormetoNumericUpDown1.Value = value;
            }
        }

        /// <summary>
        /// Get\Set the text alignment
        /// </summary>
        [Category("Appearance")]
        [Description("Get\\set the controls text alignment")]
        public HorizontalAlignment TextAlign
        {
            set
            {
                tormetoNumericUpDown1.TextAlign = value;
            }

            get
            {
                return tormetoNumericUpDown1.TextAlign;
            }
        }
        
        [Category("Data")]
        [Description("Get\\set the number of significant figures")]
        public int SignificantFigures
        {
            get
            {
                return tormetoNumericUpDown1.SignificantFigures;
            }
            set
            {
                tormetoNumericUpDown1.SignificantFigures = value;
            }
        }

        [Category("Data")]
        [Description("Get\\set the number of decimal places")]
        public int DecimalPlaces
        {
            get
            {
                return tormetoNumericUpDown1.DecimalPlaces;
            }
            set
            {
                tormetoNumericUpDown1.DecimalPlaces = value;
            }
        }

        [Category("Data")]
        [Description("Get\\set the increment of the spin buttons")]
        public double Increment
        {
            get
            {
                return tormetoNumericUpDown1.Increment;
            }
            set
            {
                tormetoNumericUpDown1.Increment = value;
            }
        }

        /// <summary>
        /// Turning limit checking on clamps an out-of-range value at once, raising ValueChanged.
        /// </summary>
        [Category("Data")]
        [Description("Get\\set the limit checking flag")]

        public bool Limits
        {
            get
            {
                return tormetoNumericUpDown1.LimitCheckingEnabled;
            }
            set
            {
                tormetoNumericUpDown1.LimitCheckingEnabled = value;
            }
        }

        [Category("Data")]
        [Description("Get\\set the limit checking flag")]

        public string Units
        {
            get
            {
                return unitsLabel.Text;
            }
            set
            {
                this.unitsLabel.Text = value;
                // Text and gap go together, so an empty unit adds no gap.
                this.spacer.Visible = !string.IsNullOrEmpty(value);
            }
        }
        #endregion Public Properties

        #region Event Handlers

        /// <summary>
        /// Virtual so a subclass can update its own state before subscribers run; the sender is
        /// this control, not the spin box.
        /// </summary>
        protected virtual void OnValueChanged()
        {
            if (_valueChangedEventHandler != null)
            {
                _valueChangedEventHandler(this, new EventArgs());
            }
        }

        #endregion Event Handlers

        #region Private member variables
        EventHandler _valueChangedEventHandler;
        #endregion Private member variables

        /// <summary>
        /// Hooked to this control's own Resize: any height set from outside is reset to the spin
        /// box's height, while width stays free.
        /// </summary>
        private void tormetoNumericUpDown1_Resize(object sender, EventArgs e)
        {
            this.Height = this.tormetoNumericUpDown1.Height;
        }

        private void tormetoNumericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            OnValueChanged();
        }

        /// <summary>
        /// The spin box raises Validating with a fresh CancelEventArgs before accepting a new
        /// value; passing the same args on lets this control's Validating handlers set Cancel,
        /// which makes the spin box restore its old value.
        /// </summary>
        private void tormetoNumericUpDown1_Validating(object sender, CancelEventArgs e)
        {
            this.OnValidating(e);
        }
    }
}
