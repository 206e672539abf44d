/*
 * Stores a bool in a serializable struct as an XOR-masked integer, so the plain true or false
 * never sits in the fields. Each instance keeps the key it was encoded with in currentCryptoKey,
 * taken from the static cryptoKey when it is created or set. The static helpers turn true and
 * false into two fixed codes XORed with a key, and a key of 0 means the static default. Every read
 * goes through InternalDecrypt, which sets up default instances and, while
 * ObscuredCheatingDetector runs, compares the result with the plain fakeValue copy to report
 * tampering. The refresh methods re-encode a value under the current static key after SetCryptoKey
 * changes it.
 */
namespace CodeStage.AntiCheat.ObscuredTypes
{
	using System;
	using Detectors;
	using UnityEngine;

	/// <summary>
	/// Bool
	/// Holds encrypted key and hidden value
	/// </summary>
	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		/// <summary>
		/// Key that hiddenValue was encoded with. It can differ from the static cryptoKey after
		/// SetCryptoKey or a randomize call, which is why Equals decrypts when the keys differ.
		/// </summary>
		[SerializeField] private byte currentCryptoKey;
		[SerializeField] private int hiddenValue;
		/// <summary>
		/// Plain copy, compared with the decrypted result only when fakeValueChanged is true and
		/// the detector is running.
		/// </summary>
		[SerializeField] private bool fakeValue;
		[SerializeField] private bool fakeValueChanged;
		[SerializeField] private bool inited;

		public string FormatValue()
		{
			return InternalDecrypt().ToString();
		}
		private ObscuredBool(int value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValue = false;
			fakeValueChanged = false;
			inited = true;
		}
		public void RefreshEncryption()
		{
			// Decrypting under the old key has to happen before the key is swapped, because the
			// stored code depends on the key.
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = EncryptBoolWithKey(InternalDecrypt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}
		public int GetDecryptedHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}
		public static bool IsTrueWithKey(int value, byte cryptoKey)
		{
			if (cryptoKey == 0)
				cryptoKey = ObscuredBool.cryptoKey;
			value = value ^ cryptoKey;
			return value != 0xB5;
		}

		/// <summary>
		/// Default key, used whenever 0 is passed as a key and for every value that is constructed
		/// or set.
		/// </summary>
		private static byte cryptoKey = 215;
		public override int GetHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}
		public static int EncryptBoolWithAltKey(bool value, byte cryptoKey)
		{
			if (cryptoKey == 0)
				cryptoKey = ObscuredBool.cryptoKey;

			var encrypted = value ? 213 : 181;
			encrypted ^= cryptoKey;
			return encrypted;
		}
		public static bool IsFalseWithKey(int value, byte cryptoKey)
		{
			if (cryptoKey == 0)
				cryptoKey = ObscuredBool.cryptoKey;
			value = value ^ cryptoKey;
			return value == 0xB5;
		}
		public bool MatchesObject(object obj)
		{
			if (!(obj is ObscuredBool))
				return false;

			return IsEqualTo((ObscuredBool)obj);
		}
		public string ToDisplayString()
		{
			return InternalDecrypt().ToString();
		}
		public static ObscuredBool FromBool(bool value)
		{
			var val = new ObscuredBool(EncryptBool(value));
			// The plain copy is recorded only while the detector runs, which turns on the mismatch
			// check in InternalDecrypt.
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				val.fakeValue = value;
				val.fakeValueChanged = true;
			}
			return val;
		}
		public void RandomizeKey()
		{
			var tempValue = InternalDecrypt();
			currentCryptoKey = (byte)UnityEngine.Random.Range(-1, -105);
			hiddenValue = EncryptBoolWithKey(tempValue, currentCryptoKey);
		}
		public static int EncryptBool(bool value)
		{
			return EncryptBoolWithKey(value, 0);
		}
		public bool Equals(ObscuredBool other)
		{
			// With the same key, equal values share one code, so the raw ints are compared without
			// decrypting and without running the detector check.
			if (currentCryptoKey == other.currentCryptoKey)
				return hiddenValue == other.hiddenValue;
			else
				return DecryptToBoolWithKey(hiddenValue, currentCryptoKey) == DecryptToBoolWithKey(other.hiddenValue, other.currentCryptoKey);
		}
		public void SetHiddenValue(int value)
		{
			inited = true;
			// The key is reset to the static one, so value must already be encrypted with it, as
			// GetHiddenValue returns it after refreshing.
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			// Clearing this first keeps the InternalDecrypt call below from comparing against a
			// stale fakeValue.
			fakeValueChanged = false;

			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				fakeValue = InternalDecrypt();
				fakeValueChanged = true;
			}
		}
		public static bool DecryptToBool(int value)
		{
			return DecryptToBoolWithKey(value, 0);
		}
		public static bool ToBool(ObscuredBool value)
		{
			return value.InternalDecrypt();
		}
		public static int EncryptBoolWithOffset(bool value, byte cryptoKey)
		{
			if (cryptoKey == 0)
				cryptoKey = ObscuredBool.cryptoKey;

			var encrypted = value ? 213 : 181;
			encrypted ^= cryptoKey;
			return encrypted;
		}
		public bool IsEqualTo(ObscuredBool other)
		{
			if (currentCryptoKey == other.currentCryptoKey)
				return hiddenValue == other.hiddenValue;
			else
				return IsTrueWithKey(hiddenValue, currentCryptoKey) == DecryptToBoolWithKey(other.hiddenValue, other.currentCryptoKey);
		}
		public static int EncryptBoolWithKey(bool value, byte cryptoKey)
		{
			if (cryptoKey == 0)
				cryptoKey = ObscuredBool.cryptoKey;

			// With key 215, true gives 213^215 = 2 and false gives 181^215 = 98. Decrypting XORs
			// the key back, and only 181 (0xB5) reads as false.
			var encrypted = value ? 213 : 181;
			encrypted ^= cryptoKey;
			return encrypted;
		}
		private bool InternalDecrypt()
		{
			if (!inited)
			{
				// for the cases when ObscuredType was created before Init and serialization
				currentCryptoKey = cryptoKey;
				// A default struct has key 0 and hidden value 0, which XOR to 0 and would read as
				// true. This block makes it false instead.
				hiddenValue = EncryptBool(false);
				fakeValue = false;
				fakeValueChanged = true;
				inited = true;
			}

			var val = hiddenValue;
			val ^= currentCryptoKey;
			// Any value other than the false code decrypts as true, including corrupted ones.
			var result = val != 0xB5;
			// A decrypted value that differs from the plain copy means hiddenValue was changed
			// outside these methods.
			if (ObscuredCheatingDetector.IsDetectorRunning && fakeValueChanged && (result != fakeValue))
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			return result;
		}
		public int GetHashCodeOfValue()
		{
			return InternalDecrypt().GetHashCode();
		}
		public void RefreshEncryptionVariant()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = EncryptBoolVariant(InternalDecrypt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}
		public void RandomizeKeyFrom1()
		{
			var tempValue = InternalDecrypt();
			// Unity's int Random.Range leaves out the maximum, so keys fall from 1 to 129 and
			// never reach 0, which the encoders would replace with the static key.
			currentCryptoKey = (byte)UnityEngine.Random.Range(1, 130);
			hiddenValue = EncryptBoolWithAltKey(tempValue, currentCryptoKey);
		}
		public void RandomizeKeyFull()
		{
			var tempValue = InternalDecrypt();
			// Keys here run from 1 to 254.
			currentCryptoKey = (byte)UnityEngine.Random.Range(1, 255);
			hiddenValue = EncryptBoolWithKey(tempValue, currentCryptoKey);
		}
		public static bool ToBoolAlt(ObscuredBool value)
		{
			return value.InternalDecrypt();
		}
		public int GetHiddenValueOffset()
		{
			// Re-encodes under the static key first, so the returned int can be passed back to
			// SetHiddenValue.
			RefreshEncryptionOffset();
			return hiddenValue;
		}
		public void RefreshEncryptionCopy()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = EncryptBoolWithKey(InternalDecrypt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}
		public static bool DecryptToBoolWithKey(int value, byte cryptoKey)
		{
			if (cryptoKey == 0)
				cryptoKey = ObscuredBool.cryptoKey;
			value = value ^ cryptoKey;
			return value != 0xB5;
		}
		public override string ToString()
		{
			return InternalDecrypt().ToString();
		}
		public int GetHiddenValueAlt()
		{
			RefreshEncryptionCopy();
			return hiddenValue;
		}
		public void RefreshEncryptionOffset()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = EncryptBoolWithOffset(InternalDecrypt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}
		/// <summary>
		/// Used to set the default encryption key for newly created ObscuredBool variables and parameters.
		/// </summary>
		/// <param name="newKey">new encryption key</param>
		public static void SetCryptoKey(byte newKey)
		{
			// Existing instances keep their old key until a refresh or a GetHiddenValue call
			// re-encodes them.
			cryptoKey = newKey;
		}
		public static int EncryptBoolVariant(bool value, byte cryptoKey)
		{
			if (cryptoKey == 0)
				cryptoKey = ObscuredBool.cryptoKey;

			var encrypted = value ? 0xD5 : 0xB5;
			encrypted ^= cryptoKey;
			return encrypted;
		}
		public static bool DecryptToBoolDefault(int value)
		{
			return DecryptToBoolWithKey(value, 0);
		}
		public static int EncryptBoolDefault(bool value)
		{
			return EncryptBoolWithAltKey(value, 0);
		}
		public static ObscuredBool FromBoolWithDetector(bool value)
		{
			var val = new ObscuredBool(EncryptBool(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				val.fakeValue = value;
				val.fakeValueChanged = true;
			}
			return val;
		}
		public void SetHiddenValueRaw(int value)
		{
			inited = true;
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValueChanged = false;
			if (ObscuredCheatingDetector.IsDetectorActive())
			{
				fakeValue = InternalDecrypt();
				fakeValueChanged = true;
			}
		}
		public int GetHiddenValue()
		{
			RefreshEncryption();
			return hiddenValue;
		}
		public static ObscuredBool FromBoolWithDetectorAlt(bool value)
		{
			// EncryptBoolDefault gives the same codes as EncryptBool under the static key.
			var val = new ObscuredBool(EncryptBoolDefault(value));
			if (ObscuredCheatingDetector.IsDetectorActive())
			{
				val.fakeValue = value;
				val.fakeValueChanged = true;
			}
			return val;
		}
		public void RandomizeKeyFromOne()
		{
			var tempValue = InternalDecrypt();
			currentCryptoKey = (byte)UnityEngine.Random.Range(1, 10);
			hiddenValue = EncryptBoolWithKey(tempValue, currentCryptoKey);
		}
		public override bool Equals(object obj)
		{
			if (!(obj is ObscuredBool))
				return false;

			return Equals((ObscuredBool)obj);
		}
		public static ObscuredBool FromBoolSilent(bool value)
		{
			var val = new ObscuredBool(EncryptBoolDefault(value));
			if (ObscuredCheatingDetector.IsRunningInstance())
			{
				val.fakeValue = value;
				// fakeValueChanged stays false, so InternalDecrypt skips the tamper comparison for
				// this value until it is set again through SetHiddenValue.
				val.fakeValueChanged = false;
			}
			return val;
		}
	}
}
