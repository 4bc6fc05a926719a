using System;
using System.Text;
using System.Text.RegularExpressions;

namespace OblaLio.Numeric
{
    /// <summary>
    /// Static helpers that move lengths between system units and the user's units, and format and
    /// parse them as text. A null units argument falls back to Units.Default through GetUnits.
    /// </summary>
    public static class Length
    {
        #region Converters

        /// <summary>
        /// Converts value: y = x
        /// </summary>
        /// <param name="systemLength">Input value</param>
        /// <returns>user units</returns>
        public static double ConvertTo(double systemLength, IUnits units) => systemLength*units.LengthFactor;

        /// <summary>
        /// Converts value: y = x
        /// </summary>
        /// <param name="systemLength">Input value</param>
        /// <returns>user units</returns>
        public static double ConvertTo(double systemLength, IHasUnits hasUnits) => ConvertTo(systemLength, GetUnits(hasUnits));

        /// <summary>
        /// Converts value: y = x
        /// </summary>
        /// <param name="systemLength">Input value</param>
        /// <returns>user units</returns>
        public static double ConvertTo(double systemLength, LengthType lengthType)
                                                                                                /* note that by default we are using the normal length scale. */
            => systemLength*UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal);

        /// <summary>
        /// Converts value: y = x
        /// </summary>
        /// <param name="unitsLength">Input value</param>
        /// <returns>system units</returns>
        public static double ConvertFrom(double unitsLength, IHasUnits hasUnits) => ConvertFrom(unitsLength, GetUnits(hasUnits));

        /// <summary>
        /// Converts value: y = x
        /// </summary>
        /// <param name="unitsLength">Input value</param>
        /// <returns>system units</returns>
        public static double ConvertFrom(double unitsLength, IUnits units)
        {
            // Results whose magnitude is below double.Epsilon come back as exactly 0.0, so a tiny
            // or negative-zero quotient never reaches formatting as a sign.
            return Math.Abs(unitsLength/units.LengthFactor) < double.Epsilon ? 0.0 : unitsLength / units.LengthFactor;
        }

        /// <summary>
        /// Converts value: y = x
        /// </summary>
        /// <param name="unitsLength">Input value</param>
        /// <returns>system units</returns>
        public static double ConvertFrom(double unitsLength, LengthType lengthType)
                                    /*note that by default we are using the normal length scale.*/
        {
            // This always uses the Normal length scale, like the ConvertTo overload taking a
            // LengthType, so large-scale settings are ignored here.
            return Math.Abs(unitsLength/UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal)) <
                   double.Epsilon
                ? 0.0
                : unitsLength/UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal);
        }

        #endregion

        #region Rounding

        /// <summary>
        /// This is a change in the rounding algorithm.  This was done for two reasons:
        ///  1. The rounding algorithm uses Math.Round which uses banker's rounding. i.e. it rounds 1.5 to 2, and 2.5 to 2.
        ///  2. Math.Round is just buggy.  It is not consistent.  See the below examples:
        /// Example 1:
        ///  40.905*100 = 4090.4999999999999998, and Math.Round(4090.4999999999999998) = 4090
        ///  40.905*1000 = 40905
        ///  40.905 means that true value is closer to 40.905 than to 40.904
        ///  As such, in order to get a true value here, we need to use MidpointRounding.AwayFromZero
        ///  The flag ensures that the centers are rounded away from zero. 
        /// Example 2:
        ///  40.915*100 = 4091.4999999999999999, and Math.Round(4091.4999999999999998) = 4092
        ///  40.905*1000 = 40915
        ///  40.905 means that true value is between 40.914 and 40.905, and closer to neither.
        /// This was done late in beta when multiple different areas of code required different rounding
        /// methods.  As such, this caused issues in the other direction.  In order to allow each of those
        /// different scenarios to work as expected, the algorithm now handles both situations.
        /// 
        /// The rounding options are handled as follows:
        /// If roundAwayFromZero is true, then if the decimal value is :
        ///  First : rounded to 13 decimal places using standard banker's rounding.
        ///  Second : rounded to the expected decimal place using MidpointRounding.AwayFromZero
        /// If roundAwayFromZero is false, then the value will just be rounded to the expected decimal
        /// place using the standard algorithm.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimalPlaces"></param>
        /// <param name="awayFromZero"></param>
        /// <returns></returns>
        static double Round(double value, int decimalPlaces, bool awayFromZero)
        {
            // With awayFromZero, the value is first rounded to 13 places to drop representation
            // noise, then rounded away from zero. For example, 4090.4999999999999998 becomes
            // 4090.5 first and then 4091. Both steps are skipped when 13 or more places are asked
            // for.
            if (awayFromZero)
            {
                return decimalPlaces >= 13
                    ? Math.Round(value, decimalPlaces, MidpointRounding.AwayFromZero)
                    : Math.Round(Math.Round(value, 13), decimalPlaces, MidpointRounding.AwayFromZero);
            }
            // Math.Round without a mode uses banker's rounding, so 2.5 becomes 2.
            return Math.Round(value, decimalPlaces);
        }

        /// <summary>
        /// Returns a round-off step only when tight tolerance is on and the user unit is
        /// feet-and-inch or millimeters. Otherwise it returns null, including when units is null.
        /// Negative tolerances are treated by magnitude.
        /// </summary>
        public static double? GetMethodBRoundOff( double tolerance, IUnits units )
        {
            if ( units == null )
                return null;

            if ( !units.UseTightTolerance )
                return null;

            // For feet-and-inch units the tolerance is scaled by the millimeter factor and looked
            // up in the millimeter table; for millimeters it is scaled by the inch factor. Each
            // unit therefore gets its step from the other unit's thresholds.
            if ( units.LengthProperties.Type == LengthType.FEETANDINCH )
                return GetRoundOffFromMilimetersToInches( Math.Abs( tolerance )*ModelerLengthFactor.Millimeters );
            if ( units.LengthProperties.Type == LengthType.MM )
                return GetRoundOffFromInchesToMilimeters( Math.Abs(tolerance)*ModelerLengthFactor.Inches );

            return null;
        }

        /// <summary>
        /// Maps an inch tolerance to a decade step: 1 or more gives 0, [0.1, 1) gives 0.1, and so
        /// on down to 0.00001 below 0.0001. A NaN tolerance fails every test and falls through to
        /// 0.00001.
        /// </summary>
        private static double GetRoundOffFromInchesToMilimeters( double tolerance_inches )
        {
            // Tolerance > 1
            if ( tolerance_inches >= 1 )
                return 0.0;
            
            // Tolerance > 0.1
            if ( tolerance_inches < 1 && tolerance_inches >= 0.1 ) 
                return 0.1;

            // Tolerance > 0.01
            if ( tolerance_inches < 0.1 && tolerance_inches >= 0.01 ) 
                return 0.01;

            // Tolerance > 0.001
            if ( tolerance_inches < 0.01 && tolerance_inches >= 0.001 ) 
                return 0.001;

            // Tolerance > 0.0001
            if ( tolerance_inches < 0.001 && tolerance_inches >= 0.0001 ) 
                return 0.0001;

            // Tolerance < 0.0001
            if ( tolerance_inches < 0.0001 ) 
                return 0.00001;

            return 0.00001;
        }

        /// <summary>
        /// Maps a millimeter tolerance to a step: 50 or more gives 0, [5, 50) gives 0.01, and each
        /// tenfold drop in tolerance divides the step by ten, down to 0.000001 below 0.005. A NaN
        /// tolerance falls through to 0.000001.
        /// </summary>
        private static double GetRoundOffFromMilimetersToInches( double tolerance_milimeters )
        {
            // Tolerance > 50
            if (tolerance_milimeters >= 50) 
                return 0.0;

            // Tolerance > 5
            if (tolerance_milimeters < 50 && tolerance_milimeters >= 5) 
                return 0.01;
            
            // Tolerance > 0.5
            if (tolerance_milimeters < 5 && tolerance_milimeters >= 0.5) 
                return 0.001;

            // Tolerance > 0.05
            if (tolerance_milimeters < 0.5 && tolerance_milimeters >= 0.05) 
                return 0.0001;

            // Tolerance > 0.005
            if (tolerance_milimeters < 0.05 && tolerance_milimeters >=0.005)
                return 0.00001;

            // Tolerance < 0.005
            if (tolerance_milimeters < 0.005)
                return 0.000001;

            return 0.000001;
        }

        #endregion

        /// <summary>
        /// Formatting switches for Length.Format. The static presets are public, mutable fields
        /// shared by every caller, so changing one of them changes formatting everywhere it is
        /// used.
        /// </summary>
        public class FormatOptions
        {
            #region Static

            /// <summary>
            /// Default has AllowNegative, ForceSpaceFractionSeparator and AddDelimiters false,
            /// RoundDecimalValue true and OverrideDecimalPlaces null.
            /// </summary>
            public static FormatOptions Default = new FormatOptions();

            /// <summary>
            /// The presets below copy fields from Default, so Default must be declared first.
            /// Static initializers run in textual order, and a reordering would make Default null
            /// here.
            /// </summary>
            public static FormatOptions DefaultAllowNegative = new FormatOptions(
                allowNegative: true,
                forceSpaceFractionSeparator: Default.ForceSpaceFractionSeparator,
                roundDecimalValue: Default.RoundDecimalValue,
                overrideDecimalPlaces: Default.OverrideDecimalPlaces,
                addDelimiters: false);

            public static FormatOptions DefaultForceSpaceFractionSeparator = new FormatOptions(
                allowNegative: Default.AllowNegative,
                forceSpaceFractionSeparator: true,
                roundDecimalValue: Default.RoundDecimalValue,
                overrideDecimalPlaces: Default.OverrideDecimalPlaces,
                addDelimiters: false);

            public static FormatOptions DefaultStatusBarFormatting = new FormatOptions(
                allowNegative: Default.AllowNegative,
                forceSpaceFractionSeparator: Default.ForceSpaceFractionSeparator,
                roundDecimalValue: Default.RoundDecimalValue,
                overrideDecimalPlaces: Default.OverrideDecimalPlaces,
                addDelimiters: true);

            public static FormatOptions DefaultAllowNegativeStatusBarFormatting = new FormatOptions(
                allowNegative: true,
                forceSpaceFractionSeparator: Default.ForceSpaceFractionSeparator,
                roundDecimalValue: Default.RoundDecimalValue,
                overrideDecimalPlaces: Default.OverrideDecimalPlaces,
                addDelimiters: true); 

            #endregion

            #region Public Properties

            public bool AllowNegative { get; set; }

            public bool ForceSpaceFractionSeparator { get; set; }

            public bool RoundDecimalValue
            {
                get { return roundDecimalValue; }
                set { roundDecimalValue = value; }
            }

            public int? OverrideDecimalPlaces { get; set; }

            public bool AddDelimiters { get; set; }

            #endregion

            /// <summary>
            /// RoundDecimalValue starts as true, while the other bool properties default to false.
            /// </summary>
            bool roundDecimalValue = true;

            public FormatOptions()
            { }

            public FormatOptions(bool allowNegative, bool forceSpaceFractionSeparator, 
                                    bool roundDecimalValue, int? overrideDecimalPlaces,
                                    bool addDelimiters = false)
            {
                AllowNegative = allowNegative;
                ForceSpaceFractionSeparator = forceSpaceFractionSeparator;
                this.roundDecimalValue = roundDecimalValue;
                OverrideDecimalPlaces = overrideDecimalPlaces;
                AddDelimiters = addDelimiters;
            }
        }

        /// <summary>
        /// Format without options uses Default, rounds away from zero and applies no round-off
        /// step.
        /// </summary>
        public static string Format(double systemLength, IUnits units, bool isAnnotation = false)
        {
            return Format(systemLength, units, FormatOptions.Default, isAnnotation, true, null, true, true, false);
        }

        public static string Format(double systemLength, IUnits units, bool isAnnotation, bool useSimpleConvert, bool fixFeetAndInchesFormatting)
        {
            return Format(systemLength, units, FormatOptions.Default, isAnnotation, true, null, useSimpleConvert, fixFeetAndInchesFormatting, false);
        }

        /// <summary>
        /// Formats with the fixFeetAndInchesFormatting flag off and lets the caller choose the
        /// rounding mode.
        /// </summary>
        public static string FormatLegacyBeforeRelease4SP1(double systemLength, bool isAnnotation, IUnits units, bool roundAwayFromZero)
        {
            return Format(systemLength, units, FormatOptions.Default, isAnnotation, roundAwayFromZero, null, true, false, false);
        }

        public static string Format(double systemLength, IHasUnits hasUnits)
        {
            return Format(systemLength, GetUnits(hasUnits), FormatOptions.Default, false, true, null);
        }

        public static string Format(double systemLength, IHasUnits hasUnits, FormatOptions formatOptions)
        {
            return Format(systemLength, GetUnits(hasUnits), formatOptions, false, true, null);
        }

        public static string Format(double systemLength, IUnits units, bool isStatusBar, FormatOptions formatOptions)
        {
            return Format(systemLength, units, formatOptions, false, true, null, true, true, isStatusBar);
        }

        /// <summary>
        /// Produces the display string. The value is first scaled to user units, and for fractional
        /// units it is further scaled to a count of 1/LargestDenominator pieces. For example, with
        /// a denominator of 16, 2.5 inches becomes 40, which is 2 and 8/16 and is shown as 2 1/2. A
        /// methodBRoundOff value is subtracted after rounding.
        /// </summary>
        public static string Format(double systemLength, IUnits units, FormatOptions formatOptions, bool isAnnotation = false, bool roundAwayFromZero = true, double? methodBRoundOff = null, 
                                                                                        bool useSimpleConvert = true, bool fixFeetAndInchesFormatting = true, bool isStatusBar = false)
        {
            units = GetUnits(units);

            // Convert the length to the user's units.
            systemLength *= units.LengthFactor;

            // For fractional units, express the length as a count of the smallest fraction.
            if (units.LengthProperties.IsFractional)
                systemLength *= units.LengthProperties.LargestDenominator;

            // When checking for an accurate reading, decimal places are added (up to 15) until the value no longer rounds to zero.
            int nDecimalPlaces = formatOptions.OverrideDecimalPlaces ?? units.LengthProperties.DecimalPlaces;

            // Only in the InitModel runtime, and only for values that are not essentially zero,
            // does the loop add decimal places (up to 15) until the rounded value is no longer
            // zero. In every other case the loop body runs once.
            bool checkForAccurateReading = RuntimeHelper.Current == RuntimeEnvironment.InitModel && !WithinTolerance(systemLength, 0, 0, 1e-13);
            double decimalValue = 0;
            do
            {
                if (formatOptions.RoundDecimalValue)
                {
                    decimalValue = Round(systemLength, nDecimalPlaces, roundAwayFromZero);

                    if (methodBRoundOff.HasValue)
                        decimalValue -= methodBRoundOff.Value;
                }
                else
                {
                    decimalValue = systemLength;
                }

                //if not negative and value is less than 0, then simply return "0"
                if (!formatOptions.AllowNegative && decimalValue < double.Epsilon)
                {
                    // When negatives are not allowed, zero and any negative value end as "0",
                    // unless the accurate-reading pass can still add places.
                    if (checkForAccurateReading && nDecimalPlaces < 15)
                        ++nDecimalPlaces;
                    else
                        return "0";
                }
                else if (Math.Abs(decimalValue) < double.Epsilon)
                {
                    // Need to check for -0 case.
                    if (checkForAccurateReading && nDecimalPlaces < 15)
                        ++nDecimalPlaces;
                    else
                        return "0";
                }
                else
                    break;
            }
            while (checkForAccurateReading);

            StringBuilder builder = new StringBuilder();
            // The sign test uses the unrounded value, with Accuracy's negativity check, so a value
            // that rounds to zero but is negative does not get a "-". The magnitude is then
            // formatted on its own.
            if (systemLength < 0 && Geometry.Accuracy.LengthIsNegative(systemLength))
            {
                decimalValue = -decimalValue;
                builder.Append("-");
            }

            // This nearest whole number is the count of fractions in the fractional path.
            double integerPart = Math.Round(decimalValue);

            // The fractional layout is used only when the scaled value is within 0.001 of a whole
            // number of fractions. Otherwise fractional units fall through to the decimal paths,
            // which divide the denominator back out.
            if (units.LengthProperties.IsFractional && Math.Abs(decimalValue - integerPart) <= 0.001)
            {
                int num = 0;
                int feet = 0;
                // Splits the count into whole units and a remainder numerator, for example 40 with
                // a denominator of 16 gives 2 and 8. The int cast overflows for very large values.
                int integerResult = Math.DivRem((int)integerPart, units.LengthProperties.LargestDenominator, out num);
                // For FEET the whole units are feet, so they are turned into inches here, and both
                // feet types are then split alike.
                if (units.LengthProperties.Type == LengthType.FEET)
                    integerResult *= 12;

                if (units.LengthProperties.Type == LengthType.FEET || units.LengthProperties.Type == LengthType.FEETANDINCH)
                {
                    if (integerResult >= 12)
                    {
                        // For example, 17 inches gives 1 foot and 5 inches. The foot symbol is
                        // Symbol, and inches later use SecondSymbol.
                        feet = Math.DivRem(integerResult, 12, out integerResult);
                        builder.Append($"{feet}{units.LengthProperties.Symbol}");

                        // Append space here to make "5' 5 7/16\"" instead of "5'5 7/16\""
                        if (integerResult != 0)
                            builder.Append(" ");
                    }
                }

                // Now start to proceed. append the number.
                if (integerResult > 0)
                {
                    builder.Append(integerResult.ToString());

                    // this space is appended here.
                    if (num > 0)
                    {
                        if (formatOptions.ForceSpaceFractionSeparator)
                        {
                            builder.Append(" ");
                        }
                        else
                        {
                            builder.Append(units.LengthProperties.FractionSeparator);
                        }
                    }
                }
                else if (fixFeetAndInchesFormatting && units.LengthProperties.Type == LengthType.FEETANDINCH && num > 0 && feet > 0)
                    builder.Append(" ");

                // The fraction is reduced by the GCD, so 8/16 is shown as 1/2.
                if (num > 0)
                {
                    int denominator = units.LengthProperties.LargestDenominator;
                    int gcd = GetGcd(num, denominator);
                    num = num / gcd;
                    denominator = denominator / gcd;
                    builder.Append(num + "/" + denominator);
                }

                // Every part is zero, so "0" is written to keep the string from being empty.
                if (integerResult == 0 && feet == 0 && num == 0)
                    builder.Append("0");

                // Finally append the symbol.
                if (!isAnnotation && units.LengthProperties.SymbolDisplay || isAnnotation && units.LengthProperties.AnnotationSymbolDisplay)
                {
                    if (units.LengthProperties.Type == LengthType.FEETANDINCH)
                    {
                        // For feet-and-inch units the inch symbol is left off when only whole feet
                        // are shown. For example, 5' stays without a trailing inch symbol.
                        if (integerResult > 0 || feet == 0 || (fixFeetAndInchesFormatting && num > 0))
                            builder.Append(units.LengthProperties.SecondSymbol);
                    }
                    else
                        builder.Append(units.LengthProperties.Symbol);
                }
            }
            // Otherwise, we're dealing with decimals.  Convert to the appropriate value.
            else if (units.LengthProperties.Type == LengthType.FEETANDINCH)
            {
                // divisor stays 0 on the fractional branch. It is read only on the non-fractional
                // branch, where it is always set.
                double divisor = 0;
                if (units.LengthProperties.IsFractional)
                    decimalValue = Math.Round(decimalValue / units.LengthProperties.LargestDenominator, nDecimalPlaces);
                else
                {
                    divisor = Math.Pow(10, nDecimalPlaces);
                    decimalValue = Math.Round(decimalValue * divisor) / divisor;
                }

                // Split into whole feet and remaining inches.
                int feet = (int)(decimalValue / 12);
                // For example, 65.5 inches gives 5 feet and 5.5 inches. Negatives never reach here
                // with a sign, because the magnitude was taken above.
                double inches = decimalValue - feet * 12;
                if (inches == 0 && feet == 0)
                    builder.Append("0");
                else
                {
                    if (feet > 0)
                    {
                        builder.Append($"{feet}{units.LengthProperties.Symbol}");

                        // Inches are rounded again after the subtraction to clear floating-point
                        // noise.
                        if (units.LengthProperties.IsFractional)
                            inches = Math.Round(inches, nDecimalPlaces);
                        else
                            inches = Math.Round(inches * divisor) / divisor;

                        if (inches != 0)
                            builder.Append(" ");
                    }

                    if (inches != 0)
                    {
                        // inches.ToString() follows the current culture, and
                        // AddLeadingTrailingZeros looks for that culture's separator.
                        builder.Append(useSimpleConvert ? inches.ToString() : Value.Format(inches));
                        AddLeadingTrailingZeros(builder, units);

                        if (!isAnnotation && units.LengthProperties.SymbolDisplay || isAnnotation && units.LengthProperties.AnnotationSymbolDisplay)
                            builder.Append(units.LengthProperties.SecondSymbol);
                    }
                }
            }
            else
            {
                // Only want to convert first.  Otherwise, we'll run into floating point issues.
                if (units.LengthProperties.IsFractional)
                    decimalValue = Math.Round(decimalValue / units.LengthProperties.LargestDenominator, nDecimalPlaces);
                else if (formatOptions.RoundDecimalValue)
                {
                    // Rounds, but only if the user wishes to.
                    double divisor = Math.Pow(10, nDecimalPlaces);
                    decimalValue = Math.Round(decimalValue * divisor) / divisor;
                }

                // Set the string format, start first with comma delimiters using a culturally-insensitive separator.
                string decimalCommaFormat = string.Empty;

                // Check for delimiters with the formatting option
                if (isStatusBar && formatOptions.AddDelimiters)
                {
                    // Append appropriate decimal formatting.
                    decimalCommaFormat = "#,0";

                    // append the separator for the decimals.
                    if (nDecimalPlaces > 0)
                    {
                        // The "#" digits drop trailing zeros. AddLeadingTrailingZeros can pad them
                        // back when the units ask for trailing zeros.
                        decimalCommaFormat += ".";
                        for (int i = 0; i < nDecimalPlaces; ++i)
                        {
                            decimalCommaFormat += "#";
                        }
                    }
                }

                // Select which conversion to use.
                builder.Append(useSimpleConvert ? decimalValue.ToString(decimalCommaFormat).ToLower() : Value.Format(decimalValue).ToLower());

                // append leading and training zeros for decimals
                AddLeadingTrailingZeros(builder, units);

                // The status bar puts a space between the number and the symbol. Other callers
                // join them with no space.
                if (isStatusBar)
                    builder.Append(" ");

                // finally add (user's selected) distance unit
                if (!isAnnotation && units.LengthProperties.SymbolDisplay || isAnnotation && units.LengthProperties.AnnotationSymbolDisplay)
                {
                    builder.Append(units.LengthProperties.Symbol);
                }
            }
            return builder.ToString();
        }

        public static void AddLeadingTrailingZeros(StringBuilder userString, IUnits units)
        {
            // A null units argument makes the overload below return without changes, so the 0
            // passed here is never used.
            AddLeadingTrailingZeros(userString, units, units == null ? 0 : units.LengthProperties.DecimalPlaces);
        }

        public static void AddLeadingTrailingZeros(StringBuilder userString, IUnits units, int nDecimalPlaces)
        {
            if (units == null)
                return;

            if (userString == null)
                return;

            if (units.LengthProperties.TrailingZeros)
                AddTrailingZeros(userString, nDecimalPlaces);
        }

        /// <summary>
        /// Pads the fraction digits with zeros to nDecimalPlaces, adding the current culture's
        /// separator if it is missing. For example, "2" with 3 places becomes "2.000". Exponent
        /// strings are left alone, and a string that already has more digits is not shortened.
        /// </summary>
        public static void AddTrailingZeros(StringBuilder userString, int nDecimalPlaces)
        {
            if (userString == null)
                return;

            var separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string strValue = userString.ToString().ToLower();

            // no checking of trailing zeroes for e-notation format 
            if (strValue.Contains("e"))
                return;

            if (!strValue.Contains(separator))
                userString.Append(separator);

            // The target length is the separator index + places + 1. That assumes a one-character
            // separator and that the separator is the last one in the string.
            while (userString.Length < userString.ToString().IndexOf(separator) + nDecimalPlaces + 1)
                userString.Append("0");
        }

        /// <summary>
        /// The product is computed in long before dividing, but the cast back to int can still
        /// overflow. Dividing by the GCD throws if either input is 0.
        /// </summary>
        public static int GetLcm(int a, int b)
        {
            a = Math.Abs(a);
            b = Math.Abs(b);
            long gcd = GetGcd(a, b);
            return (int)((long)a * b / gcd);
        }

        /// <summary>
        /// Euclid's algorithm that stops early: a remainder of 1 means the numbers are coprime, so
        /// it returns 1. Callers pass a positive den; a den of 0 throws DivideByZeroException.
        /// </summary>
        public static int GetGcd(int num, int den)
        {
            var rem = num % den;
            while (rem > 1)
            {
                num = den;
                den = rem;
                rem = num % den;
            }

            return rem == 0 ? den : 1;
        }

        /// <summary>
        /// Evaluates the expression with the user's unit as the default and gives the result in
        /// system units. Any exception, NaN or infinity gives false with length left at 0 or the
        /// raw value.
        /// </summary>
        private static bool Parse(string str, string unitSymbol, System.Globalization.CultureInfo cultureInfo, out double length)
        {
            length = 0;
            try
            {
                UnitsConversion conversion = ExpressionParser.GetUnitsConversion(unitSymbol);
                ExpressionParser exParser = new ExpressionParser();
                Expression exp = exParser.Parse(str, conversion, cultureInfo, false);

                length = exp.Value;

                if (double.IsNaN(length) || double.IsInfinity(length))
                    return false;

                // These unit names are compared against localized resource strings using the
                // current culture, so the match depends on the UI language. The results for these
                // small units are multiplied by 1000.
                if ((conversion.Name.Equals(Properties.Resources.UnitMicrometer, StringComparison.CurrentCultureIgnoreCase))
                    || (conversion.Name.Equals(Properties.Resources.UnitMicrometerSymb, StringComparison.CurrentCultureIgnoreCase))
                    || (conversion.Name.Equals(Properties.Resources.UnitNanometer, StringComparison.CurrentCultureIgnoreCase))
                    || (conversion.Name.Equals(Properties.Resources.UnitMils, StringComparison.CurrentCultureIgnoreCase))
                    || (conversion.Name.Equals(Properties.Resources.UnitMil, StringComparison.CurrentCultureIgnoreCase)))
                    length = length * 1000.0;

                // Results in these large units are divided by 1000.
                if ((conversion.Name.Equals(Properties.Resources.UnitKilometer, StringComparison.CurrentCultureIgnoreCase))
                    || (conversion.Name.Equals(Properties.Resources.UnitMileShort, StringComparison.CurrentCultureIgnoreCase))
                    || (conversion.Name.Equals(Properties.Resources.UnitMileFull, StringComparison.CurrentCultureIgnoreCase)))
                    length = length / 1000.0;

                // Parses whose absolute result is above 86421 are rejected, while length keeps the
                // value.
                if (Math.Abs(length) > 86421)
                    return false;

                return true;
            }
            catch (Exception)
            { }

            return false;
        }

        public static bool Parse( string str, IHasUnits hasUnits, out double systemLength )
        {
            return Parse( str, GetUnits( hasUnits ), out systemLength );
        }

        /// <summary>
        /// This function parses for units length.
        /// This is the most straightforward conversion to the systems units.
        /// </summary>
        /// <param name="str">User's input</param>
        /// <param name="units">units system to parse to.</param>
        /// <param name="systemLength">system-unit parsed value.</param>
        /// <returns></returns>
        public static bool Parse(string str, IUnits units, out double systemLength)
        {
            var lengthProperties = units.LengthProperties;
            // The unit symbol is the LengthType name in lower case, so ExpressionParser must know
            // each type name as a unit.
            var parsedValue = Parse(str, lengthProperties.Type.ToString().ToLower(), System.Globalization.CultureInfo.CurrentCulture, out systemLength);

            // In the large length scale for meters or feet the result is divided by 1000 once
            // more.
            if (parsedValue && lengthProperties.IsMetersOrFeetInLargeLengthScale)
                systemLength /= 1000;

            return parsedValue;
        }

        /// <summary>
        /// This function parses for units length with the cultureInfo.
        /// This is the most straightforward conversion to the systems units.
        /// </summary>
        /// <param name="str">User's input</param>
        /// <param name="cultureInfo">Culture info object.  This will be used in conjunction with the units parameter to pull units from trans_unit.</param>
        /// <param name="units">units system to parse to.</param>
        /// <param name="systemLength">system-unit parsed value.</param>
        /// <returns></returns>
        public static bool Parse(string str, IUnits units, System.Globalization.CultureInfo cultureInfo, out double systemLength)
        {
            var lengthProperties = units.LengthProperties;
            var parsedValue = Parse(str, lengthProperties.Type.ToString().ToLower(), cultureInfo, out systemLength);

            if (parsedValue && lengthProperties.IsMetersOrFeetInLargeLengthScale)
                systemLength /= 1000;

            return parsedValue;
        }

        /// <summary>
        /// This function looks for ".xxx" values in the user's input and determines whether that number of digits is accurate.
        /// If the userValue and the rounded user value to that decimal-position are always within the 13th decimal place, then it can be count
        /// as accurate.
        /// </summary>
        /// <param name="numberOfDigits"></param>
        /// <returns></returns>
        public static bool ParseNumberOfDigits(string userString, double userValue, double relativeAccuracy, out int numberOfDigits)
        {
            // Starts from the longest decimal run typed by the user, capped at 12. It then widens
            // the places until rounding stays within 1e-12 absolute or within the relative
            // accuracy. If none fits by 12 places, it returns false with numberOfDigits at 13.
            LookForUserNumberOfDigits(userString, userValue, relativeAccuracy, out numberOfDigits);

            while (numberOfDigits <= 12)
            {
                var value = Math.Round(userValue, numberOfDigits);
                if (WithinTolerance(userValue, value, relativeAccuracy, 1e-12))
                    return true;

                numberOfDigits++;
            }
            return false;
        }

        /// <summary>
        /// Parses strings such as "3 mm^2". The exponent comes from the unit text and defaults to
        /// 1. The number is divided by the unit factor raised to that exponent.
        /// </summary>
        public static bool ParsePowerofLength(string strValue, IUnits units, out double newValue)
        {
            strValue = strValue.Replace(" ", string.Empty).ToLower();
            string numPart = ExpressionParser.ScanNumber(strValue, 0, System.Globalization.CultureInfo.CurrentCulture);
            string unitPart = strValue.Substring(numPart.Length);

            int exponent;
            string modSymbol;
            if( !LengthProperties.TryGetExponentSymbol( unitPart, out exponent, out modSymbol ) )
                exponent = 1;
            else
                unitPart = modSymbol;

            double result;
            // double.TryParse uses the current culture, matching the culture ScanNumber was given.
            if (!double.TryParse(numPart, out result))
                return TryGetHelper.Failed( out newValue);

            // No unit parts, just convert the number to the user value.
            if (string.IsNullOrEmpty(unitPart))
            {
                newValue = result / MathHelper.Pow( units.LengthFactor, exponent );
                return true;
            }

            UnitsConversion conversion;
            if (!ExpressionParser.UnitsLibrary.TryGetValue(unitPart, out conversion))
                return TryGetHelper.Failed( out newValue );

            // Dividing and then multiplying by LengthFactor cancels out, apart from rounding, so
            // the factor is the library unit's own conversion.
            double lengthFactor = conversion.Conversion / units.LengthFactor * units.LengthFactor;
            newValue = result / MathHelper.Pow(lengthFactor, exponent);
            return true;
        }

        /// <summary>
        /// Here the caller gives the exponent. A symbol carrying its own power, such as "m^3", is
        /// stripped to its base unit.
        /// </summary>
        public static bool ParsePowerofLength(string strValue, IUnits units, int exponent, out double newValue)
        {
            strValue = strValue.Replace(" ", string.Empty).ToLower();
            string numPart = ExpressionParser.ScanNumber(strValue, 0, System.Globalization.CultureInfo.CurrentCulture);
            string unitPart = strValue.Substring(numPart.Length);

            double result;
            if (!double.TryParse(numPart, out result))
                return TryGetHelper.Failed( out newValue );

            // No unit parts, just convert the number to the user value.
            if (string.IsNullOrEmpty(unitPart))
            {
                newValue = result / MathHelper.Pow( units.LengthFactor, exponent );
                return true;
            }

            // This will strip the units, i.e. if we have a "m^3m" , then it will set the unit part to 'm' with an exponent of 3.
            // This exponent replaces the current exponent.
            string strippedPart;
            if (LengthProperties.TryStripSymbol( unitPart, exponent, out strippedPart ))
                unitPart = strippedPart;

            UnitsConversion conversion;
            if (!ExpressionParser.UnitsLibrary.TryGetValue(unitPart, out conversion))
                return TryGetHelper.Failed( out newValue );

            double lengthFactor = conversion.Conversion / units.LengthFactor * units.LengthFactor;
            newValue = result / MathHelper.Pow(lengthFactor, exponent);
            return true;
        }

        /// <summary>
        /// If the absolutie error is small, return true. Relative error otherwise.
        /// </summary>
        /// <param name="a">User Input value.</param>
        /// <param name="b">Rounded Value</param>
        /// <param name="relativeTolerance">Relative tolerance</param>
        /// <param name="absoluteTolerance">Absolute Tolerance</param>
        /// <returns></returns>
        static bool WithinTolerance(double a, double b, double relativeTolerance, double absoluteTolerance)
        {
            var absoluteError = Math.Abs(a - b);
            // Passes if the absolute gap is below absoluteTolerance, or within relativeTolerance
            // of the mean magnitude. For example, a and b near 100 with a relative tolerance of
            // 1e-6 allow a gap of 1e-4.
            return absoluteError < absoluteTolerance || absoluteError <= relativeTolerance * 0.5 * Math.Abs(a + b);
        }

        class DecimalRegex
        {
            DecimalRegex()
            {
                // Matches a '.' or ',' followed by digits, so either decimal separator is counted
                // whatever the culture.
                decimalRegex = new Regex(@"[\.,]\d+");
            }

            public static DecimalRegex Instance => Singleton<DecimalRegex>.Instance;

            public Regex Regex => decimalRegex;
            private readonly Regex decimalRegex;
        }

        /// <summary>
        ///  This function will look for the larget .xxx decimal place requested by the user.
        /// </summary>
        /// <param name="userString"></param>
        /// <returns></returns>
        static void LookForUserNumberOfDigits(string userString, double userValue, double relativeAccuracy, out int numberOfDigits)
        {
            // Look for the longest .xxx component, i.e. 1.2345435 has ".2345435", 8 characters.  8-1 = 7.
            numberOfDigits = 0;
            // Every match is counted, so "1.5 + 2.125" yields 3.
            foreach ( Match match in DecimalRegex.Instance.Regex.Matches( userString ) )
                numberOfDigits = Math.Max( numberOfDigits, match.Value.Length - 1);

            // Cap it at 12.
            numberOfDigits = Math.Min(numberOfDigits, 12);
        }

        /// <summary>
        /// Used in favor of just using `units ?? Units.Default;` in order to issue warnings for
        /// which overloads are actually used.
        /// </summary>
        static IUnits GetUnits(IUnits units) => units ?? Units.Default;

        /// <summary>
        /// Used in favor of just using `hasUnits?.Units ?? Units.Default` in order to issue warnings for
        /// which overloads are actually used.
        /// </summary>
        static IUnits GetUnits(IHasUnits hasUnits) => hasUnits == null ? Units.Default : GetUnits(hasUnits.Units);
    }
}
