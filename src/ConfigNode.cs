/// <summary>
/// Base class for a tree of typed nodes whose leaves are BoolNode, IntNode and StringNode. The
/// typed readers downcast this node to the matching leaf class and return its single field, so
/// calling one on the wrong class throws InvalidCastException. The child getters and setters
/// reinterpret the node as BlockNode2 and forward to its indexer, SetEntry or GetChild5, so they
/// work only when the instance is a BlockNode2 at runtime. The AsNode methods do the same
/// reinterpretation for TreeBuilder. The class holds no fields, and all data lives in the
/// subclasses.
/// </summary>
public class ConfigNode {
    /// <summary>
    /// Reads the bool of a BoolNode through a checked downcast. For example, new
    /// BoolNode(true).ReadBoolValue1() returns true, while new IntNode(5).ReadBoolValue1() throws
    /// InvalidCastException. ReadBoolValue2 through ReadBoolValue18 have the same body.
    /// </summary>
    public bool ReadBoolValue1() {
        return ((BoolNode)this).BoolValue;
    }

    /// <summary>
    /// Casting through object leaves the type check to runtime, so a node that is not a BlockNode2
    /// throws InvalidCastException here. AsStore2 through AsStore15 are identical casts.
    /// </summary>
    public BlockNode2 AsStore1() {
        return (BlockNode2)(object)this;
    }

    public BlockNode2 AsStore2() {
        return (BlockNode2)(object)this;
    }

    /// <summary>
    /// Returns the StringNode's text as stored, which is null if the node was built with null. A
    /// node of any other class throws InvalidCastException. The other ReadTextValue methods repeat
    /// this.
    /// </summary>
    public string ReadTextValue1() {
        return ((StringNode)this).StringValue;
    }

    public string ReadTextValue2() {
        return ((StringNode)this).StringValue;
    }

    /// <summary>
    /// Stores value under key through the BlockNode2 view of this node, so what happens on a
    /// repeated or null key is up to SetEntry. SetChild2 through SetChild18 do the same through
    /// other identical AsStore casts. The SpecialName attribute only flags the member name for
    /// tools and compilers.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild1(string key, ConfigNode value) {
        AsStore8().SetEntry(key, value);
    }

    public BlockNode2 AsStore3() {
        return (BlockNode2)(object)this;
    }

    public bool ReadBoolValue2() {
        return ((BoolNode)this).BoolValue;
    }

    public BlockNode2 AsStore4() {
        return (BlockNode2)(object)this;
    }

    public BlockNode2 AsStore5() {
        return (BlockNode2)(object)this;
    }

    /// <summary>
    /// Indexer that allows node["a"] syntax. Both accessors go through the BlockNode2 cast first,
    /// so reading or writing a key on a leaf node throws InvalidCastException before any lookup
    /// happens.
    /// </summary>
    public ConfigNode this[string key] {
        get {
            return AsStore7()[key];
        }
        set {
            // Assignment uses the store's indexer setter rather than SetEntry, which the SetChild
            // methods call.
            AsStore7()[key] = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild2(string key, ConfigNode value) {
        AsStore3().SetEntry(key, value);
    }

    public bool ReadBoolValue3() {
        return ((BoolNode)this).BoolValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild3(string key, ConfigNode value) {
        AsStore7().SetEntry(key, value);
    }

    public bool ReadBoolValue4() {
        return ((BoolNode)this).BoolValue;
    }

    public bool ReadBoolValue5() {
        return ((BoolNode)this).BoolValue;
    }

    public bool ReadBoolValue6() {
        return ((BoolNode)this).BoolValue;
    }

    public string ReadTextValue5() {
        return ((StringNode)this).StringValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild1(string key) {
        // Performs the same lookup as the indexer getter, reached through a method call.
        // GetChild2, 3, 6 to 11 and 13 to 15 differ only in which identical AsStore cast they use.
        return AsStore4()[key];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild4(string key, ConfigNode value) {
        AsStore1().SetEntry(key, value);
    }

    public string ReadTextValue4() {
        return ((StringNode)this).StringValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild5(string key, ConfigNode value) {
        AsStore5().SetEntry(key, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild6(string key, ConfigNode value) {
        AsStore11().SetEntry(key, value);
    }

    /// <summary>
    /// Reinterprets this node as TreeBuilder with a cast that is checked only at runtime. A node of
    /// any other class throws InvalidCastException. AsNode2 through AsNode11 are identical.
    /// </summary>
    public TreeBuilder AsNode1() {
        return (TreeBuilder)(object)this;
    }

    public bool ReadBoolValue7() {
        return ((BoolNode)this).BoolValue;
    }

    public bool ReadBoolValue8() {
        return ((BoolNode)this).BoolValue;
    }

    public bool ReadBoolValue9() {
        return ((BoolNode)this).BoolValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild7(string key, ConfigNode value) {
        AsStore5().SetEntry(key, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild2(string key) {
        return AsStore1()[key];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild8(string key, ConfigNode value) {
        AsStore2().SetEntry(key, value);
    }

    public BlockNode2 AsStore6() {
        return (BlockNode2)(object)this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild3(string key) {
        return AsStore9()[key];
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild4(string key) {
        // Unlike most getters, this forwards to BlockNode2's own GetChild5 method instead of its
        // indexer. GetChild5 and GetChild12 take the same route.
        return AsStore6().GetChild5(key);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild5(string key) {
        return AsStore14().GetChild5(key);
    }

    public TreeBuilder AsNode2() {
        return (TreeBuilder)(object)this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild9(string key, ConfigNode value) {
        AsStore12().SetEntry(key, value);
    }

    public string ReadTextValue3() {
        return ((StringNode)this).StringValue;
    }

    /// <summary>
    /// Returns the IntNode's int with no conversion. For example, new
    /// StringNode("5").ReadIntValue1() throws InvalidCastException rather than parsing the text.
    /// ReadIntValue2 through ReadIntValue11 match.
    /// </summary>
    public int ReadIntValue1() {
        return ((IntNode)this).IntValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild6(string key) {
        return AsStore7()[key];
    }

    public bool ReadBoolValue10() {
        return ((BoolNode)this).BoolValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild7(string key) {
        return AsStore5()[key];
    }

    public int ReadIntValue2() {
        return ((IntNode)this).IntValue;
    }

    public int ReadIntValue3() {
        return ((IntNode)this).IntValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild10(string key, ConfigNode value) {
        AsStore7().SetEntry(key, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild8(string key) {
        return AsStore2()[key];
    }

    public BlockNode2 AsStore7() {
        return (BlockNode2)(object)this;
    }

    public TreeBuilder AsNode3() {
        return (TreeBuilder)(object)this;
    }

    public string ReadTextValue13() {
        return ((StringNode)this).StringValue;
    }

    public int ReadIntValue4() {
        return ((IntNode)this).IntValue;
    }

    public bool ReadBoolValue11() {
        return ((BoolNode)this).BoolValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild11(string key, ConfigNode value) {
        AsStore1().SetEntry(key, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild12(string key, ConfigNode value) {
        AsStore6().SetEntry(key, value);
    }

    public BlockNode2 AsStore8() {
        return (BlockNode2)(object)this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild9(string key) {
        return AsStore12()[key];
    }

    public bool ReadBoolValue12() {
        return ((BoolNode)this).BoolValue;
    }

    public TreeBuilder AsNode4() {
        return (TreeBuilder)(object)this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild10(string key) {
        return AsStore9()[key];
    }

    public int ReadIntValue5() {
        return ((IntNode)this).IntValue;
    }

    public TreeBuilder AsNode5() {
        return (TreeBuilder)(object)this;
    }

    public int ReadIntValue6() {
        return ((IntNode)this).IntValue;
    }

    public TreeBuilder AsNode6() {
        return (TreeBuilder)(object)this;
    }

    /// <summary>
    /// Protected, so only subclasses such as BoolNode, IntNode and StringNode create nodes. The
    /// base class adds no state of its own.
    /// </summary>
    protected ConfigNode() {
    }

    /// <summary>
    /// Calls SetEntry through AsStore11, the same path SetChild6 takes.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild18(string key, ConfigNode value) {
        AsStore11().SetEntry(key, value);
    }

    public TreeBuilder AsNode7() {
        return (TreeBuilder)(object)this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild13(string key, ConfigNode value) {
        AsStore6().SetEntry(key, value);
    }

    public string ReadTextValue7() {
        return ((StringNode)this).StringValue;
    }

    public bool ReadBoolValue15() {
        return ((BoolNode)this).BoolValue;
    }

    public bool ReadBoolValue16() {
        return ((BoolNode)this).BoolValue;
    }

    public BlockNode2 AsStore9() {
        return (BlockNode2)(object)this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild14(string key, ConfigNode value) {
        AsStore13().SetEntry(key, value);
    }

    public BlockNode2 AsStore10() {
        return (BlockNode2)(object)this;
    }

    public string ReadTextValue14() {
        return ((StringNode)this).StringValue;
    }

    public int ReadIntValue7() {
        return ((IntNode)this).IntValue;
    }

    public int ReadIntValue8() {
        return ((IntNode)this).IntValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild15(string key, ConfigNode value) {
        AsStore3().SetEntry(key, value);
    }

    public string ReadTextValue6() {
        return ((StringNode)this).StringValue;
    }

    public TreeBuilder AsNode8() {
        return (TreeBuilder)(object)this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild11(string key) {
        return AsStore11()[key];
    }

    public TreeBuilder AsNode9() {
        return (TreeBuilder)(object)this;
    }

    public BlockNode2 AsStore11() {
        return (BlockNode2)(object)this;
    }

    public TreeBuilder AsNode10() {
        return (TreeBuilder)(object)this;
    }

    public BlockNode2 AsStore12() {
        return (BlockNode2)(object)this;
    }

    public string ReadTextValue8() {
        return ((StringNode)this).StringValue;
    }

    public bool ReadBoolValue13() {
        return ((BoolNode)this).BoolValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild16(string key, ConfigNode value) {
        AsStore9().SetEntry(key, value);
    }

    public bool ReadBoolValue14() {
        return ((BoolNode)this).BoolValue;
    }

    public string ReadTextValue9() {
        return ((StringNode)this).StringValue;
    }

    public int ReadIntValue9() {
        return ((IntNode)this).IntValue;
    }

    public string ReadTextValue10() {
        return ((StringNode)this).StringValue;
    }

    public int ReadIntValue10() {
        return ((IntNode)this).IntValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild12(string key) {
        // Another route to BlockNode2.GetChild5, this time through AsStore13.
        return AsStore13().GetChild5(key);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild13(string key) {
        return AsStore7()[key];
    }

    public BlockNode2 AsStore13() {
        return (BlockNode2)(object)this;
    }

    public string ReadTextValue11() {
        return ((StringNode)this).StringValue;
    }

    public TreeBuilder AsNode11() {
        return (TreeBuilder)(object)this;
    }

    public int ReadIntValue11() {
        return ((IntNode)this).IntValue;
    }

    public string ReadTextValue12() {
        return ((StringNode)this).StringValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild14(string key) {
        // Looks the key up through AsStore15 and passes it unchanged, so null or missing keys are
        // handled however the BlockNode2 indexer handles them.
        return AsStore15()[key];
    }

    public string ReadTextValue15() {
        return ((StringNode)this).StringValue;
    }

    public bool ReadBoolValue17() {
        return ((BoolNode)this).BoolValue;
    }

    public bool ReadBoolValue18() {
        return ((BoolNode)this).BoolValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetChild17(string key, ConfigNode value) {
        AsStore4().SetEntry(key, value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ConfigNode GetChild15(string key) {
        return AsStore7()[key];
    }

    public BlockNode2 AsStore14() {
        return (BlockNode2)(object)this;
    }

    /// <summary>
    /// The last of the BlockNode2 casts. Each one returns this same reference, so callers may use
    /// any of them interchangeably.
    /// </summary>
    public BlockNode2 AsStore15() {
        return (BlockNode2)(object)this;
    }
}
