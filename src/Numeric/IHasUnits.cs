/*
 * Gives access to a primary and a secondary units object, both of type IUnits.
 */
namespace OblaLio.Numeric
{
    public interface IHasUnits
    {
        IUnits Units { get; }
        IUnits UnitsSecondary { get; }
    }
}
