/// <summary>
/// Leaf node holding one int, which the ReadIntValue methods return.
/// </summary>
public class IntNode : ConfigNode {
    public int IntValue;

    public IntNode(int value) {
        IntValue = value;
    }
}
