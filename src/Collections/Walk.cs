using System.Collections.Generic;

namespace OblaLio.Collections
{
    public static class Walk
    {
        /// <summary>
        /// Walks the given items in order, so a few values can be passed where a sequence is taken.
        /// </summary>
        public static IEnumerable<T> Over<T>(params T[] items)
        {
            return items;
        }
    }
}
