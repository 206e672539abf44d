/// <summary>
/// One condition of a RuleGroup, from an XML element such as &lt;Condition Value="left,right,Greater"/&gt;:
/// met when ExpressionEvaluator.EvaluateCommaCondition holds for its Value.
/// </summary>
public class RuleCondition
{
    private readonly string value;

    public RuleCondition(System.Xml.XmlNode node)
    {
        this.value = node.Attributes["Value"].Value;
    }

    public bool IsMet()
    {
        return ExpressionEvaluator.EvaluateCommaCondition(this.value);
    }
}
