using System;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Represents an int (signed 32 bit integer) that hides its value in memory.
	/// </summary>
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
	{
		private static int cryptoKey = 444444;

		// Values hidden in this instance.
		[SerializeField]
		private int currentCryptoKey;
		[SerializeField]
		private int hiddenValue;
		[SerializeField]
		private int fakeValue;
		[SerializeField]
		private bool inited;

		/// <summary>
		/// Creates encrypted int with current crypto key and encrypted value.
		/// </summary>
		/// <param name="value">Non-encrypted value.</param>
		public static ObscuredInt FromInt(int value)
		{
			ObscuredInt instance = new ObscuredInt(EncryptWithKeyF(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
				instance.fakeValue = value;
			return instance;
		}

		public static ObscuredInt FromIntVariantA(int value) { return FromInt(value); }
		public static ObscuredInt FromIntVariantD(int value) { return FromInt(value); }
		public static ObscuredInt ImplicitFromInt(int value) { return FromInt(value); }

		/// <summary>
		/// Creates instance holding already encrypted value with current crypto key.
		/// </summary>
		/// <param name="value">Encrypted value.</param>
		private ObscuredInt(int value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValue = 0;
			inited = true;
		}

		#region instant encryption/decryption routines
		/// <summary>
		/// Encrypts value.
		/// </summary>
		/// <param name="value">Value for encryption</param>
		/// <param name="key">Manually set key.</param>
		public static int XorKeyA(int value, int key)
		{
			if (key == 0)
				return value ^ cryptoKey;

			return value ^ key;
		}

		/// <summary>
		/// Encrypts value with cryptoKey.
		/// </summary>
		/// <param name="value">Value for encryption</param>
		public static int EncryptWithKeyF(int value)
		{
			return XorKeyA(value, 0);
		}

		/// <summary>
		/// Decrypts value.
		/// </summary>
		/// <param name="value">Value for decryption</param>
		/// <param name="key">Manually set key.</param>
		public static int XorKeyJ(int value, int key)
		{
			if (key == 0)
				return value ^ cryptoKey;

			return value ^ key;
		}

		/// <summary>
		/// Decrypts encrypted value.
		/// </summary>
		/// <param name="value">Value for decryption</param>
		public static int EncryptWithKeyJ(int value)
		{
			return XorKeyJ(value, 0);
		}
		#endregion

		#region public methods
		/// <summary>
		/// Manually sets crypto key for all new and uninitialized variables. 
		/// Change this value will not recrypt any existing variables.
		/// </summary>
		/// <param name="key">Actual crypto key used by encryption. You need to store it somewhere or generate at start of your game.</param>
		public static void SetCryptoKeyE(int key)
		{
			cryptoKey = key;
		}

		/// <summary>
		/// Encrypt value with current crypto key.
		/// </summary>
		public void ReencryptOnKeyChangeB()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = XorKeyA(InternalDecrypt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		/// <summary>
		/// Encrypt value with current crypto key and returns it.
		/// </summary>
		public int GetHiddenValueRefreshD()
		{
			ReencryptOnKeyChangeB();
			return hiddenValue;
		}

		/// <summary>
		/// Encrypts new value with new key for stored value.
		/// </summary>
		public void RandomizeKeyFullRange()
		{
			hiddenValue = InternalDecrypt();
			currentCryptoKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			hiddenValue = XorKeyA(hiddenValue, currentCryptoKey);
		}

		/// <summary>
		/// Sets already encrypted value.
		/// </summary>
		public void SetValueInitializedB(int value)
		{
			inited = true;
			hiddenValue = value;
			if (ObscuredCheatingDetector.IsDetectorRunning)
				fakeValue = InternalDecrypt();
		}
		#endregion

		#region inner utility routines
		private int InternalDecrypt()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = EncryptWithKeyF(0);
				fakeValue = 0;

				inited = true;
			}

			int value = XorKeyJ(hiddenValue, currentCryptoKey);

			if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && value != fakeValue)
				ObscuredCheatingDetector.Instance.OnCheatingDetected();

			return value;
		}
		#endregion

		#region conversions and operations
		public static int ToInt(ObscuredInt value)
		{
			return value.InternalDecrypt();
		}

		public static ObscuredUInt ToObscuredUInt(ObscuredInt value)
		{
			return ObscuredUInt.ImplicitFromUInt((uint)value.InternalDecrypt());
		}

		public static ObscuredFloat ToObscuredFloat(ObscuredInt value)
		{
			return ObscuredFloat.FromFloat((float)value.InternalDecrypt());
		}

		public static ObscuredDouble ToObscuredDouble(ObscuredInt value)
		{
			return ObscuredDouble.FromDouble((double)value.InternalDecrypt());
		}

		public static ObscuredInt IncrementF(ObscuredInt input)
		{
			int value = input.InternalDecrypt() + 1;
			input.hiddenValue = XorKeyA(value, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
				input.fakeValue = value;
			return input;
		}

		public static ObscuredInt DecrementE(ObscuredInt input)
		{
			int value = input.InternalDecrypt() - 1;
			input.hiddenValue = XorKeyA(value, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
				input.fakeValue = value;
			return input;
		}
		#endregion

		public override bool Equals(object obj)
		{
			if (!(obj is ObscuredInt))
				return false;

			return Equals((ObscuredInt)obj);
		}

		/// <summary>
		/// Default equality comparer for the type; used internally. Made to not box ObscuredInt when comparing.
		/// </summary>
		public bool Equals(ObscuredInt other)
		{
			// keys may differ, so decrypted values are compared in that case
			if (currentCryptoKey == other.currentCryptoKey)
				return hiddenValue == other.hiddenValue;

			return XorKeyJ(hiddenValue, currentCryptoKey) == XorKeyJ(other.hiddenValue, other.currentCryptoKey);
		}

		public override int GetHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}

		public override string ToString()
		{
			return InternalDecrypt().ToString();
		}

		public string ToStringWithFormat(string format)
		{
			return InternalDecrypt().ToString(format);
		}

		public string ToStringWithProvider(IFormatProvider provider)
		{
			return InternalDecrypt().ToString(provider);
		}

		public string ToString(string format, IFormatProvider provider)
		{
			return InternalDecrypt().ToString(format, provider);
		}
	}
}
