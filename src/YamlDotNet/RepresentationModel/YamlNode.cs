namespace YamlDotNet.RepresentationModel
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using YamlDotNet.Core;

	/// <summary>
	/// A node of a YAML document: a scalar, a sequence or a mapping, with its anchor and tag.
	/// </summary>
	[Serializable]
	public abstract class YamlNode
	{
		public string Anchor { get; set; }

		public string Tag { get; set; }

		/// <summary>
		/// Same node type and tag.
		/// </summary>
		protected bool HasSameTypeAndTag(YamlNode other)
		{
			return other != null && GetType() == other.GetType() && SafeEquals(Tag, other.Tag);
		}

		protected static bool SafeEquals(object first, object second)
		{
			return first == null ? second == null : first.Equals(second);
		}

		public abstract void Accept(IYamlVisitor visitor);

		/// <summary>
		/// This node and all the nodes under it.
		/// </summary>
		public abstract IEnumerable<YamlNode> AllNodes { get; }

		public abstract YamlNode CloneNode();

		/// <summary>
		/// Writes the node's events; SaveTo writes an alias instead when its anchor was written before.
		/// </summary>
		internal abstract void SaveNode(IEventSink eventEmitter, NameSetHolder state);

		/// <summary>
		/// Puts the anchored nodes in place of the alias nodes among the children.
		/// </summary>
		internal abstract void ResolveAlias(DocumentLoadingState state);

		internal void SaveTo(IEventSink eventEmitter, NameSetHolder state)
		{
			if (Anchor != null && !state.Names.Add(Anchor))
			{
				eventEmitter.Emit(new LabelRecord(Anchor));
			}
			else
			{
				SaveNode(eventEmitter, state);
			}
		}

		/// <summary>
		/// Reads one node, with all it holds, from the events. An alias to a node that is not complete yet
		/// stays an alias node until the state resolves it.
		/// </summary>
		internal static YamlNode Load(ValueReader reader, DocumentLoadingState state)
		{
			LabelRecord alias = reader.TryGetEvent<LabelRecord>();
			if (alias != null)
			{
				return state.GetNode(alias.Anchor) ?? new YamlAliasNode(alias.Anchor);
			}
			Node2 start = reader.ExpectEvent<Node2>();
			YamlNode node;
			if (start is MemberRecord)
			{
				node = new YamlScalarNode(((MemberRecord)start).Value);
			}
			else if (start is ListBeginMarker)
			{
				YamlSequenceNode sequence = new YamlSequenceNode();
				while (!reader.IsEvent<FlushRecord>())
				{
					sequence.Children.Add(Load(reader, state));
				}
				reader.ExpectEvent<FlushRecord>();
				node = sequence;
			}
			else
			{
				YamlMappingNode mapping = new YamlMappingNode();
				while (!reader.IsEvent<DictionaryEnd>())
				{
					mapping.Children.Add(Load(reader, state), Load(reader, state));
				}
				reader.ExpectEvent<DictionaryEnd>();
				node = mapping;
			}
			node.Anchor = start.Anchor;
			node.Tag = start.Tag;
			state.Add(node);
			return node;
		}
	}

	/// <summary>
	/// Visits the nodes of a document.
	/// </summary>
	public interface IYamlVisitor
	{
		void Visit(YamlScalarNode scalar);

		void Visit(YamlSequenceNode sequence);

		void Visit(YamlMappingNode mapping);
	}

	/// <summary>
	/// The anchored nodes of a document being loaded, and the nodes whose aliases wait for them.
	/// </summary>
	internal class DocumentLoadingState
	{
		private readonly Dictionary<string, YamlNode> anchors = new Dictionary<string, YamlNode>();

		private readonly List<YamlNode> unresolved = new List<YamlNode>();

		public void Add(YamlNode node)
		{
			if (node.Anchor != null)
			{
				anchors[node.Anchor] = node;
			}
			if (node.AllNodes.Skip(1).Any(child => child is YamlAliasNode))
			{
				unresolved.Add(node);
			}
		}

		public YamlNode GetNode(string anchor)
		{
			YamlNode node;
			anchors.TryGetValue(anchor, out node);
			return node;
		}

		public YamlNode Resolve(YamlAliasNode alias)
		{
			YamlNode node = GetNode(alias.Anchor);
			if (node == null)
			{
				throw new YamlException("Anchor '" + alias.Anchor + "' not found.");
			}
			return node;
		}

		public void ResolveAll()
		{
			foreach (YamlNode node in unresolved)
			{
				node.ResolveAlias(this);
			}
		}
	}

	[Serializable]
	public sealed class YamlScalarNode : YamlNode
	{
		public YamlScalarNode(string value)
		{
			Value = value;
		}

		public string Value { get; set; }

		public override void Accept(IYamlVisitor visitor)
		{
			visitor.Visit(this);
		}

		public override IEnumerable<YamlNode> AllNodes
		{
			get { yield return this; }
		}

		public override YamlNode CloneNode()
		{
			return new YamlScalarNode(Value) { Anchor = Anchor, Tag = Tag };
		}

		internal override void SaveNode(IEventSink eventEmitter, NameSetHolder state)
		{
			eventEmitter.Emit(new MemberRecord(Anchor, Tag, Value, ScalarStyle.Any, Tag == null, Tag == null));
		}

		internal override void ResolveAlias(DocumentLoadingState state)
		{
		}

		public override bool Equals(object obj)
		{
			YamlScalarNode other = obj as YamlScalarNode;
			return HasSameTypeAndTag(other) && SafeEquals(Value, other.Value);
		}

		public override int GetHashCode()
		{
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override string ToString()
		{
			return Value;
		}
	}

	[Serializable]
	public sealed class YamlSequenceNode : YamlNode
	{
		public YamlSequenceNode()
		{
			Children = new List<YamlNode>();
		}

		public IList<YamlNode> Children { get; private set; }

		public override void Accept(IYamlVisitor visitor)
		{
			visitor.Visit(this);
		}

		public override IEnumerable<YamlNode> AllNodes
		{
			get { return new YamlNode[] { this }.Concat(Children.SelectMany(child => child.AllNodes)); }
		}

		public override YamlNode CloneNode()
		{
			YamlSequenceNode clone = new YamlSequenceNode { Anchor = Anchor, Tag = Tag };
			foreach (YamlNode child in Children)
			{
				clone.Children.Add(child.CloneNode());
			}
			return clone;
		}

		internal override void SaveNode(IEventSink eventEmitter, NameSetHolder state)
		{
			eventEmitter.Emit(new ListBeginMarker(Anchor, Tag, Tag == null, ItemData.Any));
			foreach (YamlNode child in Children)
			{
				child.SaveTo(eventEmitter, state);
			}
			eventEmitter.Emit(new FlushRecord());
		}

		internal override void ResolveAlias(DocumentLoadingState state)
		{
			for (int i = 0; i < Children.Count; i++)
			{
				if (Children[i] is YamlAliasNode)
				{
					Children[i] = state.Resolve((YamlAliasNode)Children[i]);
				}
			}
		}
	}

	[Serializable]
	public sealed class YamlMappingNode : YamlNode
	{
		public YamlMappingNode()
		{
			Children = new Dictionary<YamlNode, YamlNode>();
		}

		public IDictionary<YamlNode, YamlNode> Children { get; private set; }

		public override void Accept(IYamlVisitor visitor)
		{
			visitor.Visit(this);
		}

		public override IEnumerable<YamlNode> AllNodes
		{
			get { return new YamlNode[] { this }.Concat(Children.SelectMany(entry => entry.Key.AllNodes.Concat(entry.Value.AllNodes))); }
		}

		public override YamlNode CloneNode()
		{
			YamlMappingNode clone = new YamlMappingNode { Anchor = Anchor, Tag = Tag };
			foreach (KeyValuePair<YamlNode, YamlNode> entry in Children)
			{
				clone.Children.Add(entry.Key.CloneNode(), entry.Value.CloneNode());
			}
			return clone;
		}

		internal override void SaveNode(IEventSink eventEmitter, NameSetHolder state)
		{
			eventEmitter.Emit(new DictionaryStart(Anchor, Tag, Tag == null, MappingStyle.Any));
			foreach (KeyValuePair<YamlNode, YamlNode> entry in Children)
			{
				entry.Key.SaveTo(eventEmitter, state);
				entry.Value.SaveTo(eventEmitter, state);
			}
			eventEmitter.Emit(new DictionaryEnd());
		}

		internal override void ResolveAlias(DocumentLoadingState state)
		{
			foreach (KeyValuePair<YamlNode, YamlNode> entry in Children.ToList())
			{
				if (entry.Key is YamlAliasNode || entry.Value is YamlAliasNode)
				{
					Children.Remove(entry.Key);
					Children.Add(entry.Key is YamlAliasNode ? state.Resolve((YamlAliasNode)entry.Key) : entry.Key, entry.Value is YamlAliasNode ? state.Resolve((YamlAliasNode)entry.Value) : entry.Value);
				}
			}
		}
	}
}
