/*
 * Holds the settings that describe one length unit: its type, scale and factor, its symbols, its
 * decimal or fractional precision, its grid spacing and its angular precision. Static factories
 * build preset metric, imperial and mils instances. The constructors and the Symbol, SecondSymbol
 * and FractionSeparator setters pass strings through a shared dictionary that the static
 * constructor fills. The LengthScale and Type setters move the other value to a matching one and
 * then recompute the factor through UnitsHelper. RaiseToPower uses the exponent-suffix helpers to
 * build powered units, and the deserialization hooks restore defaults, standard strings and a
 * missing scale.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using OblaLio.Collections;
using OblaLio.Properties;
using OblaLio.Xml.Serialization;

namespace OblaLio.Numeric
{
  /// <summary>
  /// This class contains all the information needed to support units of length.
  /// </summary>
  [Serializable]
  public class LengthProperties : ExtensibleData, ILengthProperties, IEquatable<ILengthProperties>, IDeserializationCallback
  {
    #region Static Members

    /// <summary>
    /// Metric unit symbols
    /// </summary>
    public static readonly string[] MetricSymbols
      = new[] { Resources.UnitMM, Resources.UnitCM, Resources.UnitMeter,
                Resources.UnitMicrometerSymb, Resources.UnitNanometer,
                Resources.UnitKilometer };

    /// <summary>
    /// Imperial unit symbols
    /// </summary>
    public static readonly string[] ImperialSymbols
      = new[] { Resources.UnitINCH, "ft", "ft & in", Resources.UnitMil,
                Resources.UnitMileShort };

    /// <summary>
    /// Alternate imperial unit symbols
    /// </summary>
    public static readonly string[] AlternateImperialSymbols = { "\"", "'", "' & \"" };


    /// <summary>
    /// Shared by every instance and read through GetStandardString. ConvertToStandardStrings also
    /// uses it as the lock object.
    /// </summary>
    private static readonly Dictionary<string, string>
      standardStringDictionary = new Dictionary<string, string>();

    /// <summary>
    /// Static field initializers run in textual order before this body, so the three symbol arrays
    /// are already filled when they are added here. The space, dash and empty strings are added as
    /// well, so common separators and empty symbols also map to their standard instances.
    /// </summary>
    static LengthProperties()
    {
      StringHelper.AddStandardStrings(standardStringDictionary, Walk.Over(" ", "-", ""));
      StringHelper.AddStandardStrings(standardStringDictionary, MetricSymbols);
      StringHelper.AddStandardStrings(standardStringDictionary, ImperialSymbols);
      StringHelper.AddStandardStrings(standardStringDictionary, AlternateImperialSymbols);
    }

    /// <summary>
    /// Delegates the lookup to StringHelper over the shared dictionary. Every symbol the
    /// constructors and string setters store goes through here.
    /// </summary>
    private static string GetStandardString(string value)
    {
      return StringHelper.GetStandardString(standardStringDictionary, value);
    }


    /// <summary>
    /// Replaces the symbol strings with their standard instances from
    /// standardStringDictionary, so that equal symbols share the same string.
    /// </summary>
    private void ConvertToStandardStrings()
    {
      // The three assignments go through the property setters, so each value is looked up again in
      // the dictionary. The monitor on the dictionary is held while they run, and the finally
      // block releases it even if a setter throws.
      ThreadHelper.Monitor.Enter(standardStringDictionary);
      try
      {
        Symbol = symbol;
        SecondSymbol = secondSymbol;
        FractionSeparator = fractionSeparator;
      }
      finally
      {
        ThreadHelper.Monitor.Exit(standardStringDictionary);
      }
    }


    /// <summary>
    /// Uses the same values as CreateDefaultMetricCMProperties except that trailing zeros is true
    /// here. The public constructor derives the minor tick interval from the factor and the 10
    /// minors in a major.
    /// </summary>
    public static LengthProperties CreateDefaultMetricProperties()
    {
      return new LengthProperties(LengthScale.Normal, LengthType.CM,
                                   UnitsHelper.GetModelerLengthFactor(LengthType.CM, LengthScale.Normal),
                                   true, true, false, Resources.UnitCM, string.Empty, string.Empty,
                                   3, 0, 10, 1, false);
    }

    /// <summary>
    /// The second symbol and fraction separator are empty. TryConvertFromFeetAndInchToInchOrFeet
    /// takes the second symbol for its converted results from this preset.
    /// </summary>
    public static LengthProperties CreateDefaultImperialProperties()
    {
      return new LengthProperties(LengthScale.Normal, LengthType.INCHES,
                                   UnitsHelper.GetModelerLengthFactor(LengthType.INCHES, LengthScale.Normal),
                                   true, true, true, Resources.UnitINCH, string.Empty, string.Empty,
                                   3, 0, 10, 1, false);
    }

    /// <summary>
    /// Default mils properties
    /// </summary>
    /// <remarks>
    /// the length scale is Small, the unit type is MILS, UnitsHelper factor
    /// for MILS, Normal length scale, the symbol display is true,
    /// the annotation symbol display is true, trailing zeros is false,
    /// the unit symbol is mils, number display is "abcde.fgh" with three decimal places.
    /// The largest denominator is 0, the
    /// minors in major number is 10, and the angular precision is 1.
    /// </remarks>
    public static LengthProperties CreateDefaultImperialMilProperties()
    {
      // The scale is Small, but the factor is looked up with LengthScale.Normal.
      return new LengthProperties(LengthScale.Small, LengthType.MILS,
                                  UnitsHelper.GetModelerLengthFactor(LengthType.MILS,
                                                                     LengthScale.Normal),
                                  true, true, false, Resources.UnitMil, string.Empty,
                                  string.Empty, 3, 0, 10, 1, false);
    }

    /// <summary>
    /// Normal-scale millimetre preset with trailing zeros off, 3 decimal places, no fractions and
    /// 10 minors in a major.
    /// </summary>
    public static LengthProperties CreateDefaultMetricMMProperties()
    {
      return new LengthProperties(LengthScale.Normal, LengthType.MM,
                                   UnitsHelper.GetModelerLengthFactor(LengthType.MM, LengthScale.Normal),
                                   true, true, false, Resources.UnitMM, string.Empty, string.Empty,
                                   3, 0, 10, 1, false);
    }

    public static LengthProperties CreateDefaultMetricCMProperties()
    {
      return new LengthProperties(LengthScale.Normal, LengthType.CM,
                                   UnitsHelper.GetModelerLengthFactor(LengthType.CM, LengthScale.Normal),
                                   true, true, false, Resources.UnitCM, string.Empty, string.Empty,
                                   3, 0, 10, 1, false);
    }

    /// <summary>
    /// Normal-scale metre preset. Apart from the type, factor and symbol, it matches the other
    /// metric presets.
    /// </summary>
    public static LengthProperties CreateDefaultMetricMProperties()
    {
      return new LengthProperties(LengthScale.Normal, LengthType.M,
                                   UnitsHelper.GetModelerLengthFactor(LengthType.M, LengthScale.Normal),
                                   true, true, false, Resources.UnitMeter, string.Empty, string.Empty,
                                   3, 0, 10, 1, false);
    }

    /// <summary>
    /// As with the mils preset, the scale is Small while the factor is looked up for the Normal
    /// scale.
    /// </summary>
    public static LengthProperties CreateDefaultMetricuMProperties()
    {
      return new LengthProperties(LengthScale.Small, LengthType.uM,
                                   UnitsHelper.GetModelerLengthFactor(LengthType.uM, LengthScale.Normal),
                                   true, true, false, Resources.UnitMicrometerSymb, string.Empty, string.Empty,
                                   3, 0, 10, 1, false);
    }

    /// <summary>
    /// Maps each unit type to its resource symbol. FEETANDINCH returns the inch symbol, not a
    /// combined one, and any unlisted type falls back to the metre symbol.
    /// </summary>
    public static string GetSymbol(LengthType t)
    {
      switch(t)
      {
        case LengthType.MM:
          return Resources.UnitMM;
        case LengthType.CM:
          return Resources.UnitCM;
        case LengthType.M:
          return Resources.UnitMeter;
        case LengthType.INCHES:
        case LengthType.FEETANDINCH:
          return Resources.UnitINCH;
        case LengthType.FEET:
          return Resources.UnitFeet;
        case LengthType.uM:
          return Resources.UnitMicrometerSymb;
        case LengthType.nM:
          return Resources.UnitNanometer;
        case LengthType.KM:
          return Resources.UnitKilometer;
        case LengthType.MILS:
          return Resources.UnitMil;
        case LengthType.MILE:
          return Resources.UnitMileShort;
        default:
          return Resources.UnitMeter;
      }
    }
    #endregion

    #region Fields
    /// <summary>
    /// Stored as ExtensibleEnum and cast back to LengthType wherever UnitsHelper or a switch needs
    /// the plain enum.
    /// </summary>
    private ExtensibleEnum<LengthType> type;
    /// <summary>
    /// Starts as None so that OnDeserialization can tell when a serialized instance carried no
    /// scale and infer one from the type.
    /// </summary>
    private ExtensibleEnum<LengthScale> scale = LengthScale.None;
    /// <summary>
    /// Recomputed whenever LengthScale or Type changes through their setters, and raised to a power
    /// by RaiseToPower. Setting Factor directly does not update minorTickInterval.
    /// </summary>
    private double factor;
    private bool symbolDisplay;
    private bool annotationSymbolDisplay;
    private bool trailingZeros = false;
    private string symbol;
    private string secondSymbol;
    private string fractionSeparator;
    private int decimalPlaces;
    /// <summary>
    /// A value above zero switches IsFractional on. RaiseToPower sets it to 0.
    /// </summary>
    private int largestDenominator;
    private int minorsInMajor;
    /// <summary>
    /// The public constructor derives it as 1 / (factor × minorsInMajor), while CopyFrom and
    /// ResetGridSettingsToDefault assign it directly.
    /// </summary>
    private double minorTickInterval;
    private int angularPrecision;
    private bool angularTrailingZeros = false;
    #endregion

    #region Constructor

    /// <summary>
    /// For internal use only to support serialization.
    /// </summary>
    protected LengthProperties()
    {}

    /// <summary>
    /// Derives the minor tick interval from the factor and the minor count. With a factor of 100
    /// and 10 minors, it is 1 / 1000 = 0.001. If either value is zero, the double division gives
    /// infinity rather than throwing.
    /// </summary>
    public LengthProperties(LengthScale inScale, LengthType inType, double inFactor, bool inSymbolDisplay,
                             bool inAnnotationSymbolDisplay, bool inTrailingZeros, string inSymbol, string inSecondSymbol, string inFractionSeparator,
                             int inDecimalPlaces, int inLargestDenominator, int inMinorsInMajor,
                             int angularPrecision, bool angularTrailingZeros)
      : this(inScale, inType, inFactor, inSymbolDisplay, inAnnotationSymbolDisplay, inTrailingZeros, inSymbol, inSecondSymbol, inFractionSeparator,
             inDecimalPlaces, inLargestDenominator, inMinorsInMajor, 1.0 / (inFactor * inMinorsInMajor),
             angularPrecision, angularTrailingZeros)
    {}

    /// <summary>
    /// Takes the tick interval explicitly and stores every argument as given, except the three
    /// strings, which are first replaced by their standard instances.
    /// </summary>
    private LengthProperties(LengthScale scale, LengthType type, double factor, bool symbolDisplay,
                              bool annotationSymbolDisplay, bool trailingZeros, string symbol, string secondSymbol, string fractionSeparator,
                              int decimalPlaces, int largestDenominator, int minorsInMajor, double minorTickInterval,
                              int angularPrecision, bool angularTrailingZeros)
    {
      this.scale = scale;
      this.type = type;
      this.factor = factor;
      this.symbolDisplay = symbolDisplay;
      this.annotationSymbolDisplay = annotationSymbolDisplay;
      this.trailingZeros = trailingZeros;

      this.symbol = GetStandardString(symbol);
      this.secondSymbol = GetStandardString(secondSymbol);
      this.fractionSeparator = GetStandardString(fractionSeparator);

      this.decimalPlaces = decimalPlaces;
      this.largestDenominator = largestDenominator;
      this.minorsInMajor = minorsInMajor;
      this.minorTickInterval = minorTickInterval;
      this.angularPrecision = angularPrecision;
      this.angularTrailingZeros = angularTrailingZeros;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// A largest denominator of zero or less counts as not fractional.
    /// </summary>
    public bool IsFractional
    {
      get { return largestDenominator > 0; }
    }

    public bool IsLengthScaleSmall
    {
      get { return scale.Value == LengthScale.Small; }
    }

    public bool IsLengthScaleLarge
    {
      get { return scale.Value == LengthScale.Large; }
    }

    /// <summary>
    /// Passes the plain enum values of the scale and type to UnitsHelper and returns its answer.
    /// </summary>
    public bool IsMetersOrFeetInLargeLengthScale
    {
      get { return UnitsHelper.IsMetersOrFeetInLargeLengthScale((LengthScale)scale, (LengthType)type); }
    }

    /// <summary>
    /// Sets result to a fresh imperial default even when it returns false, so callers must check
    /// the return value before using result. Both converted results use Normal scale, a factor
    /// looked up for that scale, and the default's empty second symbol. Every other display and
    /// precision setting is copied from the source.
    /// </summary>
    private static bool TryConvertFromFeetAndInchToInchOrFeet(bool toInch, LengthProperties lengthProperties,
                                                               out LengthProperties result)
    {
      LengthProperties defaultsResult = CreateDefaultImperialProperties();
      result = defaultsResult;

      // Only feet-and-inch properties are converted. Any other type leaves the default in result
      // and reports false.
      if (lengthProperties.type != LengthType.FEETANDINCH)
      {
        return false;
      }

      if (toInch)
      {
        // The inch result takes the source's SecondSymbol as its main symbol.
        result = new LengthProperties(LengthScale.Normal, LengthType.INCHES,
                                       UnitsHelper.GetModelerLengthFactor(LengthType.INCHES, LengthScale.Normal),
                                       lengthProperties.SymbolDisplay, lengthProperties.AnnotationSymbolDisplay, lengthProperties.TrailingZeros, lengthProperties.SecondSymbol,
                                       defaultsResult.SecondSymbol,
                                       lengthProperties.FractionSeparator, lengthProperties.DecimalPlaces,
                                       lengthProperties.LargestDenominator, lengthProperties.MinorsInMajor,
                                       lengthProperties.AngularPrecision, lengthProperties.AngularTrailingZeros);
      }
      else
      {
        // The feet result keeps the source's main Symbol.
        result = new LengthProperties(LengthScale.Normal, LengthType.FEET,
                                       UnitsHelper.GetModelerLengthFactor(LengthType.FEET, LengthScale.Normal),
                                       lengthProperties.SymbolDisplay, lengthProperties.AnnotationSymbolDisplay, lengthProperties.TrailingZeros, 
                                       lengthProperties.Symbol,
                                       defaultsResult.SecondSymbol,
                                       lengthProperties.FractionSeparator,
                                       lengthProperties.DecimalPlaces, lengthProperties.LargestDenominator,
                                       lengthProperties.MinorsInMajor, lengthProperties.AngularPrecision,
                                       lengthProperties.AngularTrailingZeros);
      }
      return true;
    }

    /// <summary>
    /// Builds the symbol text for a unit raised to a power. The sign adds a leading space and the
    /// OneOver text, and the absolute value picks the suffix. With exponent -2, the result is the
    /// space, OneOver, Symbol and the superscript two. An exponent of 1 gives the bare symbol, 0
    /// gives "^0", and 5 gives "^5".
    /// </summary>
    public string FormatSymbol(int exponent)
    {
      string symbolbuf = "";
      if(exponent < 0)
      {
        symbolbuf += Resources.Space + Resources.OneOver;
        exponent = -exponent;
      }
      symbolbuf += Symbol;

      switch(exponent)
      {
        case 1:
          symbolbuf += string.Empty;
          break;
        case 2:
          symbolbuf += Resources.SuperscriptTwo;
          break;
        case 3:
          symbolbuf += Resources.SuperscriptThree;
          break;
        default:
          symbolbuf += "^" + exponent;
          break;
      }
      return symbolbuf;
    }

    /// <summary>
    /// Trims the input first, so tempUnitString is trimmed even when no exponent is found. The two
    /// superscript characters are checked before the caret form. "m^4" yields "m" and 4. A null
    /// input throws from Trim.
    /// </summary>
    public static bool TryGetExponentSymbol(string unitString, out int exponent, out string tempUnitString)
    {
      tempUnitString = unitString.Trim();
      if(tempUnitString.EndsWith(Resources.SuperscriptTwo))
      {
        tempUnitString = tempUnitString.Substring(0, tempUnitString.Length - Resources.SuperscriptTwo.Length);
        exponent = 2;
        return true;
      }
      if(tempUnitString.EndsWith(Resources.SuperscriptThree))
      {
        tempUnitString = tempUnitString.Substring(0, tempUnitString.Length - Resources.SuperscriptThree.Length);
        exponent = 3;
        return true;
      }
      // The pattern only matches a caret followed by digits at the very end, so "^-2" or a caret
      // in mid-string is not recognised.
      Match match = Regex.Match(tempUnitString, @"\^\d+$");
      if(match.Success)
      {
        // The suffix is removed before parsing. If the digits overflow Int32, TryParse fails and
        // sets exponent to 0, but tempUnitString stays stripped.
        tempUnitString = tempUnitString.Substring(0, tempUnitString.Length - match.Length);
        return Int32.TryParse(match.Value.Substring(1), out exponent);
      }
      exponent = 0;
      return false;
    }

    /// <summary>
    /// The reverse of FormatSymbol for positive exponents: it strips a known suffix and returns the
    /// remaining base symbol. Unlike TryGetExponentSymbol, this method does not trim the input.
    /// </summary>
    public static bool TryStripSymbol(string unitString, int exponent, out string symbol)
    {
      // Negative exponents are rejected with the exception built by Error.NotImplementedException,
      // so the reciprocal prefix from FormatSymbol is never parsed here.
      if(exponent < 0)
      {
        throw Error.NotImplementedException(unitString);
      }
      // Exponents 0 and 1 keep this empty list, so no suffix can match and the method always fails
      // for them.
      string[] possibleSuffixes = new string[] { };
      switch(exponent)
      {
        case 2:
          possibleSuffixes = new[] { Resources.SuperscriptTwo, "^2" };
          break;
        case 3:
          possibleSuffixes = new[] { Resources.SuperscriptThree, "^3" };
          break;
      }
      // For 4 and higher, only the caret form is accepted. For 4, the list becomes { "^4" }.
      if(exponent > 3)
      {
        possibleSuffixes = new[] { "^" + exponent };
      }
      int length = unitString.Length;
      foreach(string text in possibleSuffixes)
      {
        int i = text.Length;
        // The length must be strictly greater than the suffix, so a string that is only a suffix,
        // such as "^2", does not match and never yields an empty symbol.
        if(length > i && unitString.Substring(length - i, i) == text)
        {
          symbol = unitString.Substring(0, length - i);
          return true;
        }
      }
      // Reached when no suffix matched; both the result and the out value come from
      // TryGetHelper.Failed.
      return TryGetHelper.Failed(out symbol);
    }

    /// <summary>
    /// Feet-and-inch properties are first turned into feet, and the recursive call then takes the
    /// normal path because the type is now FEET.
    /// </summary>
    public LengthProperties RaiseToPower(int exponent)
    {
      LengthProperties feetAndInchConversionResult;
      if(TryConvertFromFeetAndInchToInchOrFeet(false, this, out feetAndInchConversionResult))
      {
        return feetAndInchConversionResult.RaiseToPower(exponent);
      }

      // The factor is raised to the exponent, and the symbol comes from FormatSymbol. The fraction
      // separator is cleared and the largest denominator set to 0, so the result is never
      // fractional. The public constructor recomputes the tick interval from the new factor. For
      // example, a factor f and exponent 2 give f² and a tick interval of 1 / (f² × minors).
      return new LengthProperties((LengthScale)scale, (LengthType)type,
                                   MathHelper.Pow(factor, exponent), SymbolDisplay, AnnotationSymbolDisplay, trailingZeros,
                                   FormatSymbol(exponent), SecondSymbol, string.Empty, DecimalPlaces, 0,
                                   MinorsInMajor, AngularPrecision, AngularTrailingZeros);
    }

    /// <summary>
    /// The setter moves the type to the counterpart unit of the same system for the new scale.
    /// Types without a listed counterpart stay unchanged. The factor is always recomputed from the
    /// final type and scale, which overwrites any value set through Factor.
    /// </summary>
    public LengthScale LengthScale
    {
      get { return (LengthScale)scale; }
      set
      {
        // Setting the current scale returns early, so the factor is not recomputed in that case.
        if(scale == value)
        {
          return;
        }
        // The switch compares against the old scale and type, so both are captured before either
        // field changes.
        LengthScale currentScale = scale.Value;
        LengthType currentType = type.Value;

        // When changing length scale, try to change the type if appropriate 
        if(currentScale == LengthScale.Small)
        {
          if(value == LengthScale.Normal)
          {
            if(currentType == LengthType.uM || currentType == LengthType.nM)
              type = LengthType.MM;
            else if(currentType == LengthType.MILS)
              type = LengthType.INCHES;
          }
          else if(value == LengthScale.Large)
          {
            if(currentType == LengthType.uM || currentType == LengthType.nM)
              type = LengthType.KM;
            else if(currentType == LengthType.MILS)
              type = LengthType.MILE;
          }
        }
        else if(currentScale == LengthScale.Normal)
        {
          if(value == LengthScale.Small)
          {
            // For example, Normal CM becoming Small turns the type into uM, and Normal INCHES
            // becoming Small turns it into MILS.
            if(currentType == LengthType.M || currentType == LengthType.CM || currentType == LengthType.MM)
              type = LengthType.uM;
            else if(currentType == LengthType.FEET || currentType == LengthType.FEETANDINCH || currentType == LengthType.INCHES)
              type = LengthType.MILS;
          }
          else if(value == LengthScale.Large)
          {
            if(currentType == LengthType.M || currentType == LengthType.CM || currentType == LengthType.MM)
              type = LengthType.KM;
            else if(currentType == LengthType.FEET || currentType == LengthType.FEETANDINCH || currentType == LengthType.INCHES)
              type = LengthType.MILE;
          }
        }
        else if(currentScale == LengthScale.Large)
        {
          if(value == LengthScale.Normal)
          {
            // Large KM or M becoming Normal lands on MM, not CM or M. Large FEET or MILE lands on
            // INCHES.
            if(currentType == LengthType.M || currentType == LengthType.KM)
              type = LengthType.MM;
            else if(currentType == LengthType.FEET || currentType == LengthType.MILE)
              type = LengthType.INCHES;
          }
          else if(value == LengthScale.Small)
          {
            if(currentType == LengthType.M || currentType == LengthType.KM)
              type = LengthType.uM;
            else if(currentType == LengthType.MILE || currentType == LengthType.FEET)
              type = LengthType.MILS;
          }
        }
        // The scale is assigned only after the type, so the factor lookup on the next line sees
        // the final pair.
        scale = value;
        factor = UnitsHelper.GetModelerLengthFactor((LengthType)type, (LengthScale)scale);
      }
    }

    /// <summary>
    /// The setter does the reverse of the LengthScale setter: it keeps the new type and adjusts the
    /// scale to match, then recomputes the factor. Setting MILS on a Normal instance moves the
    /// scale to Small, and setting KM moves it to Large.
    /// </summary>
    public LengthType Type
    {
      get { return (LengthType)type; }
      set
      {
        if(type == value)
        {
          return;
        }

        // Only the scale is adjusted here.
        LengthScale currentScale = scale.Value;

        // When changing type, try to change the length scale if appropriate 
        if(currentScale == LengthScale.Small)
        {
          // On the Small scale, the small units nM, uM and MILS keep the scale, and the others
          // move to Normal or Large.
          if(value != LengthType.nM && value != LengthType.uM && value != LengthType.MILS)
          {
            if(value == LengthType.MM || value == LengthType.CM || value == LengthType.M || value == LengthType.INCHES ||
               value == LengthType.FEET || value == LengthType.FEETANDINCH)
            {
              scale = LengthScale.Normal;
            }
            else if(value == LengthType.KM || value == LengthType.MILE)
            {
              scale = LengthScale.Large;
            }
          }
        }
        else if(currentScale == LengthScale.Normal)
        {
          if(value == LengthType.nM || value == LengthType.uM || value == LengthType.MILS)
          {
            scale = LengthScale.Small;
          }
          else if(value == LengthType.KM || value == LengthType.MILE)
          {
            scale = LengthScale.Large;
          }
        }
        else if((currentScale == LengthScale.Large) &&
                (value != LengthType.M) && (value != LengthType.FEET) && (value != LengthType.KM) && (value != LengthType.MILE))
        {
          if(value == LengthType.nM || value == LengthType.uM || value == LengthType.MILS)
          {
            scale = LengthScale.Small;
          }
          else if(value == LengthType.MM || value == LengthType.CM || value == LengthType.INCHES ||
                  value == LengthType.FEET || value == LengthType.FEETANDINCH)
          {
            scale = LengthScale.Normal;
          }
        }
        // The factor is looked up after the scale change, so it matches the final type and scale
        // together.
        type = value;
        factor = UnitsHelper.GetModelerLengthFactor((LengthType)type, (LengthScale)scale);
      }
    }

    public double Factor
    {
      get { return factor; }
      set { factor = value; }
    }

    public bool AnnotationSymbolDisplay
    {
      get { return annotationSymbolDisplay; }
      set { annotationSymbolDisplay = value; }
    }

    public bool SymbolDisplay
    {
      get { return symbolDisplay; }
      set { symbolDisplay = value; }
    }

    public bool TrailingZeros
    {
      get { return trailingZeros; }
      set { trailingZeros = value; }
    }

    /// <summary>
    /// Like SecondSymbol and FractionSeparator, the setter stores the dictionary's standard
    /// instance instead of the given string.
    /// </summary>
    public string Symbol
    {
      get { return symbol; }
      set { symbol = GetStandardString(value); }
    }

    public string SecondSymbol
    {
      get { return secondSymbol; }
      set { secondSymbol = GetStandardString(value); }
    }

    public string FractionSeparator
    {
      get { return fractionSeparator; }
      set { fractionSeparator = GetStandardString(value); }
    }

    public bool AngularTrailingZeros
    {
      get { return angularTrailingZeros; }
      set { angularTrailingZeros = value; }
    }

    public int AngularPrecision
    {
      get { return angularPrecision; }
      set { angularPrecision = value; }
    }

    public int DecimalPlaces
    {
      get { return decimalPlaces; }
      set { decimalPlaces = value; }
    }

    public int LargestDenominator
    {
      get { return largestDenominator; }
      set { largestDenominator = value; }
    }

    public int MinorsInMajor
    {
      get { return minorsInMajor; }
      set { minorsInMajor = value; }
    }

    public double MinorTickInterval
    {
      get { return minorTickInterval; }
      set { minorTickInterval = value; }
    }

    /// <summary>
    /// Shows whether an imperial unit uses a symbol other than its plain one, such as "'" instead
    /// of "ft". INCHES is compared with the first imperial symbol, and FEET and FEETANDINCH with
    /// the second ("ft"). Every other type reports false.
    /// </summary>
    public bool IsAlternateSymbol
    {
      get
      {
        switch(Type)
        {
          // These units (e.g. "0' 0"") may use alternate symbols:
          case LengthType.INCHES:
            return Symbol != ImperialSymbols[0];
          case LengthType.FEET:
            return Symbol != ImperialSymbols[1];
          case LengthType.FEETANDINCH:
            return Symbol != ImperialSymbols[1];

          // Other units don't require alternate symbols:
          case LengthType.MILS:
          case LengthType.MILE:
          case LengthType.MM:
          case LengthType.CM:
          case LengthType.M:
          case LengthType.uM:
          case LengthType.nM:
          case LengthType.KM:
          default:
            return false;
        }
      }
    }
    #endregion

    #region IHasLengthProperties Implementation
    /// <summary>
    /// MemberwiseClone makes a shallow copy. Any reference-typed field, including those held by the
    /// ExtensibleData base, refers to the same object as in the source.
    /// </summary>
    public LengthProperties CreateLocalCopy()
    {
      return (LengthProperties)MemberwiseClone();
    }

    /// <summary>
    /// Create a copy of the data
    /// </summary>
    /// <param name="other"></param>
    public void CopyFrom(ILengthProperties other)
    {
      CopyFrom(other, true);
    }

    /// <summary>
    /// Create a copy of the data
    /// </summary>
    /// <param name="other"></param>
    public void CopyFrom(ILengthProperties other, bool copyUnknownData)
    {
      // A null source leaves this instance unchanged and raises no error.
      if(other == null)
      {
        return;
      }

      // Fields are assigned directly rather than through the setters. The scale and type are taken
      // as given without adjusting each other, the factor is not recomputed, and the strings are
      // stored without the standard-string lookup.
      scale = other.LengthScale;
      type = other.Type;
      factor = other.Factor;
      annotationSymbolDisplay = other.AnnotationSymbolDisplay;
      symbolDisplay = other.SymbolDisplay;
      symbol = other.Symbol;
      secondSymbol = other.SecondSymbol;
      fractionSeparator = other.FractionSeparator;

      decimalPlaces = other.DecimalPlaces;
      angularPrecision = other.AngularPrecision;
      largestDenominator = other.LargestDenominator;
      minorsInMajor = other.MinorsInMajor;
      minorTickInterval = other.MinorTickInterval;
      trailingZeros = other.TrailingZeros;
      angularTrailingZeros = other.AngularTrailingZeros;

      // When copyUnknownData is false, this instance keeps its own XmlUnknownData.
      if(copyUnknownData)
      {
        XmlUnknownData = other.XmlUnknownData;
      }
    }

    /// <summary>
    /// Resets only the grid fields. The factor and the display settings are left alone. Types not
    /// listed here, such as None, leave both fields unchanged.
    /// </summary>
    public void ResetGridSettingsToDefault()
    {
      switch(type.Value)
      {
        case LengthType.INCHES:
        case LengthType.FEET:
        case LengthType.FEETANDINCH:
        case LengthType.MILS:
          minorsInMajor = 8;
          // Imperial types use 8 minors, with a tick interval derived from the inch factor in the
          // same way the public constructor derives it.
          minorTickInterval = 1.0 / (ModelerLengthFactor.Inches * minorsInMajor);
          break;
        case LengthType.MM:
        case LengthType.CM:
        case LengthType.M:
          minorsInMajor = 10;
          // Normal-scale metric units use a fixed interval rather than one derived from their own
          // factor, so MM, CM and M all get 0.001.
          minorTickInterval = 0.001;
          break;
        case LengthType.uM:
        case LengthType.nM:
          minorsInMajor = 10;
          minorTickInterval = 0.000001;
          break;
        case LengthType.KM:
          minorsInMajor = 10;
          minorTickInterval = 1.0;
          break;
        case LengthType.MILE:
          minorsInMajor = 10;
          // Miles derive the interval from the miles factor, while KM uses a fixed value of 1.0.
          minorTickInterval = 1.0 / (ModelerLengthFactor.Miles * minorsInMajor);
          break;
      }
    }
    #endregion

    #region IEquatable<LengthProperties> Members

    /// <summary>
    /// Doubles are compared through Units.EqualDoubles rather than ==, and symbols are compared by
    /// value. Unknown XML data is compared as well.
    /// </summary>
    public bool Equals(ILengthProperties other)
    {
      // The checks run field by field and return at the first difference. A null or different
      // value fails, and the same reference succeeds without comparing anything.
      if(other == null)
        return false;

      if(ReferenceEquals(this, other))
        return true;

      if(scale != other.LengthScale)
        return false;

      if(type != other.Type)
        return false;

      if(!Units.EqualDoubles(factor, other.Factor))
        return false;

      if(annotationSymbolDisplay != other.AnnotationSymbolDisplay)
        return false;

      if(symbolDisplay != other.SymbolDisplay)
        return false;

      if(symbol != other.Symbol)
        return false;

      if(secondSymbol != other.SecondSymbol)
        return false;

      if(fractionSeparator != other.FractionSeparator)
        return false;

      if(decimalPlaces != other.DecimalPlaces)
        return false;

      if(angularPrecision != other.AngularPrecision)
        return false;
      
      if(angularTrailingZeros != other.AngularTrailingZeros)
        return false;

      if(largestDenominator != other.LargestDenominator)
        return false;

      if(minorsInMajor != other.MinorsInMajor)
        return false;

      if(!Units.EqualDoubles(minorTickInterval, other.MinorTickInterval))
        return false;

      if(trailingZeros != other.TrailingZeros)
        return false;

      // The last check compares the unknown XML data carried by the ExtensibleData base, so two
      // instances with identical settings but different extra XML are not equal.
      if(!SameXmlUnknownData(other))
        return false;

      return true;
    }
    #endregion

    /// <summary>
    /// Returns only the unit type's text, not the symbol or any other setting.
    /// </summary>
    public override string ToString()
    {
      return type.ToString();
    }

    /// <summary>
    /// Runs before the serialized members are filled in. A stream that lacks angularPrecision
    /// leaves it at 1, and a stream that carries it overwrites this value.
    /// </summary>
    [OnDeserializing]
    [SuppressMessage("Microsoft.Design", "CA1030", Justification = "Suppressing CA1030 because OnDeserializing semantics are distinct from constructor semantics")]
    [SuppressMessage("Microsoft.Usage", "CA1801", Justification = "Suppressing CA1801 because OnDeserializing semantics require passing a StreamingContext parameter, even though it is unused")]
    private void OnDeserializing(StreamingContext context)
    {
      angularPrecision = 1;
    }

    /// <summary>
    /// Runs after the whole object graph is deserialized. It first swaps the symbol strings for
    /// their standard instances, then fills in a scale that is still None. The factor is left as it
    /// was read.
    /// </summary>
    public void OnDeserialization(object sender)
    {
      ConvertToStandardStrings();

      // A None scale is inferred from the type. For example, KM or MILE gives Large, uM, nM or
      // MILS gives Small, and every other type, including an unset one, gives Normal.
      if (scale == LengthScale.None)
      {
        if (type == LengthType.KM || type == LengthType.MILE)
        {
          scale = LengthScale.Large;
        }
        else if (type == LengthType.uM || type == LengthType.nM || type == LengthType.MILS)
        {
          scale = LengthScale.Small;
        }
        else
        {
          scale = LengthScale.Normal;
        }
      }
    }
  }
}
