/// <summary>
/// Leaf node holding one bool, which ConfigNode's ReadBoolValue methods return.
/// </summary>
public class BoolNode : ConfigNode {
    public bool BoolValue;

    public BoolNode(bool value) {
        BoolValue = value;
    }
}
