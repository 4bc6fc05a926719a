namespace OblaLio.Numeric
{
    /// <summary>
    /// One compiled equation of an ExpressionBundle, evaluated by NCalc. Bracketed names such as
    /// [a] and bare names such as t are its parameters; built-in function names ignore case.
    /// </summary>
    public class Function
    {
        private readonly NCalc.Expression expression;

        private Function(string equation)
        {
            expression = new NCalc.Expression(equation, NCalc.ExpressionOptions.IgnoreCaseAtBuiltInFunctions);
        }

        public static Function Create(string equation)
        {
            return new Function(equation);
        }

        public void SetParam(string name, double value)
        {
            expression.Parameters[name] = value;
        }

        public object Evaluate()
        {
            return expression.Evaluate();
        }
    }
}
