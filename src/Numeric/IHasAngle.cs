/*
 * Exposes a single angle value, as a double, for types that carry one.
 */
namespace OblaLio.Numeric
{
    public interface IHasAngle
    {
        double Angle { get; }
    }
}
