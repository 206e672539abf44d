/*
 * Turns the text in RawValue into a number, with one method per fixed fallback value. Each method
 * first parses RawValue directly as a float. Only when that fails does it evaluate RawValue
 * through ExpressionHelpers.ConfigSource and parse the text of the result. Only when that second
 * parse also fails does it return its own constant. The int methods follow the same steps, then
 * truncate toward zero, and nothing is cached between calls.
 */
using System.Collections.Generic;


public class ValueParser2
{
	/// <summary>
	/// Read again on every call, so changing it changes the next result of any Parse method.
	/// </summary>
	public string RawValue;

	/// <summary>
	/// Example: "12.9" parses directly and returns 12, and "-3.5" returns -3 because the cast
	/// truncates toward zero. If neither RawValue nor its evaluated text parses, it returns 207.
	/// </summary>
	public int ParseIntPrimary()
	{
		float myReturnValue;
		// float.TryParse without format arguments uses the current culture, so the same text can
		// give different values, or fail, on machines with different settings.
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			// A failed parse leaves myReturnValue at 0, but every path below assigns it again.
			// These tables are built and filled by RegisterDefaults afresh on each failing call.
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			// Whatever Evaluate returns is turned back into text and parsed, so a result is only
			// used if its text reads as a number in the current culture.
			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				// Reached only when both parses fail; a RawValue that already reads as a number
				// never gets this constant.
				myReturnValue = 207;
			}
		}

		// For a float outside the int range, C#'s default unchecked cast gives an unspecified
		// value.
		return (int)myReturnValue;
	}

	/// <summary>
	/// Same steps as ParseIntPrimary, with a fallback of 270.
	/// </summary>
	public int ParseIntSecondary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 270;
			}
		}

		return (int)myReturnValue;
	}

	/// <summary>
	/// Same steps as ParseIntPrimary, with a fallback of 742.
	/// </summary>
	public int ParseIntTertiary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 742;
			}
		}

		return (int)myReturnValue;
	}

	/// <summary>
	/// Float variant with no truncation, so "2.75" returns 2.75. Its fallback of 0 can't be told
	/// apart from a RawValue that evaluates to 0.
	/// </summary>
	public float ParseFloatPrimary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				// A failure here gives the same result as a successful parse of "0".
				myReturnValue = 0;
			}
		}

		return myReturnValue;
	}

	/// <summary>
	/// Same steps as ParseIntPrimary, with a fallback of 1726.
	/// </summary>
	public int ParseIntQuaternary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 1726;
			}
		}

		return (int)myReturnValue;
	}

	/// <summary>
	/// Same steps as ParseFloatPrimary, with a fallback of 895 returned as a float.
	/// </summary>
	public float ParseFloatSecondary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 895;
			}
		}

		return myReturnValue;
	}

    /// <summary>
    /// Leaves RawValue null; set it before calling any Parse method.
    /// </summary>
    public ValueParser2()
    {
        
    }

	/// <summary>
	/// Same steps as ParseFloatPrimary, with a fallback of 623.
	/// </summary>
	public float ParseFloatTertiary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 623;
			}
		}

		return myReturnValue;
	}

	/// <summary>
	/// Same steps as ParseFloatPrimary, with a fallback of 310.
	/// </summary>
	public float ParseFloatQuaternary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 310;
			}
		}

		return myReturnValue;
	}

	/// <summary>
	/// Same steps as ParseIntPrimary, with a fallback of 388.
	/// </summary>
	public int ParseIntQuinary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 388;
			}
		}

		return (int)myReturnValue;
	}

	/// <summary>
	/// Same steps as ParseFloatPrimary, with a fallback of 1013.
	/// </summary>
	public float ParseFloatQuinary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 1013;
			}
		}

		return myReturnValue;
	}

	/// <summary>
	/// Same steps as ParseIntPrimary with a fallback of 0. A failure therefore returns the same
	/// value as an input of "0" or "0.4", since 0.4 truncates to 0.
	/// </summary>
	public int ParseIntSenary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 0;
			}
		}

		return (int)myReturnValue;
	}

	/// <summary>
	/// Same steps as ParseFloatPrimary, with a fallback of 1534.
	/// </summary>
	public float ParseFloatSenary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 1534;
			}
		}

		return myReturnValue;
	}

	/// <summary>
	/// Same steps as ParseFloatPrimary, with a fallback of 952.
	/// </summary>
	public float ParseFloatSeptenary()
	{
		float myReturnValue;
		var stringToInt = float.TryParse(RawValue, out myReturnValue);
		if (!stringToInt)
		{
			var scalarSources = new Dictionary<string, ExpressionHelpers.ScalarSource>();
			var binaryOperations = new Dictionary<string, ExpressionHelpers.BinaryOperation>();
			ExpressionHelpers.RegisterDefaults(scalarSources, binaryOperations);

			var retrieveValueAgain = new ExpressionHelpers.ConfigSource(RawValue);
			var getRetrievedValue= retrieveValueAgain.Evaluate();

			if (!float.TryParse(getRetrievedValue.ToString(), out myReturnValue))
			{
				myReturnValue = 952;
			}
		}

		return myReturnValue;
	}
}
