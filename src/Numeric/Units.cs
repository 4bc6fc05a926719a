/*
 * Models one unit system (mass, density, time, length, angle and text-height settings plus display
 * options) and keeps shared, process-wide sets of such systems. Instances come from the
 * constructors, the CreateDefault factories or copy operations. Derived values such as the density
 * factor and symbol, whether the system is metric, and conversion factors to modeler units are
 * computed from the stored fields on every read. A static constructor builds four shared instances
 * (metric, imperial and one secondary set for each) plus a separate default imperial set. The
 * static Default, Alternate and related setters copy new values into those instances in place, and
 * a single flag picks which system counts as the default.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using OblaLio.Xml.Serialization;

namespace OblaLio.Numeric
{
  /// <summary>
  /// Unit system whose length properties decide whether it is metric. Mass and density settings are
  /// held next to them. Unknown XML content is kept through the ExtensibleData base, and the
  /// equality check compares it.
  /// </summary>
  [Serializable]
  [XmlIgnoredObsoleteField("massSymbol")]
  [XmlIgnoredObsoleteField("massType")]
  [XmlIgnoredObsoleteField("densityTypeMass")]
  [XmlIgnoredObsoleteField("densityTypeLength")]
  [XmlIgnoredObsoleteField("densitySymbolMass")]
  [XmlIgnoredObsoleteField("densitySymbolLength")]
  [XmlIgnoredObsoleteField("densityFactorMass")]
  [XmlIgnoredObsoleteField("densityFactorLength")]
  public class Units : ExtensibleData, IUnits, IEquatable<IUnits>, IDeserializationCallback
  {
    /// <summary>
    /// The stored field is an ExtensibleEnum, so the getter casts it to the plain enum, while the
    /// setter stores the plain value directly.
    /// </summary>
    public ExtendedDimensionDisplay ExtendedDisplay { get { return (ExtendedDimensionDisplay)extendedInformationDisplay; } set { extendedInformationDisplay = value; } }
    public int NearestFractionLargestDenominator { get { return nearestFractionLargestDenominator; } set { nearestFractionLargestDenominator = value; } }
    public bool ShowNearestFromBothSides { get { return showNearestFromBothSides; } set { showNearestFromBothSides = value; } }

    /// <summary>
    /// Lazily walks every MassType value and yields its symbol in canonical form. A MassType
    /// outside grams, kilograms, pounds and ounces yields the canonical form of String.Empty,
    /// because GetMassSymbol falls back to that.
    /// </summary>
    public static IEnumerable<string> StandardMassTypeStrings { get { foreach(MassType t in Enum.GetValues(typeof(MassType))) yield return GetStandardString(GetMassSymbol(t)); } }

    /// <summary>
    /// Shared by all instances and by the static constructor. It is a static field initializer, so
    /// it exists before the static constructor body runs and before any instance field initializer
    /// calls GetStandardString.
    /// </summary>
    static readonly OblaLio.Collections.LittleDictionary<string, string> standardStringDictionary = new OblaLio.Collections.LittleDictionary<string, string>();
    /// <summary>
    /// Every mass symbol stored on an instance, whether from a constructor, the MassType setter or
    /// the MassSymbol setter, passes through here and the shared dictionary.
    /// </summary>
    private static string GetStandardString(string value)
    {
      return StringHelper.GetStandardString(standardStringDictionary, value);
    }

    /// <summary>
    /// The shared sets are built first, and the mass symbols are registered afterwards. The empty
    /// catch lets type initialization finish even if registering a symbol throws, in which case the
    /// dictionary may be only partly filled.
    /// </summary>
    static Units()
    {
      unitsMetric = CreateDefaultMetricUnits();
      unitsImperial = CreateDefaultImperialUnits();
      unitsSecondaryToMetric = CreateDefaultSecondaryToMetricUnits();
      unitsSecondaryToImperial = CreateDefaultSecondaryToImperialUnits();
      // This is a separate instance from unitsImperial. None of the static setters below write to
      // it, so it keeps the factory imperial settings.
      defaultImperialUnits = CreateDefaultImperialUnits();

      try
      {
        // Registers the symbol of each MassType value, including the String.Empty returned for any
        // value without a known symbol.
        foreach (MassType mt in Enum.GetValues(typeof(MassType)))
          StringHelper.AddStandardString(standardStringDictionary, GetMassSymbol(mt));
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// The copy carries every setting the protected full constructor takes, plus the unknown XML
    /// data. It does not carry dualDimensionDisplay, so CreateLocalCopy sets that separately.
    /// </summary>
    public Units(IUnits other) : this(other.MassFactor, other.MassType, other.MassSymbol, other.DensityProperties, other.DerivedDensity, other.TimeFactor, other.LengthProperties.CreateLocalCopy(), other.AngleFactor, other.ExtensibleTextHeightUnits, other.ExtendedDisplay, other.UseTightTolerance, other.AngularUnits, other.NearestFractionLargestDenominator, other.ShowNearestFromBothSides, other.UseWorkbenchProjectUnit)
    {
      XmlUnknownData = other.XmlUnknownData;
    }
    
    private double massFactor = 1;
    private ExtensibleEnum<TextHeightUnits> textHeightUnits = TextHeightUnits.POINTS;
    /// <summary>
    /// These initializers run before any constructor body. They therefore give grams, the gram
    /// factor and the metric MM density properties to any instance built through the shorter
    /// constructor or the parameterless one.
    /// </summary>
    private string newMassSymbol = GetStandardString(Properties.Resources.UnitG);
    private ExtensibleEnum<MassType> newMassType = Numeric.MassType.GRAMS;

    private double newMassFactor = GetMassFactor(Numeric.MassType.GRAMS);
    private bool derivedDensity = true;

    private ExtensibleEnum<ExtendedDimensionDisplay> extendedInformationDisplay = ExtendedDimensionDisplay.None;
    private double timeFactor;
    /// <summary>
    /// The shorter constructor does not overwrite this, so RaiseToPower results keep this default
    /// density.
    /// </summary>
    private DensityProperties densityProperties = DensityProperties.DefaultMetricMMDensityProperties();
    /// <summary>
    /// Stays null only after the parameterless constructor. IsMetric and most length-based members
    /// read it without a null check, while ToString guards against it.
    /// </summary>
    private LengthProperties lengthProperties;
    private ExtensibleEnum<AngularUnits> angularUnits = Numeric.AngularUnits.Degrees;
    private double angleFactor;
    private bool dualDimensionDisplay = false;
    private int nearestFractionLargestDenominator;
    private bool showNearestFromBothSides = false;
    private bool useTightTolerance = false;
    private bool useWorkbenchProjectUnit;

    /// <summary>
    /// Stores CreateLocalCopy results of both the length and the density properties rather than the
    /// arguments themselves. The mass symbol is canonicalized through GetStandardString. A null
    /// lengthProperties or densityProperties argument throws here.
    /// </summary>
    protected Units(double massFactor, ExtensibleEnum<MassType> massType, string massSymbol, DensityProperties densityProperties, bool derivedDensity,  
      double timeFactor, ILengthProperties lengthProperties,
      double angleFactor, ExtensibleEnum<TextHeightUnits> textHeightUnits, ExtendedDimensionDisplay extendedInformationDisplay, bool useTightTolerance, ExtensibleEnum<AngularUnits> angularUnits, int nearestFractionLargestDenominator, bool showNearestFromBothSides, bool useWorkbenchProjectUnit)
    {
      this.extendedInformationDisplay = extendedInformationDisplay;
      this.useTightTolerance = useTightTolerance; 
      this.newMassFactor = massFactor;
      this.timeFactor = timeFactor;
      this.lengthProperties = lengthProperties.CreateLocalCopy();
      this.angleFactor = angleFactor;
      this.textHeightUnits = textHeightUnits;
      this.newMassType = massType;
      this.newMassSymbol = GetStandardString(massSymbol);
      this.derivedDensity = derivedDensity;
      this.densityProperties = densityProperties.CreateLocalCopy();
      this.angularUnits = angularUnits;
      this.nearestFractionLargestDenominator = nearestFractionLargestDenominator;
      this.showNearestFromBothSides = showNearestFromBothSides;
      this.useWorkbenchProjectUnit = useWorkbenchProjectUnit;
    }

    /// <summary>
    /// Sets everything except the mass type, mass symbol, derived-density flag and density
    /// properties, which keep their field-initializer values (grams, true, metric MM density). The
    /// massFactor argument is stored even when it does not match the gram type.
    /// </summary>
    protected Units(double massFactor,
     double timeFactor, ILengthProperties lengthProperties,
      double angleFactor, ExtensibleEnum<TextHeightUnits> textHeightUnits, ExtendedDimensionDisplay extendedInformationDisplay, bool useTightTolerance, ExtensibleEnum<AngularUnits> angularUnits, int nearestFractionLargestDenominator, bool showNearestFromBothSides, bool useWorkbenchProjectUnit)
    {
      this.extendedInformationDisplay = extendedInformationDisplay;
      this.useTightTolerance = useTightTolerance;
      this.newMassFactor = massFactor;
      this.timeFactor = timeFactor;
      this.lengthProperties = lengthProperties.CreateLocalCopy();
      this.angleFactor = angleFactor;
      this.textHeightUnits = textHeightUnits;
      this.angularUnits = angularUnits;
      this.nearestFractionLargestDenominator = nearestFractionLargestDenominator;
      this.showNearestFromBothSides = showNearestFromBothSides;
      this.useWorkbenchProjectUnit = useWorkbenchProjectUnit;
    }
    /// <summary>
    /// Leaves lengthProperties null and the time and angle factors at zero until something fills
    /// them, for example CopyFrom, which creates the length properties when they are missing.
    /// </summary>
    protected Units()
    {
    
    }

    /// <summary>
    /// Returns false and a null result only for a null source. The new set keeps everything of the
    /// source but its length properties.
    /// </summary>
    public static bool TryChangeUnitsLengthProperties(IUnits source, ILengthProperties lengthProperties, out IUnits newUnits)
    {
      newUnits = null;
      
      if (source == null) 
        return false;
      
      // The given lengthProperties is not stored as is, because the full constructor calls
      // CreateLocalCopy on it. A null lengthProperties therefore throws rather than returning
      // false.
      newUnits = new Units(source.MassFactor, source.MassType, source.MassSymbol, source.DensityProperties, source.DerivedDensity, source.TimeFactor, lengthProperties, source.AngleFactor, source.ExtensibleTextHeightUnits, source.ExtendedDisplay, source.UseTightTolerance, source.AngularUnits,source.NearestFractionLargestDenominator, source.ShowNearestFromBothSides, source.UseWorkbenchProjectUnit);

      return true;
    }

    public static Units CreateDefaultMetricUnits()
    {
      // All the factories below share seconds, degrees, a largest nearest-fraction denominator of
      // 16 and all display flags off. They differ in mass type, density defaults, length
      // properties and text-height units.
      return new Units(Numeric.MassFactor.Kilograms, Numeric.MassType.KILOGRAMS, Properties.Resources.UnitKG, DensityProperties.DefaultMetricDensityProperties(), true, Numeric.TimeFactor.Seconds, LengthProperties.CreateDefaultMetricProperties(), Numeric.AngleFactor.Degrees, TextHeightUnits.MM, ExtendedDimensionDisplay.None, false, Numeric.AngularUnits.Degrees, 16, false, false);
    }

    public static Units CreateDefaultSecondaryToMetricUnits()
    {            
      Units units = Units.CreateDefaultImperialUnits();
      // The secondary set is the standard imperial set with annotation symbols turned off through
      // its length properties.
      units.AnnotationSymbolDisplay = false;
            return units;
    }
    
    public static Units CreateDefaultSecondaryToMetricSmallUnits()
    {
      Units units = Units.CreateDefaultImperialMilUnits();
      units.AnnotationSymbolDisplay = false;
      return units;
    }

    public static Units CreateDefaultImperialUnits()
    {            
      return new Units(Numeric.MassFactor.Pounds, Numeric.MassType.POUNDS, Properties.Resources.UnitLB, DensityProperties.DefaultImperialDensityProperties(), true, Numeric.TimeFactor.Seconds, LengthProperties.CreateDefaultImperialProperties(), Numeric.AngleFactor.Degrees, TextHeightUnits.INCHES, ExtendedDimensionDisplay.None, false, Numeric.AngularUnits.Degrees, 16, false, false);
    }

    public static Units CreateDefaultImperialMilUnits()
    {
      return new Units(Numeric.MassFactor.Pounds, Numeric.MassType.POUNDS, Properties.Resources.UnitLB, DensityProperties.DefaultImperialDensityProperties(), true, Numeric.TimeFactor.Seconds, LengthProperties.CreateDefaultImperialMilProperties(), Numeric.AngleFactor.Degrees, TextHeightUnits.INCHES, ExtendedDimensionDisplay.None, false, Numeric.AngularUnits.Degrees, 16, false, false);
    }    

    public static Units CreateDefaultSecondaryToImperialUnits()
    {                  
      // The secondary set for imperial is a metric millimeter set with kilograms, not
      // CreateDefaultMetricMMUnits, which uses grams.
      Units units = new Units(Numeric.MassFactor.Kilograms, Numeric.MassType.KILOGRAMS, Properties.Resources.UnitKG, DensityProperties.DefaultMetricDensityProperties(), true, Numeric.TimeFactor.Seconds, LengthProperties.CreateDefaultMetricMMProperties(), Numeric.AngleFactor.Degrees, TextHeightUnits.MM, ExtendedDimensionDisplay.None, false, Numeric.AngularUnits.Degrees, 16, false, false);
      units.AnnotationSymbolDisplay = false;
      return units;
    }
    
    public static Units CreateDefaultSecondaryToImperialSmallUnits()
    {
      Units units = CreateDefaultMetricuMUnits();
      units.AnnotationSymbolDisplay = false;
      return units;
    }
    
    public static Units CreateDefaultMetricMMUnits()
    {      
      // Unlike the meter and centimeter sets, this one and the micrometer set use grams with the
      // MM density defaults and inch text-height units.
      return new Units(Numeric.MassFactor.Grams, Numeric.MassType.GRAMS, Properties.Resources.UnitG, DensityProperties.DefaultMetricMMDensityProperties(), true, Numeric.TimeFactor.Seconds, LengthProperties.CreateDefaultMetricMMProperties(), Numeric.AngleFactor.Degrees, TextHeightUnits.INCHES, ExtendedDimensionDisplay.None, false, Numeric.AngularUnits.Degrees, 16, false, false);
    }
    
    public static Units CreateDefaultMetricCMUnits()
    {
      return new Units(Numeric.MassFactor.Kilograms, Numeric.MassType.KILOGRAMS, Properties.Resources.UnitKG, DensityProperties.DefaultMetricDensityProperties(), true, Numeric.TimeFactor.Seconds, LengthProperties.CreateDefaultMetricCMProperties(), Numeric.AngleFactor.Degrees, TextHeightUnits.MM, ExtendedDimensionDisplay.None, false, Numeric.AngularUnits.Degrees, 16, false, false);
    }

    public static Units CreateDefaultMetricMUnits()
    {
      return new Units(Numeric.MassFactor.Kilograms, Numeric.MassType.KILOGRAMS, Properties.Resources.UnitKG, DensityProperties.DefaultMetricDensityProperties(), true, Numeric.TimeFactor.Seconds, LengthProperties.CreateDefaultMetricMProperties(), Numeric.AngleFactor.Degrees, TextHeightUnits.MM, ExtendedDimensionDisplay.None, false, Numeric.AngularUnits.Degrees, 16, false, false);
    }

    public static Units CreateDefaultMetricuMUnits()
    {
      return new Units(Numeric.MassFactor.Grams, Numeric.MassType.GRAMS, Properties.Resources.UnitG, DensityProperties.DefaultMetricMMDensityProperties(), true, Numeric.TimeFactor.Seconds, LengthProperties.CreateDefaultMetricuMProperties(), Numeric.AngleFactor.Degrees, TextHeightUnits.INCHES, ExtendedDimensionDisplay.None, false, Numeric.AngularUnits.Degrees, 16, false, false);
    }   

    /// <summary>
    /// Returned by reference, so callers get the shared instance rather than a copy.
    /// </summary>
    public static IUnits DefaultImperialUnits { get { return defaultImperialUnits; } }
    
    /// <summary>
    /// The difference in decimal places between this set and the other one. For example, 4 places
    /// here and 2 in the other give 2, and the reverse gives -2. A null other gives 0.
    /// </summary>
    public int GetOffsetNumberOfDigits(IUnits other)
    {
      if (other == null)
        return 0;
      
      return LengthProperties.DecimalPlaces - other.LengthProperties.DecimalPlaces;
    }

    /// <summary>
    /// Maps the older boolean onto the enum. It overwrites whatever extended display is currently
    /// set, including choices other than DualDimensions.
    /// </summary>
    public void UpgradeDualDimensionDisplayToExtendedDisplay()
    {     
      this.extendedInformationDisplay = dualDimensionDisplay ? ExtendedDimensionDisplay.DualDimensions : ExtendedDimensionDisplay.None;
    }

    /// <summary>
    /// Read from the extended display, not from the dualDimensionDisplay field, which only
    /// UpgradeDualDimensionDisplayToExtendedDisplay reads.
    /// </summary>
    public bool DualDimensionDisplay { get { return ExtendedDisplay == ExtendedDimensionDisplay.DualDimensions; } }

    public bool UseTightTolerance { get { return useTightTolerance; } set { useTightTolerance = value; } }

    /// <summary>
    /// Every non-metric length type counts as Imperial, mils and miles included.
    /// </summary>
    public UnitsType UnitsType { get { if (IsMetric) return UnitsType.Metric; return UnitsType.Imperial; } }
    
    #region Defaults
    // default metric and imperial units
    static Units unitsMetric;
    /// <summary>
    /// These four instances are never replaced after the static constructor. Setters only copy into
    /// them, so a reference obtained from a getter sees later changes.
    /// </summary>
    static Units unitsImperial;
    static Units unitsSecondaryToMetric;
    static Units unitsSecondaryToImperial;

    static readonly Units defaultImperialUnits;

    // one more since there are two sets
    static bool defaultIsMetric = true;
    /// <summary>
    /// Always returns the set that is not the current default. Setting a metric value stores it as
    /// the metric set and makes imperial the default, so Alternate then returns that metric set. A
    /// null value is ignored.
    /// </summary>
    public static IUnits Alternate
    {
      get
      {
        return defaultIsMetric ? unitsImperial : unitsMetric;
      }
      set
      {
        if (null == value)
          return;
        
        if (value.IsMetric)
        {
          unitsMetric.CopyFrom(value);
          defaultIsMetric = false;
        }
        else
        {
          unitsImperial.CopyFrom(value);
          defaultIsMetric = true;
        }
      }
    }

    /// <summary>
    /// The value is stored in the slot that matches its own system. Metric values go into
    /// unitsSecondaryToImperial, which the factories create as a metric set. The default flag is
    /// not changed.
    /// </summary>
    public static IUnits AlternateSecondary
    {
      get
      {
        // When metric is the default, the alternate is imperial, so this returns the metric set
        // used as secondary to imperial.
        return defaultIsMetric ? unitsSecondaryToImperial : unitsSecondaryToMetric;
      }
      set
      {
        if (null == value)
          return;
        
        if (value.IsMetric)
          unitsSecondaryToImperial.CopyFrom(value);
        else
          unitsSecondaryToMetric.CopyFrom(value);
      }
    }

    /// <summary>
    /// The setter both stores the value and makes its system the default. For example, setting an
    /// imperial value copies it into unitsImperial and sets defaultIsMetric to false, so Default
    /// and Metric then return different sets.
    /// </summary>
    public static IUnits Default
    {
      get
      {
        return defaultIsMetric ? unitsMetric : unitsImperial;
      }
      set
      {
        if (null == value)
          return;
        
        if (value.IsMetric)
        {
          unitsMetric.CopyFrom(value);
          defaultIsMetric = true;
        }
        else
        {
          unitsImperial.CopyFrom(value);
          defaultIsMetric = false;
        }
      }
    }

    /// <summary>
    /// Like AlternateSecondary, the setter picks the slot from the value's own system and leaves
    /// the default flag alone.
    /// </summary>
    public static IUnits DefaultSecondary
    {
      get
      {
        return defaultIsMetric ? unitsSecondaryToMetric : unitsSecondaryToImperial;
      }
      set
      {
        if (null == value)
          return;
        
        if (value.IsMetric)
          unitsSecondaryToImperial.CopyFrom(value);
        else
          unitsSecondaryToMetric.CopyFrom(value);
      }
    }

    /// <summary>
    /// Values of the wrong system are silently ignored here and in the next three setters. Only
    /// metric values are accepted for Metric and SecondaryToImperial, and only imperial values for
    /// Imperial and SecondaryToMetric.
    /// </summary>
    public static IUnits Metric
    {
      get { return unitsMetric; }
      set
      {
        if (null == value || !value.IsMetric)
          return;        
        
        unitsMetric.CopyFrom(value);
      }
    }

    public static IUnits Imperial
    {
      get { return unitsImperial; }
      set
      {
        if (null == value || value.IsMetric)
          return;
        
        unitsImperial.CopyFrom(value);
      }
    }

    public static IUnits SecondaryToMetric
    {
      get { return unitsSecondaryToMetric; }
      set
      {
        if (null == value || value.IsMetric)
          return;

        unitsSecondaryToMetric.CopyFrom(value);
      }
    }

    public static IUnits SecondaryToImperial
    {
      get { return unitsSecondaryToImperial; }
      set
      {
        if (null == value || !value.IsMetric)
          return;
        
        unitsSecondaryToImperial.CopyFrom(value);
      }
    }

    /// <summary>
    /// Stores new values in mainUnits while keeping otherUnits holding the system mainUnits does
    /// not use. Example: mainUnits is metric, otherUnits is imperial and the new values are
    /// imperial. First otherUnits receives the old metric settings and mainUnits the old imperial
    /// ones, and then mainUnits is overwritten with the new imperial values. The ref parameters
    /// allow a null mainUnits to be replaced by a new instance.
    /// </summary>
    public static void CopyIntoUnits(ref Units mainUnits, IUnits newMainUnitsValues, ref Units otherUnits, bool copyUnknownData)
    {

      if (null != otherUnits && otherUnits.SameUnitSystemAs(newMainUnitsValues) && null != mainUnits && !mainUnits.SameUnitSystemAs(newMainUnitsValues))
      {
        // we're setting the default units by copying from otherUnits, and the default units are Metric/imperial, while the value passed in is contained in
        // units.  we need to put the old default into units, otherwise, we just lost the units we had
        Units savedUnits = otherUnits.CreateLocalCopy();
        // otherUnits must be saved before this call, because CopyFrom overwrites it in place.
        otherUnits.CopyFrom(mainUnits);            
        if (null == mainUnits)
          mainUnits = savedUnits.CreateLocalCopy();
        else
          mainUnits.CopyFrom(savedUnits, true);
      }

      if (null == mainUnits)
      {
        // With no existing mainUnits, a fresh copy is made, and its unknown XML data is cleared
        // when copyUnknownData is false.
        mainUnits = newMainUnitsValues.CreateLocalCopy();
        if (!copyUnknownData)
          mainUnits.XmlUnknownData = null;
      }
      else
        mainUnits.CopyFrom(newMainUnitsValues, copyUnknownData);
    }    
    #endregion

    /// <summary>
    /// Uses an absolute tolerance, so 1.0 and 1.0 + 1e-14 compare equal, but values differing by
    /// exactly 1e-13 do not, because the comparison is strict.
    /// </summary>
    internal static bool EqualDoubles(double a, double b)
    {
      return Math.Abs(a - b) < 1e-13;
    }
    
    public string Name
    {
      get
      {
        // The name comes only from IsMetric and the localized resources, not from the specific
        // length unit.
        return IsMetric ? Properties.Resources.Metric : Properties.Resources.Imperial;
      }
    }
    
    public override string ToString()
    {
      if (null == lengthProperties)
        return base.ToString() + ": " + this.Name + ", null lengthProperties!";
      return base.ToString() + ": " + this.Name + ", " + lengthProperties.ToString();
    }

    /// <summary>
    /// this is somewhat ridiculous, but since imperial has inches mixed with meters, I needed to come up with a hack to determine
    /// if we were metric or not without creating or extending the enumeration
    /// </summary>
    public bool IsMetric
    {
      get
      {
        // Only the six listed metric length types count as metric. Inches, feet, feet and inches,
        // mils, miles and any value not listed fall to false.
        switch(lengthProperties.Type)
        {
          case LengthType.MM:
          case LengthType.CM:
          case LengthType.M:
          case LengthType.KM:
          case LengthType.uM:
          case LengthType.nM:
            return true;
          default:
            return false;
        }
      }
    }

    public bool IsLengthScaleSmall
    {
      get{ return LengthProperties.IsLengthScaleSmall; }
    }
    
    [Obsolete("Temporary")]
    public bool IsSmallUnitType { get { return this.IsLengthScaleSmall; } }

    public bool IsLengthScaleLarge
    {
      get { return LengthProperties.IsLengthScaleLarge; }
    }
    
    [Obsolete("Temporary")]
    public bool IsLargeUnitType { get { return this.IsLengthScaleLarge; } }

    public bool IsLengthScaleExtreme 
    { 
      // True when the length scale is either small or large.
      get{ return this.IsLengthScaleSmall || this.IsLengthScaleLarge; } 
    }

    [Obsolete("Temporary")]
    public bool IsExtremeUnits { get { return this.IsLengthScaleExtreme; } }

    /// <summary>
    /// Returns the scale factor for the current length scale only while one of the two incubator
    /// options is on, otherwise 1.
    /// </summary>
    public double GetExtremeUnitScaleFactorToModeler()
    {
      if(IncubatorOptions.DiscoSmallUnits || IncubatorOptions.ExtremeUnitsModeling)
        return ExtremeUnitScaleFactorToModeler(LengthProperties.LengthScale);
      else
        return 1;
    }

    /// <summary>
    /// Compares against five localized resource strings using the current culture, ignoring case.
    /// Null or empty input gives false.
    /// </summary>
    public static bool IsSmallUnitSymbol(string unitSymbol)
    {
      if(!string.IsNullOrEmpty(unitSymbol) && (unitSymbol.Equals(Properties.Resources.UnitMicrometerSymb, System.StringComparison.CurrentCultureIgnoreCase) || unitSymbol.Equals(Properties.Resources.UnitMicrometer, System.StringComparison.CurrentCultureIgnoreCase) || unitSymbol.Equals(Properties.Resources.UnitNanometer, System.StringComparison.CurrentCultureIgnoreCase) || unitSymbol.Equals(Properties.Resources.UnitMil, System.StringComparison.CurrentCultureIgnoreCase) || unitSymbol.Equals(Properties.Resources.UnitMils, System.StringComparison.CurrentCultureIgnoreCase)))
        return true;
      return false;
    }

    /// <summary>
    /// Compares case-sensitively against the enum member names. Anything else, including null,
    /// empty or the localized text from LengthScaleToString, gives None.
    /// </summary>
    public static LengthScale LengthScaleFromString(String str)
    {
      if(!string.IsNullOrEmpty(str))
      {
        if(str.Equals(LengthScale.Small.ToString())) return LengthScale.Small;
        if(str.Equals(LengthScale.Normal.ToString())) return LengthScale.Normal;
        if(str.Equals(LengthScale.Large.ToString())) return LengthScale.Large;
      }
      return LengthScale.None;
    }

    /// <summary>
    /// Exact, case-sensitive match against the enum names. Null, empty or unmatched input falls
    /// back to MM rather than failing.
    /// </summary>
    public static LengthType LengthTypeFromString(String str)
    {
      if(!string.IsNullOrEmpty(str))
      {
        if(str.Equals(LengthType.INCHES.ToString()))
          return LengthType.INCHES;
        if(str.Equals(LengthType.FEET.ToString()))
          return LengthType.FEET;
        if(str.Equals(LengthType.FEETANDINCH.ToString()))
          return LengthType.FEETANDINCH;
        if(str.Equals(LengthType.MM.ToString()))
          return LengthType.MM;
        if(str.Equals(LengthType.CM.ToString()))
          return LengthType.CM;
        if(str.Equals(LengthType.M.ToString()))
          return LengthType.M;
        if(str.Equals(LengthType.uM.ToString()))
          return LengthType.uM;
        if(str.Equals(LengthType.nM.ToString()))
          return LengthType.nM;
        if(str.Equals(LengthType.MILS.ToString()))
          return LengthType.MILS;
        if(str.Equals(LengthType.KM.ToString()))
          return LengthType.KM;
        if(str.Equals(LengthType.MILE.ToString()))
          return LengthType.MILE;
       }
      return LengthType.MM;
    }
    /// <summary>
    /// Small, Normal and Large map to localized resource text. None and any other value give the
    /// literal "None".
    /// </summary>
    public static string LengthScaleToString(LengthScale lengthScale)
    {
      switch(lengthScale)
      {
        default:
        case LengthScale.None:
          return "None";
        case LengthScale.Small:
          return Properties.Resources.SmallText;
        case LengthScale.Normal:
          return Properties.Resources.StandardText;
        case LengthScale.Large:
          return Properties.Resources.LargeText;
      }
    }

    #region mass units helper functions
    /// <summary>
    /// Any type other than the four listed gets a factor of 1.0.
    /// </summary>
    public static double GetMassFactor(MassType t)
    {
      return 
        (t == Numeric.MassType.GRAMS     ? Numeric.MassFactor.Grams     : 
        (t == Numeric.MassType.KILOGRAMS ? Numeric.MassFactor.Kilograms : //massFactor as conversion from default type
        (t == Numeric.MassType.POUNDS    ? Numeric.MassFactor.Pounds    : 
        (t == Numeric.MassType.OUNCES    ? Numeric.MassFactor.Ounces    : 1.0))));
    }
    public static string GetMassSymbol(MassType t)
    {
      return 
        (t == Numeric.MassType.GRAMS     ? Properties.Resources.UnitG  : 
        (t == Numeric.MassType.KILOGRAMS ? Properties.Resources.UnitKG : 
        (t == Numeric.MassType.POUNDS    ? Properties.Resources.UnitLB :
        (t == Numeric.MassType.OUNCES    ? Properties.Resources.UnitOZ : String.Empty))));
    }
    /// <summary>
    /// Any value other than Imperial, and not only Metric, gives kilograms.
    /// </summary>
    public static MassType GetDefaultMassTypeForUnitSystem(UnitsType unitsType)
    {
      switch (unitsType)
      {
        default:
        case OblaLio.Numeric.UnitsType.Metric:
          return Numeric.MassType.KILOGRAMS;
        case OblaLio.Numeric.UnitsType.Imperial:
          return Numeric.MassType.POUNDS;
      }
    }
    MassType DefaultMassTypeForUnitSystem { get { return GetDefaultMassTypeForUnitSystem(this.UnitsType); } }
    public bool IsFutureMassType { get { return newMassType.HasUnknownValue; } }
    public bool IsFutureDensityMassType { get { return this.DensityTypeMass.HasUnknownValue; } }
    public bool IsFutureDensityLengthType { get { return this.DensityTypeLength.HasUnknownValue; } }

    public double MassFactor { get { return newMassFactor; } set { newMassFactor = value; } }
    public string MassSymbol { get { return newMassSymbol; } set { newMassSymbol = GetStandardString(value); } }
    /// <summary>
    /// Setting the type also resets the factor and symbol to match it. The MassFactor and
    /// MassSymbol setters change only their own value, so they can leave the three out of step.
    /// </summary>
    public ExtensibleEnum<MassType> MassType { get { return newMassType; } set { newMassType = value; newMassFactor = GetMassFactor((MassType)value); newMassSymbol = GetStandardString(GetMassSymbol((MassType)value)); } }

    public bool DerivedDensity { get { return this.derivedDensity; } set { this.derivedDensity = value; } }

    /// <summary>
    /// While DerivedDensity is true, this and the other density getters read the main mass and
    /// length settings. The setters below always write into densityProperties, so their effect only
    /// shows once DerivedDensity is false.
    /// </summary>
    public ExtensibleEnum<MassType> DensityTypeMass
    {
      get
      {
        if(DerivedDensity)
          return this.MassType;
        return this.densityProperties.MassType;
      }
      set
      {
        this.densityProperties.MassType = value;
        // These go through the property setters, which also write into densityProperties, so the
        // type, factor and symbol are stored together.
        this.DensityFactorMass = GetMassFactor((MassType)value);
        this.DensitySymbolMass = Units.GetMassSymbol((MassType)value);
      }
    }

    public ExtensibleEnum<LengthType> DensityTypeLength
    {
      get
      {
        if(this.DerivedDensity)
        {
          // Density needs a single length unit, so the combined feet-and-inches type is read as
          // inches. The same mapping appears in the symbol and factor getters below.
          if(this.LengthProperties.Type == LengthType.FEETANDINCH)
            return LengthType.INCHES;
          return this.LengthProperties.Type;
        }
          return this.densityProperties.LengthType;
      }
      set
      {
        this.densityProperties.LengthType = value;
        // The factor is always taken at the Normal length scale, whatever scale the main length
        // properties use.
        this.DensityFactorLength = UnitsHelper.GetModelerLengthFactor((LengthType)value, LengthScale.Normal);
        this.DensitySymbolLength = Numeric.LengthProperties.GetSymbol((LengthType)value);
      }
    }

    public string DensitySymbolMass
    {
      get
      {
        if(this.DerivedDensity)
          return this.MassSymbol;
        return this.densityProperties.MassSymbol;
      }
      set
      {
        this.densityProperties.MassSymbol = value;
      }
    }

    public string DensitySymbolLength
    {
      get
      {
        if(this.DerivedDensity)
        {
          if(this.LengthProperties.Type == LengthType.FEETANDINCH)
            return LengthProperties.GetSymbol(LengthType.INCHES);
          return this.lengthProperties.Symbol;
        }
        else
          return this.densityProperties.LengthSymbol;
      }
      set
      {
        this.densityProperties.LengthSymbol = value;
      }
    }

    public double DensityFactorMass
    {
      get
      {
        if(this.DerivedDensity)
          return this.MassFactor;
        return this.densityProperties.MassFactor;
      }
      set
      {
        this.densityProperties.MassFactor = value;
      }
    }

    public double DensityFactorLength
    {
      get
      {
        if(this.DerivedDensity)
        {
          if(this.LengthProperties.Type == LengthType.FEETANDINCH)
            return UnitsHelper.GetModelerLengthFactor(LengthType.INCHES, LengthScale.Normal);
          return this.LengthProperties.Factor;
        }
        return this.densityProperties.LengthFactor;
      }
      set
      {
        this.densityProperties.LengthFactor = value;
      }
    }
    /// <summary>
    /// The mass factor divided by the cube of the length factor. For example, a mass factor of 1
    /// and a length factor of 10 give 1 / 1000 = 0.001. In the derived case DensityFactorMass would
    /// return MassFactor anyway, so both branches compute the same formula.
    /// </summary>
    public double DensityFactor
    {
      get
      {
        if(this.DerivedDensity)
          return this.MassFactor / (this.DensityFactorLength * this.DensityFactorLength * this.DensityFactorLength);
        return this.DensityFactorMass / (this.DensityFactorLength * this.DensityFactorLength * this.DensityFactorLength);
      }
    }

    /// <summary>
    /// Built as mass symbol, slash, length symbol and "^3". For example, a mass symbol kg and a
    /// length symbol m give "kg/m^3".
    /// </summary>
    public string DensitySymbol
    {
      get
      {
        if(this.DerivedDensity)
        {
          if (this.LengthProperties.Type == LengthType.FEETANDINCH)
            return this.MassSymbol + "/" + LengthProperties.GetSymbol(LengthType.INCHES) + "^3";
          return this.MassSymbol + "/" + this.LengthProperties.Symbol + "^3";
        }

        return this.DensitySymbolMass + "/" + this.DensitySymbolLength + "^3";
      }
    }
    #endregion

    /// <summary>
    /// Whether to display the units in all annotation symbols or not
    /// </summary>
    public bool AnnotationSymbolDisplay
    {
      // Stored on the length properties, so it is copied, compared and replaced together with
      // them.
      get{ return this.LengthProperties.AnnotationSymbolDisplay; }
      set{ this.LengthProperties.AnnotationSymbolDisplay = value; }
    }
    
    /// <summary>
    /// Whether to display the units in symbols for other things or not
    /// </summary>
    public bool SymbolDisplay
    {
      get{ return this.LengthProperties.SymbolDisplay; }
      set{ this.LengthProperties.SymbolDisplay = value; }
    }

    public DensityProperties DensityProperties { get { return densityProperties; } set { densityProperties = value; } }
    ILengthProperties IUnits.LengthProperties { get { return lengthProperties; } }
    /// <summary>
    /// Returns the live object, not a copy, so changes made through it change this set directly.
    /// </summary>
    public LengthProperties LengthProperties { get { return lengthProperties; } }

    public double LengthFactor { get { return LengthProperties.Factor; } }
    public double TimeFactor { get { return timeFactor; } }
    
    double DEBUG_LengthConversionFactorToModelerOLD(LengthType sourceLengthType)
    {
      return (UnitsHelper.IsSmallUnit(sourceLengthType) ? 0.001 : 1)
        * (IsLengthScaleSmall ? 1000 : 1)
        / UnitsHelper.GetModelerLengthFactor(sourceLengthType, LengthScale.Normal);
    }
    
    /// <summary>
    /// None and any other unlisted scale fall to the Normal case and give 1.
    /// </summary>
    static double ExtremeUnitScaleFactorToModeler(LengthScale scale)
    {
      switch(scale)
      {
      case LengthScale.Small:
        return ModelerLengthFactor.SmallLengthUnitFactorToModeler;
      default:
      case LengthScale.Normal:
        return 1;
      case LengthScale.Large:
        return ModelerLengthFactor.LargeLengthUnitFactorToModeler;
      }
    }

    /// <summary>
    /// Divides this set's scale factor by the factor for the source type's scale, so a source
    /// already in the same extreme scale gives a ratio of 1 and is not scaled twice. Example: with
    /// Normal scale on both sides the ratio is 1 / 1, and the result is 1 divided by the modeler
    /// length factor of the source type.
    /// </summary>
    public double LengthConversionFactorToModeler(LengthType sourceLengthType)
    {
      LengthProperties props = LengthProperties;

      //the extreme part make sure we don't double convert. ie metric mm in micro mode
      double result = ExtremeUnitScaleFactorToModeler(props.LengthScale) /
        ExtremeUnitScaleFactorToModeler(UnitsHelper.GetLengthScale(sourceLengthType, props.LengthScale));

      //divide by the modeler factor to go from unit values to modeler values
      return result / UnitsHelper.GetModelerLengthFactor(sourceLengthType, props.LengthScale);
    }
    
    public double AngleFactor { get { return angleFactor; } set { angleFactor = value; } }

    /// <summary>
    /// Uses RaiseToPower, so a mass factor of 1000 becomes 0.001 for Inverse, 1e6 for Squared and
    /// 1e9 for Cubed. The time factor and length properties are raised in the same way.
    /// </summary>
    public Units Inverse { get { return RaiseToPower(-1); } }
    public Units Squared { get { return RaiseToPower(2); } }
    public Units Cubed { get { return RaiseToPower(3); } }
    /// <summary>
    /// Mass and time factors are raised to the power, but the angle factor is not. The result uses
    /// the default gram type and density settings.
    /// </summary>
    public Units RaiseToPower(int exponent)
    {
      return new Units(
        MathHelper.Pow(MassFactor, exponent), MathHelper.Pow(timeFactor, exponent), LengthProperties.RaiseToPower(exponent),
        angleFactor, textHeightUnits, (ExtendedDimensionDisplay)extendedInformationDisplay, useTightTolerance, angularUnits,nearestFractionLargestDenominator, showNearestFromBothSides, useWorkbenchProjectUnit);
    }

    /// <summary>
    /// The copy constructor does not carry dualDimensionDisplay, so the initializer sets it here.
    /// Otherwise an upgrade run on the copy would lose the old dual-dimension choice.
    /// </summary>
    public Units CreateLocalCopy()
    {
      return new Units(this) { dualDimensionDisplay = dualDimensionDisplay};
    }

    /// <summary>
    /// Always copies the unknown XML data as well.
    /// </summary>
    public void CopyFrom(IUnits other)
    {
      CopyFrom(other, true);
    }

    /// <summary>
    /// A null other leaves this object unchanged. The mass symbol is assigned directly, without the
    /// GetStandardString pass the MassSymbol setter does. The density properties are replaced by a
    /// fresh copy, but existing length properties are updated in place, so references obtained from
    /// LengthProperties see the new values. dualDimensionDisplay is not copied.
    /// </summary>
    public void CopyFrom(IUnits other, bool copyUnknownData)
    {
      if (null == other)
        return;

      this.useTightTolerance = other.UseTightTolerance;
      this.extendedInformationDisplay = other.ExtendedDisplay;
#pragma warning disable 612 // ignore obsolete warning for property, not for value
      this.nearestFractionLargestDenominator = other.NearestFractionLargestDenominator;
      this.showNearestFromBothSides = other.ShowNearestFromBothSides;
#pragma warning restore 612
      this.newMassFactor = other.MassFactor;
      this.timeFactor = other.TimeFactor;
      this.newMassType = other.MassType;
      this.newMassSymbol = other.MassSymbol;
      this.densityProperties = other.DensityProperties.CreateLocalCopy();
      this.derivedDensity = other.DerivedDensity;
      if (null == lengthProperties)
        lengthProperties = other.LengthProperties.CreateLocalCopy();
      else
        lengthProperties.CopyFrom(other.LengthProperties, copyUnknownData);
      this.angleFactor = other.AngleFactor;
      // When copyUnknownData is false, this object keeps its own unknown XML data, and the length
      // properties receive the same flag.
      if (copyUnknownData)
        XmlUnknownData = other.XmlUnknownData;
      this.textHeightUnits = other.ExtensibleTextHeightUnits;
      this.angularUnits = other.AngularUnits;
      this.useWorkbenchProjectUnit = other.UseWorkbenchProjectUnit;
    }

    /// <summary>
    /// Compares only metric versus imperial, so millimeters and meters are the same system. A null
    /// other gives false.
    /// </summary>
    public bool SameUnitSystemAs(IUnits other)
    {
      if (null == other)
        return false;

      return IsMetric == other.IsMetric;
    }

    public ExtensibleEnum<TextHeightUnits> ExtensibleTextHeightUnits
    {
      get
      {
        return this.textHeightUnits;
      }
      set
      {
        this.textHeightUnits = value;
      }
    }
    
    /// <summary>
    /// Both text-height properties read and write the same field. This one casts to the plain enum,
    /// while ExtensibleTextHeightUnits returns the stored ExtensibleEnum as is.
    /// </summary>
    public TextHeightUnits TextHeightUnits
    {
      get
      {
        return (TextHeightUnits)textHeightUnits;
      }
      set
      {
        textHeightUnits = value;
      }
    }

    #region Unit strings translation
    static string[] inchStrings = { "in", "inch", "inches" };
    static string[] mmStrings = { "mm", "millimeters", "millimeter" }; //MM stands for millimeters
    static string[] cmStrings = { "cm", "centimeters", "centimeter" }; //CM stands for centimeters

    /// <summary>
    /// Matches whole words, ignoring case with invariant rules. For example, "Inches" gives the
    /// default imperial set, "MM" the millimeter set and "centimeter" the centimeter set. Any other
    /// text, including null, gives null.
    /// </summary>
    public static Units CreateUnitsFromInvariantTypeString(string type)
    {
      foreach (var inchWord in inchStrings)
      {
        if (String.Compare(inchWord, type, StringComparison.InvariantCultureIgnoreCase) == 0)
          return CreateDefaultImperialUnits();
      }
      foreach (var mmWord in mmStrings)
      {
        if (String.Compare(mmWord, type, StringComparison.InvariantCultureIgnoreCase) == 0)
          return CreateDefaultMetricMMUnits();
      }
      foreach (var cmWord in cmStrings)
      {
        if (String.Compare(cmWord, type, StringComparison.InvariantCultureIgnoreCase) == 0)
          return CreateDefaultMetricCMUnits();
      } 
      return null;      
    }
    #endregion

    #region Angular Units options

    public ExtensibleEnum<AngularUnits> AngularUnits 
    {
      get
      {
        return this.angularUnits;
      }
      set
      {
        this.angularUnits = value;
      }
    }

	
	  public bool UseWorkbenchProjectUnit
	  {
		  get { return useWorkbenchProjectUnit; }
		  set { useWorkbenchProjectUnit = value; }
	  }

    #endregion

    #region IEquatable<IUnits> Members

    /// <summary>
    /// Checks reference identity first, then compares the stored settings one at a time, returning
    /// false at the first difference. The doubles are compared exactly rather than with
    /// EqualDoubles, so two factors differing by rounding make the sets unequal.
    /// dualDimensionDisplay is not compared.
    /// </summary>
    public bool Equals(IUnits other)
    {
      if (other == null)
        return false;

      if (this as IUnits == other)
        return true;

      // The units type comes from the length type, so sets of different systems are rejected
      // before the detailed comparison of their length properties.
      if (this.UnitsType != other.UnitsType)
        return false;

      if (this.timeFactor != other.TimeFactor)
        return false;

      if (!this.lengthProperties.Equals(other.LengthProperties))
        return false;

      if (this.angleFactor != other.AngleFactor)
        return false;

      // Unknown XML data takes part in equality, so two sets with identical known settings can
      // still differ.
      if (!SameXmlUnknownData(other))
        return false;

      if (this.textHeightUnits != other.ExtensibleTextHeightUnits)
        return false;

      if (this.extendedInformationDisplay != other.ExtendedDisplay)
        return false;

#pragma warning disable 612 // ignore obsolete warning for property, not for value
      if (this.showNearestFromBothSides != other.ShowNearestFromBothSides)
        return false;

      if (this.nearestFractionLargestDenominator != other.NearestFractionLargestDenominator)
        return false;
#pragma warning restore 612

      if (this.useTightTolerance != other.UseTightTolerance)
        return false;

      if (this.newMassFactor != other.MassFactor)
        return false;

      if (this.newMassType != other.MassType)
        return false;      

      if (this.newMassSymbol != other.MassSymbol)
        return false;

      if (this.derivedDensity != other.DerivedDensity)
        return false;      

      if (!this.densityProperties.Equals(other.DensityProperties))
        return false;

      if (this.angularUnits != other.AngularUnits)
        return false;

      if (this.useWorkbenchProjectUnit != other.UseWorkbenchProjectUnit)
        return false;

      return true;
    }

    #endregion

    #region IDeserializationCallback Members

    /// <summary>
    /// Runs the deserialized symbol back through the MassSymbol setter, which passes it through
    /// GetStandardString. Deserialized sets therefore hold the same form of the symbol as sets
    /// built through the constructors.
    /// </summary>
    public void OnDeserialization(object sender)
    {
      this.MassSymbol = this.MassSymbol;
    }

    #endregion
  }
}
