namespace OblaLio
{
    public static class RuntimeHelper
    {
        /// <summary>
        /// Set by the host program; RuntimeEnvironment.Default until then.
        /// </summary>
        public static RuntimeEnvironment Current { get; set; }
    }
}
