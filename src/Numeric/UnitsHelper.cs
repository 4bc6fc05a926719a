/*
 * Maps LengthType and LengthScale values to a length-scale category and to numeric conversion
 * factors. GetLengthScale sorts unit types into Small, Normal or Large, and IsSmallUnit and
 * IsLargeUnit are shortcuts that assume Normal scale. GetModelerLengthFactor picks a factor from
 * ModelerLengthFactor and changes it for M and FEET when the scale is Large. GetMeterLengthFactor
 * picks from MeterLengthFactor and ignores scale.
 */
using System;

namespace OblaLio.Numeric
{
    public static class UnitsHelper
    {
        #region LengthScale

        //Central method to store conventions on length scale for the given unit type
        public static LengthScale GetLengthScale(LengthType lengthType, LengthScale scale = LengthScale.Normal)
        {
            // Only M and FEET depend on the scale argument: GetLengthScale(M, Large) gives Large
            // and GetLengthScale(M) gives Normal. uM, nM and MILS are always Small, and KM and
            // MILE are always Large, whatever scale is passed.
            if (lengthType == LengthType.uM || lengthType == LengthType.nM || lengthType == LengthType.MILS)
            {
                return LengthScale.Small;
            }
            else if (lengthType == LengthType.KM || lengthType == LengthType.MILE || IsMetersOrFeetInLargeLengthScale(scale, lengthType))
            {
                return LengthScale.Large;
            }
            else
            {
                return LengthScale.Normal;
            }
        }

        public static bool IsSmallUnit(LengthType lengthType)
        {
            // Passing Normal means M and FEET never count as large here, even in projects that use
            // Large scale.
            var scale = GetLengthScale(lengthType, LengthScale.Normal);
            return scale == LengthScale.Small;
        }

        public static bool IsLargeUnit(LengthType lengthType)
        {
            var scale = GetLengthScale(lengthType, LengthScale.Normal);
            return scale == LengthScale.Large;
        }


        /// <summary>
        /// In some cases numerical precision is hit if modeler length factor for meters (normal length scale) is used.
        /// To avoid this problem users prefer to have Meters in Mms (large length scale).
        /// </summary>
        public static bool IsMetersOrFeetInLargeLengthScale(LengthScale scale, LengthType type)
        {
            // Scale None, Small or Normal gives false, as does any type other than M or FEET.
            return scale == LengthScale.Large && (type == LengthType.M || type == LengthType.FEET);
        }

        public static double GetModelerLengthFactor(ILengthProperties lengthProperties)
        {
            // Uses the properties' Type and LengthScale, so a FEET entry at Large yields 1000
            // times the plain feet factor.
            return GetModelerLengthFactor(lengthProperties.Type, lengthProperties.LengthScale);
        }

        public static double GetModelerLengthFactor(LengthType t, LengthScale ut = LengthScale.Normal)
        {
            switch (t)
            {
                case LengthType.KM: return ModelerLengthFactor.KiloMeters;
                // At Large scale, meters take the millimeter factor instead of the meter factor;
                // any other scale, None included, gives the meter factor.
                case LengthType.M: return ut == LengthScale.Large ? ModelerLengthFactor.Millimeters : ModelerLengthFactor.Meters;
                case LengthType.CM: return ModelerLengthFactor.Centimeters;
                case LengthType.MM: return ModelerLengthFactor.Millimeters;
                case LengthType.uM: return ModelerLengthFactor.Micrometers;
                case LengthType.nM: return ModelerLengthFactor.Nanometers;
                case LengthType.MILE: return ModelerLengthFactor.Miles;
                case LengthType.FEET: return ut == LengthScale.Large ? 1000.0 * ModelerLengthFactor.Feet : ModelerLengthFactor.Feet;
                case LengthType.INCHES: return ModelerLengthFactor.Inches;
                case LengthType.FEETANDINCH: return ModelerLengthFactor.Inches;
                case LengthType.MILS: return ModelerLengthFactor.Mils;
                // Every declared LengthType has a case, so 1.0 is returned only for an undefined
                // value cast to LengthType.
                default: return 1.0;
            }
        }

        /// <summary>
        /// There is no scale parameter, so M and FEET give the same factor here whatever
        /// LengthScale the project uses.
        /// </summary>
        public static double GetMeterLengthFactor(LengthType t)
        {
            switch (t)
            {
                case LengthType.KM: return MeterLengthFactor.KiloMeters;
                case LengthType.M: return MeterLengthFactor.Meters;
                case LengthType.CM: return MeterLengthFactor.Centimeters;
                case LengthType.MM: return MeterLengthFactor.Millimeters;
                case LengthType.uM: return MeterLengthFactor.Micrometers;
                case LengthType.nM: return MeterLengthFactor.Nanometers;
                case LengthType.MILE: return MeterLengthFactor.Miles;
                case LengthType.FEET: return MeterLengthFactor.Feet;
                case LengthType.INCHES: return MeterLengthFactor.Inches;
                case LengthType.FEETANDINCH: return MeterLengthFactor.Inches;
                case LengthType.MILS: return MeterLengthFactor.Mils;
                default: return 1;
            }
        }

        #endregion
    }
}
