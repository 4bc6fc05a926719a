/*
 * Checks the formatting and parsing of counts, percentages and plain values, including how
 * fractions are handled and which inputs are rejected.
 */
using System;
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class ValueTests : InvariantCultureTests
    {
        [Fact]
        public void FormatsAndParsesCountsAndPercentages()
        {
            int count;
            double percent;

            // Counts drop their fraction: 2.5 formats as "2" and "2.9" parses to 2.
            Assert.Equal("2", Count.Format(2.5));
            Assert.True(Count.Parse("2.9", out count));
            Assert.Equal(2, count);
            Assert.False(Count.Parse("2+", out count));

            Assert.Equal("12.3%", Percentage.Format(0.12345));
            // The default gives 12.3% from 0.12345. A second argument of 2 gives 12%.
            Assert.Equal("12%", Percentage.Format(0.12345, 2));
            // With the second argument true, the percent sign is required. With false, a bare "50"
            // is accepted.
            Assert.True(Percentage.Parse("50%", true, out percent));
            Assert.Equal(0.5, percent);
            Assert.False(Percentage.Parse("50", true, out percent));
            Assert.True(Percentage.Parse("50", false, out percent));
            Assert.False(Percentage.Parse("x%", false, out percent));
        }

        [Fact]
        public void FormatsAndParsesPlainValues()
        {
            int number;

            Assert.Equal("12.5", Value.Format(12.5));
            Assert.True(Value.Parse("12", out number));
            Assert.Equal(12, number);
            Assert.False(Value.Parse("x", out number));
            // The generic overload throws on null, while an unparsable string only returns false.
            Assert.Throws<ArgumentNullException>(() => Value.Parse<int>(null, out number));
        }
    }
}
