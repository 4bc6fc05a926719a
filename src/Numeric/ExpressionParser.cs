using System;
using System.Globalization;

// disabling ambiguous naming warnings as part of the 16.1 upgrade
#pragma warning disable CS0104
using Constant = System.Double;

namespace OblaLio.Numeric
{
    #region ExpressionLibrary

    #region Supporting Structs
    /// <summary>
    /// Base type for a parsed expression; each result carries its value together with whether, and
    /// how consistently, units were attached.
    /// </summary>
    public abstract class Expression
    {
        public abstract double Value { get; }
        public abstract bool HasUnits { get; }
        public abstract bool HasInconsistentUnits { get; }
        public abstract UnitsConversionType UnitsConversionType { get; }


        public static Expression Parse(string str, IUnits units, CultureInfo cultureInfo, bool useDefaultUnits = false)
        {
            // A null units argument falls back to the default units, so callers may pass null
            // safely.
            if (units == null)
            {
                units = Numeric.Units.Default;
            }

            ExpressionParser exp = new ExpressionParser();

            // The conversion used for bare numbers comes from the length symbol, so untagged
            // values are read in the document length unit.
            UnitsConversion conv = ExpressionParser.GetUnitsConversion(units.LengthProperties.Symbol);

            return exp.Parse(str, conv, cultureInfo, useDefaultUnits);
        }
    }

    #endregion

    #region Basic Structs

    class ConstantExpression : Expression
    {
        double value;

        /// <summary>
        /// Constant is an alias for double, so this takes a plain double.
        /// </summary>
        public ConstantExpression(Constant value)
        {
            this.value = value;
        }

        public override double Value { get { return this.value; } }
        public override bool HasUnits { get { return false; } }
        public override bool HasInconsistentUnits { get { return false; } }
        /// <summary>
        /// A bare constant carries no units, so its conversion type is reported as Unknown.
        /// </summary>
        public override UnitsConversionType UnitsConversionType { get { return UnitsConversionType.Unknown; } }

        public override string ToString()
        {
            return value.ToString();
        }
    }
    #endregion
    #endregion
}

#pragma warning restore CS0104
