/*
 * Formats a double as a whole-number string, and parses a string into an int through the
 * expression parser.
 */
using System;

namespace OblaLio.Numeric
{
    public static class Count
    {
        public static string Format(double value)
        {
            return ((int)Math.Round(value)).ToString();
        }

        public static bool Parse(string str, out int value)
        {
            value = 0;
            Expression exp = null;
            try
            {
                ExpressionParser parser = new ExpressionParser();
                exp = parser.Parse(str);
            }
            catch (ExpressionException) { }

            if (exp is null)
                return false;

            // The cast truncates toward zero, so an expression worth 2.7 yields 2, while Format
            // would round it.
            value = (int)exp.Value;
            return true;
        }
    }
}
