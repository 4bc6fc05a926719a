/*
 * Checks Angle's parsing, conversion, symbols and formatting. In these cases Parse returns degrees
 * when its flag is false and radians when it is true or left out, and a bare number is read in the
 * angular units it is given.
 */
using System;
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class AngleTests : InvariantCultureTests
    {
        [Fact]
        public void ParsesDegreesMinutesAndSeconds()
        {
            double angle;

            // 10°30' is 10 + 30/60 = 10.5 degrees.
            Assert.True(Angle.Parse("10°30'", out angle, false));
            Assert.Equal(10.5, angle, 9);
            Assert.True(Angle.Parse("10°30'15\"", out angle, false));
            Assert.Equal(10 + 30 / 60.0 + 15 / 3600.0, angle, 9);
        }

        [Fact]
        public void ParsesBareNumbersInTheDocumentAngleUnits()
        {
            double angle;

            Assert.True(Angle.Parse("45", out angle));
            // With no flag the result is in radians: 45 degrees gives π/4.
            Assert.Equal(Math.PI / 4, angle, 12);
            Assert.True(Angle.Parse("1rad", out angle, false));
            // With the flag false, 1 radian comes back in degrees, about 57.2958.
            Assert.Equal(Angle.ToDegrees(1), angle, 9);
            Assert.True(Angle.Parse("90degrees", out angle, true));
            Assert.Equal(Math.PI / 2, angle, 12);

            // Once AngularUnits is Radians, a bare 2 is read as 2 radians rather than 2 degrees.
            Units radians = Units.CreateDefaultMetricUnits();
            radians.AngularUnits = AngularUnits.Radians;
            Assert.True(Angle.Parse("2", radians, out angle, true));
            Assert.Equal(2, angle, 12);
        }

        [Fact]
        public void ParseRejectsTextThatIsNoAngle()
        {
            double angle;

            Assert.False(Angle.Parse("abc", out angle));
            // Division by zero yields no angle, so Parse reports failure.
            Assert.False(Angle.Parse("1/0", out angle));
        }

        [Fact]
        public void ConvertsAndNamesAngles()
        {
            Assert.Equal(180, Angle.ToDegrees(Math.PI), 12);
            Assert.Equal(Math.PI, Angle.ToRadians(180), 12);
            Assert.Equal("°", Angle.GetSymbol(AngularUnits.DegreesMinutes));
            Assert.Equal("rad", Angle.GetSymbol(AngularUnits.Radians));
        }

        /// <summary>
        /// 30.5° rounds to 31° with no places; both degree-minute forms give 30°30' because the
        /// seconds are zero; and 30.5° is 0.532 rad to three places.
        /// </summary>
        [Theory]
        [InlineData(AngularUnits.Degrees, 2, true, "30.50°")]
        [InlineData(AngularUnits.Degrees, 2, false, "30.5°")]
        [InlineData(AngularUnits.Degrees, 0, true, "31°")]
        [InlineData(AngularUnits.DegreesMinutesSeconds, 0, false, "30°30'")]
        [InlineData(AngularUnits.DegreesMinutes, 0, false, "30°30'")]
        [InlineData(AngularUnits.Radians, 3, true, "0.532rad")]
        public void FormatsInEachAngularUnit(AngularUnits units, int places, bool trailingZeros, string expected)
        {
            Assert.Equal(expected, Angle.Format(Angle.ToRadians(30.5), places, trailingZeros, units));
        }

        [Fact]
        public void FormatsDmsPartsAndSignsAndTakesSettingsFromUnits()
        {
            Assert.Equal("-30°30'15\"", Angle.Format(-Angle.ToRadians(30 + 30 / 60.0 + 15 / 3600.0), 0, false, AngularUnits.DegreesMinutesSeconds));
            // With zero minutes only the whole degrees are written.
            Assert.Equal("30°", Angle.Format(Angle.ToRadians(30), 0, false, AngularUnits.DegreesMinutes));

            Units units = Units.CreateDefaultMetricUnits();
            Assert.Equal("30.5°", Angle.Format(Angle.ToRadians(30.5), units));
        }
    }
}
