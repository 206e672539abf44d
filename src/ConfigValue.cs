using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Хранит значение типа T с возможностью сериализации в виде строки.
/// </summary>
public class ConfigValue<T>
{
	const string prefixNamedVariable = "?CLC_";
	
	/// <summary>
	/// Префикс для строки, сериализующей именованую переменную.
	/// </summary>
	const string prefixStringId = "?";
	
	/// <summary>
	/// Хранится ли значение напрямую.
	/// </summary>
	private bool storesValueDirectly;
	
	/// <summary>
	/// Кешированное значение.
	/// </summary>
	private T cachedValue;
	
	/// <summary>
	/// Источник, из которого вычисляется значение.
	/// </summary>
	private ExpressionHelpers.ConfigSource stringId;
	
	/// <summary>
	/// Доступ к кешированному значения или его вычисление, если он пуст.
	/// </summary>
	public T Value
	{
		get
		{
			if (!storesValueDirectly)
			{
				return ParseValue(stringId.GetValueOrDefault().ToString());
			}
			else
			{
				return cachedValue;
			}
		}
	}
	
	/// <summary>
	/// Создает контейнер со значением.
	/// </summary>
	/// <param name="cachedValue">Кешированное значение</param>
	public ConfigValue(T cachedValue)
	{
		this.cachedValue = cachedValue;
		this.storesValueDirectly = true;
	}
	
	/// <summary>
	/// Создает экземпляр на основе строки id.
	/// </summary>
	/// <param name="storedStringId">Строка, содержащая id.</param>
	public ConfigValue(string storedStringId, bool parseValue = false)
	{
		stringId = new ExpressionHelpers.ConfigSource(storedStringId);
		
		if (storedStringId.Contains(prefixNamedVariable) || !storedStringId.Contains(prefixStringId))
		{
			cachedValue = ParseValue(stringId.GetValueOrDefault().ToString());
			storesValueDirectly = true;
			stringId = null;
		}
	}

	private static bool IsTrue(string text)
	{
		return text.ToLower() == "true" || text == "1";
	}

	public static T ToValue(ConfigValue<T> configValue)
	{
		return configValue.Value;
	}

	public static ConfigValue<T> FromValue(T cachedValue)
	{
		return new ConfigValue<T>(cachedValue);
	}

	public static ConfigValue<T> FromText(string storedStringId)
	{
		return new ConfigValue<T>(storedStringId, false);
	}

	private static T ParseValue(string val)
	{
		var t = typeof(T);
		if (t == typeof(int))
		{
			return (T)(object)int.Parse(val);
		}
		else if (t == typeof(float))
		{
			return (T)(object)float.Parse(val, CultureInfo.InvariantCulture);
		}
		else if (t == typeof(bool))
		{
			return (T)(object)(IsTrue(val));
		}
		else if (t == typeof(string))
		{
			return (T)(object)val;
		}

		return default(T);
	}

}
