/*
 * Defines a two-member enumeration that classifies length units.
 */
namespace OblaLio.Numeric
{
    public enum LengthUnitType
    {
        /// <summary>
        /// As value zero, Small is the default for unset fields.
        /// </summary>
        Small,
        Normal
    }
}
