/*
 * Checks how UnitsHelper maps a length type, and an optional scale, to a length scale, modeler
 * factors and metre factors. It also checks how AccuracyHelper sets the static UIAccuracy
 * tolerance from a scale. That last test changes shared static state, so it depends on the
 * assembly setting that runs tests one at a time.
 */
using OblaLio.Geometry;
using OblaLio.Numeric;
using Xunit;

namespace OblaLio.Tests
{
    public class UnitsHelperTests
    {
        [Fact]
        public void GivesTheLengthScaleOfEachUnit()
        {
            // A small or large unit overrides the scale passed in, so uM stays Small even when
            // Large is passed. M takes the Large scale passed in, and is Normal by default.
            Assert.Equal(LengthScale.Small, UnitsHelper.GetLengthScale(LengthType.uM, LengthScale.Large));
            Assert.Equal(LengthScale.Large, UnitsHelper.GetLengthScale(LengthType.KM));
            Assert.Equal(LengthScale.Large, UnitsHelper.GetLengthScale(LengthType.M, LengthScale.Large));
            Assert.Equal(LengthScale.Normal, UnitsHelper.GetLengthScale(LengthType.M));
            Assert.True(UnitsHelper.IsSmallUnit(LengthType.MILS));
            Assert.False(UnitsHelper.IsSmallUnit(LengthType.MM));
            Assert.True(UnitsHelper.IsLargeUnit(LengthType.MILE));
            Assert.False(UnitsHelper.IsLargeUnit(LengthType.M));
            // KM is not counted, even on the Large scale.
            Assert.True(UnitsHelper.IsMetersOrFeetInLargeLengthScale(LengthScale.Large, LengthType.FEET));
            Assert.False(UnitsHelper.IsMetersOrFeetInLargeLengthScale(LengthScale.Large, LengthType.KM));
        }

        [Fact]
        public void GivesModelerAndMeterFactors()
        {
            // M on the Large scale has factor 1000, against 1 on Normal. Feet on Large scale the
            // same way.
            Assert.Equal(1000, UnitsHelper.GetModelerLengthFactor(LengthType.M, LengthScale.Large));
            Assert.Equal(1, UnitsHelper.GetModelerLengthFactor(LengthType.M));
            Assert.Equal(1000 * ModelerLengthFactor.Feet, UnitsHelper.GetModelerLengthFactor(LengthType.FEET, LengthScale.Large));
            // uM has modeler factor 1000 but metre factor 1e6. FEETANDINCH uses the inch metre
            // factor.
            Assert.Equal(1000, UnitsHelper.GetModelerLengthFactor(LengthType.uM));
            Assert.Equal(ModelerLengthFactor.Inches, UnitsHelper.GetModelerLengthFactor(LengthProperties.CreateDefaultImperialProperties()));
            Assert.Equal(1e6, UnitsHelper.GetMeterLengthFactor(LengthType.uM));
            Assert.Equal(MeterLengthFactor.Inches, UnitsHelper.GetMeterLengthFactor(LengthType.FEETANDINCH));
        }

        [Fact]
        public void UIAccuracyFollowsTheLengthScale()
        {
            // Small and Large both give the Small tolerance, and only Normal gives the Normal
            // tolerance.
            AccuracyHelper.ValidateAndUpdateUIAccuracy(LengthScale.Small);
            Assert.Equal(UITolerance.Small, UIAccuracy.Tolerance);

            AccuracyHelper.ValidateAndUpdateUIAccuracy(LengthScale.Large);
            Assert.Equal(UITolerance.Small, UIAccuracy.Tolerance);

            AccuracyHelper.ValidateAndUpdateUIAccuracy(LengthScale.Normal);
            Assert.Equal(UITolerance.Normal, UIAccuracy.Tolerance);
        }
    }
}
