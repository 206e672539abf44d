using System.Collections;
using System.Collections.Generic;
using System.IO;
using YamlDotNet.RepresentationModel;

namespace Selravex.Yaml
{
	/// <summary>
	/// Скалярный узел: значение в виде текста.
	/// </summary>
	[System.Serializable]
	public class Scalar : Node
	{
		public string text { get; protected set; }

		public Scalar(string inKey, YamlScalarNode inValue)
		{
			key = inKey;
			value = inValue;
			typeNode = "Scalar";
			text = inValue.Value;
		}
	}

	/// <summary>
	/// Последовательность: потомки по порядку, с ключами "0", "1", ...
	/// </summary>
	[System.Serializable]
	public class Sequence : Node
	{
		public List<Node> nodesInside { get; protected set; }

		public Sequence(string inKey, YamlSequenceNode inValue)
		{
			key = inKey;
			value = inValue;
			typeNode = "Sequence";
			nodesInside = new List<Node>();
			foreach (YamlNode child in inValue.Children)
			{
				nodesInside.Add(Create(nodesInside.Count.ToString(), child));
			}
		}

		public override IEnumerator GetEnumerator()
		{
			return nodesInside.GetEnumerator();
		}
	}

	/// <summary>
	/// Отображение: потомки по скалярным ключам.
	/// </summary>
	[System.Serializable]
	public class Mapping : Node
	{
		public Dictionary<string, Node> nodesInside { get; protected set; }

		public Mapping(string inKey, YamlMappingNode inValue)
		{
			key = inKey;
			value = inValue;
			typeNode = "Mapping";
			nodesInside = new Dictionary<string, Node>();
			foreach (KeyValuePair<YamlNode, YamlNode> entry in inValue.Children)
			{
				string childKey = entry.Key.ToString();
				nodesInside[childKey] = Create(childKey, entry.Value);
			}
		}

		/// <summary>
		/// Потомок по ключу или null.
		/// </summary>
		public Node this[string childKey]
		{
			get
			{
				Node node;
				nodesInside.TryGetValue(childKey, out node);
				return node;
			}
		}

		public override IEnumerator GetEnumerator()
		{
			return nodesInside.Values.GetEnumerator();
		}
	}

	/// <summary>
	/// YAML-документ игровых данных: корневое отображение первого документа текста.
	/// </summary>
	public class YamlDocumentSelravex
	{
		public Mapping root { get; private set; }

		public YamlDocumentSelravex(string yamlText)
		{
			ValueReader reader = new ValueReader(new YamlParser(new StringReader(yamlText)));
			reader.ExpectEvent<StreamStartEvent>();
			reader.ExpectEvent<DocumentStartEvent>();
			DocumentLoadingState state = new DocumentLoadingState();
			YamlNode node = YamlNode.Load(reader, state);
			state.ResolveAll();
			root = (Mapping)Node.Create(string.Empty, node);
		}

		/// <summary>
		/// Узел верхнего уровня по ключу или null.
		/// </summary>
		public Node this[string key]
		{
			get { return root[key]; }
		}
	}
}
