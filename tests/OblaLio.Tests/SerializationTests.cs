/*
 * Round-trips unit settings and expression bundles through BinaryFormatter to show that state
 * survives loading. This covers reference-equal standard symbol strings, a length scale inferred
 * when the saved value is None, and functions rebuilt from their expression text. Tests run under
 * the invariant culture.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class SerializationTests : InvariantCultureTests
    {
        /// <summary>
        /// Serializes to memory and reads the object back. The stream is rewound first, because
        /// deserializing starts at the current position.
        /// </summary>
        static T RoundTrip<T>(T value)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void UnitsSurviveARoundTripWithStandardSymbols()
        {
            Units imperial = Units.CreateDefaultImperialUnits();

            Units copy = RoundTrip(imperial);

            Assert.True(imperial.Equals(copy));
            // Assert.Same checks references, so loading hands back the very string instances the
            // originals hold, not equal copies.
            Assert.Same(imperial.MassSymbol, copy.MassSymbol);
            Assert.Same(imperial.LengthProperties.Symbol, copy.LengthProperties.Symbol);
            Assert.Same(imperial.DensityProperties.LengthSymbol, copy.DensityProperties.LengthSymbol);
            Assert.True(imperial.DensityProperties.Equals(copy.DensityProperties));
        }

        [Fact]
        public void LoadedLengthPropertiesWithoutScaleInferIt()
        {
            // Each is built with LengthScale.None. After loading, the scale is inferred from the
            // type: KM gives Large, uM gives Small and INCHES gives Normal.
            var kilometres = new LengthProperties(LengthScale.None, LengthType.KM, 1, true, true, false, "km", "", "", 3, 0, 10, 2, false);
            var microns = new LengthProperties(LengthScale.None, LengthType.uM, 1000, true, true, false, "um", "", "", 3, 0, 10, 2, false);
            var inches = new LengthProperties(LengthScale.None, LengthType.INCHES, 1, true, true, false, "in", "", "", 3, 0, 10, 2, false);

            Assert.Equal(LengthScale.Large, RoundTrip(kilometres).LengthScale);
            Assert.Equal(LengthScale.Small, RoundTrip(microns).LengthScale);
            Assert.Equal(LengthScale.Normal, RoundTrip(inches).LengthScale);
            // The round-tripped AngularPrecision is 2.
            Assert.Equal(2, RoundTrip(inches).AngularPrecision);
        }

        [Fact]
        public void BundlesSurviveARoundTripAndRebuildTheirFunctions()
        {
            // After loading, the bundle evaluates "2*t" at 3 to 6, so its function has been
            // rebuilt.
            var bundle = new ExpressionBundle("line", EquationType.Function, 1, new[] { "2*t" }, 1);

            ExpressionBundle copy = RoundTrip(bundle);

            Assert.Equal(EquationType.Function, copy.Type.Value);
            Assert.Equal(6.0, copy.Evaluate(3));
        }
    }
}
