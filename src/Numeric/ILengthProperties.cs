/*
 * Defines the settings for one length unit: precision, fractional and symbol display, tick
 * intervals, LengthType and LengthScale. It supports equality through IEquatable and keeps unknown
 * XML data through the serialization interfaces. CreateLocalCopy returns a concrete
 * LengthProperties, and CopyFrom takes its settings from another instance.
 */
using System;
using OblaLio.Xml.Serialization;

namespace OblaLio.Numeric
{
    public interface ILengthProperties : IEquatable<ILengthProperties>, IHasXmlUnknownData, IXmlUnknownDataEventProvider
    {
        int DecimalPlaces { get; }
        int AngularPrecision { get; }
        bool AngularTrailingZeros { get; }
        double Factor { get; }
        string FractionSeparator { get; }
        bool IsFractional { get; }
        int LargestDenominator { get; }
        int MinorsInMajor { get; }
        double MinorTickInterval { get; }
        string SecondSymbol { get; }
        string Symbol { get; }
        bool SymbolDisplay { get; }
        bool AnnotationSymbolDisplay { get; }
        bool TrailingZeros { get; }
        /// <summary>
        /// LengthScale may be None (-1), the raw unprocessed value;
        /// UnitsHelper.GetModelerLengthFactor treats None like Normal for M and FEET.
        /// </summary>
        LengthScale LengthScale { get; }
        LengthType Type { get; }
        bool IsAlternateSymbol { get; }

        /// <summary>
        /// Returns the copy as the concrete LengthProperties type.
        /// </summary>
        LengthProperties CreateLocalCopy();
        void CopyFrom(ILengthProperties other);

        bool IsMetersOrFeetInLargeLengthScale { get; }
    }
}
