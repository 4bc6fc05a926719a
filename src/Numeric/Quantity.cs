/*
 * Holds a value in system units together with its Dimensionality. It converts to and from user
 * units by multiplying by the mass, length and time factors, each raised to the matching index of
 * the dimensionality. Arithmetic operators combine both parts. The implicit conversion to double
 * drops the dimensionality and yields the system value.
 */
using System;

namespace OblaLio.Numeric
{
    public struct Quantity
    {
        private double systemValue;

        public Quantity( double systemValue, Dimensionality dimensionality )
        {
            this.systemValue = systemValue;
            this.dimensionality = dimensionality;
        }

        public Dimensionality Dimensionality
        {
            get { return dimensionality; }
        }

        public double SystemValue
        {
            get { return systemValue; }
        }

        public static implicit operator double( Quantity quantity )
        {
            return quantity.SystemValue;
        }

        public static Quantity FromOutputValue( double outputValue, Dimensionality dimensionality, IUnits units )
        {
            return new Quantity( outputValue, dimensionality, units );
        }

        /// <summary>
        /// Runs the user value through ConvertValue with the Inverse of a copy from
        /// CreateLocalCopy, not with the units passed in.
        /// </summary>
        private Quantity( double outputValue, Dimensionality dimensionality, IUnits units )
        {
            systemValue = ConvertValue( outputValue, dimensionality, units.CreateLocalCopy().Inverse );
            this.dimensionality = dimensionality;
        }
        
        public double GetOutputValue( IUnits units )
        {
            // Rounds to the length DecimalPlaces whatever the dimensionality, so masses and areas
            // also use the length precision.
            return Math.Round( ConvertValue( systemValue, dimensionality, units ), units.LengthProperties.DecimalPlaces );
        }

        private static double ConvertValue( double x, Dimensionality dimensionality, IUnits units )
        {
            // Each factor is raised to its index. A LengthIndex of 2 with a LengthFactor of 1000,
            // and zero mass and time indices, multiplies x by 1,000,000.
            return x * Math.Pow( units.MassFactor, dimensionality.MassIndex ) *
                Math.Pow( units.LengthFactor, dimensionality.LengthIndex ) *
                Math.Pow( units.TimeFactor, dimensionality.TimeIndex );
        }

        /// <summary>
        /// Each operator applies the same operation to the system values and to the
        /// dimensionalities. Dividing by a zero system value follows the double rules.
        /// </summary>
        public static Quantity operator +( Quantity first, Quantity second )
        {
            return new Quantity( first.systemValue + second.systemValue, first.dimensionality + second.dimensionality );
        }

        public static Quantity operator -( Quantity first, Quantity second )
        {
            return new Quantity( first.systemValue - second.systemValue, first.dimensionality - second.dimensionality );
        }

        public static Quantity operator *( Quantity first, Quantity second )
        {
            return new Quantity( first.systemValue * second.systemValue, first.dimensionality * second.dimensionality );
        }

        public static Quantity operator /( Quantity first, Quantity second )
        {
            return new Quantity( first.systemValue / second.systemValue, first.dimensionality / second.dimensionality );
        }

        private Dimensionality dimensionality;
    }
}
