using System;

namespace OblaLio.Numeric
{
    /// <summary>
    /// Mass conversions between system and user units: ConvertTo multiplies by MassFactor, and
    /// ConvertFrom divides.
    /// </summary>
    public static class Mass
    {
        #region Converters

        /// <summary>
        /// Converts value: y = x
        /// </summary>
        /// <param name="unitsMass">Input value</param>
        /// <returns>system units</returns>
        public static double ConvertFrom(double unitsMass, IUnits units) => unitsMass/units.MassFactor;

        /// <summary>
        /// Converts value: y = x
        /// </summary>
        /// <param name="systemMass">Input value</param>
        /// <returns>user units</returns>
        public static double ConvertTo(double systemMass, IUnits units) => systemMass * units.MassFactor;

        #endregion

        #region Formatting

        public static string FormatMass(double systemMass, IUnits units)
        {
            return FormatMass(systemMass, units, false);
        }

        public static string FormatMass(double systemMass, IUnits units, bool isAnnotation)
        {
            // Mass is rounded to the length's DecimalPlaces, since there is no separate setting
            // for mass places.
            double roundedValue = Math.Round(ConvertTo(systemMass, units), units.LengthProperties.DecimalPlaces);
            string symbol = string.Empty;

            if (!isAnnotation && units.LengthProperties.SymbolDisplay ||
                isAnnotation && units.LengthProperties.AnnotationSymbolDisplay)
                symbol = units.MassSymbol;

            // A space is always added, so a hidden symbol leaves the string with a trailing space.
            return roundedValue + " " + symbol;
        }

        // This is meant for mass moment of inertia.
        public static string FormatMoment(double systemMoment, IUnits units)
        {
            // Scales by mass × length², and is always shown with symbols.
            double roundedValue = Math.Round(systemMoment * units.MassFactor * units.LengthFactor * units.LengthFactor,
                units.LengthProperties.DecimalPlaces);
            return roundedValue + " " + units.MassSymbol + "·" + units.LengthProperties.Symbol + "²";
        }

        #endregion

        private static bool Parse(string str, string unitSymbol, System.Globalization.CultureInfo cultureInfo, out double mass)
        {
            mass = 0;
            try
            {
                UnitsConversion conversion = ExpressionParser.GetUnitsConversion(unitSymbol);
                ExpressionParser exParser = new ExpressionParser();
                Expression exp = exParser.Parse(str, conversion, cultureInfo, false);
                mass = exp.Value;
                if (double.IsNaN(mass) || double.IsInfinity(mass))
                    return false;

                return true;
            }
            catch (Exception)
            { }

            return false;
        }

        /// <summary>
        /// This method is the most straightforward parser to the systems units. 
        /// </summary>
        /// <param name="str">User input string.</param>
        /// <param name="units">units system to parse to.</param>
        /// <param name="systemMass">system-unit parsed value from the function</param>
        /// <returns>true if success, false if unsuccessful</returns>
        public static bool Parse(string str, IUnits units, out double systemMass)
        {
            // Unlike Length.Parse, this applies no scale or range adjustments after the expression
            // is evaluated.
            return Parse(str, units.MassSymbol.ToLower(), System.Globalization.CultureInfo.CurrentCulture, out systemMass);
        }
    }
}
