using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace OblaLio.Numeric
{
    /// <summary>
    /// Provides static methods for recording, formatting and parsing angles.
    /// </summary>  
    public static class Angle
    {
        public const char DegreeSymbol = '°';

        static readonly string degreeSignStr = DegreeSymbol.ToString();
        static readonly string radianSignStr = "rad";
        
        /// <summary>
        /// The order matters: the first three indexes match the degree, minute and second symbols
        /// replaced in PreprocessAngleString. Each token is exactly three characters, which the
        /// fixed offset of 3 in that method relies on.
        /// </summary>
        static string[] dms = new string[4] { "deg", "min", "sec", "rad" };

        /// <summary>
        /// Converts an angle value in radians to a value in degrees.
        /// </summary>
        /// <param name="radians">The angle value in radians.</param>
        /// <returns>The same angle converted to degrees.</returns>
        public static double ToDegrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        /// <summary>
        /// Converts an angle value in degrees to a value in radians.
        /// </summary>
        /// <param name="degrees">The angle value in degrees.</param>
        /// <returns>The same angle converted to radians.</returns>
        public static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        /// <summary>
        /// Returns the degree symbol.
        /// </summary>
        /// <param name="angularUnits">Technical units for angle display</param>
        /// <returns>Symbol, as a string.</returns>
        public static string GetSymbol(AngularUnits angularUnits)
        {
            switch (angularUnits)
            {
                case AngularUnits.Degrees:                    
                case AngularUnits.DegreesMinutesSeconds:        
                case AngularUnits.DegreesMinutes:
                    return degreeSignStr;
                case AngularUnits.Radians:
                    return radianSignStr;
            }

            // Should not reach this code - default units fallback
            return degreeSignStr;
        }

        /// <summary>
        /// Formats an angle value in radians.
        /// </summary>
        /// <param name="angleRadians">The angle.</param>
        /// <param name="decimalPlaces">The number of decimal places to display.</param>
        /// <param name="showTrailingZero">Whether or not to display trailing zeros.</param>
        /// <param name="angularUnits">Technical units for angle display</param>
        /// <returns>The angle value, as a string.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.Double.ToString(System.String)")]
        public static string Format(double angleRadians, int decimalPlaces, bool showTrailingZero, AngularUnits angularUnits)
        {
            // Every unit except Radians formats from degrees, so the conversion is done once up
            // front.
            double angleDegrees = angleRadians * 180 / Math.PI;

            switch (angularUnits)
            {
                case AngularUnits.Degrees:
                    {                        
                        string decimals = string.Empty;

                        // With zero or negative decimal places no fraction is shown; the ##0
                        // pattern rounds to a whole degree.
                        if (decimalPlaces > 0)
                        {
                            // The number format is clamped between 1 and 8 decimal places
                            decimalPlaces = Math.Max(1, decimalPlaces);
                            decimalPlaces = Math.Min(8, decimalPlaces);
                            // '0' pads to a fixed number of places, while '#' drops trailing
                            // zeros: 1.5 with 3 places gives 1.500 or 1.5.
                            char c = showTrailingZero ? '0' : '#';
                            decimals = "." + new string(c, decimalPlaces);
                        }
                        
                        return string.Format("{0:##0" + decimals + "}" + degreeSignStr, angleDegrees);
                    }
                case AngularUnits.DegreesMinutesSeconds:
                    {
                        // The sign is taken once and the parts are built from the absolute value,
                        // so Floor never pushes a negative angle the wrong way.
                        bool isNegative = angleDegrees < 0;

                        // Rounding to whole seconds before splitting avoids results such as
                        // 59.999" after floating-point error. Example: 30.5083 degrees gives
                        // 109830 s, which is 30°30'30".
                        double totalSeconds = Math.Round(Math.Abs(angleDegrees) * 3600, MidpointRounding.AwayFromZero);
                        double remain = Math.Floor(totalSeconds / 60.0);
                        double seconds = totalSeconds - (remain * 60);
                        double deg = Math.Floor(remain / 60.0);
                        remain -= (deg * 60);

                        // Zero parts at the end are left out: seconds show only when nonzero, and
                        // minutes show only when seconds are zero and minutes are not.
                        if (seconds > 0)
                        {
                            return string.Format((isNegative ? "-" : "") + "{0}" + degreeSignStr + "{1}'{2}\"", deg, remain, seconds);
                        }
                        else if (remain > 0)
                        {
                            return string.Format((isNegative ? "-" : "") + "{0}" + degreeSignStr + "{1}'", deg, remain);
                        }
                        else
                        {
                            return string.Format((isNegative ? "-" : "") + "{0}" + degreeSignStr, deg);
                        }
                    }
                case AngularUnits.DegreesMinutes:
                    {
                        bool isNegative = angleDegrees < 0;

                        // Counts whole minutes. Example: 10.26 degrees gives 615.6, which rounds to
                        // 616, shown as 10°16'.
                        double totalMinutes = Math.Round(Math.Abs(angleDegrees) * 60, MidpointRounding.AwayFromZero);
                        double deg = Math.Floor(totalMinutes / 60.0);
                        double remain = totalMinutes - (deg * 60);

                        if (remain > 0)
                        {
                            return string.Format((isNegative ? "-" : "") + "{0}" + degreeSignStr + "{1}'", deg, remain);
                        }
                        else
                        {
                            return string.Format((isNegative ? "-" : "") + "{0}" + degreeSignStr, deg);
                        }
                    }
                case AngularUnits.Radians:
                    {
                        string decimals = string.Empty;

                        if (decimalPlaces > 0)
                        {
                            // The number format is clamped between 1 and 8 decimal places
                            decimalPlaces = Math.Max(1, decimalPlaces);
                            decimalPlaces = Math.Min(8, decimalPlaces);
                            char c = showTrailingZero ? '0' : '#';
                            decimals = "." + new string(c, decimalPlaces);
                        }

                        return string.Format("{0:##0" + decimals + "}" + radianSignStr, angleRadians);
                    }               
            }

            // This is reached only for AngularUnits values not handled above.
            return "?";
        }

        /// <summary>
        /// Formats an angle value in radians.
        /// </summary>
        /// <param name="angleRadians">The angle.</param>
        /// <param name="units">The number of decimal places to display.</param>
        /// <returns>The angle value, as a string.</returns>        
        public static string Format(double angleRadians, IUnits units)
        {
            // The caller must supply AngularUnits; calling .Value on a null value throws.
            return Angle.Format(angleRadians, units.LengthProperties.AngularPrecision, units.LengthProperties.AngularTrailingZeros, units.AngularUnits.Value);
        }

        /// <summary>
        /// Preprocesses an angle string to ensure proper formatting.
        /// </summary>
        /// <param name="str">String value to check/sanitize.</param>
        /// <returns>Returns a properly formatted string value, otherwise string.empty.</returns>
        static string PreprocessAngleString(string str)
        {
            // The symbols become the text tokens deg, min and sec, each followed by a space, so
            // 10°30' becomes "10deg 30min".
            str = str.Replace(degreeSignStr, dms[0] + " ");
            str = str.Replace("\'", dms[1] + " ");
            str = str.Replace("\"", dms[2] + " ");

            for (int i = 0; i < dms.Length; ++i)
            {
                int angleFraction = str.IndexOf(dms[i]);

                // The condition needs at least one character after the 3-letter token. A space is
                // inserted unless a letter follows, so a word like "degrees" is left whole.
                while (angleFraction > -1 && angleFraction + 3 < str.Length)
                {
                    if (!char.IsLetter(str[angleFraction + 3]))
                    {
                        str = str.Substring(0, angleFraction + 3) + " " + str.Substring(angleFraction + 3);
                    }

                    // The search resumes past this token. A space that was just inserted is simply
                    // skipped, so the loop ends.
                    angleFraction = str.IndexOf(dms[i], angleFraction + 3);
                }
            }

            str = str.Trim();

            return str;
        }

        /// <summary>
        /// Tries to parse an angle from a string value.
        /// </summary>
        /// <param name="str">The string value.</param>
        /// <param name="angle">Out value angle</param>
        /// <returns>If the value is formatted with a unit then it returns that angle.  If not, the default unit is used.</returns>
        public static bool Parse(string str, out double angle)
        {        
            return Parse(str, out angle, true);
        }

        /// <summary>
        /// Tries to parse an angle from a string value.
        /// </summary>
        /// <param name="str">The string value.</param>
        /// <param name="angle">Out value angle</param>
        /// <param name="toRadians"></param>
        /// <returns>If the value is formatted with a unit then it returns that angle.  If not, the default unit is used.</returns>
        public static bool Parse(string str, out double angle, bool toRadians)
        {
            return Parse(str, Numeric.Units.Default, out angle, toRadians);
        }

        /// <summary>
        /// Tries to parse an angle from a string value.  
        /// </summary>
        /// <param name="str">Input string value to parse.</param>
        /// <param name="units">Unit with variable length, angular and angular units.</param>
        /// <param name="angle">Out value angle</param>
        /// <param name="toRadians"></param>
        /// <returns>If the value is formatted with a unit then it returns that angle.  If not, the default unit is used.</returns>
        public static bool Parse(string str, IUnits units, out double angle, bool toRadians)
        {
            angle = 0;

            try
            {
                str = PreprocessAngleString(str);

                // Bare numbers are read in the document's angle unit: radians when set, degrees
                // otherwise.
                UnitsConversion angleConversion = ExpressionParser.GetUnitsConversion(units.AngularUnits.Value == AngularUnits.Radians ? "radians" : "degrees");

                // Next evaluate the unit expression
                ExpressionParser parser = new ExpressionParser();

                Expression result = parser.Parse(str, angleConversion);

                angle = result.Value;

                // NaN or infinity, for example from a division by zero in the expression, counts
                // as a failed parse.
                if (Double.IsNaN(angle) || Double.IsInfinity(angle))
                {
                    return false;
                }

                // The parser's result is in radians, so a degrees result is converted only at the
                // end.
                if (!toRadians)
                {
                    angle = ToDegrees(angle);
                }

                return true;
            }
            catch (Exception)
            { 
                // Expression could not be parsed
            }
            return false;
        }
    }
}
