using System.Collections.Generic;

namespace OblaLio.Collections
{
    /// <summary>
    /// A dictionary for tables that hold only a few entries, such as an interning table of unit
    /// symbols.
    /// </summary>
    public class LittleDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
