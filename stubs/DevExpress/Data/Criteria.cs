// Stand-in for DevExpress criteria (DevExpress.Data.Filtering): parses criteria text such as
// "[importe] > 1000 And [moneda] In ('UYU', 'USD')" and evaluates it against an object through a context descriptor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DevExpress.Data.Filtering.Helpers;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// ToString is not overridden, so an operator prints as its type name, whereas DevExpress
    /// writes a CriteriaOperator back as criteria text. The operator overloads DevExpress offers
    /// for combining criteria are not declared either.
    /// </summary>
    public abstract class CriteriaOperator
    {
        /// <summary>Parses criteria text; '?' placeholders take the given parameters in order.</summary>
        public static CriteriaOperator Parse(string criteria, params object[] parameters)
        {
            if (string.IsNullOrWhiteSpace(criteria))
                return null;
            return new CriteriaParser(criteria, parameters).ParseAll();
        }

        internal abstract object Evaluate(Func<string, object> property);
    }

    /// <summary>A constant of the criteria text.</summary>
    internal class ConstantOperand : CriteriaOperator
    {
        public ConstantOperand(object value) { Value = value; }
        public object Value { get; private set; }
        internal override object Evaluate(Func<string, object> property) { return Value; }
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; private set; }
        internal override object Evaluate(Func<string, object> property) { return property(PropertyName); }
    }

    /// <summary>
    /// The bitwise members that DevExpress defines (BitwiseAnd, BitwiseOr, BitwiseXor) are not
    /// here, and the parser reads no single &amp;, | or ^ operator. A criteria using them fails
    /// with CriteriaParserException.
    /// </summary>
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like, Plus, Minus, Multiply, Divide, Modulo }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type)
        {
            LeftOperand = left; RightOperand = right; OperatorType = type;
        }
        public CriteriaOperator LeftOperand { get; private set; }
        public CriteriaOperator RightOperand { get; private set; }
        public BinaryOperatorType OperatorType { get; private set; }

        internal override object Evaluate(Func<string, object> property)
        {
            object l = LeftOperand.Evaluate(property), r = RightOperand.Evaluate(property);
            switch (OperatorType)
            {
                case BinaryOperatorType.Equal: return Values.AreEqual(l, r);
                case BinaryOperatorType.NotEqual: return !Values.AreEqual(l, r);
                case BinaryOperatorType.Like: return Values.Like(l, r);
                case BinaryOperatorType.Greater:
                case BinaryOperatorType.Less:
                case BinaryOperatorType.LessOrEqual:
                case BinaryOperatorType.GreaterOrEqual:
                    if (l == null || r == null) return false;
                    int c = Values.Compare(l, r);
                    return OperatorType == BinaryOperatorType.Greater ? c > 0
                        : OperatorType == BinaryOperatorType.Less ? c < 0
                        : OperatorType == BinaryOperatorType.LessOrEqual ? c <= 0 : c >= 0;
                default:
                    // Integer operands are done in decimal, so 1 + 2 evaluates to the decimal 3,
                    // whereas DevExpress keeps the integer type of the operands. Code that casts a
                    // result to int will fail here.
                    return Values.Arithmetic(l, r, OperatorType);
            }
        }
    }

    /// <summary>
    /// DevExpress also has Plus and BitwiseNot. Here a leading '+' is not parsed (for example "+5"
    /// gives "Unexpected '+'"), and '~' is not read either.
    /// </summary>
    public enum UnaryOperatorType { Not, Minus, IsNull }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator(UnaryOperatorType type, CriteriaOperator operand) { OperatorType = type; Operand = operand; }
        public UnaryOperatorType OperatorType { get; private set; }
        public CriteriaOperator Operand { get; private set; }
        internal override object Evaluate(Func<string, object> property)
        {
            object v = Operand.Evaluate(property);
            switch (OperatorType)
            {
                case UnaryOperatorType.Not: return v == null ? (object)null : !Convert.ToBoolean(v);
                case UnaryOperatorType.IsNull: return v == null || v is DBNull;
                default: return v == null ? null : Values.Arithmetic(0, v, BinaryOperatorType.Minus);
            }
        }
    }

    public enum GroupOperatorType { And, Or }

    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands = operands.ToList(); }
        public GroupOperatorType OperatorType { get; private set; }
        public List<CriteriaOperator> Operands { get; private set; }
        /// <summary>Short-circuits; a null operand counts as false.</summary>
        internal override object Evaluate(Func<string, object> property)
        {
            bool and = OperatorType == GroupOperatorType.And;
            foreach (var operand in Operands)
            {
                object v = operand.Evaluate(property);
                bool b = v != null && Convert.ToBoolean(v);
                if (b != and) return b;
            }
            return and;
        }
    }

    public class InOperator : CriteriaOperator
    {
        public InOperator(CriteriaOperator left, IEnumerable<CriteriaOperator> operands) { LeftOperand = left; Operands = operands.ToList(); }
        public CriteriaOperator LeftOperand { get; private set; }
        public List<CriteriaOperator> Operands { get; private set; }
        internal override object Evaluate(Func<string, object> property)
        {
            object l = LeftOperand.Evaluate(property);
            return Operands.Any(o => Values.AreEqual(l, o.Evaluate(property)));
        }
    }

    public class BetweenOperator : CriteriaOperator
    {
        public BetweenOperator(CriteriaOperator test, CriteriaOperator begin, CriteriaOperator end) { TestExpression = test; BeginExpression = begin; EndExpression = end; }
        public CriteriaOperator TestExpression { get; private set; }
        public CriteriaOperator BeginExpression { get; private set; }
        public CriteriaOperator EndExpression { get; private set; }
        internal override object Evaluate(Func<string, object> property)
        {
            object v = TestExpression.Evaluate(property), b = BeginExpression.Evaluate(property), e = EndExpression.Evaluate(property);
            if (v == null || b == null || e == null) return false;
            return Values.Compare(v, b) >= 0 && Values.Compare(v, e) <= 0;
        }
    }

    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(string name, IEnumerable<CriteriaOperator> operands) { Name = name; Operands = operands.ToList(); }
        public string Name { get; private set; }
        public List<CriteriaOperator> Operands { get; private set; }
        internal override object Evaluate(Func<string, object> property)
        {
            if (Name.Equals("Iif", StringComparison.OrdinalIgnoreCase))
            {
                for (int i = 0; i + 1 < Operands.Count; i += 2)
                {
                    object c = Operands[i].Evaluate(property);
                    if (c != null && Convert.ToBoolean(c)) return Operands[i + 1].Evaluate(property);
                }
                return Operands.Count % 2 == 1 ? Operands[Operands.Count - 1].Evaluate(property) : null;
            }
            var args = Operands.Select(o => o.Evaluate(property)).ToArray();
            Func<int, string> s = i => args[i] == null ? null : Convert.ToString(args[i], CultureInfo.InvariantCulture);
            // Only these names and Iif are known. Any other function, such as the date, math and
            // conversion functions that DevExpress criteria support, throws
            // InvalidOperationException, but only when evaluated, not when parsed.
            switch (Name.ToLowerInvariant())
            {
                case "isnull": return args.Length == 1 ? (object)(args[0] == null) : (args[0] ?? args[1]);
                case "isnullorempty": return string.IsNullOrEmpty(s(0));
                case "contains": return s(0) != null && s(1) != null && s(0).Contains(s(1));
                case "startswith": return s(0) != null && s(1) != null && s(0).StartsWith(s(1), StringComparison.Ordinal);
                case "endswith": return s(0) != null && s(1) != null && s(0).EndsWith(s(1), StringComparison.Ordinal);
                case "upper": return s(0) == null ? null : s(0).ToUpperInvariant();
                case "lower": return s(0) == null ? null : s(0).ToLowerInvariant();
                case "trim": return s(0) == null ? null : s(0).Trim();
                case "len": return s(0) == null ? (object)null : s(0).Length;
                case "concat": return string.Concat(args.Select((a, i) => s(i)));
                case "substring":
                    if (s(0) == null) return null;
                    int start = Convert.ToInt32(args[1]);
                    return args.Length > 2 ? s(0).Substring(start, Convert.ToInt32(args[2])) : s(0).Substring(start);
                case "abs": return args[0] == null ? null : (object)Math.Abs(Convert.ToDecimal(args[0]));
                default: throw new InvalidOperationException("Unknown criteria function '" + Name + "'.");
            }
        }
    }

    /// <summary>Comparison and arithmetic of operand values: numbers compare by value whatever their type.</summary>
    internal static class Values
    {
        private static bool IsNumber(object v)
        {
            if (v is Enum) return false;
            switch (Type.GetTypeCode(v.GetType()))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32:
                case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64: case TypeCode.Single: case TypeCode.Double:
                case TypeCode.Decimal: return true;
                default: return false;
            }
        }
        private static object Normalize(object v)
        {
            if (v is DBNull) return null;
            if (v is Enum) return Convert.ToInt64(v);
            return v;
        }
        public static bool AreEqual(object l, object r)
        {
            l = Normalize(l); r = Normalize(r);
            if (l == null || r == null) return l == null && r == null;
            if (IsNumber(l) && IsNumber(r)) return Compare(l, r) == 0;
            if (l is string || r is string) return string.Equals(Convert.ToString(l, CultureInfo.InvariantCulture), Convert.ToString(r, CultureInfo.InvariantCulture));
            return l.Equals(r);
        }
        public static int Compare(object l, object r)
        {
            l = Normalize(l); r = Normalize(r);
            if (IsNumber(l) && IsNumber(r))
            {
                if (l is double || l is float || r is double || r is float)
                    return Convert.ToDouble(l).CompareTo(Convert.ToDouble(r));
                return Convert.ToDecimal(l).CompareTo(Convert.ToDecimal(r));
            }
            if (l is string || r is string)
                return string.CompareOrdinal(Convert.ToString(l, CultureInfo.InvariantCulture), Convert.ToString(r, CultureInfo.InvariantCulture));
            var comparable = l as IComparable;
            if (comparable == null) throw new InvalidOperationException("Values of type " + l.GetType().Name + " can't be compared.");
            return comparable.CompareTo(r.GetType() == l.GetType() ? r : Convert.ChangeType(r, l.GetType(), CultureInfo.InvariantCulture));
        }
        public static object Arithmetic(object l, object r, BinaryOperatorType op)
        {
            l = Normalize(l); r = Normalize(r);
            if (l == null || r == null) return null;
            if (op == BinaryOperatorType.Plus && (l is string || r is string))
                return Convert.ToString(l, CultureInfo.InvariantCulture) + Convert.ToString(r, CultureInfo.InvariantCulture);
            if (l is double || l is float || r is double || r is float)
            {
                double a = Convert.ToDouble(l), b = Convert.ToDouble(r);
                switch (op) { case BinaryOperatorType.Plus: return a + b; case BinaryOperatorType.Minus: return a - b; case BinaryOperatorType.Multiply: return a * b; case BinaryOperatorType.Divide: return a / b; default: return a % b; }
            }
            decimal x = Convert.ToDecimal(l), y = Convert.ToDecimal(r);
            switch (op) { case BinaryOperatorType.Plus: return x + y; case BinaryOperatorType.Minus: return x - y; case BinaryOperatorType.Multiply: return x * y; case BinaryOperatorType.Divide: return x / y; default: return x % y; }
        }
        /// <summary>SQL-style pattern: % any run of characters, _ one character.</summary>
        public static bool Like(object l, object r)
        {
            if (l == null || r == null) return false;
            var pattern = new StringBuilder("^");
            foreach (char ch in Convert.ToString(r, CultureInfo.InvariantCulture))
                pattern.Append(ch == '%' ? ".*" : ch == '_' ? "." : System.Text.RegularExpressions.Regex.Escape(ch.ToString()));
            pattern.Append('$');
            return System.Text.RegularExpressions.Regex.IsMatch(Convert.ToString(l, CultureInfo.InvariantCulture), pattern.ToString(), System.Text.RegularExpressions.RegexOptions.Singleline);
        }
    }

    /// <summary>Recursive-descent parser of criteria text; thrown errors are CriteriaParserException.</summary>
    internal class CriteriaParser
    {
        private readonly string text;
        private readonly object[] parameters;
        private int pos, parameterIndex;

        public CriteriaParser(string text, object[] parameters) { this.text = text; this.parameters = parameters ?? new object[0]; }

        public CriteriaOperator ParseAll()
        {
            var result = ParseOr();
            SkipSpaces();
            if (pos < text.Length) throw Error("Unexpected text");
            return result;
        }

        private CriteriaParserException Error(string message) { return new CriteriaParserException(message + " at position " + pos + " of '" + text + "'."); }

        private void SkipSpaces() { while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++; }

        private bool Symbol(string symbol)
        {
            SkipSpaces();
            if (string.CompareOrdinal(text, pos, symbol, 0, symbol.Length) != 0) return false;
            pos += symbol.Length;
            return true;
        }

        private bool Keyword(string word)
        {
            SkipSpaces();
            int end = pos + word.Length;
            if (end > text.Length || string.Compare(text, pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0) return false;
            if (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_')) return false;
            pos = end;
            return true;
        }

        private void Expect(string symbol) { if (!Symbol(symbol)) throw Error("'" + symbol + "' expected"); }

        private CriteriaOperator ParseOr()
        {
            var left = ParseAnd();
            while (Keyword("Or") || Symbol("||")) left = new GroupOperator(GroupOperatorType.Or, left, ParseAnd());
            return left;
        }

        private CriteriaOperator ParseAnd()
        {
            var left = ParseNot();
            while (Keyword("And") || Symbol("&&")) left = new GroupOperator(GroupOperatorType.And, left, ParseNot());
            return left;
        }

        private CriteriaOperator ParseNot()
        {
            if (Keyword("Not") || (Peek('!') && !PeekAt(1, '=') && Symbol("!"))) return new UnaryOperator(UnaryOperatorType.Not, ParseNot());
            return ParseComparison();
        }

        private bool Peek(char c) { SkipSpaces(); return pos < text.Length && text[pos] == c; }
        private bool PeekAt(int offset, char c) { return pos + offset < text.Length && text[pos + offset] == c; }

        private CriteriaOperator ParseComparison()
        {
            var left = ParseAdditive();
            if (Symbol("==") || Symbol("=")) return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Equal);
            if (Symbol("<>") || Symbol("!=")) return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.NotEqual);
            if (Symbol("<=")) return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.LessOrEqual);
            if (Symbol(">=")) return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.GreaterOrEqual);
            if (Symbol("<")) return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Less);
            if (Symbol(">")) return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Greater);
            if (Keyword("Like")) return new BinaryOperator(left, ParseAdditive(), BinaryOperatorType.Like);
            if (Keyword("In")) return new InOperator(left, ParseList());
            if (Keyword("Between"))
            {
                var range = ParseList();
                if (range.Count != 2) throw Error("Between needs two values");
                return new BetweenOperator(left, range[0], range[1]);
            }
            if (Keyword("Is"))
            {
                bool not = Keyword("Not");
                if (!Keyword("Null")) throw Error("'Null' expected");
                var isNull = new UnaryOperator(UnaryOperatorType.IsNull, left);
                return not ? new UnaryOperator(UnaryOperatorType.Not, isNull) : (CriteriaOperator)isNull;
            }
            return left;
        }

        private List<CriteriaOperator> ParseList()
        {
            Expect("(");
            var list = new List<CriteriaOperator>();
            if (!Symbol(")"))
            {
                do list.Add(ParseOr()); while (Symbol(","));
                Expect(")");
            }
            return list;
        }

        private CriteriaOperator ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (true)
            {
                if (Symbol("+")) left = new BinaryOperator(left, ParseMultiplicative(), BinaryOperatorType.Plus);
                else if (Symbol("-")) left = new BinaryOperator(left, ParseMultiplicative(), BinaryOperatorType.Minus);
                else return left;
            }
        }

        private CriteriaOperator ParseMultiplicative()
        {
            var left = ParseUnary();
            while (true)
            {
                if (Symbol("*")) left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Multiply);
                else if (Symbol("/")) left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Divide);
                else if (Symbol("%")) left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Modulo);
                else return left;
            }
        }

        private CriteriaOperator ParseUnary()
        {
            if (Symbol("-")) return new UnaryOperator(UnaryOperatorType.Minus, ParseUnary());
            return ParsePrimary();
        }

        private CriteriaOperator ParsePrimary()
        {
            SkipSpaces();
            if (pos >= text.Length) throw Error("Operand expected");
            char c = text[pos];
            if (c == '(') { pos++; var inner = ParseOr(); Expect(")"); return inner; }
            // The text up to the first ']' becomes one property path. DevExpress also accepts
            // collection forms such as [Orders][[Total] > 5] or [Orders].Count(). Here the second
            // bracket or the '.' after ']' is left over, and ParseAll throws "Unexpected text".
            if (c == '[')
            {
                int end = text.IndexOf(']', pos);
                if (end < 0) throw Error("']' expected");
                string name = text.Substring(pos + 1, end - pos - 1);
                pos = end + 1;
                return new OperandProperty(name);
            }
            if (c == '\'')
            {
                var sb = new StringBuilder();
                pos++;
                while (true)
                {
                    if (pos >= text.Length) throw Error("Unterminated string");
                    if (text[pos] == '\'')
                    {
                        if (PeekAt(1, '\'')) { sb.Append('\''); pos += 2; continue; }
                        pos++;
                        break;
                    }
                    sb.Append(text[pos++]);
                }
                return new ConstantOperand(sb.ToString());
            }
            if (c == '#')
            {
                int end = text.IndexOf('#', pos + 1);
                if (end < 0) throw Error("'#' expected");
                string date = text.Substring(pos + 1, end - pos - 1);
                pos = end + 1;
                return new ConstantOperand(DateTime.Parse(date, CultureInfo.InvariantCulture));
            }
            if (c == '?')
            {
                pos++;
                if (parameterIndex >= parameters.Length) throw Error("Missing parameter");
                return new ConstantOperand(parameters[parameterIndex++]);
            }
            if (char.IsDigit(c) || (c == '.' && pos + 1 < text.Length && char.IsDigit(text[pos + 1]))) return ParseNumber();
            if (char.IsLetter(c) || c == '_')
            {
                int start = pos;
                while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '.')) pos++;
                string word = text.Substring(start, pos - start);
                if (word.Equals("True", StringComparison.OrdinalIgnoreCase)) return new ConstantOperand(true);
                if (word.Equals("False", StringComparison.OrdinalIgnoreCase)) return new ConstantOperand(false);
                if (word.Equals("Null", StringComparison.OrdinalIgnoreCase)) return new ConstantOperand(null);
                if (Peek('(')) return new FunctionOperator(word, ParseList());
                return new OperandProperty(word);
            }
            throw Error("Unexpected '" + c + "'");
        }

        private CriteriaOperator ParseNumber()
        {
            int start = pos;
            while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.')) pos++;
            string number = text.Substring(start, pos - start);
            char suffix = pos < text.Length ? char.ToLowerInvariant(text[pos]) : '\0';
            if (suffix == 'm') { pos++; return new ConstantOperand(decimal.Parse(number, CultureInfo.InvariantCulture)); }
            if (suffix == 'f') { pos++; return new ConstantOperand(float.Parse(number, CultureInfo.InvariantCulture)); }
            if (suffix == 'd' && number.Contains(".")) { pos++; return new ConstantOperand(double.Parse(number, CultureInfo.InvariantCulture)); }
            if (number.Contains(".")) return new ConstantOperand(double.Parse(number, CultureInfo.InvariantCulture));
            long value = long.Parse(number, CultureInfo.InvariantCulture);
            return new ConstantOperand(value <= int.MaxValue ? (object)(int)value : value);
        }
    }

    public class CriteriaParserException : Exception
    {
        public CriteriaParserException(string message) : base(message) { }
    }
}

namespace DevExpress.Data.Filtering.Helpers
{
    /// <summary>A property path named in a criteria, split on its dots.</summary>
    public class EvaluatorProperty
    {
        public EvaluatorProperty(string propertyPath)
        {
            PropertyPath = propertyPath;
            PropertyPathTokenized = propertyPath.Split('.');
        }
        public string PropertyPath { get; private set; }
        public string[] PropertyPathTokenized { get; private set; }
    }

    /// <summary>Gives the evaluator the values of the properties a criteria names.</summary>
    public abstract class EvaluatorContextDescriptor
    {
        public abstract object GetPropertyValue(object source, EvaluatorProperty propertyPath);
    }

    /// <summary>Reads properties of the source object by reflection, following dotted paths.</summary>
    public class EvaluatorContextDescriptorDefault : EvaluatorContextDescriptor
    {
        public EvaluatorContextDescriptorDefault(Type type) { Type = type; }
        public Type Type { get; private set; }
        public override object GetPropertyValue(object source, EvaluatorProperty propertyPath)
        {
            object value = source;
            foreach (string name in propertyPath.PropertyPathTokenized)
            {
                if (value == null) return null;
                var property = value.GetType().GetProperty(name);
                if (property == null) throw new InvalidPropertyPathException("Property '" + propertyPath.PropertyPath + "' not found on " + value.GetType().Name + ".");
                value = property.GetValue(value, null);
            }
            return value;
        }
    }

    public class InvalidPropertyPathException : Exception
    {
        public InvalidPropertyPathException(string message) : base(message) { }
    }

    /// <summary>Evaluates a criteria against objects, reading their properties through the descriptor.</summary>
    public class ExpressionEvaluator
    {
        private readonly EvaluatorContextDescriptor descriptor;
        private readonly CriteriaOperator criteria;

        public ExpressionEvaluator(EvaluatorContextDescriptor descriptor, CriteriaOperator criteria)
        {
            this.descriptor = descriptor;
            this.criteria = criteria;
        }

        /// <summary>
        /// Only Evaluate is offered; DevExpress also has Fit, which tests an object against the
        /// criteria as a filter. Each call resolves property names afresh and caches the
        /// EvaluatorProperty objects only for that call.
        /// </summary>
        public object Evaluate(object source)
        {
            if (ReferenceEquals(criteria, null)) return null;
            var properties = new Dictionary<string, EvaluatorProperty>();
            return criteria.Evaluate(name =>
            {
                EvaluatorProperty property;
                if (!properties.TryGetValue(name, out property)) properties[name] = property = new EvaluatorProperty(name);
                return descriptor.GetPropertyValue(source, property);
            });
        }

    }
}
