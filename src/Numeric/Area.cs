using System;
using System.Linq;

namespace OblaLio.Numeric
{
    /// <summary>
    /// Provides static methods for converting areas.
    /// </summary>
    public static class Area
    {
        /// <summary>
        /// Converts an area value to the specified unit.
        /// </summary>
        /// <param name="systemArea">The area, in internal units.</param>
        /// <param name="units">The tuple containing the length data</param>
        /// <returns>The area, in the specified units.</returns>
        public static double ConvertTo(double systemArea, IUnits units)
        {
            // Area scales by the square of the length factor. For example, a factor of 1000 turns
            // 0.002 into 2000.
            return systemArea * units.LengthFactor *
               units.LengthFactor;
        }

        /// <summary>
        /// Converts an area value to the specified unit.
        /// </summary>
        /// <param name="systemArea">The area, in internal units.</param>
        /// <param name="hasUnits">The hasUnits property from the document or object</param>
        /// <returns>The area, in the specified units.</returns>
        public static double ConvertTo(double systemArea, IHasUnits hasUnits)
        {
            return ConvertTo(systemArea, GetUnits(hasUnits));
        }

        /// <summary>
        /// Converts an area value to the specified unit.
        /// </summary>
        /// <param name="systemArea">The area, in internal units.</param>
        /// <param name="lengthType">The lengthType</param>
        /// <returns>The area, in the specified units.</returns>
        public static double ConvertTo(double systemArea, LengthType lengthType)
        {
            // This always uses the Normal length scale, whatever the document's scale is.
            return systemArea * UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal) *
               UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal);
        }


        /// <summary>
        /// Converts an area value in the specified unit to a value in internal units.
        /// </summary>
        /// <param name="unitsArea">The area, in the specified unit.</param>
        /// <param name="hasUnits">The hasUnits property from the document or object</param>
        /// <returns>The area, in internal units.</returns>
        public static double ConvertFrom(double unitsArea, IHasUnits hasUnits)
        {
            return ConvertFrom(unitsArea, GetUnits(hasUnits));
        }

        /// <summary>
        /// Converts an area value in the specified unit to a value in internal units.
        /// </summary>
        /// <param name="unitsArea">The area, in the specified unit.</param>
        /// <param name="units">The tuple containing the length data</param>
        /// <returns>The area, in internal units.</returns>
        public static double ConvertFrom(double unitsArea, IUnits units)
        {
            double value = unitsArea /
                (units.LengthFactor * units.LengthFactor);

            // Results below double.Epsilon are denormals; they are flushed to exactly 0.
            if (Math.Abs(value) < double.Epsilon)
            {
                return 0;
            }

            return value;
        }


        /// <summary>
        /// Converts an area value in the specified unit to a value in internal units.
        /// </summary>
        /// <param name="unitsArea">The area, in the specified unit.</param>
        /// <param name="lengthType">The lengthType</param>
        /// <returns>The area, in internal units.</returns>
        public static double ConvertFrom(double unitsArea, LengthType lengthType)
        {
            // The divisor is the squared factor for the Normal scale, the inverse of the
            // LengthType overload of ConvertTo.
            double value = unitsArea /
                (UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal) * UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal));

            if (Math.Abs(value) < double.Epsilon)
            {
                return 0;
            }

            return value;
        }

        private static IUnits GetUnits(IUnits units)
        {
            return units ?? Numeric.Units.Default;
        }

        private static IUnits GetUnits(IHasUnits hasUnits)
        {
            // A null owner, or one whose Units is null, falls back to the default units.
            return hasUnits == null ? Numeric.Units.Default : GetUnits(hasUnits.Units);
        }
    }
}
