using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Arithmetic over config text: numbers, unary minus, + - * / % ^ and parentheses, read in the invariant culture,
/// and named values "?name" (also "?CLC_name") taken from a small registry. Text that is not such an expression
/// is an error (ErrorCode != 0), and then the evaluators give the text back unchanged.
/// </summary>
public static class ExpressionHelpers
{
	public delegate double ScalarSource();

	public delegate double BinaryOperation(double left, double right);

	private static readonly Dictionary<string, Func<double>> namedValues = new Dictionary<string, Func<double>>();

	/// <summary>Sets the source that "?name" reads on every evaluation; null removes it.</summary>
	public static void SetNamed(string name, Func<double> source)
	{
		if (source == null)
		{
			namedValues.Remove(name);
		}
		else
		{
			namedValues[name] = source;
		}
	}

	public static bool IsOperatorChar(char ch)
	{
		return "+-*/%^()<>=!&|".IndexOf(ch) >= 0;
	}

	/// <summary>Fills the default constants and two-argument functions of an expression.</summary>
	public static void RegisterDefaults(Dictionary<string, ScalarSource> scalars, Dictionary<string, BinaryOperation> operations)
	{
		scalars["pi"] = () => Math.PI;
		scalars["e"] = () => Math.E;
		operations["min"] = Math.Min;
		operations["max"] = Math.Max;
		operations["pow"] = Math.Pow;
	}

	public static void RegisterBuiltins(Dictionary<string, ScalarSource> scalars, Dictionary<string, BinaryOperation> operations) => RegisterDefaults(scalars, operations);

	public static void RegisterOperations(Dictionary<string, ScalarSource> scalars, Dictionary<string, BinaryOperation> operations) => RegisterDefaults(scalars, operations);

	/// <summary>One expression; it is read again on every evaluation, so named values are always current.</summary>
	public class ConfigSource
	{
		private const int ErrorSyntax = 1;
		private const int ErrorUnknownName = 2;

		private readonly string text;
		private int position;
		private int error;

		public ConfigSource(string text)
		{
			this.text = text ?? string.Empty;
		}

		/// <summary>0 for a valid numeric expression, else the kind of error.</summary>
		public int ErrorCode
		{
			get
			{
				Run();
				return error;
			}
		}

		public int CountErrors() => ErrorCode;

		public int ValidateExpression() => ErrorCode;

		public int FindErrors() => ErrorCode;

		public int GetErrorCode() => ErrorCode;

		public int CheckErrors() => ErrorCode;

		/// <summary>The value as a double, or the text itself when it is not a valid expression.</summary>
		public object Evaluate()
		{
			double value = Run();
			return error == 0 ? (object)value : text;
		}

		public object CalculateValue() => Evaluate();

		public object Calculate() => Evaluate();

		public object Compute() => Evaluate();

		public object ComputeValue() => Evaluate();

		public object EvaluateResult() => Evaluate();

		public object EvaluateValue() => Evaluate();

		/// <summary>The value as invariant text (what ConfigValue parses), or the text itself when it is not valid.</summary>
		public object GetValueOrDefault() => Convert.ToString(Evaluate(), CultureInfo.InvariantCulture);

		private double Run()
		{
			position = 0;
			error = 0;
			double value = ParseSum();
			SkipSpaces();
			if (position < text.Length && error == 0)
			{
				error = ErrorSyntax;
			}
			return value;
		}

		private double ParseSum()
		{
			double value = ParseProduct();
			while (Accept('+') || Accept('-'))
			{
				value = text[position - 1] == '+' ? value + ParseProduct() : value - ParseProduct();
			}
			return value;
		}

		private double ParseProduct()
		{
			double value = ParseUnary();
			while (Accept('*') || Accept('/') || Accept('%'))
			{
				char op = text[position - 1];
				double right = ParseUnary();
				value = op == '*' ? value * right : op == '/' ? value / right : value % right;
			}
			return value;
		}

		private double ParseUnary()
		{
			if (Accept('-'))
			{
				return -ParseUnary();
			}
			if (Accept('+'))
			{
				return ParseUnary();
			}
			double value = ParsePrimary();
			return Accept('^') ? Math.Pow(value, ParseUnary()) : value;
		}

		private double ParsePrimary()
		{
			if (Accept('('))
			{
				double value = ParseSum();
				if (!Accept(')'))
				{
					error = ErrorSyntax;
				}
				return value;
			}
			if (Accept('?'))
			{
				string name = ReadWhile(ch => char.IsLetterOrDigit(ch) || ch == '_');
				Func<double> source;
				if (namedValues.TryGetValue(name, out source))
				{
					return source();
				}
				error = error == 0 ? ErrorUnknownName : error;
				return 0d;
			}
			string number = ReadWhile(ch => (ch >= '0' && ch <= '9') || ch == '.');
			double result;
			if (!double.TryParse(number, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out result))
			{
				error = error == 0 ? ErrorSyntax : error;
			}
			return result;
		}

		private bool Accept(char ch)
		{
			SkipSpaces();
			if (position < text.Length && text[position] == ch)
			{
				position++;
				return true;
			}
			return false;
		}

		private string ReadWhile(Func<char, bool> accepts)
		{
			SkipSpaces();
			int start = position;
			while (position < text.Length && accepts(text[position]))
			{
				position++;
			}
			return text.Substring(start, position - start);
		}

		private void SkipSpaces()
		{
			while (position < text.Length && char.IsWhiteSpace(text[position]))
			{
				position++;
			}
		}
	}
}
