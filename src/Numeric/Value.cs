/*
 * Converts values to and from strings through the TypeConverter that TypeDescriptor finds for T;
 * Parse returns false for recognized format failures instead of throwing.
 */
using System;
using System.ComponentModel;

namespace OblaLio.Numeric
{
    public static class Value
    {
        public static string Format<T>(T value)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
            return converter.ConvertToString(value);
        }

        public static bool Parse<T>(string str, out T value)
        {
            Argument.IsNotNull("str", str);

            try
            {
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
                value = (T)converter.ConvertFromString(str);

                return true;
            }
            catch (Exception e)
            {
                // A FormatException, or an inner FormatException or IndexOutOfRangeException,
                // gives false and default(T); any other exception, such as NotSupportedException,
                // is rethrown.
                if (e is FormatException || e.InnerException is FormatException || e.InnerException is IndexOutOfRangeException)
                {
                    value = default(T);
                    return false;
                }
                else
                {
                    throw;
                }
            }
        }
    }
}
