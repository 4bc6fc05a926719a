using System.Collections.Generic;

namespace OblaLio
{
    /// <summary>
    /// Interns strings through a table, so that equal strings registered there share one instance.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// The registered instance equal to value, or value itself when none is registered.
        /// </summary>
        public static string GetStandardString(this IDictionary<string, string> dictionary, string value)
        {
            string standard;
            if (value != null && dictionary.TryGetValue(value, out standard))
                return standard;

            return value;
        }

        /// <summary>
        /// Registers value as the standard instance, unless an equal string is registered already.
        /// </summary>
        public static void AddStandardString(this IDictionary<string, string> dictionary, string value)
        {
            if (value != null && !dictionary.ContainsKey(value))
                dictionary.Add(value, value);
        }

        public static void AddStandardStrings(this IDictionary<string, string> dictionary, IEnumerable<string> values)
        {
            foreach (string value in values)
                AddStandardString(dictionary, value);
        }
    }
}
