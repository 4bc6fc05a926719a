/*
 * Holds a set of equation strings and evaluates them as a parametric curve, a parametric surface
 * or a single function. The constructors strip spaces from the equations and compile them through
 * BuildFunctions. Every evaluation path recompiles when _funcs is null, which is the state after
 * deserialization because the compiled functions are not serialized. Callers push named values in
 * with SetParam, then call an Evaluate overload, which writes t, or u and v, into the shared
 * functions before reading results. Curve and surface results are multiplied by UnitScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NCalc;
using OblaLio.Geometry;
using System.Text.RegularExpressions;

namespace OblaLio.Numeric
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Name = {Name}, EquationCount = {Equations.Length}")]
    public class ExpressionBundle : IExpressionBundle
    {
        private string _name;
        public string Name { get => _name; set => _name = value; }

        /// <summary>
        /// Chooses how BuildFunctions compiles the equations and which Evaluate branch produces a
        /// result.
        /// </summary>
        ExtensibleEnum<EquationType> _type;
        public ExtensibleEnum<EquationType> Type { get => _type; set => _type = value; }

        /// <summary>
        /// Evaluate(double) produces a result only when this is 1, and the surface overloads only
        /// when it is 2.
        /// </summary>
        int _space;
        public int Space { get => _space; set => _space = value; }

        double[] _limitT;
        public double[] LimitT { get => _limitT; set => _limitT = value; }

        double[] _limitU;
        public double[] LimitU { get => _limitU; set => _limitU = value; }

        double[] _limitV;
        public double[] LimitV { get => _limitV; set => _limitV = value; }

        double _scale;
        public double NormalizedScale { get => _scale; set => _scale = value; }
        /// <summary>
        /// Converts the normalized scale into output units. For example, with scale 1.0 and the
        /// default factor 0.001, a raw x of 2500 becomes 2.5.
        /// </summary>
        public double UnitScale => NormalizedScale * unitScaleConversion;

        string[] _equations;
        public string[] Equations
        {
            get => _equations;
            // The setter only stores the array and does not recompile, so call Rebuild after
            // assigning new equations.
            set => _equations = value;
        }

        /// <summary>
        /// Not serialized, so a deserialized bundle has no defaults and GetDefaultParamValue falls
        /// back to 1 for every name.
        /// </summary>
        [NonSerialized()]
        private Dictionary<string, double> _parameterDefaults;
        public Dictionary<string, double> ParameterDefaults { get => _parameterDefaults; set => _parameterDefaults = value; }
        /// <summary>
        /// Returns an empty list when no defaults are set. Entries follow the dictionary's
        /// enumeration order.
        /// </summary>
        public IList<Tuple<string, double>> GetParameterDefaultsAsList()
        {
            var result = new List<Tuple<string, double>>();
            if (_parameterDefaults != null)
            {
                foreach (var kvp in _parameterDefaults)
                {
                    result.Add(new Tuple<string, double>(kvp.Key, kvp.Value));
                }
            }
            return result;
        }

        /// <summary>
        /// The parameterless constructor keeps 0.001, while the other constructors overwrite it
        /// with their unitConversion argument.
        /// </summary>
        private double unitScaleConversion = .001;

        public ExpressionBundle()
        {

        }

        /// <summary>
        /// Arrays, the dictionary and the compiled functions are assigned by reference, so the copy
        /// shares them with this instance. A SetParam call on either one changes the values the
        /// other evaluates with.
        /// </summary>
        public ExpressionBundle Copy()
        {
            return new ExpressionBundle
            {
                _name = _name+"_copy",
                _type = _type,
                _space = _space,
                _limitT = _limitT,
                _limitU = _limitU,
                _limitV = _limitV,
                _scale = _scale,
                unitScaleConversion = unitScaleConversion,
                _equations = _equations,
                _parameterDefaults = _parameterDefaults,
                _funcs = _funcs,
            };
        }

        /// <summary>
        /// Needed after Type or Equations change, because neither setter recompiles.
        /// </summary>
        public void Rebuild()
        {
            BuildFunctions();
        }

        /// <summary>
        /// Collects each name written in square brackets, in order of first appearance with
        /// duplicates dropped. For example, "[a]*t+[b]" and "[a]*t" yield a and b.
        /// </summary>
        public string[] Parameters
        {
            get
            {
                var strings = new List<string>();
                for (int i = 0; i < Equations.Length; i++)
                {
                    var subs = GetSubStrings(Equations[i], "[", "]");
                    foreach (var s in subs)
                    {
                        if (!strings.Contains(s))
                        {
                            strings.Add(s);
                        }
                    }
                }
                return strings.ToArray();
            }
        }

        public bool ParametersAreValid
        {
            get
            {
                // A name such as "a1" fails because '1' is not a letter. An empty name from "[]"
                // passes, because Any over no characters is false.
                foreach (var p in Parameters)
                {
                    if (p.Any(x => !char.IsLetter(x))) return false;
                }
                return true;
            }
        }

        private IEnumerable<string> GetSubStrings(string input, string start, string end)
        {
            // The lazy (.*?) makes each match end at the nearest closing bracket, so "[a]+[b]"
            // gives two matches rather than one spanning "a]+[b".
            var r = new Regex(Regex.Escape(start) + "(.*?)" + Regex.Escape(end));
            var matches = r.Matches(input);
            foreach (Match match in matches)
                yield return match.Groups[1].Value;
        }

        public ExpressionBundle(string name, EquationType type, string[] equations, double[] limit, double unitConversion)
        {
            this.Name = name;
            this.Type = type;
            // A curve takes a single parameter t.
            this.Space = 1; //CURVE
            _scale = 1.0;

            unitScaleConversion = unitConversion;

            for (var i = 0; i < equations.Length; i++)
            {
                // Removes spaces in the caller's own array, which is then kept as Equations.
                equations[i] = equations[i].Replace(" ", string.Empty);
            }

            // A null limit leaves LimitT unset.
            if (limit != null)
                this.LimitT = limit;

            this.Equations = equations;
            BuildFunctions();
        }

        public ExpressionBundle(string name, EquationType type, int space, string[] equations, double unitConversion)
        {
            this.Name = name;
            this.Type = type;
            this.Space = space;
            _scale = 1.0;

            unitScaleConversion = unitConversion;

            for (var i = 0; i < equations.Length; i++)
            {
                equations[i] = equations[i].Replace(" ", string.Empty);
            }

            this.Equations = equations;
            BuildFunctions();
        }

        [NonSerialized()]
        private Function[] _funcs;

        /// <summary>
        /// A ParametricCurve compiles one function per equation, and a Function compiles only the
        /// first equation. Any other type leaves _funcs unchanged, so it stays null if nothing was
        /// built before.
        /// </summary>
        private void BuildFunctions()
        {

            if (this.Type == EquationType.ParametricCurve)
            {
                _funcs = new Function[this.Equations.Length];
                for (var i = 0; i < this.Equations.Length; i++)
                {
                    _funcs[i] = Function.Create(this.Equations[i]);
                }
            }
            else if (this.Type == EquationType.Function)
            {
                _funcs = new Function[1];
                _funcs[0] = Function.Create(this.Equations[0]);

            }

        }

        public double GetDefaultParamValue(string param)
        {
            double result;
            if (ParameterDefaults != null && ParameterDefaults.TryGetValue(param, out result))
            {
                return result;
            }
            // 1 is the value for any name missing from the defaults, and also when the defaults
            // are null.
            return 1d;
        }

        public void SetParam(string param, double value)
        {
            if (_funcs == null)
            {
                BuildFunctions();
            }

            // The same value goes to every compiled function, so a parameter shared by x, y and z
            // equations stays consistent.
            for (var i = 0; i < _funcs?.Length; i++)
            {
                _funcs[i]?.SetParam(param, value);
            }
        }

        public object Evaluate(double t)
        {
            if (_funcs == null)
            {
                BuildFunctions();
            }

            // Every function gets t, not just the ones evaluated below, so later EvaluateX/Y/Z
            // calls see the same t. A type that compiles no functions leaves _funcs null.
            for (var i = 0; i < _funcs?.Length; i++)
            {
                _funcs[i]?.SetParam("t", t);
            }

            if (this.Type == EquationType.ParametricCurve && this.Space == 1)
            {
                // A curve needs at least x and y equations. If either entry is null, execution
                // falls through to return null.
                if (_funcs[0] != null && _funcs[1] != null)
                {
                    object x = null, y = null;
                    try
                    {
                        x = _funcs[0].Evaluate();
                        y = _funcs[1].Evaluate();
                    }
                    catch
                    {
                        // An exception in either the x or y evaluation makes both coordinates 0,
                        // even if x evaluated successfully.
                        x = 0.0;
                        y = 0.0;
                    }


                    double xResult = ConvertToDouble(x);
                    double yResult = ConvertToDouble(y);

                    double zResult = 0.0;

                    if (_funcs.Length > 2)
                    {
                        // Unlike x and y, the z evaluation is not inside the try block.
                        zResult = ConvertToDouble(_funcs[2].Evaluate());
                    }

                    return new Tuple<double, double, double>(xResult * UnitScale, yResult * UnitScale, zResult * UnitScale);
                }
            }
            else if (this.Type == EquationType.Function)
            {
                // The single-function result is returned unscaled and boxed as a double, while
                // curve results are scaled tuples.
                return ConvertToDouble(_funcs[0].Evaluate());
            }
            // Reached for other types, or for a curve whose Space is not 1 or whose first two
            // functions are missing.
            return null;
        }

        public double EvaluateX(double t)
        {
            if (_funcs == null)
            {
                BuildFunctions();
            }

            // All functions receive t, so this call leaves t set for later EvaluateY or EvaluateZ
            // calls as well.
            for (var i = 0; i < _funcs.Length; i++)
            {
                _funcs[i]?.SetParam("t", t);
            }

            object functionResult = null;

            try
            {
                functionResult = _funcs[0].Evaluate();
            }
            catch
            {
                // A failed evaluation yields 0 before scaling.
                functionResult = 0.0;
            }

            double result = ConvertToDouble(functionResult);

            return result * UnitScale;

        }

        public double EvaluateY(double t)
        {
            if (_funcs == null)
            {
                BuildFunctions();
            }

            for (var i = 0; i < _funcs.Length; i++)
            {
                _funcs[i]?.SetParam("t", t);
            }

            object functionResult = null;

            try
            {
                functionResult = _funcs[1].Evaluate();
            }
            catch
            {
                functionResult = 0.0;
            }

            double result = ConvertToDouble(functionResult);

            return result * UnitScale;
        }

        public double EvaluateZ(double t)
        {
            if (_funcs == null)
            {
                BuildFunctions();
            }

            for (var i = 0; i < _funcs.Length; i++)
            {
                _funcs[i]?.SetParam("t", t);
            }

            // With fewer than three equations, a planar curve reports z as 0.
            if (_funcs.Length > 2 && _funcs[2] != null)
            {
                object functionResult = null;

                try
                {
                    functionResult = _funcs[2].Evaluate();
                }
                catch
                {
                    functionResult = 0.0;
                }

                double result = ConvertToDouble(functionResult);

                return result * UnitScale;
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Surface evaluation sets u and v on all functions, then returns a scaled tuple only for a
        /// ParametricCurve in space 2; without a third equation z is 0.
        /// </summary>
        public object Evaluate(double u, double v)
        {
            if (_funcs == null)
            {
                BuildFunctions();
            }

            for (var i = 0; i < _funcs?.Length; i++)
            {
                _funcs[i]?.SetParam("u", u);
                _funcs[i]?.SetParam("v", v);

            }

            if (this.Type == EquationType.ParametricCurve && this.Space == 2)
            {
                // The check accepts two-equation surfaces, and a null entry among the first three
                // returns null instead of throwing.
                if (_funcs[0] != null && _funcs[1] != null && (_funcs.Length < 3 || _funcs[2] != null))
                {
                    var x = _funcs[0].Evaluate();
                    var y = _funcs[1].Evaluate();

                    double xResult = ConvertToDouble(x);
                    double yResult = ConvertToDouble(y);

                    double zResult = 0.0;
                    if (_funcs.Length > 2)
                    {
                        zResult = ConvertToDouble(_funcs[2].Evaluate());
                    }

                    return new Tuple<double, double, double>(xResult * UnitScale, yResult * UnitScale, zResult * UnitScale);
                }
            }

            return null;
        }

        public double EvaluateX(double u, double v)
        {
            if (_funcs == null)
            {
                BuildFunctions();
            }

            // Only the first function receives u and v here, so the y and z functions keep
            // whatever values they held before.
            _funcs[0].SetParam("u", u);
            _funcs[0].SetParam("v", v);

            // The parameters are set even when the type is not a surface, and then 0 is returned.
            if (this.Type == EquationType.ParametricCurve && this.Space == 2)
            {
                return Convert.ToDouble(_funcs[0].Evaluate()) * UnitScale;

            }
            return 0.0;

        }

        public double EvaluateY(double u, double v)
        {
            if (_funcs == null)
            {
                BuildFunctions();
            }

            _funcs[1].SetParam("u", u);
            _funcs[1].SetParam("v", v);

            if (this.Type == EquationType.ParametricCurve && this.Space == 2)
            {
                return Convert.ToDouble(_funcs[1].Evaluate()) * UnitScale;

            }
            return 0.0;
        }

        public double EvaluateZ(double u, double v)
        {
            if (_funcs == null)
            {
                BuildFunctions();
            }

            // This assumes a third equation exists, unlike the curve EvaluateZ, which checks the
            // length.
            _funcs[2].SetParam("u", u);
            _funcs[2].SetParam("v", v);

            if (this.Type == EquationType.ParametricCurve && this.Space == 2)
            {
                return Convert.ToDouble(_funcs[2].Evaluate()) * UnitScale;

            }
            return 0.0;
        }

        /// <summary>
        /// Unboxes float, double and int directly. Any other value is parsed from its
        /// invariant-culture text, so a long 3 becomes 3.0, while text that does not parse, such as
        /// "True", gives 0.
        /// </summary>
        static double ConvertToDouble(object value)
        {
            if (value is float)
            {
                return (float)value;
            }
            else if (value is double)
            {
                return (double)value;
            }
            else if (value is int)
            {
                return (int)value;
            }
            else if (double.TryParse(value.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var result))
            {
                return result;
            }
            else
            {
                return 0.0;
            }
        }

    }
}
