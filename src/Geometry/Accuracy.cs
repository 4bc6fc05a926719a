namespace OblaLio.Geometry
{
    public static class Accuracy
    {
        /// <summary>
        /// Lengths closer to zero than this count as zero.
        /// </summary>
        private const double LinearTolerance = 1e-8;

        /// <summary>
        /// True when the length is below zero by more than the linear tolerance.
        /// </summary>
        public static bool LengthIsNegative(double length)
        {
            return length < -LinearTolerance;
        }
    }
}
