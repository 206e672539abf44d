/*
 * Represents a YAML alias as a node that carries only an anchor. It takes part in equality,
 * cloning, text output and node enumeration. Visiting, saving and alias resolution all throw
 * NotSupportedException.
 */
namespace YamlDotNet.RepresentationModel
{
	using System;
	using System.Collections.Generic;


	[Serializable]
	internal class YamlAliasNode : YamlNode
	{
		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>
		/// Equal only to another alias node with the same anchor that also passes HasSameTypeAndTag.
		/// </summary>
		public override Boolean Equals(Object obj) {
			var other = obj as YamlAliasNode;
			return (other != null) && (HasSameTypeAndTag(other) && YamlNode.SafeEquals(Anchor, other.Anchor));
		}

		public override void Accept(IYamlVisitor visitor) {
			throw new NotSupportedException("A YamlAliasNode is an implementation detail and should never be visited.");
		}

		/// <summary>
		/// Yields only this node, since an alias holds no child nodes.
		/// </summary>
		public override IEnumerable<YamlNode> AllNodes {
			get {
				var a = this;
				{
					yield return a;
				}
			}
		}

		public override String ToString() {
			// An anchor of "x" gives "*x".
			return "*" + Anchor;
		}

		public override YamlNode CloneNode() {
			// The copy is built from the anchor alone.
			return new YamlAliasNode(Anchor);
		}

		internal override void SaveNode(IEventSink eventEmitter, NameSetHolder state) {
			throw new NotSupportedException("A YamlAliasNode is an implementation detail and should never be saved.");
		}

		internal override void ResolveAlias(DocumentLoadingState state) {
			throw new NotSupportedException("Resolving an alias on an alias node does not make sense");
		}

		internal YamlAliasNode(String anchor) {
			Anchor = anchor;
		}
	}
}
