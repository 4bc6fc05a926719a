/*
 * Describes a whole unit system: metric or imperial type, length, mass, time, angle and density
 * factors and symbols, length-scale flags, text height and angular units, and dimension display
 * options such as dual or nearest-fraction display. Length details come through LengthProperties
 * and density details through DensityProperties. Like ILengthProperties it supports equality and
 * keeps unknown XML data. CreateLocalCopy returns a concrete Units, and CopyFrom takes settings
 * from another instance.
 */
using System;
using OblaLio.Xml.Serialization;

namespace OblaLio.Numeric
{
    public interface IUnits : IEquatable<IUnits>, IHasXmlUnknownData, IXmlUnknownDataEventProvider
    {
        UnitsType UnitsType { get; }
        string Name { get; }
        bool IsMetric { get; }

        bool IsLengthScaleSmall { get; }
        /// <summary>
        /// This flag and the two below carry the Obsolete attribute, so callers get a warning; each
        /// sits beside a non-obsolete IsLengthScale flag.
        /// </summary>
        [Obsolete("Temporary")]
        bool IsSmallUnitType { get; }

        bool IsLengthScaleLarge { get; }
        [Obsolete("Temporary")]
        bool IsLargeUnitType { get; }

        bool IsLengthScaleExtreme { get; }
        [Obsolete("Temporary")]
        bool IsExtremeUnits { get; }

        double GetExtremeUnitScaleFactorToModeler();

        //Primary functions for length units retrieval
        double LengthFactor { get; }
        double LengthConversionFactorToModeler(LengthType sourceLengthType);

        ILengthProperties LengthProperties { get; }

        /// <summary>
        /// MassFactor and AngleFactor are the only factor properties with setters; LengthFactor,
        /// TimeFactor and the density factors are read-only.
        /// </summary>
        double MassFactor { get; set; }
        double TimeFactor { get; }
        double AngleFactor { get; set; }

        /// <summary>
        /// Returns the copy as the concrete Units type.
        /// </summary>
        Units CreateLocalCopy();
        void CopyFrom(IUnits other);

        bool SameUnitSystemAs(IUnits other);

        TextHeightUnits TextHeightUnits { get; set; }
        ExtensibleEnum<TextHeightUnits> ExtensibleTextHeightUnits { get; }
        ExtensibleEnum<MassType> MassType { get; }
        string MassSymbol { get; set; }
        bool SymbolDisplay { get; }
        bool AnnotationSymbolDisplay { get; }

        //Density Units
        string DensitySymbol { get; }
        string DensitySymbolMass { get; }
        string DensitySymbolLength { get; }

        ExtensibleEnum<MassType> DensityTypeMass { get; }
        ExtensibleEnum<LengthType> DensityTypeLength { get; }

        double DensityFactor { get; }
        double DensityFactorMass { get; }
        double DensityFactorLength { get; }

        DensityProperties DensityProperties { get; }
        bool DerivedDensity { get; }

        //Other properties
        bool DualDimensionDisplay { get; }
        ExtendedDimensionDisplay ExtendedDisplay { get; }

        bool UseTightTolerance { get; }
        int NearestFractionLargestDenominator { get; }
        bool ShowNearestFromBothSides { get; }
        int GetOffsetNumberOfDigits(IUnits other);

        ExtensibleEnum<AngularUnits> AngularUnits { get; }

        bool UseWorkbenchProjectUnit { get; }
    }
}
