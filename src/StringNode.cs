/// <summary>
/// Leaf node holding one string, possibly null, returned by the ReadTextValue methods.
/// </summary>
public class StringNode : ConfigNode {
    public string StringValue;

    public StringNode(string value) {
        StringValue = value;
    }
}
