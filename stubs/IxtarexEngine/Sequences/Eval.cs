// Stand-in for the engine's expression evaluator of Ixtarex.Sequences: splits an expression into tokens (numbers, quoted
// strings, true/false/null, names, operators) in postfix order, then works the tokens out, asking ProcessSymbol for the
// value of each name. Operators, loosest first: || ; && ; == != ; < > <= >= ; + - ; * / % ; unary - + !
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Ixtarex.Sequences
{
	public enum SymbolStatus { OK, UnknownSymbol }

	public class SymbolEventArgs : EventArgs
	{
		public SymbolEventArgs(string name, IScriptContext context) { Name = name; Context = context; }
		public string Name { get; }
		public IScriptContext Context { get; }
		public object Result { get; set; }
		public SymbolStatus Status { get; set; } = SymbolStatus.UnknownSymbol;
	}

	public abstract class Token { }

	public class ValueToken : Token
	{
		public ValueToken(object value) { Value = value; }
		public object Value { get; }
	}

	public class VariableToken : Token
	{
		public VariableToken(string name) { Name = name; }
		public string Name { get; set; }
	}

	public class OperatorToken : Token
	{
		public OperatorToken(string op) { Operator = op; }
		/// <summary>The operator; the unary minus and plus are "u-" and "u+".</summary>
		public string Operator { get; }
		public bool Unary => Operator == "u-" || Operator == "u+" || Operator == "!";
	}

	public class Eval
	{
		static readonly Dictionary<string, int> precedence = new Dictionary<string, int>
		{
			{ "||", 1 }, { "&&", 2 }, { "==", 3 }, { "!=", 3 }, { "<", 4 }, { ">", 4 }, { "<=", 4 }, { ">=", 4 },
			{ "+", 5 }, { "-", 5 }, { "*", 6 }, { "/", 6 }, { "%", 6 }, { "u-", 7 }, { "u+", 7 }, { "!", 7 },
		};

		/// <summary>Asked for the value of each name while tokens are worked out.</summary>
		public event EventHandler<SymbolEventArgs> ProcessSymbol;

		/// <summary>The expression's tokens in postfix order; FormatException when it is not well formed.</summary>
		public List<Token> TokenizeExpression(string expression)
		{
			var output = new List<Token>();
			var ops = new Stack<string>();
			bool expectOperand = true;
			int i = 0;
			while (i < expression.Length)
			{
				char c = expression[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				if (char.IsDigit(c) || (c == '.' && i + 1 < expression.Length && char.IsDigit(expression[i + 1])))
				{
					int start = i;
					while (i < expression.Length && (char.IsDigit(expression[i]) || expression[i] == '.')) i++;
					output.Add(new ValueToken(double.Parse(expression.Substring(start, i - start), CultureInfo.InvariantCulture)));
					expectOperand = false;
				}
				else if (c == '"' || c == '\'')
				{
					var text = new StringBuilder();
					i++;
					while (i < expression.Length && expression[i] != c) text.Append(expression[i++]);
					if (i++ >= expression.Length) throw new FormatException("Unclosed string in " + expression);
					output.Add(new ValueToken(text.ToString()));
					expectOperand = false;
				}
				else if (char.IsLetter(c) || c == '_')
				{
					int start = i;
					while (i < expression.Length && (char.IsLetterOrDigit(expression[i]) || expression[i] == '_' || expression[i] == '.')) i++;
					string name = expression.Substring(start, i - start);
					output.Add(name == "true" ? new ValueToken(true) : name == "false" ? new ValueToken(false) : name == "null" ? new ValueToken(null) : (Token)new VariableToken(name));
					expectOperand = false;
				}
				else if (c == '(') { ops.Push("("); i++; expectOperand = true; }
				else if (c == ')')
				{
					while (ops.Count > 0 && ops.Peek() != "(") output.Add(new OperatorToken(ops.Pop()));
					if (ops.Count == 0) throw new FormatException("Unbalanced ) in " + expression);
					ops.Pop();
					i++;
					expectOperand = false;
				}
				else
				{
					string op = i + 1 < expression.Length && precedence.ContainsKey(expression.Substring(i, 2)) ? expression.Substring(i, 2) : c.ToString();
					if (!precedence.ContainsKey(op)) throw new FormatException("Unknown operator " + op + " in " + expression);
					i += op.Length;
					if (expectOperand)
					{
						if (op != "-" && op != "+" && op != "!") throw new FormatException("Missing operand before " + op + " in " + expression);
						ops.Push(op == "!" ? "!" : "u" + op);
						continue;
					}
					while (ops.Count > 0 && ops.Peek() != "(" && precedence[ops.Peek()] >= precedence[op])
						output.Add(new OperatorToken(ops.Pop()));
					ops.Push(op);
					expectOperand = true;
				}
			}
			while (ops.Count > 0)
			{
				string op = ops.Pop();
				if (op == "(") throw new FormatException("Unbalanced ( in " + expression);
				output.Add(new OperatorToken(op));
			}
			return output;
		}

		/// <summary>The value of postfix tokens; InvalidOperationException for a name nobody knows or a malformed list.</summary>
		public object ExecuteTokens(List<Token> tokens, IScriptContext context)
		{
			var stack = new Stack<object>();
			foreach (Token token in tokens)
			{
				switch (token)
				{
					case ValueToken value:
						stack.Push(value.Value);
						break;
					case VariableToken variable:
						var args = new SymbolEventArgs(variable.Name, context);
						ProcessSymbol?.Invoke(this, args);
						if (args.Status != SymbolStatus.OK) throw new InvalidOperationException("Unknown symbol " + variable.Name);
						stack.Push(args.Result);
						break;
					case OperatorToken op when op.Unary:
						if (stack.Count < 1) throw new InvalidOperationException("Missing operand of " + op.Operator);
						object a = stack.Pop();
						stack.Push(op.Operator == "!" ? !ToBool(a) : op.Operator == "u-" ? -ToNumber(a) : ToNumber(a));
						break;
					case OperatorToken op:
						if (stack.Count < 2) throw new InvalidOperationException("Missing operand of " + op.Operator);
						object right = stack.Pop(), left = stack.Pop();
						stack.Push(Apply(op.Operator, left, right));
						break;
				}
			}
			if (stack.Count != 1) throw new InvalidOperationException("Malformed expression");
			return stack.Pop();
		}

		static object Apply(string op, object a, object b)
		{
			switch (op)
			{
				case "||": return ToBool(a) || ToBool(b);
				case "&&": return ToBool(a) && ToBool(b);
				case "==": return AreEqual(a, b);
				case "!=": return !AreEqual(a, b);
				case "<": return Compare(a, b) < 0;
				case ">": return Compare(a, b) > 0;
				case "<=": return Compare(a, b) <= 0;
				case ">=": return Compare(a, b) >= 0;
				case "+": return a is string || b is string ? (object)string.Concat(a, b) : ToNumber(a) + ToNumber(b);
				case "-": return ToNumber(a) - ToNumber(b);
				case "*": return ToNumber(a) * ToNumber(b);
				case "/": return ToNumber(a) / ToNumber(b);
				default: return ToNumber(a) % ToNumber(b);
			}
		}

		static bool IsNumber(object o) => o is sbyte || o is byte || o is short || o is ushort || o is int || o is uint || o is long || o is ulong || o is float || o is double || o is decimal;
		static double ToNumber(object o) => Convert.ToDouble(o, CultureInfo.InvariantCulture);
		static bool ToBool(object o) => Convert.ToBoolean(o, CultureInfo.InvariantCulture);
		static bool AreEqual(object a, object b) => IsNumber(a) && IsNumber(b) ? ToNumber(a) == ToNumber(b) : Equals(a, b);
		static int Compare(object a, object b) => IsNumber(a) && IsNumber(b) ? ToNumber(a).CompareTo(ToNumber(b)) : Comparer.Default.Compare(a, b);
	}
}
