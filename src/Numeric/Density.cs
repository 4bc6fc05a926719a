using System;

namespace OblaLio.Numeric
{
    /// <summary>
    /// Provides static methods for converting, formatting and parsing densities.
    /// </summary>
    public static class Density
    {
        /// <summary>
        /// Evaluates a string containing Density Units and returns it as a double
        /// Handles the unit replacement from x_y3 to x/y^3
        /// </summary>
        /// <param name="userStr"></param>
        /// <param name="units"></param>
        /// <returns></returns>
        public static double? Parse(string userStr, IUnits units)
        {
            // The last conversion factor will be applied off the defaults
            UnitsConversion resolved = new UnitsConversion("unit", 1, UnitsConversionType.Density);

            // Lowercasing here makes all of the following unit matching case insensitive. A null
            // string throws.
            userStr = userStr.ToLower();

            // The "^-3" form must not be at index 0. Example: "2 kg m^-3" becomes "2 kg/m^3".
            bool rationaliseFlag = ((userStr.IndexOf("/") < 0) && (userStr.IndexOf("^3") < 0) && (userStr.IndexOf("^-3") > 0));
            bool convertToExponent = userStr.IndexOf("m3") > 0 || userStr.IndexOf("in3") > 0 || userStr.IndexOf("ft3") > 0;
            // Both these checks require the match after index 0, so a leading number is needed.
            // Example: "2 kg_m3" becomes "2 kg/m^3".
            bool convertToInverseExponent = userStr.IndexOf("_") > 0;

            if (rationaliseFlag)
            {
                string[] units_str_array = userStr.Split(' ');

                // Only a space-separated "number mass length" triple is rewritten; any other shape
                // is passed through unchanged.
                if (units_str_array.Length == 3)
                {
                    // Generate a rationalised unit string
                    userStr = units_str_array[0] + " " + units_str_array[1] + "/" + units_str_array[2];
                    userStr = userStr.Replace("^-3", "^3");
                }
            }
            else if ((userStr.IndexOf("/") < 0) && (userStr.IndexOf("^3") < 0) && (convertToInverseExponent == true) && (convertToExponent == true) )
            {
                string[] units_str_array = userStr.Split(' ');

                if (units_str_array.Length == 2)
                {
                    string[] units_exponent_array = units_str_array[1].Split('_');

                    if (units_exponent_array.Length == 2)
                    {
                        // Generate a rationalised unit string
                        userStr = units_str_array[0] + " " + units_exponent_array[0] + "/" + units_exponent_array[1].Replace("3", "^3");
            }                        
                }
            }

            // Get rid of all the spaces
            string unit = userStr.Replace(" ", string.Empty).ToLower();
                                    
            // Get the number
            string number = ExpressionParser.ScanNumber(unit, 0, System.Globalization.CultureInfo.CurrentCulture);
            // Get the residual string after the number value has been removed
            string residual_string = unit.Substring(number.Length);
            // Convert the number string to a double

            bool success = false;

            // TryParse uses the current culture, the same culture ScanNumber uses above.
            if (double.TryParse(number, out double value))
            {
                int rationalisedPosition = residual_string.IndexOf('/');
                int cubicSymbolPosition = residual_string.IndexOf("^3");

                // Check for a spliced rational direction unit expression
                if (rationalisedPosition > 0 && cubicSymbolPosition == (residual_string.Length - 2))
                {
                    string mass_expression = residual_string.Substring(0, rationalisedPosition);
                    string length_expression = residual_string.Substring(rationalisedPosition + 1, residual_string.Length - (rationalisedPosition + 1) - 2);

                    // Null units are read as the default units, as in the fallback below.
                    IUnits documentUnits = units ?? Units.Default;
                    if (ResolveUnknown(mass_expression, documentUnits.DensitySymbolMass, documentUnits.DensityFactorMass, out var mass) &&
                        ResolveUnknown(length_expression, documentUnits.DensitySymbolLength, documentUnits.DensityFactorLength, out var length))
                    {
                        // The density factor is the mass factor divided by the cube of the length
                        // factor.
                        resolved = new UnitsConversion("converstion", mass.Conversion / length.Conversion / length.Conversion / length.Conversion, UnitsConversionType.Density);
                        success = true;
                    }
                }

                // An unrecognised or missing unit falls back to the document density factor, so
                // "2" and "2 foo/bar^3" are treated alike.
                if (!success)
                {
                    // Lookup the unit expression
                    if (units != null)
                    {
                        resolved = new UnitsConversion("default", units.DensityFactor, UnitsConversionType.Density);
                    }
                    else
                    {
                        resolved = new UnitsConversion("default", Units.Default.DensityFactor, UnitsConversionType.Density);
                    }
                }

                // Apply any resolved unit expression to the number
                return resolved.Evaluate(value);
            }

            // Null means no leading number could be parsed.
            return null;
        }


        /// <summary>
        /// A null density gives null. The value is rounded using the length decimal places.
        /// </summary>
        public static string Format(double? density, bool isAnnotation, IUnits units)
        {
            if (!density.HasValue)
                return null;

            // Convert the input internal value to the document defined unit.
            double value = Math.Round((double)density * units.DensityFactor, units.LengthProperties.DecimalPlaces);

            // Apply the right density symbol.
            if ((isAnnotation && units.AnnotationSymbolDisplay) ||
                (isAnnotation == false && units.SymbolDisplay))
                return value.ToString() + " " + units.DensitySymbol;
            else
                return value.ToString();
        }

        /// <summary>
        /// Formats a density value in kg/m3.
        /// </summary>
        /// <param name="density">The density, in kg/m3.</param>
        /// <param name="units">The tuple containing the length data</param>
        /// <returns>The density value, as a string.</returns>
        public static string Format(double? density,IUnits units)
        {
            // Convert the input internal value to the document defined unit.
            if (!density.HasValue)
                return null;

            // Unlike the overload above, this one does no rounding and uses no annotation setting.
            double value = (double)density * units.DensityFactor;

            if (units.SymbolDisplay == true)
            {
                return value.ToString() + " " + units.DensitySymbol;
            }
            else
                return value.ToString();
        }

        public static string FormatNumber(double? density, IUnits units)
        {
            // Null gives an empty string here, while Format gives null.
            if (!density.HasValue)
                return string.Empty;

            return ((double)density * units.DensityFactor).ToString();
        }

        /// <summary>
        /// The density argument is ignored; only the symbol is returned.
        /// </summary>
        public static string FormatUnits(double? density, IUnits units)
        {
            return units.DensitySymbol;
        }

        /// <summary>
        /// Tries to look up this term in the libraries relative to the input document units.
        /// If the units can't be found then return base conversion equal to 1
        /// The calling function can determine whether any scaling should be applied.
        /// </summary>
        private static bool ResolveUnknown(string unitString, string symbolFromUnits, double factorFromUnits, out UnitsConversion result)
        {
            result = new UnitsConversion("unknown", 1, UnitsConversionType.Density);

            // First check to see if we can resolve this using the known units conversion factories
            if (ExpressionParser.UnitsLibrary.TryGetValue(unitString, out result))
            {
                return true;
            }

            // If not, then try and resolve it using the current document units
            else if (unitString == symbolFromUnits)
            {
                result = new UnitsConversion(unitString, factorFromUnits, UnitsConversionType.Density);
                return true;
            }

            // On failure the caller should ignore result and fall back to the document factor.
            return false;
        }
    }
}
