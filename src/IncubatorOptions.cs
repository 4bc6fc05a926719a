namespace OblaLio
{
    /// <summary>
    /// Switches for features still in trial, set by the host program; all are off by default.
    /// </summary>
    public static class IncubatorOptions
    {
        public static bool DiscoSmallUnits { get; set; }

        public static bool ExtremeUnitsModeling { get; set; }
    }
}
