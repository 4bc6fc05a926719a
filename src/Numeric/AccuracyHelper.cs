using System.Diagnostics.CodeAnalysis;

namespace OblaLio.Numeric
{    
    [SuppressMessage("StyleCop.CSharp.LayoutRules", "SA1513:ClosingCurlyBracketMustBeFollowedByBlankLine", Justification = "objacceptance")]
    public static class AccuracyHelper
    {
        /// <summary>
        /// Provides a nice UI mechanism whereby the UI acccuracy is linked 
        /// to the document length scale. 
        /// </summary>
        /// <param name="lengthScale">OblaLio.Numeric.LengthScale</param>
        public static void ValidateAndUpdateUIAccuracy(LengthScale lengthScale)
        {
            // Small scale always forces the Small tolerance.
            if (lengthScale == LengthScale.Small && OblaLio.Geometry.UIAccuracy.Tolerance != OblaLio.Geometry.UITolerance.Small)
            {
                OblaLio.Geometry.UIAccuracy.Tolerance = OblaLio.Geometry.UITolerance.Small;
            }
            else if (lengthScale == LengthScale.Normal && OblaLio.Geometry.UIAccuracy.Tolerance == OblaLio.Geometry.UITolerance.Small)
            {
                OblaLio.Geometry.UIAccuracy.Tolerance = OblaLio.Geometry.UITolerance.Normal;
            }
        }
    }
}
