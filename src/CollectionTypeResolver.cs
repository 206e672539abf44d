/// <summary>
/// Replaces a requested type of exactly object with List&lt;object&gt; for a ListBeginMarker node
/// or Dictionary&lt;object, object&gt; for a DictionaryStart node, returning true; otherwise
/// returns false and leaves the type unchanged.
/// </summary>
public sealed class CollectionTypeResolver : ITypeResolver {
    bool ITypeResolver.Resolve(Node2 node, ref System.Type type) {
        // The cast to object makes this a reference comparison.
        if((object)type == (object)typeof(System.Object)) {
            if(node is ListBeginMarker) {
                type = typeof(System.Collections.Generic.List<System.Object>);
                return true;
            } else if(node is DictionaryStart) {
                type = typeof(System.Collections.Generic.Dictionary<System.Object, System.Object>);
                return true;
            }
        }
        return false;
    }
    public CollectionTypeResolver() {
    }
}
