/*
 * Checks the static Length, Area and Volume helpers. They convert between system values and
 * document units, format lengths as text, parse typed expressions, and give rounding and
 * number-theory helpers. The tests show system lengths in metres for normal-scale units, with a
 * factor of 1000 for millimetres. Each test takes units from a factory, often changes a
 * LengthProperties setting, and asserts the exact text or value. Tests run under the invariant
 * culture, so '.' is the decimal mark and ',' groups thousands.
 */
using System.Text;
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class LengthTests : InvariantCultureTests
    {
        /// <summary>
        /// Default millimetre units shared by most tests.
        /// </summary>
        static Units Millimetres()
        {
            return Units.CreateDefaultMetricMMUnits();
        }

        [Fact]
        public void ConvertsLengthsAreasAndVolumes()
        {
            Units mm = Millimetres();

            // Length uses factor 1000 (0.5 → 500), area uses 1000² (0.002 → 2000) and volume uses
            // 1000³ (0.002 → 2e6).
            Assert.Equal(500, Length.ConvertTo(0.5, mm));
            Assert.Equal(0.5, Length.ConvertFrom(500, mm));
            Assert.Equal(2000, Area.ConvertTo(0.002, mm), 9);
            Assert.Equal(0.002, Area.ConvertFrom(2000, mm), 12);
            Assert.Equal(2e6, Volume.ConvertTo(0.002, mm), 6);
            Assert.Equal(0.002, Volume.ConvertFrom(2e6, mm), 12);
            // The LengthType overload converts without a Units object: 1 → 100 for CM.
            Assert.Equal(100, Length.ConvertTo(1, LengthType.CM));
            Assert.Equal(1, Length.ConvertFrom(100, LengthType.CM));
        }

        [Fact]
        public void NullOwnerOfUnitsFallsBackToTheDefaultUnits()
        {
            // A null owner and an owner whose Units is null both give the same results as
            // Units.Default.
            IHasUnits none = null;

            Assert.Equal(Length.ConvertTo(0.5, Units.Default), Length.ConvertTo(0.5, none));
            Assert.Equal(Area.ConvertTo(0.5, Units.Default), Area.ConvertTo(0.5, none));
            Assert.Equal(Volume.ConvertFrom(0.5, Units.Default), Volume.ConvertFrom(0.5, none));

            IHasUnits withoutUnits = new OwnerWithoutUnits();
            Assert.Equal(Length.ConvertTo(0.5, Units.Default), Length.ConvertTo(0.5, withoutUnits));
            Assert.Equal(Area.ConvertTo(0.5, Units.Default), Area.ConvertTo(0.5, withoutUnits));
            Assert.Equal(Volume.ConvertTo(0.5, Units.Default), Volume.ConvertTo(0.5, withoutUnits));
        }

        /// <summary>
        /// Owner that reports null for both its primary and secondary units.
        /// </summary>
        class OwnerWithoutUnits : IHasUnits
        {
            public IUnits Units => null;
            public IUnits UnitsSecondary => null;
        }

        [Fact]
        public void FormatsRoundedAwayFromZero()
        {
            Units mm = Millimetres();

            // Three decimal places by default: 0.0123456 m is 12.3456 mm, shown as "12.346mm" with
            // no space before the symbol.
            Assert.Equal("12.346mm", Length.Format(0.0123456, mm));
            // With two places, 40.905 mm gives "40.91mm", while the legacy formatter gives
            // "40.9mm" for the same value.
            mm.LengthProperties.DecimalPlaces = 2;
            Assert.Equal("40.91mm", Length.Format(0.040905, mm));
            Assert.Equal("40.9mm", Length.FormatLegacyBeforeRelease4SP1(0.040905, false, mm, false));
        }

        [Fact]
        public void FormatsTrailingZerosAndNegatives()
        {
            Units mm = Millimetres();
            mm.LengthProperties.TrailingZeros = true;

            // TrailingZeros pads 12 mm to three places. Default options show a negative value as a
            // bare "0".
            Assert.Equal("12.000mm", Length.Format(0.012, mm));
            Assert.Equal("0", Length.Format(-0.0123456, mm, Length.FormatOptions.Default));
            // DefaultAllowNegative keeps the sign. -1e-12 m is -1e-9 mm, which still rounds to
            // "0".
            Assert.Equal("-12.346mm", Length.Format(-0.0123456, mm, Length.FormatOptions.DefaultAllowNegative));
            Assert.Equal("0", Length.Format(-1e-12, mm, Length.FormatOptions.DefaultAllowNegative));
        }

        [Fact]
        public void FormatsFractionsAndFeetAndInches()
        {
            Units inches = Units.CreateDefaultImperialUnits();
            // With denominator 16, 2.5 in becomes "2-1/2in" using the "-" separator. The
            // force-space option puts a space in its place.
            inches.LengthProperties.LargestDenominator = 16;
            inches.LengthProperties.FractionSeparator = "-";
            Assert.Equal("2-1/2in", Length.Format(2.5 * 0.0254, inches));
            Assert.Equal("2 1/2in", Length.Format(2.5 * 0.0254, inches, Length.FormatOptions.DefaultForceSpaceFractionSeparator));

            Units feet = Units.CreateDefaultImperialUnits();
            // Feet and inches: 65.5 in is 5 ft 5.5 in. An exact 60 in shows only "5'", with the
            // inch part left out.
            feet.LengthProperties.Type = LengthType.FEETANDINCH;
            feet.LengthProperties.Symbol = "'";
            feet.LengthProperties.SecondSymbol = "\"";
            feet.LengthProperties.TrailingZeros = false;
            Assert.Equal("5' 5.5\"", Length.Format(65.5 * 0.0254, feet));
            Assert.Equal("5'", Length.Format(60 * 0.0254, feet));

            // With denominator 16, 65 7/16 in becomes 5 ft 5 7/16 in.
            feet.LengthProperties.LargestDenominator = 16;
            Assert.Equal("5' 5 7/16\"", Length.Format((65 + 7 / 16.0) * 0.0254, feet, Length.FormatOptions.DefaultForceSpaceFractionSeparator));
        }

        [Fact]
        public void StatusBarFormatAddsThousandsSeparators()
        {
            Units mm = Millimetres();

            // 1.2345 m is 1234.5 mm. With the bool argument true the status bar form adds a
            // thousands separator and a space before the symbol, and with false it adds neither.
            Assert.Equal("1,234.5 mm", Length.Format(1.2345, mm, true, Length.FormatOptions.DefaultStatusBarFormatting));
            Assert.Equal("1234.5mm", Length.Format(1.2345, mm, false, Length.FormatOptions.DefaultStatusBarFormatting));
        }

        [Fact]
        public void AddsTrailingZerosToPlainNumbersOnly()
        {
            var text = new StringBuilder("2");
            // Plain integer text is padded to three decimals, and exponent notation is left
            // unchanged.
            Length.AddTrailingZeros(text, 3);
            Assert.Equal("2.000", text.ToString());

            var exponent = new StringBuilder("2E-05");
            Length.AddTrailingZeros(exponent, 3);
            Assert.Equal("2E-05", exponent.ToString());

            var untouched = new StringBuilder("2");
            // With default mm units, AddLeadingTrailingZeros leaves "2" as it is.
            Length.AddLeadingTrailingZeros(untouched, Millimetres());
            Assert.Equal("2", untouched.ToString());
        }

        [Fact]
        public void ParsesTypedLengths()
        {
            Units mm = Millimetres();
            double value;

            // The bare 2 takes the unit of the term before it, not the document mm: 1 in + 2 in =
            // 3 × 0.0254 = 0.0762.
            Assert.True(Length.Parse("1in + 2", mm, out value));
            Assert.Equal(0.0762, value, 12);
            // 5 ft 3 in is 63 in, and 63 × 0.0254 = 1.6002.
            Assert.True(Length.Parse("5' 3\"", mm, out value));
            Assert.Equal(1.6002, value, 12);
            // In micron units, "5" gives 0.005. This follows the uM modeler factor of 1000 from
            // UnitsHelperTests, not the metre factor of 1e6.
            Assert.True(Length.Parse("5", Units.CreateDefaultMetricuMUnits(), out value));
            Assert.Equal(0.005, value, 12);
            // Division by zero makes the parse fail.
            Assert.False(Length.Parse("1/0", mm, out value));
        }

        [Fact]
        public void ParseRejectsTextThatIsNoLengthOrOutOfRange()
        {
            Units mm = Millimetres();
            double value;

            // An unknown name, 0/0, and 100 km in mm units all fail. A de-DE culture reads the
            // comma as the decimal mark: 1,5 mm = 0.0015.
            Assert.False(Length.Parse("2*foo", mm, out value));
            Assert.False(Length.Parse("0/0", mm, out value));
            Assert.False(Length.Parse("100km", mm, out value));
            Assert.True(Length.Parse("1,5", mm, new System.Globalization.CultureInfo("de-DE"), out value));
            Assert.Equal(0.0015, value, 12);
        }

        [Fact]
        public void ParseMovesLargeUnitsOntoTheLargeScale()
        {
            double value;
            Units km = Units.CreateDefaultMetricMUnits();
            // On the Large scale, metres become KM, and "5" km gives 5 system units.
            km.LengthProperties.LengthScale = LengthScale.Large;

            Assert.Equal(LengthType.KM, km.LengthProperties.Type);
            Assert.True(Length.Parse("5", km, out value));
            Assert.Equal(5, value, 12);

            Units metres = Units.CreateDefaultMetricMUnits();
            // Forcing M back on the Large scale uses factor 1000, so "5" gives 5 / 1000 = 0.005.
            metres.LengthProperties.LengthScale = LengthScale.Large;
            metres.LengthProperties.Type = LengthType.M;
            Assert.True(Length.Parse("5", metres, out value));
            Assert.Equal(0.005, value, 12);
        }

        [Fact]
        public void ParsesPowersOfLength()
        {
            Units mm = Millimetres();
            double value;

            // 3 mm² gives 3e-6. A bare "3" in the two-argument form is read as a length, giving
            // 0.003. With exponent 3, 2 cm³ gives 2e-6.
            Assert.True(Length.ParsePowerofLength("3mm^2", mm, out value));
            Assert.Equal(3e-6, value, 15);
            Assert.True(Length.ParsePowerofLength("3", mm, out value));
            Assert.Equal(0.003, value, 15);
            Assert.True(Length.ParsePowerofLength("2 cm^3", mm, 3, out value));
            Assert.Equal(2e-6, value, 15);
            // An unknown unit, or a symbol with no number, fails.
            Assert.False(Length.ParsePowerofLength("3 furlong", mm, out value));
            Assert.False(Length.ParsePowerofLength("mm", mm, 2, out value));
        }

        [Fact]
        public void CountsTheDigitsTheUserTyped()
        {
            int digits;

            // The sum gives 3, the most decimals typed in either term. For 1/3 under a 1e-6
            // tolerance it gives 7. NaN fails.
            Assert.True(Length.ParseNumberOfDigits("1.5 + 2.125", 3.625, 1e-9, out digits));
            Assert.Equal(3, digits);
            Assert.True(Length.ParseNumberOfDigits("1/3", 1 / 3.0, 1e-6, out digits));
            Assert.Equal(7, digits);
            Assert.False(Length.ParseNumberOfDigits("0/0", double.NaN, 1e-6, out digits));
        }

        [Fact]
        public void GivesMethodBRoundOffOnlyForTightToleranceInFeetOrMillimetres()
        {
            // Without tight tolerance, or with null units, there is no Method B round-off. Tight
            // mm tolerance gives 0.01 for 0.0005.
            Units mm = Millimetres();
            Assert.Null(Length.GetMethodBRoundOff(0.001, mm));
            Assert.Null(Length.GetMethodBRoundOff(0.001, null));

            mm.UseTightTolerance = true;
            Assert.Equal(0.01, Length.GetMethodBRoundOff(0.0005, mm));

            // Tight tolerance with imperial INCHES gives null. FEETANDINCH gives 0.001, even for a
            // negative input.
            Units feet = Units.CreateDefaultImperialUnits();
            feet.UseTightTolerance = true;
            Assert.Null(Length.GetMethodBRoundOff(0.001, feet));
            feet.LengthProperties.Type = LengthType.FEETANDINCH;
            Assert.Equal(0.001, Length.GetMethodBRoundOff(-0.001, feet));
        }

        [Fact]
        public void ComputesGcdAndLcm()
        {
            // The LCM of 4 and -6 comes out positive.
            Assert.Equal(8, Length.GetGcd(8, 16));
            Assert.Equal(1, Length.GetGcd(7, 16));
            Assert.Equal(12, Length.GetLcm(4, -6));
        }
    }
}
