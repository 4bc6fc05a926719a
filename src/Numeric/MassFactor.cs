/*
 * Multipliers from kilograms. Each gives how many of its unit make one kilogram.
 */
namespace OblaLio.Numeric
{
    public static class MassFactor
    {
        public static readonly double Kilograms = 1;
        public static readonly double Grams = Kilograms * 1000.0;
        public static readonly double Pounds = Kilograms * 2.20462;
        public static readonly double Ounces = Pounds * 16.0;
    }
}
