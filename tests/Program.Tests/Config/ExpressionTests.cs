using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Program.Tests.Config
{
	public class ExpressionTests : EngineTest
	{
		public ExpressionTests()
		{
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		}

		static ExpressionEvaluator Template(string expression)
		{
			var evaluator = new ExpressionEvaluator();
			evaluator.FunctionCallback = args => args.Result.RawValue = (string)args.Node == "_$x" ? "7" : null;
			evaluator.OutputCallback = args =>
			{
				var node = (ExpressionEvaluator.Node2)args.Node;
				if (node.Prefix == "Max")
					args.Result.RawValue = node.Arguments.Max(a => int.Parse(a.Text)).ToString();
			};
			evaluator.SetRootFunction(expression);
			return evaluator;
		}

		[Fact]
		public void TemplateEvaluatesFunctionsSymbolsAndCallbackVariables()
		{
			ExpressionEvaluator evaluator = Template("?Max[1+2, _a] * 2 + _$x");
			evaluator.DefineSymbol("a", "5");
			ValueParser2 result = evaluator.RunEvaluationAlternate();
			Assert.Equal("17", result.RawValue);
			Assert.Equal(17, result.ParseIntPrimary());

			evaluator = Template("_a+1");
			evaluator.DefineSymbol("a", "5");
			Assert.Equal("6", evaluator.RunLookupEvaluation().RawValue);
		}

		[Fact]
		public void TemplateSubstitutesEachTokenInPlaceAndBracketsNegatives()
		{
			ExpressionEvaluator evaluator = Template("_a+_ab");
			evaluator.DefineSymbol("a", "1");
			evaluator.DefineSymbol("ab", "10");
			Assert.Equal("11", evaluator.RunEvaluationAlternate().RawValue);

			evaluator = Template("_a-?Max[_a,_b]");
			evaluator.DefineSymbol("a", "1");
			evaluator.DefineSymbol("b", "4");
			Assert.Equal("(-3)", evaluator.RunEvaluationAlternate().RawValue);
			Assert.Equal("(-3)", evaluator.RunEvaluation().RawValue);
			Assert.Equal("3", Template("1+2").RunEvaluation().RawValue);

			Assert.Equal("3", evaluator.EvaluateSeparated("1+2"));
			Assert.Equal("(-3)", evaluator.EvaluateSeparated("2-5"));
			Assert.Equal("3o9", evaluator.EvaluateDelimited("1+2l3*3"));
		}

		[Fact]
		public void QuestConditionComparesNumbersByOperatorAndTextByEquality()
		{
			Assert.True(ExpressionEvaluator.EvaluateCommaCondition("3,2,Greater"));
			Assert.False(ExpressionEvaluator.EvaluateCommaCondition("2,3,Greater"));
			Assert.True(ExpressionEvaluator.EvaluateCommaCondition("1+1,2,LessEqual"));
			Assert.True(ExpressionEvaluator.EvaluateCommaCondition("abc,abc,Equal"));
			Assert.False(ExpressionEvaluator.EvaluateCommaCondition("abc,abd,Equal"));
			Assert.False(ExpressionEvaluator.EvaluateCommaCondition("abc,3,Equal"));
			Assert.False(ExpressionEvaluator.EvaluateCommaCondition("3,3"));
			Assert.True(ExpressionEvaluator.CompareNumbers(2, 2, ExpressionEvaluator.CompareOperator.COMPARE_EQUAL));
			Assert.False(ExpressionEvaluator.CompareNumbers(2, 3, ExpressionEvaluator.CompareOperator.COMPARE_GREATER));
			Assert.True(ExpressionEvaluator.CompareNumbers(2, 3, ExpressionEvaluator.CompareOperator.COMPARE_LESS_EQUAL));
			Assert.True(ExpressionEvaluator.CompareNumbersInverted(2, 2, ExpressionEvaluator.CompareOperator.COMPARE_EQUAL));
			Assert.False(ExpressionEvaluator.CompareNumbersInverted(2, 3, ExpressionEvaluator.CompareOperator.COMPARE_GREATER));
			Assert.True(ExpressionEvaluator.CompareNumbersInverted(2, 3, ExpressionEvaluator.CompareOperator.COMPARE_LESS_EQUAL));
			Assert.False(ExpressionEvaluator.EvaluateTokenCondition(string.Join("\uFFFB", Enumerable.Repeat("1", 7))));
			Assert.False(ExpressionEvaluator.EvaluateRowCondition(string.Join("\uFFD0", Enumerable.Repeat("1", 8))));
			Assert.True(ExpressionEvaluator.EvaluateTokenCondition(string.Join("\uFFFB", "2", "2", "", "", "", "", "", "Equal")));
			Assert.False(ExpressionEvaluator.EvaluateTokenCondition(string.Join("\uFFFB", "1", "2", "", "", "", "", "", "Equal")));
			Assert.False(ExpressionEvaluator.EvaluateTokenCondition(string.Join("\uFFFB", "abc", "2", "", "", "", "", "", "Less")));
			Assert.False(ExpressionEvaluator.EvaluateRowCondition(string.Join("\uFFD0", "3", "abc", "", "", "", "", "", "", "Greater")));
			Assert.True(ExpressionEvaluator.EvaluateTaggedCondition("abc<abc<Equal<<"));
			Assert.False(ExpressionEvaluator.EvaluateTaggedCondition("abc<abd<Equal<<"));
			Assert.True(ExpressionEvaluator.EvaluateTokenCondition(string.Join("\uFFFB", "abc", "abc", "", "", "", "", "", "Equal")));
			Assert.True(ExpressionEvaluator.EvaluateRowCondition(string.Join("\uFFD0", "abc", "abc", "", "", "", "", "", "", "Equal")));
		}

		[Fact]
		public void ConfigSourceComputesArithmeticAndRejectsOtherText()
		{
			Assert.Equal(50d, new ExpressionHelpers.ConfigSource("2 + 3 * 4 ^ 2").Evaluate());
			Assert.Equal(-9d, new ExpressionHelpers.ConfigSource("(1+2)*-3").Evaluate());
			Assert.Equal(1.5d, new ExpressionHelpers.ConfigSource("7.5 % 2 - -0").Evaluate());
			foreach (string text in new[] { "abc", "", "1+2,", "(1", "?nothing", "2*" })
			{
				var source = new ExpressionHelpers.ConfigSource(text);
				Assert.NotEqual(0, source.ErrorCode);
				Assert.Equal(text, source.GetValueOrDefault());
			}
		}

		class QuestConditions : ConditionEvaluator
		{
			public readonly Dictionary<string, double> Variables = new Dictionary<string, double>();

			protected override void ExecuteFunction(FunctionCall call, ConditionVariable variable)
			{
				switch (call.Name)
				{
					case "Sum": ApplyMathFunction(call, variable, MathFunction.MATH_SUM); break;
					case "Mul": ApplyMathFunction(call, variable, MathFunction.MATH_MULTI); break;
					case "Rand": ApplyMathFunction(call, variable, MathFunction.MATH_RAND); break;
					case "Concat": ApplyStringFunction(call, variable, StringFunction.STRING_CONCAT); break;
					case "Slice": ApplyStringFunction(call, variable, StringFunction.STRING_SLICE); break;
				}
			}

			protected override void ApplyVariable(string text, ConditionVariable variable)
			{
				variable.Number = Variables[text.Substring(1)];
			}

			public string Value(string text)
			{
				var variable = new ConditionVariable();
				SetValue(text, variable);
				return variable.ToString();
			}
		}

		[Fact]
		public void ConditionExpressionsNestMathStringAndRandomFunctions()
		{
			var conditions = new QuestConditions();
			conditions.Variables["n"] = 4;
			Assert.Equal("7", conditions.Value("?Sum(1, ?Mul(2,3))"));
			Assert.Equal("6", conditions.Value("?Sum(_n,2)"));
			Assert.Equal("abcd", conditions.Value("?Concat(ab,cd)"));
			Assert.Equal("ell", conditions.Value("?Slice(hello,1,3)"));
			Assert.Equal("llo", conditions.Value("?Slice(hello,2,9)"));
			Assert.Equal("1/2", conditions.Value("1/2"));

			MathHelper.SetSeed(11);
			string[] draws = Enumerable.Range(0, 50).Select(i => conditions.Value("?Rand(1,3)")).ToArray();
			MathHelper.SetSeed(11);
			Assert.Equal(draws, Enumerable.Range(0, 50).Select(i => conditions.Value("?Rand(1,3)")).ToArray());
			Assert.Equal(new[] { "1", "2", "3" }, draws.Distinct().OrderBy(d => d));
		}
	}
}
