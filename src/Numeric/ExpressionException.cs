/*
 * Carries an expression parse error's message together with the index into the parsed text where
 * parsing stopped.
 */
using System;

namespace OblaLio.Numeric
{
    public class ExpressionException : Exception
    {
        int position;

        public ExpressionException(string message, int position) : base(message)
        {
            this.position = position;
        }

        /// <summary>
        /// Read-only; ExpressionParser sets it from its current position when it throws.
        /// </summary>
        public int Position
        {
            get { return this.position; }
        }
    }
}
