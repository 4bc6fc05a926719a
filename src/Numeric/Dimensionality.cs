/*
 * Models a physical dimension as three integer exponents for length, mass and time. Multiplying or
 * dividing two dimensions adds or subtracts their exponents. Adding or subtracting is allowed only
 * between equal dimensions. The static fields supply the base dimensions to build from.
 */
using System;

namespace OblaLio.Numeric
{
    public struct Dimensionality
    {
        /// <summary>
        /// Each base dimension has one exponent set to 1. None is all zeros and leaves any
        /// dimension unchanged under * and /.
        /// </summary>
        public static readonly Dimensionality Length = new Dimensionality(1);
        public static readonly Dimensionality Mass = new Dimensionality(0, 1);
        public static readonly Dimensionality Time = new Dimensionality(0, 0, 1);
        public static readonly Dimensionality None = new Dimensionality(0);

        /// <summary>
        /// The exponents may be negative, as in a per-time dimension such as (0,0,-1).
        /// </summary>
        readonly int lengthIndex;
        readonly int massIndex;
        readonly int timeIndex;

        public Dimensionality(int lengthIndex)
        {
            this.lengthIndex = lengthIndex;
            this.massIndex = 0;
            this.timeIndex = 0;
        }

        public Dimensionality(int lengthIndex, int massIndex)
        {
            this.lengthIndex = lengthIndex;
            this.massIndex = massIndex;
            this.timeIndex = 0;
        }

        public Dimensionality(int lengthIndex, int massIndex, int timeIndex)
        {
            this.lengthIndex = lengthIndex;
            this.massIndex = massIndex;
            this.timeIndex = timeIndex;
        }

        public int LengthIndex
        {
            get { return lengthIndex; }
        }

        public int MassIndex
        {
            get { return massIndex; }
        }

        public int TimeIndex
        {
            get { return timeIndex; }
        }

        /// <summary>
        /// Quantities can only be summed when their dimensions match, and the sum keeps that
        /// dimension. For example, Length + Mass throws InvalidOperationException.
        /// </summary>
        public static Dimensionality operator +(Dimensionality first, Dimensionality second)
        {
            if (first != second)
                throw new InvalidOperationException();
            return first;
        }

        public static Dimensionality operator -(Dimensionality first, Dimensionality second)
        {
            if (first != second)
                throw new InvalidOperationException();
            return first;
        }

        /// <summary>
        /// Adding exponents means Length * Length gives (2,0,0), an area.
        /// </summary>
        public static Dimensionality operator *(Dimensionality first, Dimensionality second)
        {
            return new Dimensionality(first.LengthIndex + second.LengthIndex,
                first.MassIndex + second.MassIndex,
                first.TimeIndex + second.TimeIndex);
        }

        /// <summary>
        /// Subtracting exponents means Length / Time gives (1,0,-1), a velocity, and any dimension
        /// divided by itself gives None.
        /// </summary>
        public static Dimensionality operator /(Dimensionality first, Dimensionality second)
        {
            return new Dimensionality(first.LengthIndex - second.LengthIndex,
                first.MassIndex - second.MassIndex,
                first.TimeIndex - second.TimeIndex);
        }

        public static bool operator ==(Dimensionality first, Dimensionality second)
        {
            return first.LengthIndex == second.LengthIndex && first.MassIndex == second.MassIndex && first.TimeIndex == second.TimeIndex;
        }

        public static bool operator !=(Dimensionality first, Dimensionality second)
        {
            return first.LengthIndex != second.LengthIndex || first.MassIndex != second.MassIndex || first.TimeIndex != second.TimeIndex;
        }

        public override bool Equals(object obj)
        {
            // Null or any other type fails the is test before the cast is reached, so the result
            // is false.
            return (obj is Dimensionality) && (this == (Dimensionality)obj);
        }

        public override int GetHashCode()
        {
            throw new InvalidOperationException();
        }
    }
}
