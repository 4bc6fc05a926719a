/*
 * Checks how ExpressionBundle evaluates curves, surfaces and functions, what it returns on failed
 * evaluation or a wrong argument count, how it lists parameters and defaults, and how Copy shares
 * compiled functions while Rebuild replaces them.
 */
using System;
using System.Collections.Generic;
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class ExpressionBundleTests : InvariantCultureTests
    {
        /// <summary>
        /// A circle of radius [a] whose coordinates are multiplied by the unit scale 0.001; both
        /// the lower-case cos and the capitalised Sin are accepted.
        /// </summary>
        static ExpressionBundle Circle()
        {
            return new ExpressionBundle("circle", EquationType.ParametricCurve, new[] { "[a] * cos(t)", "[a]*Sin(t)" }, new double[] { 0, 1 }, 0.001);
        }

        [Fact]
        public void EvaluatesACurveWithParameters()
        {
            ExpressionBundle circle = Circle();
            circle.SetParam("a", 2);

            Assert.Equal(0.001, circle.UnitScale);
            // With only two equations, z comes back as 0.
            Assert.Equal(Tuple.Create(2 * circle.UnitScale, 0.0, 0.0), circle.Evaluate(0));
            Assert.Equal(2 * circle.UnitScale, circle.EvaluateY(Math.PI / 2), 12);
            Assert.Equal(0, circle.EvaluateX(Math.PI / 2), 12);
            Assert.Equal(0, circle.EvaluateZ(1));
        }

        [Fact]
        public void EvaluatesSurfacesAndFunctions()
        {
            // This bundle takes two variables, u and v, so Evaluate needs two arguments and a
            // one-argument call returns null.
            var surface = new ExpressionBundle("plane", EquationType.ParametricCurve, 2, new[] { "u", "v", "u*v" }, 1);
            Assert.Equal(Tuple.Create(2.0, 3.0, 6.0), surface.Evaluate(2, 3));
            Assert.Equal(4, surface.EvaluateX(4, 5));
            Assert.Equal(5, surface.EvaluateY(4, 5));
            Assert.Equal(20, surface.EvaluateZ(4, 5));
            Assert.Null(surface.Evaluate(1));

            // A function uses only its first equation, so 3 × 3 = 9; with two arguments Evaluate
            // gives null and EvaluateX gives 0.
            var function = new ExpressionBundle("square", EquationType.Function, 1, new[] { "t * t", "ignored" }, 1);
            Assert.Equal(9.0, function.Evaluate(3));
            Assert.Null(function.Evaluate(1, 2));
            Assert.Equal(0, function.EvaluateX(1, 2));
        }

        [Fact]
        public void CurveEvaluationErrorsGiveZero()
        {
            // [a] is never set, so evaluation fails and each coordinate falls back to 0.
            var broken = new ExpressionBundle("broken", EquationType.ParametricCurve, new[] { "[a]*t", "t" }, null, 1);

            Assert.Equal(Tuple.Create(0.0, 0.0, 0.0), broken.Evaluate(2));
            Assert.Equal(0, broken.EvaluateX(2));
        }

        [Fact]
        public void ListsParametersAndTheirDefaults()
        {
            var bundle = new ExpressionBundle("b", EquationType.ParametricCurve, new[] { "[a]*t+[b]*[a]", "[b]" }, null, 1);
            // Each bracketed name is listed once, in order of first appearance.
            Assert.Equal(new[] { "a", "b" }, bundle.Parameters);
            Assert.True(bundle.ParametersAreValid);

            bundle.ParameterDefaults = new Dictionary<string, double> { { "a", 3 } };
            Assert.Equal(3, bundle.GetDefaultParamValue("a"));
            // b has no entry in the defaults, so its default is 1, and the list holds only the
            // entry that was set.
            Assert.Equal(1, bundle.GetDefaultParamValue("b"));
            Assert.Equal(new[] { Tuple.Create("a", 3.0) }, bundle.GetParameterDefaultsAsList());

            // The bracketed names [a1] and the empty [] make the parameters invalid.
            var invalid = new ExpressionBundle("c", EquationType.ParametricCurve, new[] { "[a1]*t", "[]" }, null, 1);
            Assert.False(invalid.ParametersAreValid);
        }

        [Fact]
        public void CopySharesFunctionsAndRebuildMakesThemAnew()
        {
            ExpressionBundle circle = Circle();
            ExpressionBundle copy = circle.Copy();
            Assert.Equal("circle_copy", copy.Name);

            // The copy shares the compiled functions, so setting a = 5 on it changes the circle: 5
            // × 0.001.
            copy.SetParam("a", 5);
            Assert.Equal(5 * 0.001, circle.EvaluateX(0), 12);

            // Rebuild gives the circle new functions, so setting a = 1 there no longer reaches the
            // copy.
            circle.Rebuild();
            circle.SetParam("a", 1);
            Assert.Equal(5 * copy.UnitScale, copy.EvaluateX(0), 12);

            var metres = new ExpressionBundle("m", EquationType.Function, 1, new[] { "t" }, 1);
            Assert.Equal(1, metres.Copy().UnitScale);
        }
    }
}
