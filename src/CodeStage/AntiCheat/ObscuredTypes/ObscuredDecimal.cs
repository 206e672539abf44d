using System;
using System.Runtime.InteropServices;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Tiny encrypted decimal written to mimic original <i>decimal</i> type behaviour.
	/// </summary>
	[Serializable]
	public struct ObscuredDecimal : IEquatable<ObscuredDecimal>, IFormattable
	{
		private long currentCryptoKey;
		private byte[] hiddenValue;
		private decimal fakeValue;
		private bool inited;

		private static long cryptoKey = 209208L;

		private ObscuredDecimal(byte[] value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValue = 0.0m;
			inited = true;
		}

		/// <summary>
		/// Allows to change default crypto key of this type instances. All new instances will use specified key.
		/// </summary>
		public static void SetCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		/// <summary>
		/// Applies the default crypto key to the passed value.
		/// </summary>
		public static decimal DecryptDefault(decimal value)
		{
			return DecryptValue(value, cryptoKey);
		}

		/// <summary>
		/// Applies the passed crypto key to the passed value.
		/// </summary>
		public static decimal DecryptValue(decimal value, long key)
		{
			var obs = new DecimalLayout { Value = value };
			obs.LowBits = obs.LowBits ^ key;
			obs.HighBits = obs.HighBits ^ key;
			return obs.Value;
		}

		/// <summary>
		/// Applies the default crypto key to the passed value.
		/// </summary>
		public static decimal DecryptDefaultKeyOnly(decimal value)
		{
			return DecryptValueWithKey(value, cryptoKey);
		}

		/// <summary>
		/// Applies the passed crypto key to the passed value.
		/// </summary>
		public static decimal DecryptValueWithKey(decimal value, long key)
		{
			var obs = new DecimalLayout { Value = value };
			obs.LowBits = obs.LowBits ^ key;
			obs.HighBits = obs.HighBits ^ key;
			return obs.Value;
		}

		/// <summary>
		/// Handles "ObscuredDecimal = decimal" conversions.
		/// </summary>
		public static ObscuredDecimal FromDecimal(decimal value)
		{
			var val = Encrypt(value);
			var instance = new ObscuredDecimal(val);
			if (ObscuredCheatingDetector.IsDetectorRunning) { instance.fakeValue = value; }
			return instance;
		}

		/// <summary>
		/// Converts ObscuredFloat to ObscuredDecimal.
		/// </summary>
		public static ObscuredDecimal FromFloat(ObscuredFloat value)
		{
			return FromDecimal((decimal)ObscuredFloat.ToSingleChecked(value));
		}

		/// <summary>
		/// Handles "decimal = ObscuredDecimal" conversions.
		/// </summary>
		public static decimal ToDecimal(ObscuredDecimal value)
		{
			return value.InternalDecryptDecimal();
		}

		public static ObscuredDecimal Increment(ObscuredDecimal a)
		{
			decimal decrypted = a.InternalDecryptDecimal() + 1;
			a.hiddenValue = Encrypt(decrypted, a.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
				a.fakeValue = decrypted;
			return a;
		}

		public static ObscuredDecimal DecrementWithFlag(ObscuredDecimal a)
		{
			decimal decrypted = a.InternalDecryptDecimal() - 1;
			a.hiddenValue = Encrypt(decrypted, a.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
				a.fakeValue = decrypted;
			return a;
		}

		/// <summary>
		/// Re-encrypts the hidden value with the current default crypto key if it differs from the instance key.
		/// </summary>
		public void RefreshCryptoKey()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = Encrypt(InternalDecryptDecimal(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		/// <summary>
		/// Encrypts the hidden value again with a new random key.
		/// </summary>
		/// <remarks>Can be useful to force updates of hidden values of each long-lived ObscuredDecimal field to avoid chance of pattern finding.</remarks>
		public void RandomizeCryptoKey()
		{
			var val = InternalDecryptDecimal();
			currentCryptoKey = Random.Range(int.MinValue, int.MaxValue);
			hiddenValue = Encrypt(val, currentCryptoKey);
		}

		/// <summary>
		/// Returns the current encrypted value as is, after applying the current default crypto key.
		/// </summary>
		public decimal GetValueWithRefresh()
		{
			RefreshCryptoKey();
			var obs = new DecimalLayout
			{
				Byte0 = hiddenValue[0], Byte1 = hiddenValue[1], Byte2 = hiddenValue[2], Byte3 = hiddenValue[3],
				Byte4 = hiddenValue[4], Byte5 = hiddenValue[5], Byte6 = hiddenValue[6], Byte7 = hiddenValue[7],
				Byte8 = hiddenValue[8], Byte9 = hiddenValue[9], Byte10 = hiddenValue[10], Byte11 = hiddenValue[11],
				Byte12 = hiddenValue[12], Byte13 = hiddenValue[13], Byte14 = hiddenValue[14], Byte15 = hiddenValue[15]
			};
			return obs.Value;
		}

		/// <summary>
		/// Sets new encrypted value directly.
		/// Allows to avoid unnecessary encryption while setting already encrypted value.
		/// </summary>
		/// <param name="encrypted">Encrypted representation of any decimal value.</param>
		public void SetValueRaw(decimal encrypted)
		{
			inited = true;
			currentCryptoKey = cryptoKey;
			var obs = new DecimalLayout { Value = encrypted };

			hiddenValue = new[]
			{
				obs.Byte0, obs.Byte1, obs.Byte2, obs.Byte3, obs.Byte4, obs.Byte5, obs.Byte6, obs.Byte7, obs.Byte8, obs
				.Byte9, obs.Byte10, obs.Byte11, obs.Byte12, obs.Byte13, obs.Byte14, obs.Byte15
			};
			if (ObscuredCheatingDetector.IsDetectorRunning)
				fakeValue = InternalDecryptDecimal();
		}

		/// <summary>
		/// Returns a string that represents the current decrypted value.
		/// </summary>
		/// <returns>A string that represents the current decrypted value.</returns>
		public override string ToString()
		{
			return InternalDecryptDecimal().ToString();
		}

		/// <see cref="ToString()"/>
		public string ToStringWithFormat(string format)
		{
			return InternalDecryptDecimal().ToString(format);
		}

		/// <see cref="ToString()"/>
		public string ToString(string format, IFormatProvider provider)
		{
			return InternalDecryptDecimal().ToString(format, provider);
		}

		/// <see cref="ToString()"/>
		public string ToStringCultureValue(IFormatProvider provider)
		{
			return InternalDecryptDecimal().ToString(provider);
		}

		/// <summary>
		/// Checks if current instance is equal to another <i>ObscuredDecimal</i>.
		/// </summary>
		public bool Equals(ObscuredDecimal other)
		{
			return other.InternalDecryptDecimal().Equals(InternalDecryptDecimal());
		}

		/// <summary>
		/// Checks if current instance is equal to another <b>object</b> which should be ObscuredDecimal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ObscuredDecimal))
				return false;

			return Equals((ObscuredDecimal)obj);
		}

		/// <see cref="Equals(object)"/>
		public override int GetHashCode()
		{
			return InternalDecryptDecimal().GetHashCode();
		}

		#region internals
		private static byte[] Encrypt(decimal value)
		{
			return Encrypt(value, 0L);
		}

		private static byte[] Encrypt(decimal value, long key)
		{
			var currentKey = key;
			if (currentKey == 0L)
				currentKey = cryptoKey;

			var obs = new DecimalLayout { Value = value };
			obs.LowBits = obs.LowBits ^ currentKey;
			obs.HighBits = obs.HighBits ^ currentKey;

			return new[]
			{
				obs.Byte0, obs.Byte1, obs.Byte2, obs.Byte3, obs.Byte4, obs.Byte5, obs.Byte6, obs.Byte7, obs.Byte8,
				obs.Byte9, obs.Byte10, obs.Byte11, obs.Byte12, obs.Byte13, obs.Byte14, obs.Byte15
			};
		}

		private decimal InternalDecryptDecimal()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = Encrypt(0.0m);
				fakeValue = 0.0m;
				inited = true;
			}

			var obs = new DecimalLayout
			{
				Byte0 = hiddenValue[0], Byte1 = hiddenValue[1], Byte2 = hiddenValue[2], Byte3 = hiddenValue[3],
				Byte4 = hiddenValue[4], Byte5 = hiddenValue[5], Byte6 = hiddenValue[6], Byte7 = hiddenValue[7],
				Byte8 = hiddenValue[8], Byte9 = hiddenValue[9], Byte10 = hiddenValue[10], Byte11 = hiddenValue[11],
				Byte12 = hiddenValue[12], Byte13 = hiddenValue[13], Byte14 = hiddenValue[14], Byte15 = hiddenValue[15]
			};
			obs.LowBits = obs.LowBits ^ currentCryptoKey;
			obs.HighBits = obs.HighBits ^ currentCryptoKey;

			var value = obs.Value;

			if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0.0m && value != fakeValue)
				ObscuredCheatingDetector.Instance.OnCheatingDetected();

			return value;
		}

		/// <summary>
		/// Helper for encrypt to and decrypt from hiddenValue.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct DecimalLayout
		{
			[FieldOffset(0)]
			public decimal Value;
			[FieldOffset(0)]
			public long LowBits;
			[FieldOffset(8)]
			public long HighBits;
			[FieldOffset(0)]
			public byte Byte0;

			[FieldOffset(1)]
			public byte Byte1;

			[FieldOffset(2)]
			public byte Byte2;

			[FieldOffset(3)]
			public byte Byte3;

			[FieldOffset(4)]
			public byte Byte4;

			[FieldOffset(5)]
			public byte Byte5;

			[FieldOffset(6)]
			public byte Byte6;

			[FieldOffset(7)]
			public byte Byte7;

			[FieldOffset(8)]
			public byte Byte8;

			[FieldOffset(9)]
			public byte Byte9;

			[FieldOffset(10)]
			public byte Byte10;

			[FieldOffset(11)]
			public byte Byte11;

			[FieldOffset(12)]
			public byte Byte12;

			[FieldOffset(13)]
			public byte Byte13;

			[FieldOffset(14)]
			public byte Byte14;

			[FieldOffset(15)]
			public byte Byte15;
		}
		#endregion
	}
}
