/*
 * Checks the Units presets and the static shared sets (Default, Alternate, Metric, Imperial and
 * their secondaries), copying and equality, derived density, factor powers, modeler scaling, and
 * string parsing. Two tests change static state (Units.Default and
 * IncubatorOptions.DiscoSmallUnits) and put it back in a finally block, so tests that run later
 * still see the metric default and a cleared flag.
 */
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class UnitsTests : InvariantCultureTests
    {
        [Fact]
        public void PresetsHaveTheirSystemsAndSymbols()
        {
            // Each preset comes from a fresh Create call, so no assertion depends on a set that an
            // earlier line may have changed.
            Assert.Equal(UnitsType.Metric, Units.CreateDefaultMetricUnits().UnitsType);
            Assert.Equal("cm", Units.CreateDefaultMetricUnits().LengthProperties.Symbol);
            Assert.Equal("kg", Units.CreateDefaultMetricUnits().MassSymbol);
            Assert.Equal("Imperial", Units.CreateDefaultImperialUnits().Name);
            Assert.Equal("lb", Units.CreateDefaultImperialUnits().MassSymbol);
            Assert.Equal("mil", Units.CreateDefaultImperialMilUnits().LengthProperties.Symbol);
            Assert.True(Units.CreateDefaultMetricuMUnits().IsLengthScaleSmall);
            Assert.Equal("Metric", Units.CreateDefaultMetricMUnits().Name);
            Assert.Equal(LengthType.CM, Units.CreateDefaultMetricCMUnits().LengthProperties.Type);
            Assert.False(Units.CreateDefaultSecondaryToMetricUnits().AnnotationSymbolDisplay);
            Assert.True(Units.CreateDefaultSecondaryToImperialUnits().IsMetric);
            Assert.False(Units.CreateDefaultSecondaryToMetricSmallUnits().IsMetric);
            // Only this line reads a shared static set; every other line here builds a new
            // instance.
            Assert.True(Units.CreateDefaultSecondaryToImperialSmallUnits().IsLengthScaleExtreme);
            Assert.False(Units.DefaultImperialUnits.IsMetric);
        }

        [Fact]
        public void SettingTheDefaultSwitchesTheSharedSets()
        {
            // The test keeps the current default so that it can compare after the finally block.
            // It expects the default set to be metric when the test starts.
            IUnits metric = Units.Default;
            Assert.True(metric.IsMetric);
            try
            {
                // Setting an imperial default makes the shared sets swap roles. Imperial becomes
                // Default, Metric becomes Alternate, and the secondary pairs swap in the same way.
                Units.Default = Units.CreateDefaultImperialUnits();

                Assert.Same(Units.Imperial, Units.Default);
                Assert.Same(Units.Metric, Units.Alternate);
                Assert.Same(Units.SecondaryToImperial, Units.DefaultSecondary);
                Assert.Same(Units.SecondaryToMetric, Units.AlternateSecondary);
            }
            finally
            {
                Units.Default = Units.CreateDefaultMetricUnits();
            }

            Assert.Same(metric, Units.Default);
            Assert.Same(Units.Imperial, Units.Alternate);
        }

        [Fact]
        public void SharedSetsIgnoreUnitsOfTheOtherSystem()
        {
            // Each setter is given a set from the wrong system. The assertions expect both to be
            // ignored, which is why this test restores nothing.
            Units.Metric = Units.CreateDefaultImperialUnits();
            Units.Imperial = Units.CreateDefaultMetricUnits();

            Assert.True(Units.Metric.IsMetric);
            Assert.False(Units.Imperial.IsMetric);
        }

        [Fact]
        public void CopyIntoUnitsKeepsTheOldValuesInTheOtherSet()
        {
            Units main = Units.CreateDefaultMetricUnits();
            main.LengthProperties.DecimalPlaces = 5;
            Units other = Units.CreateDefaultImperialUnits();

            // After the call, main holds the mil preset, and other holds main's previous metric
            // values, including the 5 decimal places.
            Units.CopyIntoUnits(ref main, Units.CreateDefaultImperialMilUnits(), ref other, true);

            Assert.Equal(LengthType.MILS, main.LengthProperties.Type);
            Assert.True(other.IsMetric);
            Assert.Equal(5, other.LengthProperties.DecimalPlaces);

            // When main is null, the call creates a set from the source, here millimetres.
            Units none = null;
            Units.CopyIntoUnits(ref none, Units.CreateDefaultMetricMMUnits(), ref other, false);
            Assert.Equal(LengthType.MM, none.LengthProperties.Type);
        }

        [Fact]
        public void CopiesAreEqualUntilOneChanges()
        {
            Units source = Units.CreateDefaultImperialUnits();
            Units copy = Units.CreateDefaultMetricUnits();

            copy.CopyFrom(source);
            // The copy started as metric, so equality here shows that CopyFrom replaced every
            // compared field.
            Assert.True(copy.Equals(source));
            Assert.True(source.CreateLocalCopy().Equals(source));

            copy.MassType = MassType.OUNCES;
            Assert.False(copy.Equals(source));
            Assert.False(copy.Equals(null));
            // Changing the mass type breaks equality, but both sets still belong to the imperial
            // system.
            Assert.True(copy.SameUnitSystemAs(source));
            Assert.False(copy.SameUnitSystemAs(Units.CreateDefaultMetricUnits()));
        }

        [Fact]
        public void ChangingLengthPropertiesKeepsTheRestOfTheSet()
        {
            Units kilograms = Units.CreateDefaultMetricUnits();
            IUnits changed;

            // Only the length properties are swapped. Mass type, mass symbol, mass formatting and
            // density properties must match the original kilogram set.
            Assert.True(Units.TryChangeUnitsLengthProperties(kilograms, LengthProperties.CreateDefaultMetricMMProperties(), out changed));

            Assert.Equal(LengthType.MM, changed.LengthProperties.Type);
            Assert.Equal("kg", changed.MassSymbol);
            Assert.Equal(MassType.KILOGRAMS, changed.MassType.Value);
            Assert.Equal("2 kg", Mass.FormatMass(2, changed));
            Assert.True(kilograms.DensityProperties.Equals(changed.DensityProperties));
            // A null source makes the try method return false instead of throwing.
            Assert.False(Units.TryChangeUnitsLengthProperties(null, kilograms.LengthProperties, out changed));
        }

        [Fact]
        public void DerivedDensityFollowsLengthAndMass()
        {
            Units mm = Units.CreateDefaultMetricMMUnits();
            Assert.Equal("g/mm^3", mm.DensitySymbol);
            // Millimetre presets derive density as g/mm^3 with a factor of 1e-6.
            Assert.Equal(1e-6, mm.DensityFactor, 15);

            // With feet-and-inch length and pounds, derived density uses inches for its length,
            // giving lb/in^3.
            mm.LengthProperties.Type = LengthType.FEETANDINCH;
            mm.MassType = MassType.POUNDS;
            Assert.Equal("lb/in^3", mm.DensitySymbol);
            Assert.Equal(LengthType.INCHES, mm.DensityTypeLength.Value);
            Assert.Equal(MassType.POUNDS, mm.DensityTypeMass.Value);
        }

        [Fact]
        public void SetDensityTakesEffectOnceNoLongerDerived()
        {
            Units u = Units.CreateDefaultMetricMMUnits();
            // These explicit density types have no effect while DerivedDensity is true, so the
            // symbol stays g/mm^3.
            u.DensityTypeLength = LengthType.CM;
            u.DensityTypeMass = MassType.GRAMS;
            Assert.Equal("g/mm^3", u.DensitySymbol);

            u.DerivedDensity = false;
            Assert.Equal("g/cm^3", u.DensitySymbol);
            Assert.Equal(0.001, u.DensityFactor, 15);
            // With a factor of 0.001, a stored 1000 formats as 1000 × 0.001 = 1 g/cm^3.
            Assert.Equal("1 g/cm^3", Density.Format(1000, u));
        }

        [Fact]
        public void RaisesTheFactorsToAPower()
        {
            Units mm = Units.CreateDefaultMetricMMUnits();

            // The expected values imply a millimetre length factor of 1000. Squared gives 1000² =
            // 1e6, Cubed gives 1e9 and Inverse gives 1e-3.
            Assert.Equal(1e6, mm.Squared.LengthFactor);
            Assert.Equal(1e9, mm.Cubed.LengthFactor);
            Assert.Equal(1e-3, mm.Inverse.LengthFactor);
            // Mass factors are raised to the same power, starting from 1000. The angle factor is
            // left unchanged.
            Assert.Equal(1e-3, mm.Inverse.MassFactor);
            Assert.Equal(1e6, mm.Squared.MassFactor);
            Assert.Equal(mm.AngleFactor, mm.Squared.AngleFactor);
        }

        [Fact]
        public void ConvertsLengthsToTheModelerAtEachScale()
        {
            Units mm = Units.CreateDefaultMetricMMUnits();
            Assert.Equal(0.001, mm.LengthConversionFactorToModeler(LengthType.MM), 15);
            // A micrometre converts at one thousandth of a millimetre, so 0.001/1000 = 1e-6.
            Assert.Equal(0.001, mm.LengthConversionFactorToModeler(LengthType.uM) * 1000, 15);
            Assert.Equal(1, mm.GetExtremeUnitScaleFactorToModeler());

            Units microns = Units.CreateDefaultMetricuMUnits();
            // With micrometre units, a millimetre converts with factor 1, so the modeler factor
            // depends on the unit set as well as the length type.
            Assert.Equal(1, microns.LengthConversionFactorToModeler(LengthType.MM), 15);
            Assert.Equal(1, microns.GetExtremeUnitScaleFactorToModeler());
            try
            {
                IncubatorOptions.DiscoSmallUnits = true;
                Assert.Equal(1000, microns.GetExtremeUnitScaleFactorToModeler());
                Assert.Equal(1, mm.GetExtremeUnitScaleFactorToModeler());
            }
            finally
            {
                IncubatorOptions.DiscoSmallUnits = false;
            }
        }

        [Fact]
        public void GivesMassFactorsSymbolsAndDefaults()
        {
            Assert.Equal(1000, Units.GetMassFactor(MassType.GRAMS));
            // The raw cast value 9 is not a named member in this test. It gets a mass factor of 1
            // and an empty symbol, and a set using it reports IsFutureMassType.
            Assert.Equal(1, Units.GetMassFactor((MassType)9));
            Assert.Equal("oz", Units.GetMassSymbol(MassType.OUNCES));
            Assert.Equal(string.Empty, Units.GetMassSymbol((MassType)9));
            Assert.Equal(MassType.POUNDS, Units.GetDefaultMassTypeForUnitSystem(UnitsType.Imperial));
            Assert.Equal(MassType.KILOGRAMS, Units.GetDefaultMassTypeForUnitSystem(UnitsType.Metric));

            Units future = Units.CreateDefaultMetricUnits();
            future.MassType = (MassType)9;
            Assert.True(future.IsFutureMassType);
        }

        [Fact]
        public void ReadsUnitNamesAndScales()
        {
            // Unit names match regardless of case and accept both words and symbols. An unknown
            // name returns null instead of throwing.
            Assert.Equal(LengthType.INCHES, Units.CreateUnitsFromInvariantTypeString("Inches").LengthProperties.Type);
            Assert.Equal(LengthType.MM, Units.CreateUnitsFromInvariantTypeString("millimeter").LengthProperties.Type);
            Assert.Equal(LengthType.CM, Units.CreateUnitsFromInvariantTypeString("cm").LengthProperties.Type);
            Assert.Null(Units.CreateUnitsFromInvariantTypeString("furlong"));

            Assert.Equal(LengthScale.Large, Units.LengthScaleFromString("Large"));
            // Length scale names are case-sensitive, so "large" falls back to None. A null length
            // type string falls back to MM.
            Assert.Equal(LengthScale.None, Units.LengthScaleFromString("large"));
            Assert.Equal(LengthType.MILE, Units.LengthTypeFromString("MILE"));
            Assert.Equal(LengthType.MM, Units.LengthTypeFromString(null));
            Assert.Equal("None", Units.LengthScaleToString(LengthScale.None));
            // The Normal scale maps to a format template with three placeholders, not to its own
            // name.
            Assert.Equal("+/- {0} {1} : {2} (Right-click to Change)", Units.LengthScaleToString(LengthScale.Normal));

            // Small-unit symbols match regardless of case and include micrometres and mils. Null
            // returns false.
            Assert.True(Units.IsSmallUnitSymbol("UM"));
            Assert.True(Units.IsSmallUnitSymbol("mils"));
            Assert.False(Units.IsSmallUnitSymbol("mm"));
            Assert.False(Units.IsSmallUnitSymbol(null));
        }

        [Fact]
        public void ComparesDecimalPlacesAndUpgradesTheDualDisplayFlag()
        {
            Units four = Units.CreateDefaultMetricUnits();
            four.LengthProperties.DecimalPlaces = 4;
            Units two = Units.CreateDefaultMetricUnits();
            two.LengthProperties.DecimalPlaces = 2;

            // The offset is this set's decimal places minus the other's, 4 − 2 = 2. A null
            // argument gives 0.
            Assert.Equal(2, four.GetOffsetNumberOfDigits(two));
            Assert.Equal(0, four.GetOffsetNumberOfDigits(null));

            four.ExtendedDisplay = ExtendedDimensionDisplay.DualDimensions;
            Assert.True(four.DualDimensionDisplay);
            // After the upgrade call, the test expects ExtendedDisplay to be reset to None.
            four.UpgradeDualDimensionDisplayToExtendedDisplay();
            Assert.Equal(ExtendedDimensionDisplay.None, four.ExtendedDisplay);
        }
    }
}
