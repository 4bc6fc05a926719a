namespace OblaLio
{
    public static class TryGetHelper
    {
        /// <summary>
        /// Sets the out value to its default and returns false, for the failing path of a Try method.
        /// </summary>
        public static bool Failed<T>(out T value)
        {
            value = default(T);
            return false;
        }
    }
}
