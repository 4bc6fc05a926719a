using System;

namespace OblaLio
{
    public static class Argument
    {
        /// <summary>
        /// Throws ArgumentNullException naming the argument when value is null.
        /// </summary>
        public static void IsNotNull(string name, object value)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }
    }
}
