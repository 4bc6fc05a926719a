/*
 * Checks the MathHelper solvers and matrix routines, including degenerate inputs and matrix sizes
 * they reject. It also checks Dimensionality arithmetic and Quantity values. Root and eigenvalue
 * order is not fixed, so most results are sorted before comparing, and rounded to 9 places where
 * floating error creeps in. Quantity tests convert between document output values and system
 * values using millimetre units.
 */
using System;
using System.Linq;
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class MathAndQuantityTests
    {
        [Fact]
        public void SolvesSmallMathProblems()
        {
            int roots;

            // x² − 3x + 2 = (x − 1)(x − 2) and x³ − 6x² + 11x − 6 = (x − 1)(x − 2)(x − 3).
            Assert.Equal(new[] { 1.0, 2.0 }, MathHelper.QuadraticEquationRoots(1, -3, 2, out roots).OrderBy(x => x));
            Assert.Equal(2, roots);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, MathHelper.CubicalEquationRoots(1, -6, 11, -6, out roots).OrderBy(x => x).Select(x => Math.Round(x, 9)));
            Assert.Equal(new[] { 1.0, 3.0 }, MathHelper.Eigenvalues(2, new double[,] { { 2, 1 }, { 1, 2 } }).OrderBy(x => x));
            // 1(50 − 48) − 2(40 − 42) + 3(32 − 35) = 2 + 4 − 9 = −3. The trace is 1 + 5 + 10 = 16.
            Assert.Equal(-3, MathHelper.Determinant(3, new double[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 10 } }), 12);
            Assert.Equal(16, MathHelper.Trace(3, new double[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 10 } }));
            // 7.3 rounds to the nearest multiple of 0.5, which is 7.5. A negative power gives a
            // reciprocal: 2^-3 = 0.125.
            Assert.Equal(7.5, MathHelper.RoundToInterval(7.3, 0.5));
            Assert.Equal(0.125, MathHelper.Pow(2, -3));
            Assert.Equal(32, MathHelper.Pow(2, 5));
        }

        [Fact]
        public void HandlesDegenerateEquationsAndMatrices()
        {
            int roots;

            // x² + 1 has no real roots, so the result is null with a count of 0.
            Assert.Null(MathHelper.QuadraticEquationRoots(1, 0, 1, out roots));
            Assert.Equal(0, roots);
            Assert.Equal(new[] { -2.0, 2.0 }, MathHelper.Eigenvalues(2, new double[,] { { 0, 2 }, { 2, 0 } }).OrderBy(x => x));
            // A double root is listed twice. With a = 0 the equation is solved as linear: x + 2 =
            // 0 gives −2. With a = b = 0 there is no solution.
            Assert.Equal(new[] { 0.0, 0.0 }, MathHelper.QuadraticEquationRoots(1, 0, 0, out roots));
            Assert.Equal(new[] { -2.0 }, MathHelper.QuadraticEquationRoots(0, 1, 2, out roots));
            Assert.Null(MathHelper.QuadraticEquationRoots(0, 0, 2, out roots));
            // x³ − 8 has one real root, 2, and its complex pair is left out.
            Assert.Single(MathHelper.CubicalEquationRoots(1, 0, 0, -8, out roots));
            Assert.Equal(2, MathHelper.CubicalEquationRoots(1, 0, 0, -8, out roots)[0], 12);
            // With a = 0 the cubic reduces to x² − 3x + 2.
            Assert.Equal(new[] { 1.0, 2.0 }, MathHelper.CubicalEquationRoots(0, 1, -3, 2, out roots).OrderBy(x => x));
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, MathHelper.Eigenvalues(3, new double[,] { { 1, 0, 0 }, { 0, 2, 0 }, { 0, 0, 3 } }).OrderBy(x => x).Select(x => Math.Round(x, 9)));
            // A scalar matrix gives the repeated eigenvalue three times.
            Assert.Equal(new[] { 2.0, 2.0, 2.0 }, MathHelper.Eigenvalues(3, new double[,] { { 2, 0, 0 }, { 0, 2, 0 }, { 0, 0, 2 } }));
            // An interval of 0 returns the input unrounded. Size 4 is not supported for
            // eigenvalues or determinants.
            Assert.Equal(7.3, MathHelper.RoundToInterval(7.3, 0));
            Assert.Throws<NotImplementedException>(() => MathHelper.Eigenvalues(4, new double[4, 4]));
            Assert.Throws<NotImplementedException>(() => MathHelper.Determinant(4, new double[4, 4]));
        }

        [Fact]
        public void CombinesDimensions()
        {
            // Multiplying adds exponents and dividing subtracts them. The first constructor
            // argument is the length exponent and the third the time exponent.
            Dimensionality speed = Dimensionality.Length * Dimensionality.Length / Dimensionality.Time;

            Assert.Equal(new Dimensionality(2, 0, -1), speed);
            Assert.Equal(Dimensionality.None, Dimensionality.Mass / Dimensionality.Mass);
            // Addition and subtraction need equal dimensions and keep them; unequal dimensions
            // throw.
            Assert.Equal(Dimensionality.Length, Dimensionality.Length + Dimensionality.Length);
            Assert.Throws<InvalidOperationException>(() => Dimensionality.Length + Dimensionality.Mass);
            Assert.Throws<InvalidOperationException>(() => Dimensionality.Length - Dimensionality.Time);
            Assert.False(Dimensionality.Length.Equals(null));
        }

        [Fact]
        public void QuantitiesRoundTripThroughOutputValues()
        {
            Units mm = Units.CreateDefaultMetricMMUnits();

            // 500 mm is 0.5 system units, and converting back gives 500.
            Quantity length = Quantity.FromOutputValue(500, Dimensionality.Length, mm);
            Assert.Equal(0.5, length.SystemValue, 12);
            Assert.Equal(500, length.GetOutputValue(mm));

            Quantity mass = Quantity.FromOutputValue(500, Dimensionality.Mass, Units.CreateDefaultMetricMMUnits());
            Assert.Equal(500, mass.GetOutputValue(Units.CreateDefaultMetricMMUnits()));

            // 0.5 × 0.5 = 0.25 system area, which is 250000 mm². The double cast gives the system
            // value.
            Quantity area = length * length;
            Assert.Equal(new Dimensionality(2), area.Dimensionality);
            Assert.Equal(250000, area.GetOutputValue(mm), 6);
            Assert.Equal(0.5, (double)(length + length - length), 12);
            Assert.Equal(Dimensionality.Length, (area / length).Dimensionality);
            // Adding a length to a mass throws.
            Assert.Throws<InvalidOperationException>(() => length + mass);
        }
    }
}
