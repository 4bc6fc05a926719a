using System;

namespace OblaLio
{
    /// <summary>
    /// One instance of T, made on first use through T's parameterless constructor, which may be
    /// private.
    /// </summary>
    public static class Singleton<T> where T : class
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

        public static T Instance
        {
            get { return instance.Value; }
        }
    }
}
