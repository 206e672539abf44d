/*
 * Turns the string value of the reader's current MemberRecord into a value of the requested target
 * type, reporting false only when no such record is present. Enums, primitive type codes, strings,
 * chars and dates each get their own parse. Anything else falls to ObjectConverter.ChangeType.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public sealed class ValueParser : IArrayHandler {
	/// <summary>
	/// Fixed, culture-independent separators: '.' for decimals and '_' for digit groups, so input
	/// like "1_000.5" reads the same on every machine locale.
	/// </summary>
	private static readonly System.Globalization.NumberFormatInfo NumberFormat = new System.Globalization.NumberFormatInfo() {
		CurrencyDecimalSeparator = ".",
		CurrencyGroupSeparator = "_",
		CurrencyGroupSizes = new int[] { 3 },

		CurrencySymbol = string.Empty,

		CurrencyDecimalDigits = 99,
		NumberDecimalSeparator = ".",
		NumberGroupSeparator = "_",
		NumberGroupSizes = new int[] { 3 },

		NumberDecimalDigits = 99,
	};

	bool IArrayHandler.TryResolveArrayForInterface(ValueReader reader, Type targetType, Func<ValueReader, Type, object> readElement, out object result) {
		// With no record available the handler declines and leaves the result null, without
		// consuming or failing.
		MemberRecord record = reader.TryGetEvent<MemberRecord>();
		if (record == null) {
			result = null;
			return false;
		}
		// Enums are parsed by member name, case-sensitively, and Enum.Parse also accepts a numeric
		// string such as "2".
		if (TypeCodeResolver.IsEnum(targetType)) {
			result = Enum.Parse(targetType, record.Value);
			return true;
		}
		switch (TypeCodeResolver.GetTypeCode(targetType)) {
		case TypeCode.Boolean:
			result = bool.Parse(record.Value);
			break;
		case TypeCode.Byte:
			// Malformed or out-of-range text throws instead of returning false; for example "256"
			// overflows byte.
			result = byte.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.Int16:
			result = short.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.Int32:
			result = int.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.Int64:
			result = long.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.SByte:
			result = sbyte.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.UInt16:
			result = ushort.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.UInt32:
			result = uint.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.UInt64:
			result = ulong.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.Single:
			result = float.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.Double:
			result = double.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.Decimal:
			result = decimal.Parse(record.Value, NumberFormat);
			break;
		case TypeCode.String:
			result = record.Value;
			break;
		case TypeCode.Char:
			// Only the first character is kept, so "abc" yields 'a', and an empty value throws.
			result = record.Value[0];
			break;
		case TypeCode.DateTime:
			result = DateTime.Parse(record.Value, System.Globalization.CultureInfo.InvariantCulture);
			break;
		default:
			// A target of plain object receives the raw string unchanged.
			if (targetType == typeof(object)) {
				result = record.Value;
			} else {
				result = ObjectConverter.ChangeType(record.Value, targetType);
			}
			break;
		}
		return true;
	}
}
