using System.Globalization;
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Parses()
        {
            Assert.Equal(14, new ExpressionParser().Parse("2+3*4").Value);
            var e = Expression.Parse("1in + 2mm", Units.CreateDefaultMetricMMUnits(), CultureInfo.InvariantCulture);
            Assert.Equal(0.0274, e.Value, 12);
        }
    }
}
