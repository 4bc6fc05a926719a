/*
 * Checks how LengthProperties formats and reads unit symbols, raises a unit to a power, and keeps
 * its Type and LengthScale in step, along with its grid defaults, alternate symbols, copying and
 * equality. It also checks the DensityProperties presets. Most tests start from a default factory
 * preset, change one setting and assert what the other settings became. This class does not derive
 * from InvariantCultureTests.
 */
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class LengthPropertiesTests
    {
        [Fact]
        public void FormatsSymbolsWithExponents()
        {
            LengthProperties mm = LengthProperties.CreateDefaultMetricMMProperties();

            // Exponents 2 and 3 use superscript characters, 4 falls back to the caret form, and -1
            // gives a reciprocal form with a leading space.
            Assert.Equal("mm", mm.FormatSymbol(1));
            Assert.Equal("mm²", mm.FormatSymbol(2));
            Assert.Equal("mm³", mm.FormatSymbol(3));
            Assert.Equal("mm^4", mm.FormatSymbol(4));
            Assert.Equal(" 1 / mm", mm.FormatSymbol(-1));
            // GetSymbol maps FEETANDINCH to "in", and an undefined enum value such as 42 still
            // yields "m".
            Assert.Equal("mm", LengthProperties.GetSymbol(LengthType.MM));
            Assert.Equal("in", LengthProperties.GetSymbol(LengthType.FEETANDINCH));
            Assert.Equal("m", LengthProperties.GetSymbol((LengthType)42));
        }

        [Fact]
        public void ReadsAndStripsExponentSymbols()
        {
            int exponent;
            string symbol;

            // The exponent can be written with a caret or a superscript, and surrounding spaces
            // are trimmed, so " mm² " gives base "mm". Text with no exponent returns false and
            // sets exponent to 0.
            Assert.True(LengthProperties.TryGetExponentSymbol("m^3", out exponent, out symbol));
            Assert.Equal(3, exponent);
            Assert.Equal("m", symbol);
            Assert.True(LengthProperties.TryGetExponentSymbol(" mm² ", out exponent, out symbol));
            Assert.Equal("mm", symbol);
            Assert.False(LengthProperties.TryGetExponentSymbol("mm", out exponent, out symbol));
            Assert.Equal(0, exponent);

            // The suffix must match the given exponent and leave a non-empty base. "^2" leaves
            // nothing, and exponent 1 on "mm" does not match. A negative exponent throws.
            Assert.True(LengthProperties.TryStripSymbol("mm²", 2, out symbol));
            Assert.Equal("mm", symbol);
            Assert.True(LengthProperties.TryStripSymbol("in^5", 5, out symbol));
            Assert.Equal("in", symbol);
            Assert.False(LengthProperties.TryStripSymbol("^2", 2, out symbol));
            Assert.False(LengthProperties.TryStripSymbol("mm", 1, out symbol));
            Assert.Throws<System.NotImplementedException>(() => LengthProperties.TryStripSymbol("mm", -1, out symbol));
        }

        [Fact]
        public void RaisesToAPower()
        {
            LengthProperties cm = LengthProperties.CreateDefaultMetricCMProperties();
            // The factor is squared, so the expected 10000 is 100 squared.
            LengthProperties squared = cm.RaiseToPower(2);
            Assert.Equal(10000, squared.Factor);
            Assert.Equal("cm²", squared.Symbol);

            LengthProperties feetAndInches = LengthProperties.CreateDefaultImperialProperties();
            // A fractional feet-and-inches unit, raised to a power, becomes plain FEET with factor
            // Feet², and it no longer shows fractions.
            feetAndInches.Type = LengthType.FEETANDINCH;
            feetAndInches.LargestDenominator = 16;
            LengthProperties feetSquared = feetAndInches.RaiseToPower(2);
            Assert.Equal(LengthType.FEET, feetSquared.Type);
            Assert.Equal(ModelerLengthFactor.Feet * ModelerLengthFactor.Feet, feetSquared.Factor, 12);
            Assert.False(feetSquared.IsFractional);
        }

        [Fact]
        public void ChangingTypeMovesTheScale()
        {
            LengthProperties p = LengthProperties.CreateDefaultMetricMMProperties();

            // Setting Type moves LengthScale: uM and MILS give Small, MM gives Normal with factor
            // 1000, and KM and MILE give Large.
            p.Type = LengthType.uM;
            Assert.Equal(LengthScale.Small, p.LengthScale);
            p.Type = LengthType.MM;
            Assert.Equal(LengthScale.Normal, p.LengthScale);
            Assert.Equal(1000, p.Factor);
            p.Type = LengthType.KM;
            Assert.Equal(LengthScale.Large, p.LengthScale);
            p.Type = LengthType.MILS;
            Assert.Equal(LengthScale.Small, p.LengthScale);
            p.Type = LengthType.MILE;
            Assert.Equal(LengthScale.Large, p.LengthScale);
            // FEET keeps the Large scale that MILE left, so its factor is 1000 × Feet. This
            // matches GetModelerLengthFactor(FEET, Large) in UnitsHelperTests.
            p.Type = LengthType.FEET;
            Assert.Equal(LengthScale.Large, p.LengthScale);
            Assert.Equal(1000 * ModelerLengthFactor.Feet, p.Factor, 9);

            // When the type is changed through a Units object, returning from uM to MM clears
            // IsLengthScaleSmall, and the conversion factor to modeler units for MM is 0.001.
            var units = Units.CreateDefaultMetricMMUnits();
            units.LengthProperties.Type = LengthType.uM;
            units.LengthProperties.Type = LengthType.MM;
            Assert.False(units.IsLengthScaleSmall);
            Assert.Equal(0.001, units.LengthConversionFactorToModeler(LengthType.MM), 15);
        }

        [Fact]
        public void ChangingScaleMovesTheType()
        {
            // Setting LengthScale picks a type in the same measuring system. Metric Normal gives
            // MM, imperial Small gives MILS, Normal gives INCHES and Large gives MILE.
            LengthProperties microns = LengthProperties.CreateDefaultMetricuMProperties();
            microns.LengthScale = LengthScale.Normal;
            Assert.Equal(LengthType.MM, microns.Type);

            LengthProperties mils = LengthProperties.CreateDefaultImperialMilProperties();
            mils.LengthScale = LengthScale.Large;
            Assert.Equal(LengthType.MILE, mils.Type);

            LengthProperties inches = LengthProperties.CreateDefaultImperialProperties();
            inches.LengthScale = LengthScale.Small;
            Assert.Equal(LengthType.MILS, inches.Type);
            inches.LengthScale = LengthScale.Normal;
            Assert.Equal(LengthType.INCHES, inches.Type);
            inches.LengthScale = LengthScale.Large;
            Assert.Equal(LengthType.MILE, inches.Type);
            inches.LengthScale = LengthScale.Small;
            Assert.Equal(LengthType.MILS, inches.Type);

            // Metres moved to Large become KM. Moved back to Normal they become MM, not M.
            LengthProperties metres = LengthProperties.CreateDefaultMetricMProperties();
            metres.LengthScale = LengthScale.Large;
            Assert.Equal(LengthType.KM, metres.Type);
            metres.LengthScale = LengthScale.Normal;
            Assert.Equal(LengthType.MM, metres.Type);
        }

        [Fact]
        public void ResetsTheGridForTheUnit()
        {
            LengthProperties inches = LengthProperties.CreateDefaultImperialProperties();
            // The reset restores 8 minors per inch. The interval is in metres: 0.0254 / 8 =
            // 0.003175, one eighth of an inch.
            inches.MinorsInMajor = 3;
            inches.ResetGridSettingsToDefault();
            Assert.Equal(8, inches.MinorsInMajor);
            Assert.Equal(0.0254 / 8, inches.MinorTickInterval, 12);

            LengthProperties mm = LengthProperties.CreateDefaultMetricMMProperties();
            // For millimetres the reset puts back 0.001 m, which is one millimetre.
            mm.MinorTickInterval = 5;
            mm.ResetGridSettingsToDefault();
            Assert.Equal(0.001, mm.MinorTickInterval);
        }

        [Fact]
        public void KnowsAlternateSymbols()
        {
            LengthProperties inches = LengthProperties.CreateDefaultImperialProperties();
            Assert.False(inches.IsAlternateSymbol);
            // A double quote counts as an alternate inch symbol. "ft" on FEETANDINCH and the
            // default mm symbol do not.
            inches.Symbol = "\"";
            Assert.True(inches.IsAlternateSymbol);

            inches.Type = LengthType.FEETANDINCH;
            inches.Symbol = "ft";
            Assert.False(inches.IsAlternateSymbol);
            Assert.False(LengthProperties.CreateDefaultMetricMMProperties().IsAlternateSymbol);
        }

        [Fact]
        public void CopiesAreEqualUntilOneChanges()
        {
            LengthProperties source = LengthProperties.CreateDefaultImperialProperties();
            LengthProperties copy = LengthProperties.CreateDefaultMetricMMProperties();

            // After CopyFrom the copy equals its source, and ToString gives the type name.
            copy.CopyFrom(source);
            Assert.True(copy.Equals(source));
            Assert.True(source.CreateLocalCopy().Equals(source));
            Assert.Equal("INCHES", copy.ToString());

            // Equals tolerates a 1e-14 difference in MinorTickInterval but not a changed
            // DecimalPlaces, and it returns false for null.
            copy.MinorTickInterval += 1e-14;
            Assert.True(copy.Equals(source));
            copy.DecimalPlaces = 1;
            Assert.False(copy.Equals(source));
            Assert.False(copy.Equals(null));
        }

        [Fact]
        public void DensityPresetsCopyAndCompare()
        {
            // The metric density preset uses cm for length, and the imperial preset uses oz for
            // mass.
            DensityProperties metric = DensityProperties.DefaultMetricDensityProperties();

            Assert.Equal("cm", metric.LengthSymbol);
            Assert.Equal("oz", DensityProperties.DefaultImperialDensityProperties().MassSymbol);
            Assert.True(metric.CreateLocalCopy().Equals(metric));
            // CreateLocalCopy with an argument gives a copy equal to that argument, and the metric
            // and metric-mm presets differ.
            Assert.True(metric.CreateLocalCopy(DensityProperties.DefaultMetricMMDensityProperties()).Equals(DensityProperties.DefaultMetricMMDensityProperties()));
            Assert.False(metric.Equals(DensityProperties.DefaultMetricMMDensityProperties()));
            Assert.False(metric.Equals(null));
        }
    }
}
