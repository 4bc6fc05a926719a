using System;
using System.Windows.Forms;
using System.Globalization;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Tormeto.Presentation
{
    /// <summary>
    /// TormetoNumericUpDown.
    /// Derived from the standard .Net framework UpdDown control
    /// Overrides the behaviour of the standard control as follows:
    /// 
    /// 1 – Supports exponent format for very large and very small numbers
    /// 2 – The ability to have separately specifiable significant figures
    ///     and decimal places
    /// 3 – Radix independent
    /// 4 – Assumes full precision ‘double’ as the value and therefore supports
    ///     very small increment steps.
    /// 5 – Correct behaviour if Minimum > 0
    /// 6 – Supports setting of max‐min range limits
    /// </summary>
    [DefaultEvent("ValueChanged")]
    [DefaultProperty("Value")]

    class TormetoNumericUpDown : UpDownBase
    {
        #region ChangeDirections Enum
        private enum ChangeDirections
        {
            Increment = 0,
            Decrement
        };
        #endregion ChangeDirections Enum

        #region "Members and constants"


        /// <summary>
        /// Captured once from the application culture when the control is created; changing culture
        /// later does not update it, while parsing and formatting below read
        /// CultureInfo.CurrentCulture on every call.
        /// </summary>
        private string m_DecimalSeparator = Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        private const int DefaultDecimalPlaces = 3;
        private const int DefaultSignificantFigures = 3;
        private const double DefaultIncrement = 0.1;
        private const double DefaultValue = 0;

        #endregion


        #region "Constructor"
		/// <summary>
		/// Constructor
		/// </summary>
		public TormetoNumericUpDown()
		{
			InitializeComponent();

			// Default settings
 
			m_Maximum = Double.MaxValue;
			// With limits at the full double range, limit checking still rejects nothing but NaN
			// is never below or above, so NaN passes CheckLimits.
			m_Minimum = Double.MinValue;
			m_Increment = DefaultIncrement;
			// Spin results are rounded to as many decimal places as the increment shows, so the
			// default 0.1 gives one place and repeated steps do not drift to 0.30000000000000004.
			m_DecimalPlacesToRoundTo = GetDecimalPlacesFromNumber(m_Increment);
			m_Value = DefaultValue;
			m_DecimalPlaces = DefaultDecimalPlaces;
			m_SignificantFigures = DefaultSignificantFigures;
			m_LimitCheckingEnabled = true;

			// Start us off
			m_CachedText = CurrentValue();

			// Default time dependent auto acceleration to off
			m_SpinAutoAcceleration = false;

			// Required for time dependent acceleration
			m_StartTime = DateTime.Now;


			// Must run after every field is set, because CurrentValue formats m_Value with the
			// significant figures and decimal places.
			RefreshValue();

		}
        #endregion

        #region "Properties"
        #region Formatting
        /// <summary>
		/// Get \set the SpinAutoAcceleration value
		/// </summary>
	    [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Get\\set the SpinAutoAcceleration state")]
        public bool SpinAutoAcceleration
        {
            get
            {
                return m_SpinAutoAcceleration;
            }
            set
            {
                m_SpinAutoAcceleration = value;
            }
        }

		/// <summary>
		/// Number of significant figures
		/// e.g. "123.456" will be displayed as "123" when significantFigures = 3
		/// </summary>
		[Category("Data")]
		[Description("Get\\set the number of significant figures")]
        [DefaultValue(DefaultSignificantFigures)]
		public int SignificantFigures
		{
			get
			{
				return m_SignificantFigures;
			}
			set
			{
				m_SignificantFigures = value;
				RefreshValue();

			}
        }

		/// <summary>
		/// Number of decimal places
		/// </summary>
		[Category("Data")]
		[Description("Get\\set the number of decimal places")]
        [DefaultValue(DefaultDecimalPlaces)]
        public int DecimalPlaces
		{
			get
			{
				return m_DecimalPlaces;
			}
			set
			{
				m_DecimalPlaces = value;
				RefreshValue();
			}
        }
        #endregion

        #region Data limits
        /// <summary>
		/// Maximum
		/// </summary>
		[Category("Data")]
		[Description("Get\\set the maximum possible value")]
        [DefaultValue(Double.MaxValue)]
        public double Maximum
		{
			get
			{
				return m_Maximum;
			}
			set
			{
				m_Maximum = value;

				//Now m_Max has been set to its new valid value we need to check the current 
				//value and change it to new max limit if it has become too big
				if ((m_Value > m_Maximum) && m_LimitCheckingEnabled)
				{
					// Send out value change notification
					ChangeValue(m_Maximum);
				}
			}
		}

		/// <summary>
		/// Minimum
		/// </summary>
		[Category("Data")]
		[Description("Get\\set the minimum possible value")]
        [DefaultValue(Double.MinValue)]
        public double Minimum
		{
			get
			{
				return m_Minimum;
			}
			set
			{
				m_Minimum = value;

				// Now m_Min has been set to its new valid value we need to check the current
				// value and change it to the new min limit if it has become too small
				if ((m_Value < m_Minimum) && m_LimitCheckingEnabled)
				{
					// Send out value change notification
					ChangeValue(m_Minimum);
				}
			}
		}

		/// <summary>
		/// Limit checking enabled (default true)
		/// </summary>
		[Category("Data")]
		[Description("Get\\set the limit checking flag")]
        [DefaultValue(true)]
        public bool LimitCheckingEnabled
		{
			get
			{
				return m_LimitCheckingEnabled;
			}
			set
			{
				m_LimitCheckingEnabled = value;

				//Here we need to perform an instant validity check on min and max limits
				if (m_LimitCheckingEnabled)
				{

					if (m_Value > m_Maximum)
					{
						ChangeValue(m_Maximum);
						return;
					}
					if (m_Value < m_Minimum)
					{
						ChangeValue(m_Minimum);
						return;
					}
				}
			}
        }
        #endregion

        #region Spin control increment
        /// <summary>
		/// Value of the spin button increment
		/// </summary>
		[Category("Data")]
		[Description("Get\\set the increment of the spin buttons")]
        [DefaultValue(DefaultIncrement)]
        public double Increment
		{
			get
			{
				return m_Increment;
			}
			set
			{
				m_Increment = value;
				// Keeps the spin rounding in step with the new increment.
				m_DecimalPlacesToRoundTo = GetDecimalPlacesFromNumber(m_Increment);
			}
        }
        #endregion

        #region Value
        /// <summary>
		/// Current value
		/// </summary>
		[Description("Get\\set the controls value")]
        [DefaultValue(DefaultValue)]
		[Category("Data")]
		public  double Value
		{
			get
			{
				return m_Value;

			}
			set
			{
				ChangeValue(value);

			}
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Set and Get the displayed text in the spin control
        /// </summary>        
        private string ValueText
        {
            set
            {
                base.Text = value;
            }

            get
            {
                return base.Text;
            }
        }

        #endregion
        #endregion

        #region Overridden properties
        /// <summary>
        /// Override of a base class
        /// Set and Get the displayed text in the spin control
        /// We set the broswable and editable to be false as we do not want to show the spin control
        /// </summary>        
        [Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string Text
		{
			// Outside code cannot write the text; the control writes its display only through
			// ValueText, so Value is the one way in.
			set
			{
			}

			get
			{
				return base.Text;
			}
        }




		/// <summary>
		/// Disables scrolling
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// Passes the wheel event on with a zero delta so the base class sees no scroll amount.
			base.OnMouseWheel(
				new MouseEventArgs(e.Button,e.Clicks, e.X , e.Y , 0 ));																									
		}
        #endregion

        #region Private methods-----------------------------------------------------------------------------------
		/// <summary>
		/// Gets the number of decimal places in floating point number, for example:
		/// 31.1415 has 4 decimal places.
		/// </summary>
		/// <remarks>Culture independent, properly deals with "." and ","</remarks>
		/// <param name="value"></param>
		/// <returns>number of decimal places</returns>
		private int GetDecimalPlacesFromNumber(double value)
		{
			string numericString;

			// The length after the separator gives the places: "0.25" has separator at index 1,
			// length 4, so 4 - 1 - 1 = 2. The fixed-point format writes 1E-07 as "0.0000001".
			numericString = value.ToString("0.##############################", CultureInfo.CurrentCulture.NumberFormat);

			int numberOfDecimalPlaces = numericString.Length;

			if (numericString.Contains(m_DecimalSeparator))
			{
				numberOfDecimalPlaces = numericString.Length - (numericString.IndexOf(m_DecimalSeparator));

				numberOfDecimalPlaces--;
			}
			else
			{
				numberOfDecimalPlaces = 0;

			}

			return numberOfDecimalPlaces;

		}

		/// <summary>
		/// Refreshes the displayed value in the spin control.
		/// Note that this operation will NOT cause a value changed event notification.
		/// </summary>
		public void RefreshValue()
		{
			string tempString = CurrentValue();

			// Only refresh if our displayed value has changed
			if (!ValueText.Equals(tempString))
			{
				ValueText = tempString;			
			}

		}

		/// <summary>
		/// Trigger a value change notification event
		/// This is a virtual function that can be overloaded from derived class
		/// </summary>
		/// <param name="args"></param>
		protected virtual void OnValueChanged(EventArgs args)
		{
			if (m_ValueChangedEventHandler != null)
				m_ValueChangedEventHandler(this, args);

		}

		/// <summary>
		/// Returns a string describing the current value ready for display by GUI
		/// </summary>
		/// <returns></returns>
		private string CurrentValue()
		{
			// The format depends on the value itself, so a value crossing the exponent threshold
			// switches between "F3" and "E3" output.
			return m_Value.ToString(FormatFloat(m_Value,m_SignificantFigures,m_DecimalPlaces),CultureInfo.CurrentCulture.NumberFormat);
		}

		#endregion

        #region overridden methods-----------------------------------------------------------------------------------
		
		/// <summary>
		/// Down button override of base class
		/// </summary>
		public override void DownButton()
		{
			ChangeValue(ChangeDirections.Decrement);
		}

		/// <summary>
		/// Up button override of base class
		/// </summary>
		public override void UpButton()
		{
			ChangeValue(ChangeDirections.Increment);
		}
        #endregion

        #region Private methods-----------------------------------------------------------------------------------

        /// <summary>
		/// Service routine for the 'timestep dependent acceleration', returns true if timestep is greater than predetermined minimum time
		/// </summary>
		private bool TimeSpanReached()
		{

			bool bReturn = true;

			// Check the condition
			if (!m_SpinAutoAcceleration)
			{

				try
				{

					// Subtracting DateTime values can throw on overflow, so the catch restarts the
					// timer instead of letting the step fail.
					bReturn = ((DateTime.Now - m_StartTime).TotalMilliseconds >= MinTime);


					if (bReturn)
					{
						m_StartTime = DateTime.Now;
					}
				}
				catch
				{
					// reset the timer value because there's an overflow
					m_StartTime = DateTime.Now;
				}
			}

			return bReturn;
		}

		/// <summary>
		/// Adds or subtracts our current increment to or from the controls value
		/// and triggers an event notification if the value has been 
		/// successfully changed
		/// </summary>
		/// <param name="changeDirection"></param>
		private void ChangeValue(ChangeDirections changeDirection)
		{
            if (TimeSpanReached())
            {
                double newValue = m_Value;

                try
                {

                    if (changeDirection == ChangeDirections.Increment)
                    {
                        newValue += m_Increment;
                    }
                    else
                    {
                        newValue -= m_Increment;
                    }

                    //Now we need to round the number to the number of decimal places of the current increment
                    newValue = RoundNumber(newValue, m_DecimalPlacesToRoundTo);

                    bool bNewExpFormat = UseExponentFormat(newValue, m_DecimalPlaces);
                    bool bOldExpFormat = UseExponentFormat(m_Value, m_DecimalPlaces);

                    // True when the step moves the value into or out of exponent display.
                    bool bFormatChanges = (bNewExpFormat != bOldExpFormat);

                    // A value already in exponent display can only be stepped if the step takes it
                    // out of exponent display; otherwise the control beeps and keeps the value.
                    if (!bOldExpFormat || bFormatChanges)
                    {
                        ChangeValue(newValue);
                    }
                    else
                    {
                        System.Media.SystemSounds.Beep.Play();
                    }

                }
                catch (System.OverflowException)
                {
                    // reset to original value and refresh. The exception could have been caused by a max value 
                    // e.g. 1.7E308
                    RefreshValue();
                    SelectField();
                }

            }


		}

		/// <summary>
		/// Takes a new value for the control, checks it is within out max/min limits
		/// and triggers an event notification.
		/// </summary>
		/// <param name="value"></param>
		private void ChangeValue(double value)
		{
            // Equal values are ignored, so no Validating or ValueChanged event is raised for a
            // no-op set.
            if (m_Value != value)
            {

                // Remember what our current value is
                double oldValue = m_Value;

                // Check that the supplied value is within our currently specified
                // max/min limits
                if (CheckLimits(value) && (m_Value != value))
                {
                    // Now set our value to the new value
                    m_Value = value;

                    // Create a cancel event
                    CancelEventArgs ce = new CancelEventArgs(false);

                    // Validate the new value
                    if (m_ValidatingEventHandler != null)
                        m_ValidatingEventHandler(this, ce);

                    // Has the new value been allowed?
                    if (ce.Cancel)
                    {
   
                        // No - so reset ourselves to our previous value
                        m_Value = oldValue;

                        //refresh the displayed value
                        RefreshValue();

                    }
                    else
                    {

                        //refresh the displayed value
                        RefreshValue();

                        //selectField but dont update
                        SelectField();

                        // Send out value change notification
                        OnValueChanged(EventArgs.Empty);

                    }
                }
                else
                {

                    // this value was outside specified limits
                    m_Value = oldValue;

                    //refresh the displayed value
                    RefreshValue();
                }
            }
		}


		/// <summary>
		/// Key down event
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		protected override void OnTextBoxKeyDown(object source,System.Windows.Forms.KeyEventArgs e )
		{
			
			base.OnTextBoxKeyDown(source,e);
			
			// Handle 'special' keys here
			switch(e.KeyCode)
			{
				case Keys.Execute:
				case Keys.Return:
                {
                    // Enter on empty text restores the display rather than parsing, since an empty
                    // string cannot convert.
                    if (String.IsNullOrEmpty(ValueText))
                    {
                        RefreshValue();
                    }
                    else
                    {
                        UpdateEditText();
                    }
                    break;
                }

            case Keys.Escape:
                {
                    RefreshValue();
                }
				break;

			}

		}

		/// <summary>
		/// Event overload
		/// </summary>
		/// <param name="e"></param>
		protected override void OnEnter(EventArgs e)
		{
			// Highlight entire field
			SelectField();
			base.OnEnter (e);
		}

		/// <summary>
		/// Private variable to store the cursor position 
		/// </summary>
		private int m_CursorPosition;

		/// <summary>
		/// Evenm override
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
		{
			// Called in order to capture the cursor position when auto-validation occurs in OnTextChanged()
            TextBox control = (TextBox)source;
			// The cast throws for any other source type before this test, so the test is false
			// only for a null source.
			if (control != null)
				m_CursorPosition = control.SelectionStart;

			// Enter is swallowed here so it does not reach the text box; the key-down handler has
			// already committed the text.
			if (e.KeyChar == (char)Keys.Return)
			    e.Handled = true;
            else        
			    base.OnTextBoxKeyPress (source, e);
        }
		/// <summary>
		/// Event overload
		/// </summary>
		/// <param name="e"></param>
		protected override void OnTextChanged(EventArgs e)
		{
			
			// Partial inputs such as "-", "1." or "1e" match the pattern, so typing can pass
			// through them; anything else restores the last matching text.
			if (IsNumeric(ValueText))
			{
                m_CachedText = ValueText;
                base.OnTextChanged(e);
			}
			else
			{
                // revert back to our last good input text
				ValueText = m_CachedText;
				
				// returns cursor to where it was - otherwise it jumps to 
				// the front of the text
				Select(m_CursorPosition, 0);
				
			}			
		}

		/// <summary>
		/// Tests if a string represents a numeric value.
		/// Uses the current decimal separator and does not
		/// allow group separators.
		/// </summary>
		/// <remarks>culture independent, properly deals with "." and "," as the decimal separator.</remarks> 
		/// <param name="value"></param>
		/// <returns>true if value is numeric</returns>
		public bool IsNumeric(string value)
		{
			// Each part is optional, so the empty string also matches; the separator is escaped
			// with a backslash, which covers "." and ",".
			string regexFormat = "(^[-+]?(" +                // optional leading sign
				(@"\d*") + ")?" +            // optional digits before the decimal point
				(@"\" + m_DecimalSeparator + "?(") +    // optional escaped decimal delimiter
				(@"\d*") + ")?" +            // optional digits after the decimal point
				(@"([Ee][-+]?(") +
				(@"\d*") + ")?)?" +
				"$)";
			Regex regex = new Regex(regexFormat);

			return regex.IsMatch(value);
		}

		/// <summary>
		/// Selects all text in the control
		/// </summary>
		public void SelectField()
		{
			// Select everything
			Select(0, ValueText.Length);
		}


		private bool CheckLimits(double value)
		{
			if (m_LimitCheckingEnabled)
			{
				// If limit checking enabled, verify bounds against min/max values
				if (value < m_Minimum || value > m_Maximum)
				{
					// Out of range
					return false;
				}
				else
				{
					//Within range
					return true;
				}

			}
			else
			{
				//No limit checking so must be successful
				return true;
			}
		}

		/// <summary>
		/// Called when we need to update our data with text typed into our display
		/// </summary>
		protected override void UpdateEditText()
		{
			try
			{
				// The framework will throw exceptions if we convert '' or 'x' to a double so we need to check for exceptions
				double doubleValue = (Convert.ToDouble(ValueText, CultureInfo.CurrentCulture.NumberFormat));

				// Update our value
                ChangeValue(doubleValue);

			}
			catch (System.OverflowException)
			{
				//We go here if user has typed something too big to convert to a double
				//Reset to our original value and highlight it so it's obvious what's happened

				// reset to original value and refresh
				RefreshValue();
				SelectField();

			}


			catch (System.FormatException)
			{
				//We go here if user has typed something that can't be converted to a double
				//so we need to revert back to our original value and refresh it

				// reset to original value and refresh
				RefreshValue();
				SelectField();

			}
		}

		protected override void OnValidated(EventArgs e)
		{
			RefreshValue();
			base.OnValidated (e);
		}

        protected override void OnLostFocus(EventArgs e)
        {

            RefreshValue();
            base.OnLostFocus(e);
        }

        protected static bool UseExponentFormat(double value, double decimalPlaces)
        {
            bool upperBound;
            bool lowerBound;
            double tiny;


            // catch a non-positive decimalPlaces value
            if (decimalPlaces <= 0)
            {
                tiny = 1;
            }
            else
            {
                tiny = 1 / System.Math.Pow(10, decimalPlaces);
            }

            // Magnitudes of one million or more always use exponent form, whatever DecimalPlaces
            // is.
            upperBound = value <= -1000000 || value >= 1000000;

            // Nonzero values smaller than one unit in the last decimal place would print as zero
            // in fixed form, so they switch to exponent form: with 3 places, 0.0004 shows as
            // 4.000E-004.
            lowerBound = (value > -1*tiny && value < tiny && !(value == 0));

            if (upperBound)
                return true;

            return lowerBound;


        }

        /// <summary>
        /// Returns culturally dependent format string
        /// To be used by calling ToString for control value
        /// </summary>
        /// <param name="significantFigures"></param>
        /// <param name="decimalPlaces"></param>
        /// <returns>format string to use with e.g. doubleVar.ToString(FormatFloat(doubleVar,3,3));</returns>
        protected static string FormatFloat(double value, int significantFigures, int decimalPlaces)
        {
            // Return a format string for use with .ToString() depending on whether we need to
            // use exponential representation - i.e. large or small numbers
            if (UseExponentFormat(value, decimalPlaces))
            {
                // Exponent form uses SignificantFigures as the digit count after the point, so
                // "E3" shows four significant digits, e.g. 1.235E+006.
                return "E" + significantFigures.ToString(CultureInfo.CurrentCulture.NumberFormat);
            }

            // otherwise use floating point representation
            return "F" + decimalPlaces.ToString(CultureInfo.CurrentCulture.NumberFormat);

        }

		/// <summary>
		/// Returns the passed value rounded to the given number of decimal places
		/// using MidpointRounding.AwayFromZero as the rounding method.
		/// If the decimalPlacesToRoundTo is negative, does no rounding, but returns the original value.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="decimalPlacesToRoundTo"></param>
		/// <returns>value rounded to specified decimal places</returns>
		private static double RoundNumber(double value, int decimalPlacesToRoundTo)
		{
			double roundedValue;

			// A negative count is passed through, and a count above 15 is taken as 15, because
			// Math.Round throws ArgumentOutOfRangeException for digits outside 0 to 15.
			if (decimalPlacesToRoundTo >= 0)
			{
				roundedValue = Math.Round(value, Math.Min(decimalPlacesToRoundTo, 15), MidpointRounding.AwayFromZero);
			}
			else
			{

				roundedValue = value;
			}

			return roundedValue;
		}
        #endregion

        #region Constants and Members

        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


        private EventHandler<CancelEventArgs> m_ValidatingEventHandler;
        private EventHandler m_ValueChangedEventHandler;


        private bool m_SpinAutoAcceleration;

		/// <summary>
		/// Member for holding the current time - used for 'timestep dependent acceleration'
		/// </summary>
		private DateTime m_StartTime;

		/// <summary>
		/// Constant to use for the control life - used for 'timestep dependent acceleration'
		/// </summary>
		private const double MinTime = 300;		// Units are msec

        /// <summary>
        /// Private member holding the number of decimal places to round to
        /// </summary>
        private int m_DecimalPlacesToRoundTo;

        private int m_SignificantFigures;
        private int m_DecimalPlaces;
        /// <summary>
        /// Member used to hold maximum range value
        /// </summary>
        private double m_Maximum;

        /// <summary>
        /// Member used to hold minimum range value
        /// </summary>
        private double m_Minimum;

        /// <summary>
        /// Boolean member used to specify if range limit checking should be performed
        /// </summary>
        private bool m_LimitCheckingEnabled;

        /// <summary>
        /// Member used to hold the GUI increment value
        /// </summary>
        private double m_Increment;

        /// <summary>
        /// The last GOOD value displayed by the control
        /// </summary>
        private string m_CachedText;

        /// <summary>
        /// Member variable that holds the displayed value
        /// </summary>
        private double m_Value;

        #endregion

        #region Events
        /// <summary>
        /// Event notification that validation of the value has occurred
        /// </summary>
        public new event EventHandler<CancelEventArgs> Validating
        {
            add
            {
                m_ValidatingEventHandler += value;
            }
            remove
            {
                m_ValidatingEventHandler -= value;
            }
        }

        /// <summary>
        /// Event notification that the value has changed
        /// </summary>
        public event EventHandler ValueChanged
        {
            add
            {
                m_ValueChangedEventHandler += value;
            }
            remove
            {
                m_ValueChangedEventHandler -= value;
            }
        }
        #endregion
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            
        }
        #endregion Windows Form Designer generated code

        #region Cleanup code
        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }

}
