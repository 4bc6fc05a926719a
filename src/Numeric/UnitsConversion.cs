namespace OblaLio.Numeric
{
    /// <summary>
    /// A unit a value may be given in. Conversion is how many of the unit make one system unit
    /// (metre, radian, kilogram or kg/m³), so 1000 for millimetres.
    /// </summary>
    public class UnitsConversion
    {
        private readonly string name;
        private readonly double conversion;
        private readonly UnitsConversionType type;

        public UnitsConversion(string name, double conversion, UnitsConversionType type)
        {
            this.name = name;
            this.conversion = conversion;
            this.type = type;
        }

        public string Name
        {
            get { return name; }
        }

        public double Conversion
        {
            get { return conversion; }
        }

        public UnitsConversionType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Turns a value given in this unit into system units: 10 in millimetres gives 0.01.
        /// </summary>
        public double Evaluate(double value)
        {
            return value / conversion;
        }
    }
}
