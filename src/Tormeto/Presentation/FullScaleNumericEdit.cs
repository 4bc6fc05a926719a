/*
 * Presents a value as a fraction of a ±FullScale range: the public Value is the fraction, while
 * the inner NumericEdit holds (fraction + Offset) * FullScale. Each setter pushes the mapped value
 * down, and OnValueChanged maps changes coming back up, clamps included, to a fraction again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Tormeto.Presentation
{
    public class FullScaleNumericEdit : NumericEdit
    {
        private double  m_FractionalValue;
        private double  m_Offset;
        private double  m_FullScale;

        /// <summary>
        /// A scale of 1 makes fraction and display coincide while Offset is zero.
        /// </summary>
        public FullScaleNumericEdit()
        {
            m_FullScale  = 1;
        }

        #region Public Properties
        [Category("Numeric")]
        [Browsable(true)]
        public double FullScale
        {
            get
            {
                return(m_FullScale);
            }
            set
            {
                //Full scale can have a sign, but by ignoring this, lets us do a max/min depending on value
                value = Math.Abs(value);
                if(value == 0)
                    value = 1;

                m_FullScale     = value;
                // Clamping an old out-of-range value below changes the fractional value, so it is
                // kept aside first.
                double fractionalValue = m_FractionalValue;
                // Shrinking the range can clamp the display and run OnValueChanged, which rewrites
                // m_FractionalValue. Example: scale 10 to 2 with fraction 0.5 clamps 5 to 2, the
                // fraction turns 1, and the saved 0.5 then sets the display to 1.
                Maximum = value;
                Minimum = -value;

                base.Value          = (fractionalValue + m_Offset) * m_FullScale;
            }
        }

        
        [Category("Numeric")]
        [Browsable(true)]
        public double Offset
        {
            get
            {
                return(m_Offset);
            }
            set
            {

                m_Offset = value;
                base.Value = (m_FractionalValue + m_Offset) * m_FullScale;
            }
        }


        [Browsable(true)]
        [Category("Numeric")]
        public override double  Value
        {
            get
            {
                return(m_FractionalValue);
            }
            set
            {
                m_FractionalValue   = value;
                base.Value          = (m_FractionalValue + m_Offset) * m_FullScale;
            }
        }
        #endregion Public Properties

        protected override void OnValueChanged()
        {
            // Inverts the mapping: with scale 2 and offset 0.25, a display of 1 gives 1 / 2 - 0.25
            // = 0.25.
            m_FractionalValue = base.Value / m_FullScale - m_Offset;

            base.OnValueChanged();
        }     
    }
}
