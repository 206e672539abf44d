using System.Collections;
using System.Collections.Generic;
using YamlDotNet.RepresentationModel;


namespace Selravex.Yaml
{
	/// <summary>
	/// Базовый класс для всех узлов.
	/// </summary>
	[System.Serializable]
	public abstract class Node : IEnumerable
	{
		/// <summary>
		/// Имя узла.
		/// </summary>
		public string key { get; protected set; }
		/// <summary>
		/// Значение узла.
		/// </summary>
		public YamlNode value { get; protected set; }

		/// <summary>
		/// Тип узла
		/// </summary>
		public string typeNode{ get; protected set; }
		/// <summary>
		/// Метод, который вернет значение в строковом виде.
		/// </summary>
		/// <returns>значение узла.</returns>
		public override string ToString()
		{
			return value.ToString();
		}
		public string GetTypeName()
		{
			return typeNode;
		}
		public string GetKey()
		{
			return key;
		}
		/// <summary>
		/// Конструктор
		/// </summary>
		protected Node()
		{
			
		}
		
		/// <summary>
		/// вызывается для создания одного из наследников Node.
		/// </summary>
		/// <param name="inKey">имя для  узла.</param>
		/// <param name="inValue">значение узла.</param>
		/// <returns>узел параметризованый имем и значением.</returns>
		public static Node Create(string inKey, YamlNode inValue)
		{
			var type = inValue.GetType();

			if (type == typeof(YamlScalarNode))
			{
				Scalar node = new Scalar(inKey, (YamlScalarNode) inValue);
				return node;
			}

			if (type == typeof(YamlSequenceNode))
			{
				Sequence node = new Sequence(inKey, (YamlSequenceNode) inValue);
				return node;
			}

			if (type == typeof(YamlMappingNode))
			{
				Mapping node = new Mapping(inKey, (YamlMappingNode) inValue);
				return node;
			}

			return null;
		}

		/// <summary>
		/// Метод позволяет перечислить потомков данного узла. 
		/// Реализация интерфейса IEnumerable.
		/// </summary>
		/// <returns>интерфейс с возможностью перечисления потомков узла.</returns>
		public virtual IEnumerator GetEnumerator()
		{
			yield return this;
		}
	}
	
}
