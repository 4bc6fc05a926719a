using System;
using System.Collections.Generic;
using System.Globalization;
using OblaLio.Properties;

// disabling ambiguous naming warnings as part of the 16.1 upgrade
#pragma warning disable CS0104
using Constant = System.Double;

namespace OblaLio.Numeric
{
    #region ExpressionLibrary

    #region Supporting Structs
    /// <summary>
    /// Base type for a parsed expression; each result carries its value together with whether, and
    /// how consistently, units were attached.
    /// </summary>
    public abstract class Expression
    {
        public abstract double Value { get; }
        public abstract bool HasUnits { get; }
        public abstract bool HasInconsistentUnits { get; }
        public abstract UnitsConversionType UnitsConversionType { get; }

        /// <summary>
        /// The unit the value was given in, which a plain number added to it is read in; null for a
        /// plain number.
        /// </summary>
        internal virtual UnitsConversion Units { get { return null; } }

        public static Expression Parse(string str, IUnits units, CultureInfo cultureInfo, bool useDefaultUnits = false)
        {
            // A null units argument falls back to the default units, so callers may pass null
            // safely.
            if (units == null)
            {
                units = Numeric.Units.Default;
            }

            ExpressionParser exp = new ExpressionParser();

            // The conversion used for bare numbers comes from the length symbol, so untagged
            // values are read in the document length unit.
            UnitsConversion conv = ExpressionParser.GetUnitsConversion(units.LengthProperties.Symbol);

            return exp.Parse(str, conv, cultureInfo, useDefaultUnits);
        }
    }

    #endregion

    #region Basic Structs

    class ConstantExpression : Expression
    {
        double value;

        /// <summary>
        /// Constant is an alias for double, so this takes a plain double.
        /// </summary>
        public ConstantExpression(Constant value)
        {
            this.value = value;
        }

        public override double Value { get { return this.value; } }
        public override bool HasUnits { get { return false; } }
        public override bool HasInconsistentUnits { get { return false; } }
        /// <summary>
        /// A bare constant carries no units, so its conversion type is reported as Unknown.
        /// </summary>
        public override UnitsConversionType UnitsConversionType { get { return UnitsConversionType.Unknown; } }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    /// <summary>
    /// An operand tagged with a unit, or a plain result read in the default units: the operand's
    /// number is taken in that unit and turned into system units.
    /// </summary>
    class UnitsExpression : Expression
    {
        readonly Expression operand;
        readonly UnitsConversion units;
        readonly bool named;

        /// <summary>
        /// named tells whether the text gave the unit, rather than the default units.
        /// </summary>
        public UnitsExpression(Expression operand, UnitsConversion units, bool named)
        {
            this.operand = operand;
            this.units = units;
            this.named = named;
        }

        public override double Value { get { return units.Evaluate(operand.Value); } }
        public override bool HasUnits { get { return named || operand.HasUnits; } }
        public override bool HasInconsistentUnits { get { return operand.HasInconsistentUnits; } }
        public override UnitsConversionType UnitsConversionType { get { return units.Type; } }
        internal override UnitsConversion Units { get { return units; } }
    }

    class NegativeExpression : Expression
    {
        readonly Expression operand;

        public NegativeExpression(Expression operand)
        {
            this.operand = operand;
        }

        public override double Value { get { return -operand.Value; } }
        public override bool HasUnits { get { return operand.HasUnits; } }
        public override bool HasInconsistentUnits { get { return operand.HasInconsistentUnits; } }
        public override UnitsConversionType UnitsConversionType { get { return operand.UnitsConversionType; } }
        internal override UnitsConversion Units { get { return operand.Units; } }
    }

    /// <summary>
    /// A one-argument function; its result is a plain number.
    /// </summary>
    class FunctionExpression : Expression
    {
        readonly Converter<double, double> function;
        readonly Expression argument;

        public FunctionExpression(Converter<double, double> function, Expression argument)
        {
            this.function = function;
            this.argument = argument;
        }

        public override double Value { get { return function(argument.Value); } }
        public override bool HasUnits { get { return argument.HasUnits; } }
        public override bool HasInconsistentUnits { get { return argument.HasInconsistentUnits; } }
        public override UnitsConversionType UnitsConversionType { get { return UnitsConversionType.Unknown; } }
    }

    /// <summary>
    /// One of + - * /. A sum of quantities of different types, or a product of two quantities other
    /// than the quotient of two of one type, has inconsistent units.
    /// </summary>
    class BinaryExpression : Expression
    {
        readonly char operation;
        readonly Expression left;
        readonly Expression right;

        public BinaryExpression(char operation, Expression left, Expression right)
        {
            this.operation = operation;
            this.left = left;
            this.right = right;
        }

        public override double Value
        {
            get
            {
                switch (operation)
                {
                    case '+': return left.Value + right.Value;
                    case '-': return left.Value - right.Value;
                    case '*': return left.Value * right.Value;
                    default: return left.Value / right.Value;
                }
            }
        }

        public override bool HasUnits { get { return left.HasUnits || right.HasUnits; } }

        bool LeftIsPlain { get { return left.UnitsConversionType == UnitsConversionType.Unknown; } }
        bool RightIsPlain { get { return right.UnitsConversionType == UnitsConversionType.Unknown; } }

        public override bool HasInconsistentUnits
        {
            get
            {
                if (left.HasInconsistentUnits || right.HasInconsistentUnits)
                    return true;

                switch (operation)
                {
                    case '+':
                    case '-':
                        return !LeftIsPlain && !RightIsPlain && left.UnitsConversionType != right.UnitsConversionType;
                    case '*':
                        return !LeftIsPlain && !RightIsPlain;
                    default:
                        return !RightIsPlain && left.UnitsConversionType != right.UnitsConversionType;
                }
            }
        }

        public override UnitsConversionType UnitsConversionType
        {
            get { return Units == null ? UnitsConversionType.Unknown : Units.Type; }
        }

        internal override UnitsConversion Units
        {
            get
            {
                switch (operation)
                {
                    case '+':
                    case '-':
                        return left.Units ?? right.Units;
                    case '*':
                        if (LeftIsPlain)
                            return right.Units;
                        return RightIsPlain ? left.Units : null;
                    default:
                        return RightIsPlain ? left.Units : null;
                }
            }
        }
    }
    #endregion

    #region Parser

    /// <summary>
    /// A recursive-descent parser for expressions with units, such as "5ft 3in + 2*10mm". Values come
    /// out in system units; a bare number is a plain number. Each bracketed sub-expression and
    /// function argument is parsed by a parser from Clone(), so a subclass's functions and variables
    /// work at any depth.
    /// </summary>
    public class ExpressionParser
    {
        static readonly IDictionary<string, UnitsConversion> unitsLibrary = CreateUnitsLibrary();

        string text;
        int position;
        CultureInfo culture;
        UnitsConversion defaultUnits;
        bool useDefaultUnits;

        public ExpressionParser()
        {
        }

        /// <summary>
        /// Every unit word the parser knows, compared ignoring case; each entry's Name is the word it
        /// is registered under.
        /// </summary>
        public static IDictionary<string, UnitsConversion> UnitsLibrary
        {
            get { return unitsLibrary; }
        }

        static IDictionary<string, UnitsConversion> CreateUnitsLibrary()
        {
            var library = new Dictionary<string, UnitsConversion>(StringComparer.OrdinalIgnoreCase);
            Action<UnitsConversionType, double, string[]> add = (type, conversion, names) =>
            {
                foreach (string name in names)
                    library[name] = new UnitsConversion(name, conversion, type);
            };

            add(UnitsConversionType.Length, MeterLengthFactor.Millimeters, new[] { Resources.UnitMM });
            add(UnitsConversionType.Length, MeterLengthFactor.Centimeters, new[] { Resources.UnitCM });
            add(UnitsConversionType.Length, MeterLengthFactor.Meters, new[] { Resources.UnitMeter });
            add(UnitsConversionType.Length, MeterLengthFactor.KiloMeters, new[] { Resources.UnitKilometer });
            add(UnitsConversionType.Length, MeterLengthFactor.Micrometers, new[] { Resources.UnitMicrometerSymb, Resources.UnitMicrometer });
            add(UnitsConversionType.Length, MeterLengthFactor.Nanometers, new[] { Resources.UnitNanometer });
            add(UnitsConversionType.Length, MeterLengthFactor.Inches, new[] { Resources.UnitINCH, Resources.UnitInches, "\"" });
            add(UnitsConversionType.Length, MeterLengthFactor.Feet, new[] { Resources.UnitFeet, "'" });
            add(UnitsConversionType.Length, MeterLengthFactor.Mils, new[] { Resources.UnitMil, Resources.UnitMils });
            add(UnitsConversionType.Length, MeterLengthFactor.Miles, new[] { Resources.UnitMileShort, Resources.UnitMileFull });

            // Length.Parse passes the document's LengthType name in lower case, so each is a unit
            // too; feet-and-inch reads bare numbers as inches.
            foreach (LengthType type in Enum.GetValues(typeof(LengthType)))
            {
                string name = type.ToString().ToLower();
                if (!library.ContainsKey(name))
                    add(UnitsConversionType.Length, UnitsHelper.GetMeterLengthFactor(type), new[] { name });
            }

            add(UnitsConversionType.Angle, ExpressionAngleFactor.Degrees, new[] { ExpressionAngleFactor.Deg, "degrees" });
            add(UnitsConversionType.Angle, ExpressionAngleFactor.Minutes, new[] { ExpressionAngleFactor.Min });
            add(UnitsConversionType.Angle, ExpressionAngleFactor.Seconds, new[] { ExpressionAngleFactor.Sec });
            add(UnitsConversionType.Angle, ExpressionAngleFactor.Radians, new[] { ExpressionAngleFactor.Rad, "radians" });

            add(UnitsConversionType.Mass, MassFactor.Kilograms, new[] { Resources.UnitKG });
            add(UnitsConversionType.Mass, MassFactor.Grams, new[] { Resources.UnitG });
            add(UnitsConversionType.Mass, MassFactor.Pounds, new[] { Resources.UnitLB });
            add(UnitsConversionType.Mass, MassFactor.Ounces, new[] { Resources.UnitOZ });
            return library;
        }

        /// <summary>
        /// The library's entry for the word, or null for a word it does not know.
        /// </summary>
        public static UnitsConversion GetUnitsConversion(string name)
        {
            UnitsConversion conversion;
            return name != null && unitsLibrary.TryGetValue(name, out conversion) ? conversion : null;
        }

        /// <summary>
        /// The number text that starts at start: digits with at most one decimal separator of the
        /// culture, then an exponent such as "e-3" only when digits follow it; "" when no number
        /// starts there. "2.5e3kg" gives "2.5e3".
        /// </summary>
        public static string ScanNumber(string str, int start, CultureInfo culture)
        {
            string separator = culture.NumberFormat.NumberDecimalSeparator;
            int end = SkipDigits(str, start);
            bool hasDigits = end > start;

            if (StartsAt(str, end, separator))
            {
                int fractionEnd = SkipDigits(str, end + separator.Length);
                if (hasDigits || fractionEnd > end + separator.Length)
                {
                    hasDigits = true;
                    end = fractionEnd;
                }
            }

            if (!hasDigits)
                return string.Empty;

            if (end < str.Length && char.ToLowerInvariant(str[end]) == 'e')
            {
                int exponentStart = end + 1;
                if (exponentStart < str.Length && (str[exponentStart] == '+' || str[exponentStart] == '-'))
                    exponentStart++;

                int exponentEnd = SkipDigits(str, exponentStart);
                if (exponentEnd > exponentStart)
                    end = exponentEnd;
            }

            return str.Substring(start, end - start);
        }

        static int SkipDigits(string str, int index)
        {
            while (index < str.Length && char.IsDigit(str[index]))
                index++;
            return index;
        }

        static bool StartsAt(string str, int index, string part)
        {
            return index + part.Length <= str.Length && string.CompareOrdinal(str, index, part, 0, part.Length) == 0;
        }

        public Expression Parse(string str)
        {
            return Parse(str, null);
        }

        public Expression Parse(string str, UnitsConversion defaultUnits)
        {
            return Parse(str, defaultUnits, CultureInfo.CurrentCulture, false);
        }

        /// <summary>
        /// Parses the whole string. When it names no unit its value is read in defaultUnits. A plain
        /// number added to or taken from a quantity is read in defaultUnits when useDefaultUnits is
        /// set, and in that quantity's unit otherwise. Errors throw ExpressionException with the
        /// index into str where parsing failed.
        /// </summary>
        public Expression Parse(string str, UnitsConversion defaultUnits, CultureInfo culture, bool useDefaultUnits)
        {
            Start(str, 0, culture, defaultUnits, useDefaultUnits);

            Expression result = ParseSum();

            SkipSpaces();
            if (position < text.Length)
                throw Error(text[position] == ')' ? Resources.ClosingParenthesisException : Resources.ExpectedOperatorException, position);

            if (!result.HasUnits && defaultUnits != null)
                result = new UnitsExpression(result, defaultUnits, false);

            return result;
        }

        /// <summary>
        /// A function this parser adds by name, or null when the name is not one here.
        /// </summary>
        protected virtual Converter<double, double> GetCustomFunction(string name)
        {
            return null;
        }

        /// <summary>
        /// The value of a variable this parser adds by name, or null when the name is not one here.
        /// </summary>
        protected virtual double? GetCustomVariable(string name)
        {
            return null;
        }

        /// <summary>
        /// A parser of the same kind, for bracketed sub-expressions and function arguments.
        /// </summary>
        protected virtual ExpressionParser Clone()
        {
            return new ExpressionParser();
        }

        void Start(string str, int start, CultureInfo culture, UnitsConversion defaultUnits, bool useDefaultUnits)
        {
            this.text = str;
            this.position = start;
            this.culture = culture;
            this.defaultUnits = defaultUnits;
            this.useDefaultUnits = useDefaultUnits;
        }

        static ExpressionException Error(string message, int position, params object[] args)
        {
            return new ExpressionException(string.Format(message, args), position);
        }

        void SkipSpaces()
        {
            while (position < text.Length && char.IsWhiteSpace(text[position]))
                position++;
        }

        /// <summary>
        /// sum := product (('+' | '-') product)*
        /// </summary>
        Expression ParseSum()
        {
            Expression result = ParseProduct();
            while (true)
            {
                SkipSpaces();
                if (position >= text.Length || (text[position] != '+' && text[position] != '-'))
                    return result;

                char operation = text[position++];
                Expression right = ParseProduct();
                result = new BinaryExpression(operation, ReadPlainIn(result, right), ReadPlainIn(right, result));
            }
        }

        /// <summary>
        /// A plain operand of a sum with a quantity is read in the quantity's unit, or in the default
        /// units when the caller asked for them.
        /// </summary>
        Expression ReadPlainIn(Expression operand, Expression other)
        {
            if (operand.UnitsConversionType != UnitsConversionType.Unknown || other.Units == null)
                return operand;

            return new UnitsExpression(operand, useDefaultUnits && defaultUnits != null ? defaultUnits : other.Units, false);
        }

        /// <summary>
        /// product := unary (('*' | '/') unary)*
        /// </summary>
        Expression ParseProduct()
        {
            Expression result = ParseUnary();
            while (true)
            {
                SkipSpaces();
                if (position >= text.Length || (text[position] != '*' && text[position] != '/'))
                    return result;

                char operation = text[position++];
                result = new BinaryExpression(operation, result, ParseUnary());
            }
        }

        /// <summary>
        /// unary := ('+' | '-') unary | operand
        /// </summary>
        Expression ParseUnary()
        {
            SkipSpaces();
            if (position >= text.Length || text[position] == ')')
                throw Error(Resources.EmptyStringException, position);

            if (text[position] == '-')
            {
                position++;
                return new NegativeExpression(ParseUnary());
            }

            if (text[position] == '+')
            {
                position++;
                return ParseUnary();
            }

            return ParseOperand();
        }

        /// <summary>
        /// operand := number [units] | '(' sum ')' [units] | function '(' sum ')' | constant
        /// </summary>
        Expression ParseOperand()
        {
            if (AtNumber())
                return ParseUnits(ParseNumber());

            if (text[position] == '(')
                return ParseUnits(ParseBracket());

            if (!char.IsLetter(text[position]))
                throw Error(Resources.ExpectedTermException, position);

            int start = position;
            string name = ReadWord();
            SkipSpaces();

            if (position < text.Length && text[position] == '(')
            {
                Converter<double, double> function = GetCustomFunction(name) ?? GetBuiltInFunction(name);
                if (function == null)
                    throw Error(Resources.NameNotRecognizedException, start, name);

                return ParseUnits(new FunctionExpression(function, ParseBracket()));
            }

            double? value = GetCustomVariable(name) ?? GetBuiltInConstant(name);
            if (!value.HasValue)
                throw Error(Resources.NameNotRecognizedException, start, name);

            return new ConstantExpression(value.Value);
        }

        bool AtNumber()
        {
            return position < text.Length && ScanNumber(text, position, culture).Length > 0;
        }

        Expression ParseNumber()
        {
            int start = position;
            string number = ScanNumber(text, position, culture);
            position += number.Length;

            // A number that runs on with more digits or separators, such as "1.2.3", is one bad
            // number rather than two operands.
            int end = position;
            while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.' || text[end] == ','))
                end++;

            double value;
            if (end > position || !double.TryParse(number, NumberStyles.Float, culture, out value))
                throw Error(Resources.UnableToParseNumberException, start, text.Substring(start, end - start));

            return new ConstantExpression(value);
        }

        /// <summary>
        /// Parses "( sum )" starting at the bracket, with a parser from Clone().
        /// </summary>
        Expression ParseBracket()
        {
            ExpressionParser inner = Clone();
            inner.Start(text, position + 1, culture, defaultUnits, useDefaultUnits);
            Expression result = inner.ParseSum();

            inner.SkipSpaces();
            if (inner.position >= text.Length)
                throw Error(Resources.IncompleteExpressionException, inner.position);
            if (text[inner.position] != ')')
                throw Error(Resources.ExpectedOperatorException, inner.position);

            position = inner.position + 1;
            return result;
        }

        string ReadWord()
        {
            int start = position;
            while (position < text.Length && (char.IsLetterOrDigit(text[position]) || text[position] == '_'))
                position++;
            return text.Substring(start, position - start);
        }

        /// <summary>
        /// Reads a unit word at the position, after any spaces: letters, or a single ' or ".
        /// Returns null, with the position unchanged, when no unit the library knows is there.
        /// </summary>
        UnitsConversion ReadUnits(out int start)
        {
            int before = position;
            SkipSpaces();
            start = position;

            if (position < text.Length && (text[position] == '\'' || text[position] == '"'))
                position++;
            else
                while (position < text.Length && char.IsLetter(text[position]))
                    position++;

            UnitsConversion units = GetUnitsConversion(text.Substring(start, position - start));
            if (units == null)
                position = before;
            return units;
        }

        /// <summary>
        /// Tags the operand with the unit word that follows it, if any; a further number with a unit
        /// right after it is added to it, so "5ft 3in" is one operand.
        /// </summary>
        Expression ParseUnits(Expression operand)
        {
            int start;
            UnitsConversion units = ReadUnits(out start);
            if (units == null)
                return operand;
            if (operand.HasUnits)
                throw Error(Resources.TermAlreadyHasUnitsException, start, text.Substring(start, position - start));

            Expression result = new UnitsExpression(operand, units, true);
            while (true)
            {
                int before = position;
                if (ReadUnits(out start) != null)
                    throw Error(Resources.TermAlreadyHasUnitsException, start, text.Substring(start, position - start));

                SkipSpaces();
                if (!AtNumber())
                {
                    position = before;
                    return result;
                }

                Expression number = ParseNumber();
                units = ReadUnits(out start);
                if (units == null)
                {
                    position = before;
                    return result;
                }

                result = new BinaryExpression('+', result, new UnitsExpression(number, units, true));
            }
        }

        static Converter<double, double> GetBuiltInFunction(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "sin": return Math.Sin;
                case "cos": return Math.Cos;
                case "tan": return Math.Tan;
                case "asin": return Math.Asin;
                case "acos": return Math.Acos;
                case "atan": return Math.Atan;
                case "sqrt": return Math.Sqrt;
                case "exp": return Math.Exp;
                case "ln": return Math.Log;
                case "log": return Math.Log10;
                default: return null;
            }
        }

        static double? GetBuiltInConstant(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "pi": return Math.PI;
                case "e": return Math.E;
                default: return null;
            }
        }
    }
    #endregion
    #endregion
}

#pragma warning restore CS0104
