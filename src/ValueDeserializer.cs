using System;
using System.Collections.Generic;
using YamlDotNet.Core;

/// <summary>
/// Reads a value from YAML events: the type resolvers pick the type to make of each node, then the first
/// node deserializer that takes that type reads it. Anchored values are remembered for the aliases that follow.
/// </summary>
public sealed class ValueDeserializer
{
	private readonly IEnumerable<IArrayHandler> deserializers;

	private readonly IEnumerable<ITypeResolver> typeResolvers;

	private DeserializationState state;

	public ValueDeserializer(IEnumerable<IArrayHandler> deserializers, IEnumerable<ITypeResolver> typeResolvers)
	{
		this.deserializers = deserializers;
		this.typeResolvers = typeResolvers;
	}

	/// <summary>
	/// Reads the first document of the events as a value of the type.
	/// </summary>
	public object Deserialize(IEventParser parser, Type type)
	{
		ValueReader reader = new ValueReader(parser);
		reader.TryGetEvent<StreamStartEvent>();
		reader.ExpectEvent<DocumentStartEvent>();
		using (state = new DeserializationState())
		{
			object value = ReadValue(reader, type);
			state.TickAllEntries();
			return value;
		}
	}

	private object ReadValue(ValueReader reader, Type type)
	{
		AnchorTable anchors = state.GetOrCreate<AnchorTable>();
		LabelRecord alias = reader.TryGetEvent<LabelRecord>();
		if (alias != null)
		{
			return anchors.Get(alias.Anchor);
		}
		Node2 node = reader.PeekEvent<Node2>();
		foreach (ITypeResolver resolver in typeResolvers)
		{
			if (resolver.Resolve(node, ref type))
			{
				break;
			}
		}
		foreach (IArrayHandler deserializer in deserializers)
		{
			object value;
			if (deserializer.TryResolveArrayForInterface(reader, type, ReadValue, out value))
			{
				if (node.Anchor != null)
				{
					anchors.Set(node.Anchor, value);
				}
				return value;
			}
		}
		throw new YamlException(node.Start, node.End, "No deserializer takes the type " + type + ".");
	}

	/// <summary>
	/// The anchored values of one document; an alias read before its anchored value gets an ObjectReference.
	/// </summary>
	internal sealed class AnchorTable : Tickable
	{
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		private readonly Dictionary<string, ObjectReference> pending = new Dictionary<string, ObjectReference>();

		public object Get(string anchor)
		{
			object value;
			ObjectReference reference;
			if (values.TryGetValue(anchor, out value))
			{
				return value;
			}
			if (!pending.TryGetValue(anchor, out reference))
			{
				pending[anchor] = reference = new ObjectReference();
			}
			return reference;
		}

		public void Set(string anchor, object value)
		{
			ObjectReference reference;
			values[anchor] = value;
			if (pending.TryGetValue(anchor, out reference))
			{
				pending.Remove(anchor);
				reference.Resolve(value);
			}
		}

		public void Tick()
		{
			foreach (string anchor in pending.Keys)
			{
				throw new YamlException("Anchor '" + anchor + "' not found.");
			}
		}
	}
}
