namespace OblaLio.Numeric
{
    /// <summary>
    /// A set of equations evaluated together, as ExpressionBundle holds.
    /// </summary>
    public interface IExpressionBundle
    {
    }
}
