using System;

namespace OblaLio.Numeric
{
    /// <summary>
    /// Provides static methods for converting volumes.
    /// </summary>
    public static class Volume
    {
        /// <summary>
        /// Converts a volume value to the specified unit.
        /// </summary>
        /// <param name="systemVolume">The volume, in internal units.</param>
        /// <param name="units">The tuple containing the length data</param>
        /// <returns>The volume, in the specified units.</returns>
        public static double ConvertTo(double systemVolume, IUnits units)
        {
            // Volume scales by the cube of the length factor. For example, a factor of 10 turns 2
            // into 2000.
            return systemVolume * units.LengthFactor *
               units.LengthFactor * units.LengthFactor;
        }

        /// <summary>
        /// Converts a volume value to the specified unit.
        /// </summary>
        /// <param name="systemVolume">The volume, in internal units.</param>
        /// <param name="hasUnits">The hasUnits property from the document or object</param>
        /// <returns>The volume, in the specified units.</returns>
        public static double ConvertTo(double systemVolume, IHasUnits hasUnits)
        {
            return ConvertTo(systemVolume, GetUnits(hasUnits));
        }

        /// <summary>
        /// Converts a volume value to the specified unit.
        /// </summary>
        /// <param name="systemVolume">The volume, in internal units.</param>
        /// <param name="lengthType">The units properties to use during the evaluation</param>
        /// <returns>The volume, in the specified units.</returns>
        public static double ConvertTo(double systemVolume, LengthType lengthType)
        {
            // This always uses the Normal length scale, whatever the document's scale is.
            return systemVolume * UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal) *
               UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal) *
               UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal);
        }

        /// <summary>
        /// Converts an volume value in the specified unit to a value in internal units.
        /// </summary>
        /// <param name="unitsVolume">The volume, in the specified unit.</param>
        /// <param name="hasUnits">The hasUnits property from the document or object</param>
        /// <returns>The volume, in internal units.</returns>
        public static double ConvertFrom(double unitsVolume, IHasUnits hasUnits)
        {
            return ConvertFrom(unitsVolume, GetUnits(hasUnits));
        }

        /// <summary>
        /// Converts an volume value in the specified unit to a value in internal units.
        /// </summary>
        /// <param name="unitsVolume">The volume, in the specified unit.</param>
        /// <param name="units">The tuple containing the length data</param>
        /// <returns>The volume, in internal units.</returns>
        public static double ConvertFrom(double unitsVolume, IUnits units)
        {
            double value = unitsVolume /
                (units.LengthFactor * units.LengthFactor *
                 units.LengthFactor);

            // Results below double.Epsilon are denormals; they are flushed to exactly 0.
            if (Math.Abs(value) < double.Epsilon)
            {
                return 0;
            }

            return value;
        }

        /// <summary>
        /// Converts an volume value in the specified unit to a value in internal units.
        /// </summary>
        /// <param name="unitsVolume">The volume, in the specified unit.</param>
        /// <param name="lengthType">The units properties to use during the evaluation</param>
        /// <returns>The volume, in internal units.</returns>
        public static double ConvertFrom(double unitsVolume, LengthType lengthType)
        {
            double value = unitsVolume /
                (UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal) * UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal) *
                 UnitsHelper.GetModelerLengthFactor(lengthType, LengthScale.Normal));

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
