/*
 * Formats a fraction as percentage text, and parses percentage text back into a fraction through
 * the expression parser.
 */
using System;

namespace OblaLio.Numeric
{
    public static class Percentage
    {
        public static string Format(double value)
        {
            // Rounds the fraction before scaling, so precision counts fraction digits: 0.12345 is
            // cut to 0.123 before the ×100.
            return Math.Round(value, 3)*100 + "%";
        }

        public static string Format(double value, int precision)
        {
            return Math.Round(value, precision) * 100 + "%";
        }

        public static bool Parse(string str, bool mustHavePercentSign, out double value)
        {
            value = 0;
            // Only the text before the first % is parsed. Without a %, Split yields one part,
            // which fails only when mustHavePercentSign is set.
            string[] stringArray = str.Split('%');
            if (stringArray.Length < (mustHavePercentSign ? 2 : 1))
                return false;

            Expression exp = null;
            try
            {
                ExpressionParser parser = new ExpressionParser();
                exp = parser.Parse(stringArray[0]);
            }
            catch (ExpressionException) { }

            if (exp is null)
                return false;

            value = exp.Value / 100.0;
            return true;
        }
    }
}
