namespace OblaLio.Geometry
{
    public static class UIAccuracy
    {
        /// <summary>
        /// The tolerance the user interface works to; Normal until set.
        /// </summary>
        public static UITolerance Tolerance { get; set; } = UITolerance.Normal;
    }
}
