/*
 * Checks the Mass and Density helpers: converting system values to document units, formatting them
 * with or without symbols, and parsing typed text. The millimetre preset shows mass in grams
 * against system kilograms, and density in g/mm³ against system kg/m³. Tests run under the
 * invariant culture.
 */
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class MassAndDensityTests : InvariantCultureTests
    {
        [Fact]
        public void ConvertsFormatsAndParsesMass()
        {
            Units grams = Units.CreateDefaultMetricMMUnits();
            double mass;

            // 2 kg is 2000 g, formatted with a space before the symbol. A bare number is read in
            // document grams, so "500" gives 0.5. A repeated unit fails.
            Assert.Equal(2000, Mass.ConvertTo(2, grams));
            Assert.Equal(2, Mass.ConvertFrom(2000, grams));
            Assert.Equal("2000 g", Mass.FormatMass(2, grams));
            Assert.True(Mass.Parse("2kg", grams, out mass));
            Assert.Equal(2, mass);
            Assert.True(Mass.Parse("500", grams, out mass));
            Assert.Equal(0.5, mass);
            Assert.False(Mass.Parse("2 kg kg", grams, out mass));
        }

        [Fact]
        public void FormatsMassWithoutSymbolAndMoments()
        {
            Units grams = Units.CreateDefaultMetricMMUnits();

            // 1 kg·m² is 1000 g × 1e6 mm² = 1e9 g·mm², so 2e-9 gives 2.
            Assert.Equal("2 g·mm²", Mass.FormatMoment(2e-9, grams));

            // With annotation symbols off and the bool argument true, the symbol is dropped but
            // the trailing space stays.
            grams.LengthProperties.AnnotationSymbolDisplay = false;
            Assert.Equal("2000 ", Mass.FormatMass(2, grams, true));
        }

        [Fact]
        public void ParsesDensityInItsWrittenForms()
        {
            Units mm = Units.CreateDefaultMetricMMUnits();

            // 2 g/cm³ is 2000 kg/m³. The "kg m^-3" and "kg_m3" forms both read as kg/m³.
            Assert.Equal(2000, Density.Parse("2 g/cm^3", mm).Value, 9);
            Assert.Equal(2, Density.Parse("2 kg m^-3", mm).Value, 9);
            Assert.Equal(2, Density.Parse("2 kg_m3", mm).Value, 9);
            // A bare number, or unrecognized unit text, falls back to document g/mm³: 2 g/mm³ =
            // 2e6 kg/m³. Units alone return null, and null units still parse explicit units.
            Assert.Equal(2e6, Density.Parse("2", mm).Value, 3);
            Assert.Equal(2e6, Density.Parse("2 foo/bar^3", mm).Value, 3);
            Assert.Null(Density.Parse("g/cm^3", mm));
            Assert.Equal(2000, Density.Parse("2 g/cm^3", null).Value, 9);
        }

        [Fact]
        public void FormatsDensityInTheDocumentUnits()
        {
            Units mm = Units.CreateDefaultMetricMMUnits();

            // 1000 kg/m³ is 0.001 g/mm³. 100 kg/m³ is 1e-4 g/mm³, which rounds to 0 at three
            // places.
            Assert.Equal("0.001 g/mm^3", Density.Format(1000, mm));
            Assert.Equal("0.001 g/mm^3", Density.Format(1000, false, mm));
            Assert.Equal("0 g/mm^3", Density.Format(100, false, mm));
            // A null density formats as null, its number as empty, and its units still as
            // "g/mm^3".
            Assert.Null(Density.Format(null, mm));
            Assert.Equal("0.001", Density.FormatNumber(1000, mm));
            Assert.Equal(string.Empty, Density.FormatNumber(null, mm));
            Assert.Equal("g/mm^3", Density.FormatUnits(null, mm));

            // Turning SymbolDisplay off leaves only the number.
            mm.SymbolDisplay = false;
            Assert.Equal("0.001", Density.Format(1000, mm));
        }
    }
}
