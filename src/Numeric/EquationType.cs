namespace OblaLio.Numeric
{
    /// <summary>
    /// How the equations of an ExpressionBundle are read: coordinates of a curve or surface, or one
    /// function value.
    /// </summary>
    public enum EquationType
    {
        ParametricCurve,
        Function
    }
}
