/*
 * Checks ExpressionParser and Expression: precedence, constants and functions, unit tags on
 * operands, compound lengths and angles, default units for bare numbers, unit consistency,
 * culture-aware numbers, the number scanner, the units library, and error messages with positions.
 * Results come back in system units, so lengths are in metres and angles in radians.
 */
using System.Collections.Generic;
using System.Globalization;
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class ExpressionParserTests : InvariantCultureTests
    {
        static readonly UnitsConversion Millimetres = ExpressionParser.GetUnitsConversion("mm");

        /// <summary>
        /// Parses with millimetres as the default units under the invariant culture;
        /// useDefaultUnits decides how a bare number next to a quantity is read.
        /// </summary>
        static Expression Parse(string text, bool useDefaultUnits = false)
        {
            return new ExpressionParser().Parse(text, Millimetres, CultureInfo.InvariantCulture, useDefaultUnits);
        }

        [Fact]
        public void ParsesArithmeticAndUnits()
        {
            Assert.Equal(14, new ExpressionParser().Parse("2+3*4").Value);

            // 1 in + 2 mm = 0.0254 + 0.002 = 0.0274 m.
            Expression e = Expression.Parse("1in + 2mm", Units.CreateDefaultMetricMMUnits(), CultureInfo.InvariantCulture);
            Assert.Equal(0.0274, e.Value, 12);
            Assert.True(e.HasUnits);
            Assert.Equal(UnitsConversionType.Length, e.UnitsConversionType);
        }

        [Fact]
        public void VariableParserAddsVariablesAndFunctionsAtAnyDepth()
        {
            // With a = 2: (2 + 1) × step(−1) + abs(−2) = 3 × 0 + 2 = 2, and step(0) is 1.
            var parser = new VariableExpressionParser(new Dictionary<string, double> { { "a", 2 } });

            Assert.Equal(2, parser.Parse("(a+1)*step(-1)+abs(-a)").Value);
            Assert.Equal(1, parser.Parse("step(0)").Value);
        }

        /// <summary>
        /// Operators of equal rank group from the left, so (2 − 3) − 4 = −5 and (8 / 4) / 2 = 1;
        /// log is base ten, so the sum is 4 + 2 + 1 = 7; deg turns 30 into radians for sin.
        /// </summary>
        [Theory]
        [InlineData("2-3-4", -5)]
        [InlineData("8/4/2", 1)]
        [InlineData("-2*-3", 6)]
        [InlineData("+(1+2)*2", 6)]
        [InlineData("2*pi/pi + e/e", 3)]
        [InlineData("sqrt(16) + log(100) + ln(exp(1))", 7)]
        [InlineData("sin(30deg)", 0.5)]
        public void FollowsPrecedenceAndKnowsConstantsAndFunctions(string text, double expected)
        {
            Assert.Equal(expected, new ExpressionParser().Parse(text).Value, 12);
        }

        /// <summary>
        /// A length pair is summed before other operators apply: 5 ft 3 in = 1.524 + 0.0762 =
        /// 1.6002, which 2 × doubles and a leading minus negates as a whole.
        /// </summary>
        [Theory]
        [InlineData("10mm", 0.01)]
        [InlineData("10 mm", 0.01)]
        [InlineData("(2+3)mm", 0.005)]
        [InlineData("5ft 3in", 1.6002)]
        [InlineData("2*5ft 3in", 3.2004)]
        [InlineData("2*3in", 0.1524)]
        [InlineData("6in/2", 0.0762)]
        [InlineData("-5ft 3in", -1.6002)]
        [InlineData("5'3\"", 1.6002)]
        public void TagsOperandsWithUnits(string text, double expected)
        {
            Expression e = Parse(text);

            Assert.Equal(expected, e.Value, 12);
            Assert.True(e.HasUnits);
            Assert.False(e.HasInconsistentUnits);
        }

        [Fact]
        public void ReadsCompoundAnglesInRadians()
        {
            Expression e = new ExpressionParser().Parse("10deg 30min 15sec");

            Assert.Equal(Angle.ToRadians(10 + 30 / 60.0 + 15 / 3600.0), e.Value, 12);
            Assert.Equal(UnitsConversionType.Angle, e.UnitsConversionType);
        }

        /// <summary>
        /// A bare number takes the default millimetres, so 10 becomes 0.01 m, typed Length though
        /// HasUnits is false; without default units it stays 10 with an Unknown type.
        /// </summary>
        [Fact]
        public void ReadsPlainNumbersInTheDefaultUnits()
        {
            Assert.Equal(0.01, Parse("10").Value, 12);
            Assert.Equal(0.015, Parse("10+5").Value, 12);
            Assert.False(Parse("10").HasUnits);
            Assert.Equal(UnitsConversionType.Length, Parse("10").UnitsConversionType);

            Expression plain = new ExpressionParser().Parse("10");
            Assert.Equal(10, plain.Value);
            Assert.Equal(UnitsConversionType.Unknown, plain.UnitsConversionType);
        }

        [Fact]
        public void ReadsANumberAddedToAQuantityInItsUnitsOrTheDefaultUnits()
        {
            // Without the flag, a bare 2 takes the inch of the quantity on either side, giving 3
            // in = 0.0762; with the flag it is read in millimetres.
            Assert.Equal(0.0762, Parse("1in + 2").Value, 12);
            Assert.Equal(0.0762, Parse("2 + 1in").Value, 12);
            Assert.Equal(0.0254 + 0.002, Parse("1in + 2", true).Value, 12);
            Assert.Equal(0.0254 - 0.002, Parse("1in - 2", true).Value, 12);
        }

        [Fact]
        public void QuotientOfLikeQuantitiesIsAPlainNumber()
        {
            // The inches cancel, leaving a pure 2 whose type is Unknown while HasUnits stays true.
            Expression e = Parse("6in/3in");

            Assert.Equal(2, e.Value, 12);
            Assert.True(e.HasUnits);
            Assert.False(e.HasInconsistentUnits);
            Assert.Equal(UnitsConversionType.Unknown, e.UnitsConversionType);
        }

        /// <summary>
        /// A length added to an angle, an area, an inverse length and a mass per length are all
        /// flagged, and the flag survives further arithmetic.
        /// </summary>
        [Theory]
        [InlineData("1in + 2deg")]
        [InlineData("2in*3in")]
        [InlineData("2/3in")]
        [InlineData("1kg/2in")]
        [InlineData("(1in + 2deg)*2")]
        public void FlagsInconsistentUnits(string text)
        {
            Assert.True(Parse(text).HasInconsistentUnits);
        }

        [Fact]
        public void ReadsNumbersInTheGivenCulture()
        {
            var parser = new ExpressionParser();

            // The German culture reads the comma as the decimal separator.
            Assert.Equal(1.5, parser.Parse("1,5", null, new CultureInfo("de-DE"), false).Value);
            Assert.Equal(2500, parser.Parse("2.5e3", null, CultureInfo.InvariantCulture, false).Value);
        }

        /// <summary>
        /// The scanner takes an exponent only when digits follow the e, so 2em yields 2, and it
        /// returns an empty string when no number leads.
        /// </summary>
        [Theory]
        [InlineData("3mm^2", "3")]
        [InlineData("2.5e3kg", "2.5e3")]
        [InlineData("2e-3", "2e-3")]
        [InlineData("2em", "2")]
        [InlineData(".5", ".5")]
        [InlineData("mm", "")]
        public void ScansTheNumberAtTheStart(string text, string expected)
        {
            Assert.Equal(expected, ExpressionParser.ScanNumber(text, 0, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void UnitsLibraryIgnoresCaseAndNamesEachEntryByItsWord()
        {
            // Lookup ignores case, while Name keeps the lower-case word; feetandinch converts like
            // inches, and an unknown word gives null.
            Assert.Equal("mile", ExpressionParser.UnitsLibrary["MILE"].Name);
            Assert.Equal(ExpressionParser.GetUnitsConversion("in").Conversion, ExpressionParser.GetUnitsConversion("feetandinch").Conversion);
            Assert.Null(ExpressionParser.GetUnitsConversion("furlong"));
        }

        /// <summary>
        /// Position is the character index where the fault was found: the end of input for a
        /// missing value or bracket, 5 for the surplus bracket in (2+3)), and 4 for the second unit
        /// in 2mm in.
        /// </summary>
        [Theory]
        [InlineData("", "Empty string found when expecting value.", 0)]
        [InlineData("  ", "Empty string found when expecting value.", 2)]
        [InlineData("2+", "Empty string found when expecting value.", 2)]
        [InlineData("2 3", "No operator following expression.", 2)]
        [InlineData("*3", "No operator preceding expression.", 0)]
        [InlineData("2+*3", "No operator preceding expression.", 2)]
        [InlineData("(2+3))", "Closing bracket ')' missing - parenthesis do not match.", 5)]
        [InlineData("(2+3", "Missing a closing bracket ')'.", 4)]
        [InlineData("sin(1", "Missing a closing bracket ')'.", 5)]
        [InlineData("2*foo", "Constant value, 'foo' not recognized.", 2)]
        [InlineData("foo(2)", "Constant value, 'foo' not recognized.", 0)]
        [InlineData("2mm in", "Invalid expression in. Item may already have been assigned a unit.", 4)]
        [InlineData("(2in)mm", "Invalid expression mm. Item may already have been assigned a unit.", 5)]
        [InlineData("1.2.3", "Unable to parse number 1.2.3.", 0)]
        public void ReportsErrorsWithMessageAndPosition(string text, string message, int position)
        {
            var error = Assert.Throws<ExpressionException>(() => new ExpressionParser().Parse(text));

            Assert.Equal(message, error.Message);
            Assert.Equal(position, error.Position);
        }
    }
}
