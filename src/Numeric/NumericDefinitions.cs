/*
 * Defines conversion factors, each giving how many of a unit make up one base unit (meter, second
 * or radian), so a base value times a factor gives the value in that unit. The modeler length
 * table rescales the smallest and largest units by a thousand in opposite directions.
 * DensityProperties bundles a mass unit and a length unit with their factors and display symbols.
 * The symbols it stores pass through a lookup dictionary built once from the metric, imperial and
 * mass symbol sets, including again after deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using OblaLio.Properties;

namespace OblaLio.Numeric
{
    #region Factors
    public static class MeterLengthFactor
    {
        public static readonly double Meters = 1.0;
        public static readonly double Centimeters = 100.0;
        public static readonly double Millimeters = 1000.0;
        /// <summary>
        /// 1000 / 25.4 gives about 39.37 inches per meter, and feet and yards divide down from it
        /// to about 3.281 and 1.094.
        /// </summary>
        public static readonly double Inches = Millimeters / 25.4;
        public static readonly double Feet = Inches / 12.0;
        public static readonly double Yards = Feet / 3.0;

        public static readonly double Micrometers = 1000.0 * 1000.0;
        public static readonly double Nanometers = 1000.0 * 1000.0 * 1000.0;
        /// <summary>
        /// Mils are thousandths of an inch, about 39370 per meter, and miles come to about 0.000621
        /// per meter.
        /// </summary>
        public static readonly double Mils = Inches * 1000.0;
        public static readonly double KiloMeters = Meters / 1000.0;
        public static readonly double Miles = Yards / 1760.0;
    }

    public static class ModelerLengthFactor
    {
        /// <summary>
        /// Small units are divided by 1000 and large units by 1/1000, which multiplies them by
        /// 1000. So this table differs from MeterLengthFactor only for micrometers, nanometers,
        /// mils, kilometers and miles.
        /// </summary>
        internal static readonly double SmallLengthUnitFactorToModeler = 1000.0;
        internal static readonly double LargeLengthUnitFactorToModeler = 1.0 / 1000.0;

        public static readonly double Meters = 1.0;
        public static readonly double Centimeters = 100.0;
        public static readonly double Millimeters = 1000.0;
        public static readonly double Inches = Millimeters / 25.4;
        public static readonly double Feet = Inches / 12.0;
        public static readonly double Yards = Feet / 3.0;

        /// <summary>
        /// Example: micrometers give 1e6 / 1000 = 1000, nanometers 1e6, mils about 39.37,
        /// kilometers 0.001 / 0.001 = 1 and miles about 0.621.
        /// </summary>
        public static readonly double Micrometers = 1000.0 * 1000.0 / SmallLengthUnitFactorToModeler;
        public static readonly double Nanometers = 1000.0 * 1000.0 * 1000.0 / SmallLengthUnitFactorToModeler;
        public static readonly double Mils = Inches * 1000.0 / SmallLengthUnitFactorToModeler;
        public static readonly double KiloMeters = Meters / 1000.0 / LargeLengthUnitFactorToModeler;
        public static readonly double Miles = Yards / 1760.0 / LargeLengthUnitFactorToModeler;
    }

    public static class TimeFactor
    {
        public static readonly double Seconds = 1.0;
        /// <summary>
        /// These are minutes, hours and days per second, so they shrink: 1/60, 1/3600 and 1/86400.
        /// </summary>
        public static readonly double Minutes = Seconds / 60.0;
        public static readonly double Hours = Minutes / 60.0;
        public static readonly double Days = Hours / 24.0;
    }

    public static class AngleFactor
    {
        public static readonly double Radians = 1.0;
        /// <summary>
        /// About 57.2958 degrees per radian, which gives about 3437.75 arc minutes and 206264.8 arc
        /// seconds.
        /// </summary>
        public static readonly double Degrees = 180 / Math.PI;
        public static readonly double Minutes = Degrees * 60;
        public static readonly double Seconds = Minutes * 60;
    }

    public static class ExpressionAngleFactor
    {
        public const string Rad = "rad";
        public const string Deg = "deg";
        public const string Min = "min";
        public const string Sec = "sec";

        /// <summary>
        /// Same numeric values as AngleFactor, kept beside the short unit name constants above.
        /// </summary>
        public static readonly double Radians = 1.0;
        public static readonly double Degrees = 180 / Math.PI;
        public static readonly double Minutes = Degrees * 60;
        public static readonly double Seconds = Minutes * 60;
    }
    #endregion

    #region Densities

    [Serializable]
    public class DensityProperties : IDeserializationCallback
    {
        #region Initialization, Construction
        /// <summary>
        /// Shared by all instances. The static constructor fills it, and the language runs that
        /// before any instance field initializer below can call GetStandardString.
        /// </summary>
        private static readonly Dictionary<string, string> standardStringDictionary;

        static DensityProperties()
        {
            standardStringDictionary = new Dictionary<string, string>();
            standardStringDictionary.AddStandardStrings(LengthProperties.MetricSymbols);
            standardStringDictionary.AddStandardStrings(LengthProperties.ImperialSymbols);
            standardStringDictionary.AddStandardStrings(LengthProperties.AlternateImperialSymbols);
            standardStringDictionary.AddStandardStrings(Units.StandardMassTypeStrings);
        }

        private static string GetStandardString(string value)
        {
            return standardStringDictionary.GetStandardString(value);
        }

        /// <summary>
        /// These initializers give the private parameterless constructor a grams and millimeters
        /// default, and the default symbols go through the same lookup as any other.
        /// </summary>
        private ExtensibleEnum<MassType> massType = OblaLio.Numeric.MassType.GRAMS;

        private ExtensibleEnum<LengthType> lengthType = OblaLio.Numeric.LengthType.MM;

        private string massSymbol = GetStandardString(Resources.UnitG);
        private string lengthSymbol = GetStandardString(Resources.UnitMM);

        /// <summary>
        /// The mass factor comes from Units and the length factor from UnitsHelper at
        /// LengthScale.Normal, not from the constant tables above.
        /// </summary>
        private double massFactor = Units.GetMassFactor(OblaLio.Numeric.MassType.GRAMS);
        private double lengthFactor = UnitsHelper.GetModelerLengthFactor(OblaLio.Numeric.LengthType.MM, LengthScale.Normal);

        private DensityProperties() { }

        /// <summary>
        /// Types and factors are stored as given, with no check that they match the symbols. Only
        /// the two symbols are normalized through the lookup.
        /// </summary>
        public DensityProperties(ExtensibleEnum<MassType> massType, ExtensibleEnum<LengthType> lengthType,
      double massFactor, double lengthFactor,
      string massSymbol, string lengthSymbol)
        {
            this.massType = massType;
            this.lengthType = lengthType;
            this.massFactor = massFactor;
            this.lengthFactor = lengthFactor;
            this.massSymbol = GetStandardString(massSymbol);
            this.lengthSymbol = GetStandardString(lengthSymbol);
        }

        /// <summary>
        /// Symbols are copied as they are, without another lookup, since the source already holds
        /// looked-up values.
        /// </summary>
        public DensityProperties(DensityProperties other)
        {
            this.massType = other.MassType;
            this.lengthType = other.LengthType;
            this.massFactor = other.MassFactor;
            this.lengthFactor = other.LengthFactor;
            this.massSymbol = other.MassSymbol;
            this.lengthSymbol = other.LengthSymbol;
        }

        /// <summary>
        /// Returns a copy of the argument, and the instance it is called on takes no part.
        /// </summary>
        public DensityProperties CreateLocalCopy(DensityProperties other)
        {
            return new DensityProperties(other);
        }

        public DensityProperties CreateLocalCopy()
        {
            return new DensityProperties(this);
        }

        /// <summary>
        /// The metric default pairs grams with centimeters from the modeler length table, where
        /// centimeters is 100. The raw resource symbols are normalized by the constructor.
        /// </summary>
        public static DensityProperties DefaultMetricDensityProperties()
        {
            return new DensityProperties(OblaLio.Numeric.MassType.GRAMS, OblaLio.Numeric.LengthType.CM, OblaLio.Numeric.MassFactor.Grams,
              ModelerLengthFactor.Centimeters, Resources.UnitG, Resources.UnitCM);
        }

        public static DensityProperties DefaultImperialDensityProperties()
        {
            return new DensityProperties(OblaLio.Numeric.MassType.OUNCES, OblaLio.Numeric.LengthType.INCHES, OblaLio.Numeric.MassFactor.Ounces,
              ModelerLengthFactor.Inches, Resources.UnitOZ, Resources.UnitINCH);
        }

        /// <summary>
        /// Same as the metric default, but with millimeters at a factor of 1000.
        /// </summary>
        public static DensityProperties DefaultMetricMMDensityProperties()
        {
            return new DensityProperties(OblaLio.Numeric.MassType.GRAMS, OblaLio.Numeric.LengthType.MM, OblaLio.Numeric.MassFactor.Grams,
              ModelerLengthFactor.Millimeters, Resources.UnitG, Resources.UnitMM);
        }
        #endregion

        /// <summary>
        /// Compares all six fields. Factors must match exactly as doubles, so values that differ
        /// only by rounding compare unequal, while symbols compare by string value. This is an
        /// overload that takes a DensityProperties, not an override of object.Equals.
        /// </summary>
        public bool Equals(DensityProperties other)
        {
            if (other == null)
                return false;
            if (this.massType != other.MassType)
                return false;
            if (this.lengthType != other.LengthType)
                return false;
            if (this.lengthSymbol != other.LengthSymbol)
                return false;
            if (this.massFactor != other.MassFactor)
                return false;
            if (this.massSymbol != other.MassSymbol)
                return false;
            if (this.lengthFactor != other.LengthFactor)
                return false;
            return true;
        }

        #region Properties
        public ExtensibleEnum<MassType> MassType { get { return massType; } set { massType = value; } }
        public ExtensibleEnum<LengthType> LengthType { get { return lengthType; } set { lengthType = value; } }

        /// <summary>
        /// The setters normalize through the lookup, so symbols assigned later stay consistent with
        /// those set at construction.
        /// </summary>
        public string MassSymbol { get { return massSymbol; } set { massSymbol = GetStandardString(value); } }
        public string LengthSymbol { get { return lengthSymbol; } set { lengthSymbol = GetStandardString(value); } }

        public double MassFactor { get { return massFactor; } set { massFactor = value; } }

        public double LengthFactor { get { return lengthFactor; } set { lengthFactor = value; } }
        #endregion

        /// <summary>
        /// Formatter-based deserialization restores fields without running constructors or field
        /// initializers, so the restored symbols have skipped the lookup until each is assigned
        /// back through its property.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            // Sets the symbol strings to standard strings.
            this.MassSymbol = this.massSymbol;
            this.LengthSymbol = this.lengthSymbol;
        }
    }
    #endregion
}
