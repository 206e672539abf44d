/*
 * Evaluates quest-condition expressions written as text and stores each result in a
 * ConditionVariable. SetValue routes an expression by its first character. A leading underscore
 * goes to the subclass's ApplyVariable. A leading question mark is parsed into a FunctionCall tree
 * and resolved. Anything else is stored as Text or parsed into Number. Resolution works bottom-up:
 * every nested call and literal argument is first reduced to a string in its Value, then the
 * subclass's ExecuteFunction runs on the call, and ApplyMathFunction and ApplyStringFunction read
 * those resolved Values. After execution the Values cached on call nodes are cleared, and any text
 * a function returns is passed through SetValue again.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Subclasses supply the two abstract hooks; the parsing, argument resolution and math and string
/// helpers below are shared by all of them.
/// </summary>
public abstract class ConditionEvaluator
{
    /// <summary>
    /// Called once per call node, after every child of that node holds a resolved string Value. The
    /// result belongs in variable: Text for a string result or Number for a numeric one. ToString
    /// prefers non-empty Text.
    /// </summary>
    protected abstract void ExecuteFunction(FunctionCall call, ConditionVariable variable);
    /// <summary>
    /// Receives the whole expression, leading underscore included.
    /// </summary>
    protected abstract void ApplyVariable(string text, ConditionVariable variable);

    public void SetValue(string text, ConditionVariable variable)
    {
        if (!text.Equals(string.Empty))
        {
            char first = text[0];
            if (first.Equals('_'))
            {
                ApplyPlainValue(text, variable);
            }
            else if (first.Equals('?'))
            {
                // A function that yields non-empty Text is evaluated again. The text is copied
                // out, the variable is reset and SetValue reruns on it, so a returned
                // question-mark expression or underscore name is resolved in turn. A numeric
                // result stays in Number and ends the recursion.
                ResolveFunction(text, variable);
                if (!variable.Text.Equals(string.Empty))
                {
                    string result = variable.Text;
                    variable.ClearVariable();
                    SetValue(result, variable);
                }
            }
            else
            {
                // Plain text is kept as Text or parsed into Number, as GetVariableType decides.
                SetVariableFromText(text, variable);
            }
        }
        else
        {
            // Empty input is only logged; variable keeps whatever it held.
            GameLog.Log("ConditionExtension::setValue - empty string");
        }
    }

    protected FunctionCall ParseFunction(string text)
    {
        if (!text.Equals(string.Empty))
        {
            return ParseFunctionCall(text);
        }
        // Empty text logs and returns null instead of a call.
        GameLog.Log("ConditionExtension.parseFunctions - empty string");
        return null;
    }

    /// <summary>
    /// Splits one call expression into its parts. For example, "?sum(1,2).x" gives openIndex 4,
    /// closeIndex 8 and dotIndex 9. The name is "sum", the arguments are "1,2" and the property is
    /// "x". Text with no '(' leaves openIndex at -1, and the first Substring then gets a negative
    /// length and throws ArgumentOutOfRangeException.
    /// </summary>
    protected FunctionCall ParseFunctionCall(string text)
    {
        if (text[0].Equals('?'))
        {
            // The first '(' ends the name and the last ')' ends the arguments, so parentheses of
            // nested calls stay inside ArgumentText.
            int openIndex = text.IndexOf('(');
            int closeIndex = text.LastIndexOf(')');
            int dotIndex = text.LastIndexOf('.');
            FunctionCall call = new FunctionCall();
            call.Name = text.Substring(1, openIndex - 1);
            call.ArgumentText = text.Substring(openIndex + 1, closeIndex - openIndex - 1);
            // A property exists only when the last dot lies after the closing parenthesis. In
            // "?f(1.5)" the dot comes before closeIndex, so Property stays empty.
            call.Property = dotIndex > closeIndex ? text.Substring(dotIndex + 1, text.Length - dotIndex - 1) : string.Empty;
            ParseArguments(call);
            return call;
        }
        // Text that does not start with a question mark is not a call and yields null.
        return null;
    }

    /// <summary>
    /// Scans the argument text character by character and splits it into literal arguments and
    /// nested calls. For example, "1,?f(2,3),4" yields three children: literal "1", a FunctionCall
    /// parsed from "?f(2,3)", and literal "4". A nested call is parsed recursively through
    /// ParseFunction, so calls can nest to any depth.
    /// </summary>
    protected void ParseArguments(FunctionCall call)
    {
        // Clearing first means reparsing the same call rebuilds Children instead of appending to
        // the old list.
        call.Children.Clear();
        bool inFunction = false;
        bool inTail = false;
        int depth = 0;
        StringBuilder functionBuilder = new StringBuilder();
        StringBuilder valueBuilder = new StringBuilder();
        // Every space is removed before scanning, including spaces inside literals, so an argument
        // "a b" arrives as "ab".
        string stripped = StripSpaces(call.ArgumentText);
        for (int index = 0, length = stripped.Length; index < length; index++)
        {
            char current = stripped[index];
            // '*' marks the end of input for the one-character lookahead, and the tail logic
            // treats it like a comma.
            char next = (index + 1 < length) ? stripped[index + 1] : '*';
            // A question mark starts collecting a nested call. The character itself is appended by
            // the inFunction step at the bottom of the loop.
            if (!inFunction && current == '?')
            {
                inFunction = true;
            }
            if (!inFunction)
            {
                // Outside a call, commas and parentheses act as separators: each one flushes the
                // accumulated literal as a new argument. Any other character extends the literal.
                if (!current.Equals(',') && !current.Equals('(') && !current.Equals(')') && !current.Equals('?'))
                {
                    valueBuilder.Append(current);
                }
                else if (valueBuilder.Length > 0)
                {
                    ConditionArgument argument = new ConditionArgument();
                    argument.Value = valueBuilder.ToString();
                    call.Children.Add(argument);
                    StringBuilderExtensions.ClearAndShrink(valueBuilder);
                }
            }
            // Parentheses are counted only inside a nested call, so commas and brackets within its
            // own arguments do not end it early.
            if (inFunction && current.Equals('('))
            {
                depth++;
            }
            else if (inFunction && current.Equals(')') || inTail)
            {
                if (current.Equals(')'))
                {
                    depth--;
                }
                // Depth back at zero means the nested call's argument list has just closed, or the
                // scan is inside its tail.
                if (depth <= 0)
                {
                    // A closing parenthesis followed by something other than end, comma or another
                    // ')' means the call has a suffix such as ".p". inTail then keeps collecting
                    // characters until a comma or the end comes next. In "?f(2).p,5" the tail ends
                    // at "p".
                    if (!inTail && !next.Equals('*') && !next.Equals(',') && !next.Equals(')'))
                    {
                        inTail = true;
                    }
                    if (inTail)
                    {
                        if (next.Equals('*') || next.Equals(','))
                        {
                            inTail = false;
                        }
                    }
                    // Finishing the nested call: inFunction is turned off before the append at the
                    // bottom of the loop, so the last character is appended here instead. The
                    // collected text is then parsed into a child FunctionCall.
                    if (!inTail)
                    {
                        inFunction = false;
                        functionBuilder.Append(current);
                        FunctionCall nested = ParseFunction(functionBuilder.ToString());
                        call.Children.Add(nested);
                        StringBuilderExtensions.ClearAndShrink(functionBuilder);
                    }
                }
            }
            if (inFunction)
            {
                functionBuilder.Append(current);
            }
        }
        // A literal that runs to the end has no separator after it, so it is flushed here.
        if (valueBuilder.Length > 0)
        {
            ConditionArgument last = new ConditionArgument();
            last.Value = valueBuilder.ToString();
            call.Children.Add(last);
            StringBuilderExtensions.ClearAndShrink(valueBuilder);
        }
    }

    /// <summary>
    /// Passes underscore-prefixed text unchanged to the subclass hook.
    /// </summary>
    protected void ApplyPlainValue(string text, ConditionVariable variable)
    {
        ApplyVariable(text, variable);
    }

    protected void SetVariableFromText(string text, ConditionVariable variable)
    {
        ConditionVariableType type = GetVariableType(text);
        if (type == ConditionVariableType.QUEST_CONDITION_VARIABLE_STRING)
        {
            variable.Text = text;
        }
        else if (type == ConditionVariableType.QUEST_CONDITION_VARIABLE_NUMBER)
        {
            // double.Parse reads the text with the current culture's number format.
            variable.Number = double.Parse(text);
        }
    }

    /// <summary>
    /// Classifies text by character codes. The text counts as a number only if every character's
    /// code lies between 43 and 57 inclusive and is neither 44 nor 47. The first character that
    /// fails makes it a string.
    /// </summary>
    protected ConditionVariableType GetVariableType(string text)
    {
        if (text.Equals(string.Empty))
        {
            // Logging does not return. An empty string skips the loop and is classed as a number.
            GameLog.LogError("Value of QuestConditionVariable is empty");
        }
        for (int index = 0; index < text.Length; index++)
        {
            int code = text[index];
            if (code < 43 || code > 57 || code == 44 || code == 47)
            {
                return ConditionVariableType.QUEST_CONDITION_VARIABLE_STRING;
            }
        }
        return ConditionVariableType.QUEST_CONDITION_VARIABLE_NUMBER;
    }

    /// <summary>
    /// Each call parses a fresh tree, resolves and executes it, then clears the Values cached on
    /// its call nodes.
    /// </summary>
    protected void ResolveFunction(string text, ConditionVariable variable)
    {
        FunctionCall call = ParseFunction(text);
        ResolveFunction(call, variable);
        ClearTree(call);
    }

    /// <summary>
    /// Resolves arguments in source order, then executes the call itself. A null call does nothing.
    /// </summary>
    protected void ResolveFunction(FunctionCall call, ConditionVariable variable)
    {
        if (call != null)
        {
            foreach (ConditionArgument argument in call.Children)
            {
                FunctionCall nested = argument as FunctionCall;
                if (nested != null)
                {
                    // A nested call whose Value is already set is not evaluated again. An empty
                    // Value triggers recursive resolution into a fresh variable, and that
                    // variable's ToString (Text if set, otherwise Number) becomes the child's
                    // Value.
                    if (nested.ValueMissing())
                    {
                        ConditionVariable nestedResult = new ConditionVariable();
                        ResolveFunction(nested, nestedResult);
                        nested.Value = nestedResult.ToString();
                    }
                }
                else
                {
                    // Literal arguments go through SetValue, so underscore names reach
                    // ApplyVariable, question-mark text is resolved, and numeric text is
                    // normalized. For example, "05" parses to 5 and is stored back as "5".
                    ConditionVariable argumentResult = new ConditionVariable();
                    SetValue(argument.Value, argumentResult);
                    argument.Value = argumentResult.ToString();
                }
            }
            // Runs only after every child holds a string, so ExecuteFunction never sees an
            // unresolved nested call.
            ExecuteFunction(call, variable);
        }
    }

    /// <summary>
    /// Empties Value on this call node and on each nested call node, recursively. Literal arguments
    /// keep their resolved Values.
    /// </summary>
    protected void ClearTree(FunctionCall call)
    {
        call.ClearNode();
        foreach (ConditionArgument argument in call.Children)
        {
            FunctionCall nested = argument as FunctionCall;
            if (nested != null)
            {
                ClearTree(nested);
            }
        }
    }

    /// <summary>
    /// Works on the children's Values, which ResolveFunction has already turned into strings.
    /// </summary>
    protected void ApplyMathFunction(FunctionCall call, ConditionVariable variable, MathFunction function)
    {
        switch (function)
        {
            case MathFunction.MATH_SUM:
            case MathFunction.MATH_SUB:
            case MathFunction.MATH_MULTI:
            case MathFunction.MATH_DIVISION:
                // The four arithmetic cases fold from left to right, with the first operand as the
                // seed. SUB of "10","3","2" gives 10-3-2 = 5, and DIVISION of "12","3","2" gives
                // 2.
                int count = 0;
                double result = 0d;
                foreach (ConditionArgument argument in call.Children)
                {
                    double operand = 0;
                    // Text that fails to parse leaves operand at 0, because TryParse sets its out
                    // value to 0 on failure. SUM of "4" and "abc" therefore gives 4.
                    double.TryParse(argument.Value, out operand);
                    if (count == 0)
                    {
                        result = operand;
                    }
                    else
                    {
                        switch (function)
                        {
                            case MathFunction.MATH_SUM:
                                result += operand;
                                break;
                            case MathFunction.MATH_SUB:
                                result -= operand;
                                break;
                            case MathFunction.MATH_MULTI:
                                result *= operand;
                                break;
                            case MathFunction.MATH_DIVISION:
                                // The error is only logged and the division still runs. Double
                                // arithmetic then gives infinity, or NaN when the running result
                                // is also 0.
                                if (operand == 0)
                                {
                                    GameLog.LogError("ConditionExtension::MathFunction - wrong arguments division 0");
                                }
                                result /= operand;
                                break;
                            default:
                                GameLog.LogError(string.Format("{0},{1}", "ConditionExtension::mathFunction - unknown type: ", function));
                                break;
                        }
                    }
                    count++;
                }
                // With no children the loop never runs, and Number becomes 0.
                variable.Number = result;
                break;
            case MathFunction.MATH_DIVISION_INT:
                // Exactly two arguments are required. Any other count is logged, and variable is
                // left unchanged.
                if (call.Children.Count == 2)
                {
                    int dividend = int.Parse(call.Children[0].Value);
                    int divisor = int.Parse(call.Children[1].Value);
                    // Integer division truncates toward zero, so "7" and "2" give 3, and "-7" and
                    // "2" give -3. int.Parse accepts only integral text, and a zero divisor raises
                    // DivideByZeroException.
                    variable.Number = dividend / divisor;
                }
                else
                {
                    GameLog.LogError(string.Format("{0},{1}", "ConditionExtension::MathFunction - wrong arguments count ", call.Children.Count));
                }
                break;
            case MathFunction.MATH_MOD:
                if (call.Children.Count == 2)
                {
                    int modValue = int.Parse(call.Children[0].Value);
                    int modBase = int.Parse(call.Children[1].Value);
                    // The remainder takes the dividend's sign, so "-7" and "3" give -1.
                    variable.Number = modValue % modBase;
                }
                else
                {
                    GameLog.LogError(string.Format("{0},{1}", "ConditionExtension::MathFunction - wrong arguments count ", call.Children.Count));
                }
                break;
            case MathFunction.MATH_RAND:
                if (call.Children.Count == 2)
                {
                    float min = float.Parse(call.Children[0].Value);
                    float max = float.Parse(call.Children[1].Value);
                    // Both bounds are parsed as float and truncated toward zero by the casts.
                    // "1.9" and "3.7" become 1 and 3, and the upper bound is passed on as 4.
                    variable.Number = MathHelper.RandomIntBetween((int)min, (int)max + 1);
                }
                else
                {
                    GameLog.LogError(string.Format("{0},{1}", "ConditionExtension::MathFunction - wrong arguments count ", call.Children.Count));
                }
                break;
            default:
                GameLog.LogError(string.Format("{0},{1}", "ConditionExtension::mathFunction - unknown type: ", function));
                break;
        }
    }

    /// <summary>
    /// builder starts from the first argument, and only CONCAT appends the rest: "ab","cd","ef"
    /// gives "abcdef". Any other function keeps just the first argument, unless SLICE with three or
    /// more arguments replaces it.
    /// </summary>
    protected void ApplyStringFunction(FunctionCall call, ConditionVariable variable, StringFunction function)
    {
        int count = 0;
        StringBuilder builder = new StringBuilder();
        List<string> values = new List<string>();
        foreach (ConditionArgument argument in call.Children)
        {
            string value = argument.Value;
            values.Add(value);
            if (count == 0)
            {
                StringBuilderExtensions.ClearAndShrink(builder);
                builder.Append(value);
            }
            else if (function == StringFunction.STRING_CONCAT)
            {
                builder.Append(value);
            }
            count++;
        }
        // SLICE reads source, start and end, and ignores any arguments after the third. With fewer
        // than three arguments the result is the first argument unchanged.
        if (values.Count >= 3 && function == StringFunction.STRING_SLICE)
        {
            string source = values[0];
            int start = int.Parse(values[1]);
            int end = int.Parse(values[2]);
            string slice = SliceString(source, start, end);
            StringBuilderExtensions.ClearAndShrink(builder);
            builder.Append(slice);
        }
        // No arguments give empty Text, so ToString then falls back to Number.
        variable.Text = builder.ToString();
    }

    /// <summary>
    /// Only the space character is removed; tabs and other whitespace stay. Null becomes empty,
    /// which gives a call no children.
    /// </summary>
    protected string StripSpaces(string text)
    {
        if (text == null)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        for (int index = 0, length = text.Length; index < length; index++)
        {
            char current = text[index];
            bool isSpace = current.Equals(' ');
            if (!isSpace)
            {
                builder.Append(current);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// end is inclusive, so "hello" with 1 and 3 gives "ell". An end past the string is clipped: 2
    /// and 10 give "llo". A start equal to the length gives empty. Negative bounds, or an end below
    /// the start, also give empty.
    /// </summary>
    protected string SliceString(string source, int start, int end)
    {
        if (start > source.Length || end < start || start < 0 || end < 0)
        {
            return string.Empty;
        }
        int length = 1 + end - start;
        if (1 + end > source.Length)
        {
            length = source.Length - start;
        }
        return source.Substring(start, length);
    }

    /// <summary>
    /// A parsed call node with its Name, raw ArgumentText, optional Property after a trailing dot,
    /// and Children. As a ConditionArgument it also carries a Value, which caches its resolved
    /// result. The accessors differ only in name. Those guarded by Count &gt; 0 return the first
    /// child's Value when any child exists. Those guarded by Count &gt; 1 return the first or
    /// second child's Value only when at least two children exist. Every accessor returns empty
    /// otherwise.
    /// </summary>
    public class FunctionCall : ConditionArgument
    {
        public string FirstArgument()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        /// <summary>
        /// A pair accessor returns empty even for the first child when the call has only one child.
        /// </summary>
        public string FirstOfPair()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string SecondOfPair()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string LeadArgument()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        public string HeadArgument()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        public string PrimaryArgument()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        public string LeadOfPair()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string SecondArgument()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string InitialArgument()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        public string HeadOfPair()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string StartArgument()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        public string TrailingArgument()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string ClosingArgument()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string FinalArgument()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string PrimaryOfPair()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        /// <summary>
        /// Text between the question mark and the first '('.
        /// </summary>
        public string Name = string.Empty;
        /// <summary>
        /// Raw text between the first '(' and the last ')', before spaces are stripped.
        /// </summary>
        public string ArgumentText = string.Empty;
        public string Property = string.Empty;
        /// <summary>
        /// Each element is a plain ConditionArgument for a literal or a FunctionCall for a nested
        /// call, kept in source order.
        /// </summary>
        public List<ConditionArgument> Children = new List<ConditionArgument>();

        public string TrailingOfPair()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string SecondValue()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string OpeningArgument()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        public string InitialOfPair()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string StartOfPair()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string TrailingValue()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string ClosingValue()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string OpeningOfPair()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string FirstOfTwo()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string FinalValue()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string EndArgument()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string LeadOfTwo()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string HeadOfTwo()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string LeadingValue()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        public string FirstValue()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        public string HeadValue()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        public string TailArgument()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string PrimaryOfTwo()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string ClosingOfPair()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string FinalOfPair()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string RearArgument()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string SecondOfTwo()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string LastArgument()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string TrailingOfTwo()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string ClosingOfTwo()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string InitialOfTwo()
        {
            return (Children.Count > 1) ? Children[0].Value : string.Empty;
        }

        public string PrimaryValue()
        {
            return (Children.Count > 0) ? Children[0].Value : string.Empty;
        }

        public string AfterArgument()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }

        public string FinalOfTwo()
        {
            return (Children.Count > 1) ? Children[1].Value : string.Empty;
        }
    }

    /// <summary>
    /// One call argument. Value first holds the parsed literal text and, after resolution, the
    /// resolved string. Its methods either set Value to empty or report whether it is empty.
    /// </summary>
    public class ConditionArgument
    {
        public string Label = string.Empty;
        public string Value = string.Empty;

        public void ClearValue()
        {
            Value = string.Empty;
        }

        public bool IsValueEmpty()
        {
            return Value.Equals(string.Empty);
        }

        public void ResetValue()
        {
            Value = string.Empty;
        }

        public bool HasNoValue()
        {
            return Value.Equals(string.Empty);
        }

        public void EmptyValue()
        {
            Value = string.Empty;
        }

        public void WipeValue()
        {
            Value = string.Empty;
        }

        public void BlankValue()
        {
            Value = string.Empty;
        }

        public void FlushValue()
        {
            Value = string.Empty;
        }

        public void EraseValue()
        {
            Value = string.Empty;
        }

        public bool ValueMissing()
        {
            return Value.Equals(string.Empty);
        }

        public void DiscardValue()
        {
            Value = string.Empty;
        }

        public bool ValueAbsent()
        {
            return Value.Equals(string.Empty);
        }

        public bool IsValueBlank()
        {
            return Value.Equals(string.Empty);
        }

        public bool ValueUnset()
        {
            return Value.Equals(string.Empty);
        }

        public bool NoValue()
        {
            return Value.Equals(string.Empty);
        }

        public void ClearNode()
        {
            Value = string.Empty;
        }

        public bool ValueIsNull()
        {
            return Value.Equals(string.Empty);
        }

        public void PurgeValue()
        {
            Value = string.Empty;
        }

        public void NullifyValue()
        {
            Value = string.Empty;
        }

        public void ZeroValue()
        {
            Value = string.Empty;
        }

        public void VoidValue()
        {
            Value = string.Empty;
        }

        public bool ValueIsVoid()
        {
            return Value.Equals(string.Empty);
        }

        public bool IsEmptyValue()
        {
            return Value.Equals(string.Empty);
        }

        public bool ValueNotSet()
        {
            return Value.Equals(string.Empty);
        }

        public bool IsUnsetValue()
        {
            return Value.Equals(string.Empty);
        }

        public bool ValueBlank()
        {
            return Value.Equals(string.Empty);
        }

        public bool ValueEmpty()
        {
            return Value.Equals(string.Empty);
        }
    }

    /// <summary>
    /// Holds a result as text or as a number. Non-empty Text takes precedence in ToString and in
    /// the other display methods; otherwise Number is printed using the current culture.
    /// </summary>
    public class ConditionVariable
    {
        /// <summary>
        /// Every emptiness check calls Text.Equals, so Text must not be null. The parameterless
        /// constructor and ClearVariable both set it to empty.
        /// </summary>
        public string Text;
        public double Number;

        public bool IsTextEmpty()
        {
            return Text.Equals(string.Empty);
        }

        public bool HasNoText()
        {
            return Text.Equals(string.Empty);
        }

        public ConditionVariable(string text)
        {
            Text = text;
            Number = 0d;
        }

        public bool IsBlankText()
        {
            return Text.Equals(string.Empty);
        }

        public virtual string DisplayText()
        {
            if (NoText())
            {
                return Number.ToString();
            }
            return Text;
        }

        public virtual string RenderText()
        {
            if (HasNoText())
            {
                return Number.ToString();
            }
            return Text;
        }

        public bool TextIsEmpty()
        {
            return Text.Equals(string.Empty);
        }

        public ConditionVariable()
        {
            Text = string.Empty;
            Number = 0d;
        }

        /// <summary>
        /// SetValue calls this before re-evaluating a function's text result, so no stale Text or
        /// Number carries into the next pass.
        /// </summary>
        public void ClearVariable()
        {
            Text = string.Empty;
            Number = 0d;
        }

        public bool TextMissing()
        {
            return Text.Equals(string.Empty);
        }

        public bool TextAbsent()
        {
            return Text.Equals(string.Empty);
        }

        public ConditionVariable(string text, float number)
        {
            Text = text;
            Number = number;
        }

        public virtual string DescribeValue()
        {
            if (TextMissing())
            {
                return Number.ToString();
            }
            return Text;
        }

        public virtual string DescribeContent()
        {
            if (TextIsEmpty())
            {
                return Number.ToString();
            }
            return Text;
        }

        /// <summary>
        /// Empties Text, so ToString reports this fixed Number.
        /// </summary>
        public void SetFallbackValue()
        {
            Text = string.Empty;
            Number = 1165d;
        }

        public ConditionVariable(float number)
        {
            Text = string.Empty;
            Number = number;
        }

        public virtual string FormatValue()
        {
            if (IsTextUnset())
            {
                return Number.ToString();
            }
            return Text;
        }

        public bool IsTextUnset()
        {
            return Text.Equals(string.Empty);
        }

        public bool NoText()
        {
            return Text.Equals(string.Empty);
        }

        /// <summary>
        /// ResolveFunction turns each resolved argument into the string stored in its Value through
        /// this method. Empty Text with Number 5 gives "5".
        /// </summary>
        public override string ToString()
        {
            if (TextIsEmpty())
            {
                return Number.ToString();
            }
            return Text;
        }

        /// <summary>
        /// Empties Text, so ToString reports this fixed Number.
        /// </summary>
        public void SetSentinelValue()
        {
            Text = string.Empty;
            Number = 759d;
        }
    }

    /// <summary>
    /// MATH_NONE has no case of its own in ApplyMathFunction and reaches the logging default.
    /// </summary>
    public enum MathFunction
    {
        MATH_NONE,
        MATH_SUM,
        MATH_SUB,
        MATH_MULTI,
        MATH_DIVISION,
        MATH_DIVISION_INT,
        MATH_MOD,
        MATH_RAND
    }

    /// <summary>
    /// STRING_NONE, like every function other than CONCAT and SLICE, yields the first argument.
    /// </summary>
    public enum StringFunction
    {
        STRING_NONE,
        STRING_CONCAT,
        STRING_SLICE
    }

    /// <summary>
    /// GetVariableType never returns the NONE member, and SetVariableFromText would leave variable
    /// unchanged for it.
    /// </summary>
    public enum ConditionVariableType
    {
        QUEST_CONDITION_VARIABLE_NONE,
        QUEST_CONDITION_VARIABLE_STRING,
        QUEST_CONDITION_VARIABLE_NUMBER
    }
}
