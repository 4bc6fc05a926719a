namespace OblaLio.Numeric
{
    public enum UnitsType
    {
        //Not compatible with OblaLio.Modeler.V201.UnitSystem
        Metric,
        Imperial
    }

    public enum MassType
    {
        //Not compatible with OblaLio.Modeler.V201.GDEMassUnits
        KILOGRAMS,
        GRAMS,
        POUNDS,
        OUNCES
    }

    /// <summary>
    /// The enum order fixes the underlying numbers, so reordering or inserting members changes any
    /// stored integer values.
    /// </summary>
    public enum LengthType
    {
        INCHES, //Compatible with OblaLio.Modeler.V201.UnitBase.INCHES
        FEET, //Compatible with OblaLio.Modeler.V201.UnitBase.FEET
        /// <summary>
        /// Feet-and-inch is converted with the inch factors in UnitsHelper.
        /// </summary>
        FEETANDINCH, //Not compatible with UnitBase
        MM, //Compatible with OblaLio.Modeler.V201.UnitBase.MILLIMETERS
        CM, //Compatible with OblaLio.Modeler.V201.UnitBase.CENTIMETERS
        M, //Not compatible with UnitBase
        uM, //Not compatible with UnitBase
        nM, //Not compatible with UnitBase
        MILS, //Compatible with OblaLio.Modeler.V201.UnitBase.MILS
        KM, //Not compatible with UnitBase
        MILE, //Compatible with OblaLio.Modeler.V201.UnitBase.MILES
    }

    public enum AngularUnits
    {
        //Not compatible with OblaLio.Modeler.V201.UnitBase
        Degrees,
        DegreesMinutesSeconds,
        DegreesMinutes,
        Radians
    }

    public enum TextHeightUnits
    {
        //Not compatible with OblaLio.Modeler.V201.UnitBase
        POINTS,
        MM,
        INCHES
    }

    /// <summary>
    /// This enumeration indicates of to display the dimension text in two ways
    ///     None: Don't display anything extra
    ///     DualDimensions: Display the value in another unit the user can specific
    ///     NearestFraction: Display the value in fractional inch along with the decimal inch value
    /// </summary>
    public enum ExtendedDimensionDisplay
    {
        /// <summary>
        /// Order fixes the underlying values, so new members belong at the end.
        /// </summary>
        None,
        DualDimensions,
        NearestFraction
    }

    /// <summary>
    /// This enumeration indicates what length scale the project uses it's a way of defining large or small
    /// projects.  For instance a mm project will most likely be considered Normal even though it's fairly
    /// small.  A project that is in microns would need to be Small because the modeler has difficulty dealing with small values
    /// The -1 (None) value is used to indicate that the length scale is raw and not processed.
    /// </summary>
    public enum LengthScale
    {
        /// <summary>
        /// The values are explicit, so they stay stable if members are reordered; None is the only
        /// negative one.
        /// </summary>
        None = -1,
        Small = 0,
        Normal = 1,
        /// <summary>
        /// Large also changes the factors for metres and feet in
        /// UnitsHelper.GetModelerLengthFactor.
        /// </summary>
        Large = 2
    }

    /// <summary>
    /// Unknown is first, so it is the default value of this enum.
    /// </summary>
    public enum UnitsConversionType
    {
        Unknown,
        Length,
        Angle,
        Mass,
        Density
    }
}
