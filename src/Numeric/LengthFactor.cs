/*
 * Stores how many of each unit equal one meter, each derived from the line above it.
 */
namespace OblaLio.Numeric {
    /// <summary>
    /// Provides conversion factors between different units of length.
    /// </summary>
    public static class LengthFactor {
        public static readonly double Meters = 1.0;
        public static readonly double Centimeters = Meters * 1e2;
        public static readonly double Millimeters = Centimeters * 10.0;
        /// <summary>
        /// 1000 / 25.4 gives about 39.37; static fields initialize in order, so moving a line above
        /// its source reads 0.0.
        /// </summary>
        public static readonly double Inches = Millimeters / 25.4;
        public static readonly double Feet = Inches / 12.0;
        public static readonly double Yards = Feet / 3.0;
    }
}
