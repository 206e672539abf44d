using System;
using System.Runtime.InteropServices;

using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Obscured <c>double</c> encrypted with a <c>byte[]</c>.
	/// </summary>
	/// <remarks>
	/// Performance – encryption and decryption on float and double create some overhead;
	/// if you use floats and doubles many times per-second, consider to use a custom solution without encryption or special attention to such fields.
	/// </remarks>
	[System.Serializable]
	public struct ObscuredDouble : System.IEquatable<ObscuredDouble>, System.IFormattable
	{
		static long cryptoKey = 210987L;

		[UnityEngine.SerializeField]
		long currentCryptoKey;

		[UnityEngine.SerializeField]
		byte[] hiddenValue;

		[UnityEngine.SerializeField]
		double fakeValue;

		[UnityEngine.SerializeField]
		bool inited;

		ObscuredDouble(byte[] value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValue = 0d;
			inited = true;
		}

		/// <summary>
		/// Converts raw <c>double</c> to the <c>ObscuredDouble</c> by applying encryption to it.
		/// </summary>
		public static ObscuredDouble FromDouble(double value)
		{
			var obscured = new ObscuredDouble(Encrypt(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				obscured.fakeValue = value;
			}
			return obscured;
		}

		/// <summary>
		/// Converts <see cref="ObscuredDouble"/> to the raw <c>double</c> by revealing hidden value.
		/// </summary>
		public static double ReadAsDouble(ObscuredDouble value)
		{
			return value.GetDecrypted();
		}

		#region arithmetics

		public static ObscuredDouble IncrementValue(ObscuredDouble encrypted)
		{
			var decrypted = encrypted.GetDecrypted();
			decrypted += 1;
			encrypted.hiddenValue = Encrypt(decrypted, encrypted.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
				encrypted.fakeValue = decrypted;
			return encrypted;
		}

		public static ObscuredDouble DecrementValue(ObscuredDouble encrypted)
		{
			var decrypted = encrypted.GetDecrypted();
			decrypted -= 1;
			encrypted.hiddenValue = Encrypt(decrypted, encrypted.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
				encrypted.fakeValue = decrypted;
			return encrypted;
		}
		#endregion

		public override string ToString()
		{
			return GetDecrypted().ToString();
		}

		public string FormatValue(string format)
		{
			return GetDecrypted().ToString(format);
		}

		public string FormatValueWithProvider(IFormatProvider formatProvider)
		{
			return GetDecrypted().ToString(formatProvider);
		}

		///<inheritdoc />
		public string ToString(string format, IFormatProvider formatProvider)
		{
			return GetDecrypted().ToString(format, formatProvider);
		}

		public override int GetHashCode()
		{
			return GetDecrypted().GetHashCode();
		}

		///<inheritdoc />
		public bool Equals(ObscuredDouble other)
		{
			return other.GetDecrypted().Equals(GetDecrypted());
		}

		public override bool Equals(object other)
		{
			if (!(other is ObscuredDouble))
				return false;

			return Equals((ObscuredDouble)other);
		}

		double GetDecrypted()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = Encrypt(0d);
				fakeValue = 0d;
				inited = true;
			}

			DoubleBits bytes = new DoubleBits();
			bytes.Byte0 = hiddenValue[0];
			bytes.Byte1 = hiddenValue[1];
			bytes.Byte2 = hiddenValue[2];
			bytes.Byte3 = hiddenValue[3];
			bytes.Byte4 = hiddenValue[4];
			bytes.Byte5 = hiddenValue[5];
			bytes.Byte6 = hiddenValue[6];
			bytes.Byte7 = hiddenValue[7];
			bytes.LongValue ^= currentCryptoKey;

			var value = bytes.DoubleValue;

			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				if (fakeValue != 0d)
					if (Math.Abs(value - fakeValue) > 0.000001d)
					{
						ObscuredCheatingDetector.Instance.OnCheatingDetected();
					}
			}

			return value;
		}

		#region encryption and decryption
		static byte[] Encrypt(double value)
		{
			return Encrypt(value, 0);
		}
		static byte[] Encrypt(double value, long key)
		{
			long realKey = key;
			if (realKey == 0)
				realKey = cryptoKey;

			DoubleBits bytes = new DoubleBits();
			bytes.DoubleValue = value;
			bytes.LongValue = bytes.LongValue ^ realKey;
			return new byte[] { bytes.Byte0, bytes.Byte1, bytes.Byte2, bytes.Byte3, bytes.Byte4, bytes.Byte5, bytes.Byte6, bytes.Byte7 };
		}
		#endregion

		#region public methods
		/// <summary>
		/// Sets the crypto key used to encrypt new <c>ObscuredDouble</c> values.
		/// </summary>
		/// <remarks>
		/// Existing encrypted variables are not re-encrypted until <see cref="RekeyIfStale"/> is called on them.
		/// </remarks>
		/// <param name="newKey">Any long value, except 0.</param>
		public static void ReplaceCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void AssignCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void UpdateGlobalKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void ChangeGlobalKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void OverwriteCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void StoreGlobalKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void SetGlobalKey(long newKey)
		{
			cryptoKey = newKey;
		}

		/// <summary>
		/// Re-encrypts the hidden value with the current crypto key if it was encrypted with another one.
		/// </summary>
		public void RekeyIfStale()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = Encrypt(GetDecrypted(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		/// <summary>
		/// Re-encrypts the hidden value with a random crypto key.
		/// </summary>
		public void RandomizeKeyFullRange()
		{
			var decrypted = GetDecrypted();
			currentCryptoKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			hiddenValue = Encrypt(decrypted, currentCryptoKey);
		}

		/// <summary>
		/// Returns the encrypted value as a <c>long</c>, encrypted with the current crypto key.
		/// </summary>
		public long ReadHiddenLongE()
		{
			RekeyIfStale();

			DoubleBits bytes = new DoubleBits();
			bytes.Byte0 = hiddenValue[0];
			bytes.Byte1 = hiddenValue[1];
			bytes.Byte2 = hiddenValue[2];
			bytes.Byte3 = hiddenValue[3];
			bytes.Byte4 = hiddenValue[4];
			bytes.Byte5 = hiddenValue[5];
			bytes.Byte6 = hiddenValue[6];
			bytes.Byte7 = hiddenValue[7];
			return bytes.LongValue;
		}

		/// <summary>
		/// Sets the already encrypted value directly.<br />
		/// DO NOT use it if you are not sure you really need it!
		/// </summary>
		public void SetRawLongBits(long value)
		{
			inited = true;
			currentCryptoKey = cryptoKey;

			DoubleBits bytes = new DoubleBits();
			bytes.LongValue = value;

			hiddenValue = new byte[] { bytes.Byte0, bytes.Byte1, bytes.Byte2, bytes.Byte3, bytes.Byte4, bytes.Byte5, bytes.Byte6, bytes.Byte7 };
			if (ObscuredCheatingDetector.IsDetectorRunning)
				fakeValue = GetDecrypted();
		}
		#endregion

		/// <summary>
		/// Encrypts value with the default cryptoKey and returns result as a <c>long</c>.
		/// </summary>
		public static long EncodeToLong(double value)
		{
			return EncodeToLongWithKey(value, cryptoKey);
		}

		/// <summary>
		/// Encrypts value with the provided cryptoKey and returns result as a <c>long</c>.
		/// </summary>
		public static long EncodeToLongWithKey(double value, long key)
		{
			DoubleBits bytes = new DoubleBits();
			bytes.DoubleValue = value;
			bytes.LongValue = bytes.LongValue ^ key;
			return bytes.LongValue;
		}

		/// <summary>
		/// Decrypts encrypted double with the default crypto key.
		/// </summary>
		public static double DecodeDefault(long value)
		{
			return XorKeyDecode(value, cryptoKey);
		}

		/// <summary>
		/// Decrypts encrypted double with the provided crypto key.
		/// </summary>
		public static double XorKeyDecode(long value, long key)
		{
			DoubleBits bytes = new DoubleBits();
			bytes.LongValue = value ^ key;
			return bytes.DoubleValue;
		}

		[StructLayout(LayoutKind.Explicit)]
		struct DoubleBits
		{
			[FieldOffset(0)]
			public double DoubleValue;

			[FieldOffset(0)]
			public long LongValue;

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
		}
	}
}
