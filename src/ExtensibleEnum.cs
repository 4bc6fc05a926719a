using System;
using System.Collections.Generic;

namespace OblaLio
{
    /// <summary>
    /// Holds an enum value that may also be one this version does not define, as a file written by
    /// a newer version can hold. A plain T converts to it implicitly, so it compares with T directly.
    /// </summary>
    [Serializable]
    public struct ExtensibleEnum<T> where T : struct
    {
        private readonly T value;

        private ExtensibleEnum(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get { return value; }
        }

        /// <summary>
        /// True when the value is not a defined member of T.
        /// </summary>
        public bool HasUnknownValue
        {
            get { return !Enum.IsDefined(typeof(T), value); }
        }

        public static implicit operator ExtensibleEnum<T>(T value)
        {
            return new ExtensibleEnum<T>(value);
        }

        public static explicit operator T(ExtensibleEnum<T> extensibleEnum)
        {
            return extensibleEnum.value;
        }

        public static bool operator ==(ExtensibleEnum<T> first, ExtensibleEnum<T> second)
        {
            return EqualityComparer<T>.Default.Equals(first.value, second.value);
        }

        public static bool operator !=(ExtensibleEnum<T> first, ExtensibleEnum<T> second)
        {
            return !(first == second);
        }

        public override bool Equals(object obj)
        {
            return obj is ExtensibleEnum<T> && this == (ExtensibleEnum<T>)obj;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>
        /// The member's name, or the number for a value T does not define.
        /// </summary>
        public override string ToString()
        {
            return value.ToString();
        }
    }
}
