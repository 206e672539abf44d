/*
 * Wraps a long so that memory holds only the value XORed with a key, and can report tampering to
 * ObscuredCheatingDetector. Factory methods such as FromLong encrypt under the shared static key,
 * and every read goes through one of four InternalDecrypt variants. Each variant lazily
 * initialises a default struct, XORs the stored value back and compares it with fakeValue.
 * Changing the static key does not touch existing instances: each keeps its own currentCryptoKey
 * until RefreshCryptoKey or SyncCryptoKey re-encrypts it.
 */
namespace CodeStage.AntiCheat.ObscuredTypes
{
	using System;
	using Detectors;
	using UnityEngine;

	/// <summary>
	/// Serializable, so Unity saves the encrypted fields rather than the plain number, and a
	/// deserialized value decrypts with its own stored key.
	/// </summary>
	[Serializable]
	public struct ObscuredLong : IEquatable<ObscuredLong>, IFormattable
	{
		/// <summary>
		/// The key this instance was encrypted with. A key of 0 is treated throughout as meaning
		/// the current static cryptoKey.
		/// </summary>
		[SerializeField]
		private long currentCryptoKey;
		/// <summary>
		/// The plain value XORed with the key; for example, value 5 under key 12 is stored as 9.
		/// </summary>
		[SerializeField]
		private long hiddenValue;
		/// <summary>
		/// A plain copy, set only while the detector runs. A value of 0 means unset, so a genuine
		/// value of 0 is never checked.
		/// </summary>
		[SerializeField]
		private long fakeValue;
		/// <summary>
		/// False on a default-constructed struct. The decrypt methods then initialise the struct to
		/// an encrypted 0 before reading.
		/// </summary>
		[SerializeField]
		private bool inited;

		/// <summary>
		/// Shared by all instances and used for new values. Changing it leaves existing instances
		/// decryptable, because each one keeps its own currentCryptoKey.
		/// </summary>
		private static long cryptoKey = 444442L;

		/// <summary>
		/// Takes an already encrypted value and stamps it with the current static key. Callers must
		/// have encrypted under that same key.
		/// </summary>
		private ObscuredLong(long value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValue = 0L;
			inited = true;
		}

		public static long ToLong(ObscuredLong value)
		{
			return value.InternalDecrypt();
		}

		public static long ToLongChecked(ObscuredLong value)
		{
			return value.InternalDecryptMixed();
		}

		public static long ToLongRaw(ObscuredLong value)
		{
			return value.InternalDecryptAlt();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is ObscuredLong))
			{
				return false;
			}

			return Equals((ObscuredLong)obj);
		}

		public bool EqualsBoxed(object obj)
		{
			if (!(obj is ObscuredLong))
			{
				return false;
			}

			return EqualsWithKeyCheck((ObscuredLong)obj);
		}

		public bool EqualsBoxedStrict(object obj)
		{
			if (!(obj is ObscuredLong))
			{
				return false;
			}

			return EqualsMixedAlt((ObscuredLong)obj);
		}

		/// <summary>
		/// Re-encrypts under the static key only when the keys differ. For a 0 key, the decrypt
		/// step also resolves to the static key, so the value is preserved.
		/// </summary>
		public void RefreshCryptoKey()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = EncryptWithKey(InternalDecryptAlt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		public void SyncCryptoKey()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = EncryptWithKey(InternalDecrypt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		/// <summary>
		/// Under a shared key XOR is one-to-one, so comparing ciphertexts gives the same answer as
		/// comparing plain values. With different keys, both sides are decrypted first.
		/// </summary>
		public bool Equals(ObscuredLong obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
				return hiddenValue == obj.hiddenValue;

			return XorKeyStandard(hiddenValue, currentCryptoKey) == XorKeyStandard(obj.hiddenValue, obj.currentCryptoKey);
		}

		public bool EqualsWithKeyCheck(ObscuredLong obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
				return hiddenValue == obj.hiddenValue;

			return XorKeyStandard(hiddenValue, currentCryptoKey) == XorKeyOne(obj.hiddenValue, obj.currentCryptoKey);
		}

		public bool EqualsByXorRight(ObscuredLong obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
				return hiddenValue == obj.hiddenValue;

			return XorKeyOne(hiddenValue, currentCryptoKey) == XorWithKey(obj.hiddenValue, obj.currentCryptoKey);
		}

		public bool EqualsBothXored(ObscuredLong obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
				return hiddenValue == obj.hiddenValue;

			return XorKeyOne(hiddenValue, currentCryptoKey) == XorKeyOne(obj.hiddenValue, obj.currentCryptoKey);
		}

		public bool EqualsBothAlt(ObscuredLong obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
				return hiddenValue == obj.hiddenValue;

			return XorKeyAlt(hiddenValue, currentCryptoKey) == XorKeyAlt(obj.hiddenValue, obj.currentCryptoKey);
		}

		public bool EqualsMixedAlt(ObscuredLong obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
				return hiddenValue == obj.hiddenValue;

			return XorKeyAlt(hiddenValue, currentCryptoKey) == XorKeyInvert(obj.hiddenValue, obj.currentCryptoKey);
		}

		/// <summary>
		/// Only the static field changes. Instances created earlier still hold their old key until
		/// they are refreshed.
		/// </summary>
		public static void SetCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void ResetCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void SaveCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void StoreCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void AssignCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		public static void ReplaceCryptoKey(long newKey)
		{
			cryptoKey = newKey;
		}

		/// <summary>
		/// Hashes the decrypted value, so two instances equal under different keys still hash
		/// alike, which keeps Equals and GetHashCode consistent.
		/// </summary>
		public override int GetHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}

		public int GetValueHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}

		public int GetAltHashCode()
		{
			return InternalDecryptChecked().GetHashCode();
		}

		public int GetCoreHashCode()
		{
			return InternalDecryptMixed().GetHashCode();
		}

		/// <summary>
		/// Returns the encrypted form after syncing, not the plain number. Because this is a
		/// struct, the sync persists only when called on a variable, not on a copy.
		/// </summary>
		public long ReadValue()
		{
			SyncCryptoKey();
			return hiddenValue;
		}

		public long ReadValueChecked()
		{
			SyncCryptoKey();
			return hiddenValue;
		}

		public long ReadValueRefreshed()
		{
			SyncCryptoKey();
			return hiddenValue;
		}

		public long ReadValueEncrypted()
		{
			SyncCryptoKey();
			return hiddenValue;
		}

		public long ReadValueSynced()
		{
			RefreshCryptoKey();
			return hiddenValue;
		}

		public long ReadValueAfterUpdate()
		{
			RefreshCryptoKey();
			return hiddenValue;
		}

		/// <summary>
		/// Because the struct is XORed back before the new key is drawn, the plain value survives
		/// the key change.
		/// </summary>
		public void RandomizeCryptoKey()
		{
			long decrypted = InternalDecrypt();
			currentCryptoKey = UnityEngine.Random.Range(47, -118);
			hiddenValue = EncryptWithKey(decrypted, currentCryptoKey);
		}

		public void RandomizeKeyFull()
		{
			long decrypted = InternalDecrypt();
			// UnityEngine.Random.Range with ints excludes the maximum. A draw of 0 still
			// round-trips, since both encrypt and decrypt map key 0 to the static key.
			currentCryptoKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			hiddenValue = EncryptWithKey(decrypted, currentCryptoKey);
		}

		public void RandomizeKeyWide()
		{
			long decrypted = InternalDecryptAlt();
			currentCryptoKey = UnityEngine.Random.Range(85, -125);
			hiddenValue = EncryptWithKey(decrypted, currentCryptoKey);
		}

		/// <summary>
		/// Expects a value already encrypted under the static key. fakeValue is derived by
		/// decrypting it, so the first check after this call always passes.
		/// </summary>
		public void SetValue(long encrypted)
		{
			inited = true;
			currentCryptoKey = cryptoKey;
			hiddenValue = encrypted;
			fakeValue = 0L;
			if (ObscuredCheatingDetector.IsDetectorRunning)
				fakeValue = InternalDecrypt();
		}

		/// <summary>
		/// Passing key 0 selects the static key, so with cryptoKey 12 the value 5 becomes 9.
		/// </summary>
		public static long EncryptValue(long value) { return EncryptWithKey(value, 0L); }
		public static long EncryptValueDefault(long value) { return EncryptWithKey(value, 0L); }
		public static long XorKeyDefault(long value) { return XorKeyStandard(value, 0L); }
		public static long XorKeyWithZero(long value) { return XorKeyOne(value, 0L); }
		/// <summary>
		/// Key 1 is not 0, so this returns value ^ 1, for example 4 becomes 5.
		/// </summary>
		public static long XorKeyWithOne(long value) { return XorKeyInvert(value, 1L); }

		/// <summary>
		/// Plain XOR, so applying it twice with the same key restores the input. All the Xor
		/// helpers below follow this rule except XorKeyFlip.
		/// </summary>
		public static long EncryptWithKey(long value, long key)
		{
			if (key == 0L)
				return value ^ cryptoKey;
			return value ^ key;
		}

		public static long XorKeyStandard(long value, long key)
		{
			if (key == 0L)
				return value ^ cryptoKey;
			return value ^ key;
		}

		public static long XorKeyInvert(long value, long key)
		{
			if (key == 0L)
				return value ^ cryptoKey;
			return value ^ key;
		}

		public static long XorKeyPlain(long value, long key)
		{
			if (key == 0L)
				return value ^ cryptoKey;
			return value ^ key;
		}

		public static long XorWithKey(long value, long key)
		{
			if (key == 0L)
				return value ^ cryptoKey;
			return value ^ key;
		}

		public static long XorKeyAlt(long value, long key)
		{
			if (key == 0L)
				return value ^ cryptoKey;
			return value ^ key;
		}

		/// <summary>
		/// Here key 1, not 0, selects the static key. A key of 0 returns the value unchanged, since
		/// value ^ 0 equals value.
		/// </summary>
		public static long XorKeyFlip(long value, long key)
		{
			if (key == 1L)
				return value ^ cryptoKey;
			return value ^ key;
		}

		public static long XorKeyOne(long value, long key)
		{
			if (key == 0L)
				return value ^ cryptoKey;
			return value ^ key;
		}

		/// <summary>
		/// Initialisation writes to the struct itself, so when the method is reached through a
		/// by-value parameter (as in ToLong) only the copy is initialised.
		/// </summary>
		private long InternalDecrypt()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = EncryptValue(0L);
				fakeValue = 0L;
				inited = true;
			}

			var value = XorKeyStandard(hiddenValue, currentCryptoKey);

			// Reports only when the detector is running and a plain copy was recorded. A mismatch
			// means the encrypted field was changed without going through this type.
			if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0L && value != fakeValue)
				ObscuredCheatingDetector.Instance.OnCheatingDetected();

			return value;
		}

		/// <summary>
		/// Same decryption as InternalDecrypt, but it checks whether the detector runs through
		/// IsRunningInstance().
		/// </summary>
		private long InternalDecryptAlt()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = EncryptValue(0L);
				fakeValue = 0L;
				inited = true;
			}

			var value = XorKeyStandard(hiddenValue, currentCryptoKey);

			if (ObscuredCheatingDetector.IsRunningInstance() && fakeValue != 0L && value != fakeValue)
				ObscuredCheatingDetector.Instance.OnCheatingDetected();

			return value;
		}

		/// <summary>
		/// Decrypts with XorKeyOne and reports through the instance returned by GetInstanceTwo().
		/// </summary>
		private long InternalDecryptChecked()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = EncryptValue(0L);
				fakeValue = 0L;
				inited = true;
			}

			var value = XorKeyOne(hiddenValue, currentCryptoKey);

			if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0L && value != fakeValue)
				ObscuredCheatingDetector.GetInstanceTwo().OnCheatingDetected();

			return value;
		}

		/// <summary>
		/// Decrypts with XorKeyAlt, checks through IsRunningInstance(), and reports through
		/// GetInstanceOne().
		/// </summary>
		private long InternalDecryptMixed()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = EncryptValue(0L);
				fakeValue = 0L;
				inited = true;
			}

			var value = XorKeyAlt(hiddenValue, currentCryptoKey);

			if (ObscuredCheatingDetector.IsRunningInstance() && fakeValue != 0L && value != fakeValue)
				ObscuredCheatingDetector.GetInstanceOne().OnCheatingDetected();

			return value;
		}

		/// <summary>
		/// Encrypts under the static key. The plain copy is kept only if the detector is already
		/// running when the value is created.
		/// </summary>
		public static ObscuredLong FromLong(long value)
		{
			ObscuredLong obscured = new ObscuredLong(EncryptValue(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
				obscured.fakeValue = value;
			return obscured;
		}

		public static ObscuredLong FromLongChecked(long value)
		{
			ObscuredLong obscured = new ObscuredLong(EncryptValue(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
				obscured.fakeValue = value;
			return obscured;
		}

		public static ObscuredLong FromLongWithFake(long value)
		{
			ObscuredLong obscured = new ObscuredLong(EncryptValueDefault(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
				obscured.fakeValue = value;
			return obscured;
		}

		public static ObscuredLong FromLongAlt(long value)
		{
			ObscuredLong obscured = new ObscuredLong(EncryptValueDefault(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
				obscured.fakeValue = value;
			return obscured;
		}

		/// <summary>
		/// Works on the by-value copy: it decrypts, adds 1 and re-encrypts under the copy's
		/// existing key, then returns the copy. The caller must assign the result. Overflow wraps,
		/// following default unchecked long arithmetic.
		/// </summary>
		public static ObscuredLong Increment(ObscuredLong a)
		{
			var result = a.InternalDecrypt() + 1L;
			a.hiddenValue = EncryptWithKey(result, a.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
				a.fakeValue = result;
			return a;
		}

		public static ObscuredLong Decrement(ObscuredLong a)
		{
			var result = a.InternalDecrypt() - 1L;
			a.hiddenValue = EncryptWithKey(result, a.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
				a.fakeValue = result;
			return a;
		}

		/// <summary>
		/// Subtracting 0 leaves the value and ciphertext unchanged. The effect is a detector check
		/// plus, while IsDetectorActive() holds, a refreshed fakeValue.
		/// </summary>
		public static ObscuredLong NormalizeValue(ObscuredLong a)
		{
			var result = a.InternalDecryptChecked() - 0L;
			a.hiddenValue = EncryptWithKey(result, a.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorActive())
				a.fakeValue = result;
			return a;
		}

		/// <summary>
		/// Each formatting call decrypts afresh and so runs a tamper check. The overloads differ
		/// only in which decrypt variant they use and what they pass to long.ToString.
		/// </summary>
		public override string ToString()
		{
			return InternalDecrypt().ToString();
		}

		public string FormatDefault()
		{
			return InternalDecryptMixed().ToString();
		}

		public string FormatCurrent()
		{
			return InternalDecryptMixed().ToString();
		}

		public string FormatCore()
		{
			return InternalDecryptMixed().ToString();
		}

		public string FormatSimple(string format)
		{
			return InternalDecrypt().ToString(format);
		}

		public string FormatPlain(string format)
		{
			return InternalDecrypt().ToString(format);
		}

		public string FormatText(string format)
		{
			return InternalDecrypt().ToString(format);
		}

		public string FormatAltValue(string format)
		{
			return InternalDecryptChecked().ToString(format);
		}

		public string FormatAlt(string format)
		{
			return InternalDecryptChecked().ToString(format);
		}

		public string FormatAltText(string format)
		{
			return InternalDecryptChecked().ToString(format);
		}

		public string FormatDecrypted(string format)
		{
			return InternalDecryptAlt().ToString(format);
		}

		public string FormatWithProvider(IFormatProvider provider)
		{
			return InternalDecrypt().ToString(provider);
		}

		public string FormatProviderAlt(IFormatProvider provider)
		{
			return InternalDecryptChecked().ToString(provider);
		}

		public string FormatAltProvider(IFormatProvider provider)
		{
			return InternalDecryptChecked().ToString(provider);
		}

		/// <summary>
		/// Implements IFormattable, so string interpolation and composite formatting show the plain
		/// number rather than the encrypted field.
		/// </summary>
		public string ToString(string format, IFormatProvider provider)
		{
			return InternalDecrypt().ToString(format, provider);
		}

		public string FormatWithProviderAlt(string format, IFormatProvider provider)
		{
			return InternalDecrypt().ToString(format, provider);
		}

		public string FormatCheckedProvider(string format, IFormatProvider provider)
		{
			return InternalDecrypt().ToString(format, provider);
		}

		/// <summary>
		/// Formats the value decrypted through InternalDecryptMixed, so a mismatch is reported
		/// through GetInstanceOne().
		/// </summary>
		public string FormatValue(string format, IFormatProvider provider)
		{
			return InternalDecryptMixed().ToString(format, provider);
		}

		public string FormatChecked(string format, IFormatProvider provider)
		{
			return InternalDecryptMixed().ToString(format, provider);
		}
	}
}
