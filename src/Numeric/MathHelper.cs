/*
 * Small numeric routines: rounding to an interval, integer powers, and the trace, determinant and
 * real eigenvalues of 2x2 and 3x3 matrices. Eigenvalues builds the characteristic polynomial from
 * Trace, Determinant and the principal minors. It then hands that polynomial to
 * QuadraticEquationRoots or CubicalEquationRoots, and the cubic solver falls back to the quadratic
 * one when its leading coefficient is near zero.
 */
using System;

namespace OblaLio.Numeric
{
    public static class MathHelper
    {
        /// <summary>
        /// Snaps value to the nearest multiple of interval, and a zero interval leaves value as is.
        /// For example, 7 with interval 5 gives 5. Math.Round uses banker's rounding, so 12.5 with
        /// interval 5 gives 10, not 15.
        /// </summary>
        public static double RoundToInterval(double value, double interval)
        {
            if (interval == 0)
                return value;

            return Math.Round(value / interval) * interval;
        }

        public static double[] Eigenvalues(int matrixRank, double[,] matrix)
        {
            // For a 2x2 matrix the polynomial is x² minus trace·x plus determinant, and complex
            // eigenvalues give null.
            if (matrixRank == 2)
            {
                double coef0 = 1, coef1 = -matrix[0, 0] - matrix[1, 1];
                double coef2 = matrix[0, 0] * matrix[1, 1] - matrix[0, 1] * matrix[1, 0];
                int quantOfRoots;
                return QuadraticEquationRoots(coef0, coef1, coef2, out quantOfRoots);
            }
 
            if (matrixRank == 3)
            {
                // coef2 is the sum of the three principal 2x2 minors, giving x³ − trace·x² +
                // minors·x − determinant.
                double coef0 = 1, 
                    coef1 = -Trace(matrixRank, matrix), 
                    coef2 = matrix[0, 0] * matrix[1, 1] + matrix[0, 0] * matrix[2, 2] + matrix[1, 1] * matrix[2, 2] - matrix[0, 1] * matrix[1, 0] - matrix[0, 2] * matrix[2, 0] - matrix[1, 2] * matrix[2, 1],
                    coef3 = -Determinant(matrixRank, matrix);
                int quantOfRoots;
                return CubicalEquationRoots(coef0, coef1, coef2, coef3, out quantOfRoots);
            }

            throw new NotImplementedException("Matrix must be of rank 2 or 3");
        }

        public static double Determinant(int matrixRank, double[,] matrix)
        {
            switch( matrixRank )
            {
                case 1:
                    return matrix[0, 0];
                case 2:
                    return matrix[0, 0]*matrix[1, 1] - matrix[0, 1]*matrix[1, 0];
                case 3:
                    double[,] m11 = new double[,] { { matrix[1, 1], matrix[1, 2] }, { matrix[2, 1], matrix[2, 2] } };
                    double[,] m12 = new double[,] { { matrix[1, 0], matrix[1, 2] }, { matrix[2, 0], matrix[2, 2] } };
                    double[,] m13 = new double[,] { { matrix[1, 0], matrix[1, 1] }, { matrix[2, 0], matrix[2, 1] } };

                    // Cofactor expansion along the first row, using the 2x2 case for each minor.
                    return matrix[0, 0]*Determinant(2, m11) - matrix[0, 1]*Determinant(2, m12) + matrix[0, 2]*Determinant(2, m13);
                default:
                    throw new NotImplementedException("Matrix must be 1 to 3 rank");
            }
        }

        public static double Trace(int matrixRank, double[,] matrix)
        {
            double trace = 0;
            for (int i = 0; i < matrixRank; ++i)
                trace += matrix[i, i];

            return trace;
        }

        /// <summary>
        /// Solves coef0·x² + coef1·x + coef2 = 0. A leading coefficient below double.Epsilon
        /// reduces it to a linear equation. A double root is returned twice. Example: x² − 3x + 2
        /// has discr 1 and q = 2, giving roots 2 and 1.
        /// </summary>
        public static double[] QuadraticEquationRoots(double coef0, double coef1, double coef2, out int rootsQuant)
        {
            if (Math.Abs(coef0) < double.Epsilon)
            {
                if (Math.Abs(coef1) < double.Epsilon)
                {
                    rootsQuant = 0;
                    return null;
                }

                rootsQuant = 1;
                return new double[] { -coef2 / coef1 };
            }

            double discr = coef1 * coef1 - 4 * coef0 * coef2;
            if (discr < 0)
            {
                rootsQuant = 0;
                return null;
            }

            double[] result = new double[2];

            // This form avoids cancellation between nearly equal terms. A zero coef1 takes the
            // positive sign, and q is 0 only for the double root 0.
            double q = -0.5 * (coef1 + (coef1 < 0 ? -1 : 1) * Math.Sqrt(discr));
            result[0] = q / coef0;
            // The product of the roots is coef2 / coef0, so dividing it by the first root q /
            // coef0 leaves coef2 / q.
            result[1] = q == 0 ? 0 : coef2 / q;
            rootsQuant = 2;
            return result;
        }

        public static double[] CubicalEquationRoots(double coef0, double coef1, double coef2, double coef3, out int rootsQuant)
        {
            if (Math.Abs(coef0) < double.Epsilon)
                return QuadraticEquationRoots(coef1, coef2, coef3, out rootsQuant);

            // Dividing by coef0 makes the cubic monic: x³ + a·x² + b·x + c.
            double a = coef1 / coef0;
            double b = coef2 / coef0;
            double c = coef3 / coef0;

            double p = (a * a - 3 * b) / 9;
            double q = (2 * a * a * a - 9 * a * b + 27 * c) / 54;

            double Q = p * p * p - q * q;

            // A negative Q means one real root and two complex ones, found in Cardano form.
            // Otherwise all three roots are real and come from the trigonometric form below.
            if (Q < 0)
            {
                double[] result = new double[1];
                double s = Math.Pow(Math.Sqrt(-Q) + Math.Abs(q), 1.0 / 3.0);
                result[0] = -Math.Sign(q) * (s + p / s) - a / 3.0;
                rootsQuant = 1;
                return result;
            }

            double[] result3 = new double[3];
            // The cosine argument must stay within [-1, 1]. Rounding when Q is close to 0 can push
            // it just outside, and Acos then returns NaN. p is 0 only for a triple root, where the
            // argument would be 0 / 0 and any angle gives the same roots.
            double fi = p == 0 ? 0 : Math.Acos(q / Math.Sqrt(p * p * p));
            double p2 = -2 * Math.Sqrt(p);
            // The roots are not sorted. For x³ − 6x² + 11x − 6, p = 1/3, q = 0 and fi = π/2,
            // giving 1, 3 and 2 in that order. Repeated roots still count as three.
            result3[0] = p2 * Math.Cos(fi / 3.0) - a / 3.0;
            result3[1] = p2 * Math.Cos((fi + 2 * Math.PI) / 3.0) - a / 3.0;
            result3[2] = p2 * Math.Cos((fi + 4 * Math.PI) / 3.0) - a / 3.0;
            rootsQuant = 3;
            return result3;
        }

        /// <summary>
        /// Exponents 0 to 3 use plain multiplication. A negative exponent raises the reciprocal, so
        /// Pow(2, -2) = Pow(0.5, 2) = 0.25.
        /// </summary>
        public static double Pow( double value, int exponent )
        {
            if( exponent == 0 )
                return 1;
            else if( exponent == 1 )
                return value;
            else if( exponent == 2 )
                return value * value;
            else if( exponent == 3 )
                return value * value * value;
            else if( exponent < 0 )
                return Pow( 1 / value, -exponent );

            return Math.Pow( value, exponent );
        }
    }
}
