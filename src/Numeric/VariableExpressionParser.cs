using System.Collections.Generic;

namespace OblaLio.Numeric
{
    /// <summary>
    /// Provides a simple expression parser with support for custom passed in variables
    /// </summary>
    public class VariableExpressionParser : ExpressionParser
    {
        /// <summary>
        /// Held by reference and never copied, so changes the caller makes to the collection show
        /// up in later lookups.
        /// </summary>
        readonly ICollection<KeyValuePair<string, double>> variables;

        public VariableExpressionParser(ICollection<KeyValuePair<string, double>> variables)
        {
            this.variables = variables;
        }

        /// <summary>
        /// Supplies custom functions 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected override System.Converter<double, double> GetCustomFunction(string name)
        {
            if (name == "step")
            {
                // Step treats zero as positive: step(0) is 1, step(-0.1) is 0.
                return x => x >= 0 ? 1 : 0;
            }

            if (name == "abs")
            {
                return System.Math.Abs;
            }

            // Null means the name is not a custom function here.
            return null;
        }

        /// <summary>
        /// Adds support for custom variables
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected override double? GetCustomVariable(string name)
        {
            // Linear scan; with duplicate keys the first match wins. Names are compared case
            // sensitively.
            foreach (var variable in variables)
            {
                if (variable.Key == name)
                {
                    return variable.Value;
                }
            }

            // Null means unknown here, which is distinct from a variable whose value is 0.
            return null;
        }

        protected override ExpressionParser Clone()
        {
            // The clone shares the same variables collection, so nested parsers resolve the same
            // names.
            return new VariableExpressionParser(variables);
        }
    }
}
