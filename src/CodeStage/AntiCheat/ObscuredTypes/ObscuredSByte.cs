/*
 * Keeps an sbyte in memory only as its XOR with a per-instance key, and optionally keeps a plain
 * shadow copy in fakeValue that the ObscuredCheatingDetector compares with each decrypted result.
 * Values come in through the static Wrap factories or the Assign methods. They go out through the
 * ToSByte, formatting, string and hash methods, all of which call one of the private decrypt
 * helpers, and each helper first turns a default (never initialised) struct into an encrypted
 * zero. The static cryptoKey is shared by every instance: XorWithKeyDefault encrypts with it, a
 * key of zero stands for it, and the Sync methods move an instance onto it. Operator helpers take
 * the struct by value and return the changed copy, so callers must use the returned value.
 */
namespace CodeStage.AntiCheat.ObscuredTypes
{
	using System;
	using CodeStage.AntiCheat.Detectors;

	/// <summary>
	/// Protects inner value from being easily read / modified by cheaters.
	/// </summary>
	[Serializable]
	public struct ObscuredSByte : IEquatable<ObscuredSByte>, IFormattable
	{
		/// <summary>
		/// Key that hiddenValue is currently XORed with; a value of zero makes the XOR helpers fall
		/// back to the static cryptoKey, so such an instance follows any later key change.
		/// </summary>
		private sbyte currentCryptoKey;
		/// <summary>
		/// Stores real hidden value.
		/// </summary>
		private sbyte hiddenValue;
		/// <summary>
		/// Stores fake value, which is usually equals to real value and used for cheating detection.
		/// </summary>
		private sbyte fakeValue;
		/// <summary>
		/// Indicates whether this instance was inited with a real value or not.
		/// Used only for cheating detection.
		/// </summary>
		private bool inited;

		public string DecryptToString()
		{
			return InternalDecryptAlt().ToString();
		}

		/// <summary>
		/// Decrypts hiddenValue and raises a detection through GetInstanceThree() when
		/// IsRunningInstance() is true and a non-zero fakeValue disagrees with the result; it
		/// differs from InternalDecrypt only in which detector checks it uses.
		/// </summary>
		private sbyte InternalDecryptChecked()
		{
			if (!inited)
			{
				// A default struct has every field zero, so it is set up here as an encrypted zero
				// under the static key before its first read; later reads skip this block because
				// inited stays true.
				currentCryptoKey = cryptoKey;
				hiddenValue = XorWithKeyDefault((sbyte)0);
				fakeValue = 0;
				inited = true;
			}
			sbyte result = XorWithKeyChecked(hiddenValue, currentCryptoKey);
			// A fakeValue of zero counts as "no shadow value", so a stored zero is never checked;
			// e.g. shadow 5 with a decrypted 7 reports cheating, while shadow 0 with a decrypted 7
			// does not.
			if (ObscuredCheatingDetector.IsRunningInstance() && fakeValue != 0 && result != fakeValue)
			{
				ObscuredCheatingDetector.GetInstanceThree().OnCheatingDetected();
			}
			return result;
		}

		/// <summary>
		/// Returns the ciphertext re-keyed to the current static key, so the byte can be stored and
		/// later handed back to one of the Assign methods while that key is unchanged.
		/// </summary>
		public sbyte GetHiddenValue()
		{
			SyncWithCryptoKeyStrict();
			return hiddenValue;
		}

		public sbyte GetHiddenValueResynced()
		{
			SyncWithCryptoKey();
			return hiddenValue;
		}

		public string ToString(string format, System.IFormatProvider formatProvider)
		{
			return InternalDecrypt().ToString(format,formatProvider);
		}

		/// <summary>
		/// Same key means XOR is a one-to-one map, so equal ciphertexts mean equal values and no
		/// decryption is needed; with different keys both sides are decrypted and compared. Neither
		/// branch touches the detector or the lazy initialisation.
		/// </summary>
		public bool IsEqualTo(ObscuredSByte obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
			{
				return hiddenValue == obj.hiddenValue;
			}
			return XorWithKey(hiddenValue, currentCryptoKey) == XorWithKeyChecked(obj.hiddenValue, obj.currentCryptoKey);
		}

		public int GetDecryptedHashCode()
		{
			return InternalDecryptAlt().GetHashCode();
		}

		/// <summary>
		/// Shared default key for all instances; changing it does not re-encrypt existing values,
		/// which keep their own currentCryptoKey until synced.
		/// </summary>
		private static sbyte cryptoKey = 112;

		/// <summary>
		/// Randomizes internal crypto key and encrypts current value with it.
		/// </summary>
		public void ReencryptWithRandomKey()
		{
			// Decrypt with the old key first, since after the key is replaced the old ciphertext
			// can no longer be read. Unity's integer Random.Range excludes its upper bound, so
			// this key lies in -128..126, and a drawn zero makes the value follow the static key.
			sbyte temp = InternalDecrypt();
			currentCryptoKey = (sbyte)UnityEngine.Random.Range((int)sbyte.MinValue, (int)sbyte.MaxValue);
			hiddenValue = XorWithKeyChecked(temp, currentCryptoKey);
		}

		/// <summary>
		/// Compares decrypted values when keys differ, which matches GetHashCode hashing the
		/// decrypted value, so equal instances hash alike.
		/// </summary>
		public bool Equals(ObscuredSByte obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
			{
				return hiddenValue == obj.hiddenValue;
			}
			return XorWithKeyChecked(hiddenValue, currentCryptoKey) == XorWithKeyChecked(obj.hiddenValue, obj.currentCryptoKey);
		}

		public string FormatValue(string format, System.IFormatProvider formatProvider)
		{
			return InternalDecryptFake().ToString(format,formatProvider);
		}

		public void AssignHiddenValue(sbyte encrypted)
		{
			// inited is set before anything is decrypted; otherwise the decrypt helper would treat
			// the struct as default and overwrite the hiddenValue just assigned.
			inited = true;
			hiddenValue = encrypted;
			// The passed byte is decrypted with the existing currentCryptoKey, so it must have
			// been encrypted under that key (e.g. as returned by GetHiddenValue).
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				fakeValue = InternalDecryptFake();
			}
		}

		public bool DiffersFromObject(object obj)
		{
			// The is test is also false for null, so a null argument counts as different.
			if (!(obj is ObscuredSByte))
			{
				return true;
			}
			return !CompareEncrypted((ObscuredSByte)obj);
		}

		/// <summary>
		/// XOR is its own inverse, so this one routine both encrypts and decrypts; e.g. value 5
		/// with key 112 gives 117, and 117 with key 112 gives 5 again.
		/// </summary>
		public static sbyte XorWithKey(sbyte value, sbyte key)
		{
			if (key == 0)
			{
				return (sbyte)(value ^ cryptoKey);
			}
			return (sbyte)(value ^ key);
		}

		public string FormatWithSpec(string format)
		{
			return InternalDecryptFake().ToString(format);
		}

		public override string ToString()
		{
			return InternalDecrypt().ToString();
		}

		/// <summary>
		/// Takes an already encrypted byte and records it as encrypted under the static key, with
		/// no shadow value.
		/// </summary>
		private ObscuredSByte(sbyte value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValue = 0;
			inited = true;
		}

		/// <summary>
		/// Encrypts with the static key, e.g. 5 becomes 5 ^ 112 = 117 with the default key, and
		/// stores the plain value as shadow only while a detector instance is running.
		/// </summary>
		public static ObscuredSByte WrapPlainValue(sbyte value)
		{
			ObscuredSByte obscured = new ObscuredSByte(XorWithKeyDefault(value));
			if (ObscuredCheatingDetector.IsRunningInstance())
			{
				obscured.fakeValue = value;
			}
			return obscured;
		}

		public string ToPlainString()
		{
			return InternalDecryptAlt().ToString();
		}

		public static ObscuredSByte DecrementOperator(ObscuredSByte input)
		{
			// The subtraction is done in int and cast back, which wraps in C#'s default unchecked
			// context: -128 minus 1 becomes 127.
			sbyte decrypted = (sbyte)(input.InternalDecrypt() - 1);
			input.hiddenValue = XorWithKeyChecked(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				input.fakeValue = decrypted;
			}
			return input;
		}

		public static sbyte ToSByteValue(ObscuredSByte value)
		{
			return value.InternalDecrypt();
		}

		public string FormatStrictValue(string format, System.IFormatProvider formatProvider)
		{
			return InternalDecryptAlt().ToString(format,formatProvider);
		}

		/// <summary>
		/// The struct is a copy, so the caller's variable changes only if it assigns the returned
		/// value back.
		/// </summary>
		public static ObscuredSByte IncrementOperator(ObscuredSByte input)
		{
			// 127 + 1 wraps to -128 after the cast; the result is re-encrypted under the
			// instance's own key, which stays the same.
			sbyte decrypted = (sbyte)(input.InternalDecryptAlt() + 1);
			input.hiddenValue = XorWithKey(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				input.fakeValue = decrypted;
			}
			return input;
		}

		public static ObscuredSByte IncrementOperatorAlt(ObscuredSByte input)
		{
			sbyte decrypted = (sbyte)(input.InternalDecryptFake() + 1);
			input.hiddenValue = XorWithKey(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				input.fakeValue = decrypted;
			}
			return input;
		}

		public static sbyte ToSByteUnchecked(ObscuredSByte value)
		{
			return value.InternalDecryptAlt();
		}

		/// <summary>
		/// Key 1 is non-zero, so this XORs with 1 itself instead of falling back to the static key.
		/// </summary>
		public static sbyte XorWithOne(sbyte value)
		{
			return XorWithKey(value, 1);
		}

		private sbyte InternalDecryptFake()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = XorWithKeyDefault((sbyte)0);
				fakeValue = 0;
				inited = true;
			}
			sbyte result = XorWithKeyChecked(hiddenValue, currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunningInstance() && fakeValue != 0 && result != fakeValue)
			{
				ObscuredCheatingDetector.GetInstanceThree().OnCheatingDetected();
			}
			return result;
		}

		public bool CompareEncrypted(ObscuredSByte obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
			{
				return hiddenValue == obj.hiddenValue;
			}
			return XorWithKeyChecked(hiddenValue, currentCryptoKey) == XorWithKeyChecked(obj.hiddenValue, obj.currentCryptoKey);
		}

		/// <summary>
		/// Hashes the decrypted value, so two instances holding the same number under different
		/// keys hash alike; hashing also runs the detector check.
		/// </summary>
		public override int GetHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}

		/// <summary>
		/// Affects only later encryptions, instances whose key is zero, and the Sync methods;
		/// values already keyed to the old static key still decrypt correctly.
		/// </summary>
		public static void SetCryptoKey(sbyte newKey)
		{
			cryptoKey = newKey;
		}

		public static ObscuredSByte DecrementOperatorAlt(ObscuredSByte input)
		{
			sbyte decrypted = (sbyte)(input.InternalDecryptAlt() - 1);
			input.hiddenValue = XorWithKeyChecked(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				input.fakeValue = decrypted;
			}
			return input;
		}

		public string ToPlainStringAlt()
		{
			return InternalDecryptAlt().ToString();
		}

		/// <summary>
		/// Decrypts with the current key before replacing it, then re-encrypts with a key drawn
		/// from Unity's Random.Range.
		/// </summary>
		public void ReencryptWithNegativeKey()
		{
			sbyte temp = InternalDecrypt();
			currentCryptoKey = (sbyte)UnityEngine.Random.Range(-14, -31);
			hiddenValue = XorWithKeyChecked(temp, currentCryptoKey);
		}

		public int GetPlainHashCode()
		{
			return InternalDecrypt().GetHashCode();
		}

		public int GetFakeHashCode()
		{
			return InternalDecryptFake().GetHashCode();
		}

		public static ObscuredSByte WrapValueDetected(sbyte value)
		{
			ObscuredSByte obscured = new ObscuredSByte(XorWithKeyDefault(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				obscured.fakeValue = value;
			}
			return obscured;
		}

		public void AssignValueInited(sbyte encrypted)
		{
			inited = true;
			hiddenValue = encrypted;
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				fakeValue = InternalDecrypt();
			}
		}

		public static ObscuredSByte WrapSByte(sbyte value)
		{
			ObscuredSByte obscured = new ObscuredSByte(XorWithKeyDefault(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				obscured.fakeValue = value;
			}
			return obscured;
		}

		/// <summary>
		/// Same lazy setup and XOR as InternalDecrypt, with the detector consulted through
		/// IsDetectorRunning and Instance.
		/// </summary>
		private sbyte InternalDecryptAlt()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = XorWithKeyDefault((sbyte)0);
				fakeValue = 0;
				inited = true;
			}
			// With currentCryptoKey zero this uses the static key, so the result depends on the
			// static key at the moment of reading.
			sbyte result = XorWithKey(hiddenValue, currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && result != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return result;
		}

		public string FormatCheckedValue(string format, System.IFormatProvider formatProvider)
		{
			return InternalDecryptChecked().ToString(format,formatProvider);
		}

		public string FormatDecryptedValue(string format, System.IFormatProvider formatProvider)
		{
			return InternalDecryptFlagged().ToString(format,formatProvider);
		}

		public string FormatDecryptedValueAlt(string format, System.IFormatProvider formatProvider)
		{
			return InternalDecryptFlagged().ToString(format,formatProvider);
		}

		public string FormatPlainValue(System.IFormatProvider formatProvider)
		{
			return InternalDecrypt().ToString(formatProvider);
		}

		public static ObscuredSByte WrapXoredValue(sbyte value)
		{
			ObscuredSByte obscured = new ObscuredSByte(XorWithOne(value));
			if (ObscuredCheatingDetector.IsRunningInstance())
			{
				obscured.fakeValue = value;
			}
			return obscured;
		}

		public string FormatFakeValue(string format)
		{
			return InternalDecryptFake().ToString(format);
		}

		/// <summary>
		/// Same steps and detector calls as InternalDecrypt; the formatting and flagged helpers
		/// route through it.
		/// </summary>
		private sbyte InternalDecryptFlagged()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = XorWithKeyDefault((sbyte)0);
				fakeValue = 0;
				inited = true;
			}
			sbyte result = XorWithKeyChecked(hiddenValue, currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && result != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return result;
		}

		public bool IsEqualToXor(ObscuredSByte obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
			{
				return hiddenValue == obj.hiddenValue;
			}
			return XorWithKey(hiddenValue, currentCryptoKey) == XorWithKey(obj.hiddenValue, obj.currentCryptoKey);
		}

		public string FormatFlaggedValue(string format, System.IFormatProvider formatProvider)
		{
			return InternalDecryptFlagged().ToString(format,formatProvider);
		}

		/// <summary>
		/// Reads through InternalDecryptFake, so a shadow mismatch is reported before the value is
		/// re-keyed.
		/// </summary>
		public void ReencryptWithMixedKey()
		{
			sbyte temp = InternalDecryptFake();
			currentCryptoKey = (sbyte)UnityEngine.Random.Range(-31, 12);
			hiddenValue = XorWithKeyChecked(temp, currentCryptoKey);
		}

		/// <summary>
		/// Order matters: the value is decrypted with the old currentCryptoKey and re-encrypted
		/// with the static key, and only then is the field overwritten, since doing it first would
		/// decrypt with the wrong key.
		/// </summary>
		public void SyncWithCryptoKeyStrict()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = XorWithKeyChecked(InternalDecryptAlt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		public static ObscuredSByte IncrementOperatorChecked(ObscuredSByte input)
		{
			sbyte decrypted = (sbyte)(input.InternalDecrypt() + 1);
			input.hiddenValue = XorWithKeyChecked(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				input.fakeValue = decrypted;
			}
			return input;
		}

		public static sbyte ToSByteFast(ObscuredSByte value)
		{
			return value.InternalDecryptAlt();
		}

		/// <summary>
		/// Passes key zero, so the XOR helper substitutes the static cryptoKey.
		/// </summary>
		public static sbyte XorWithKeyDefault(sbyte value)
		{
			return XorWithKeyChecked(value, (sbyte)0);
		}

		/// <summary>
		/// Does nothing when the instance already uses the static key, so calling it repeatedly is
		/// harmless.
		/// </summary>
		public void SyncWithCryptoKey()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = XorWithKeyChecked(InternalDecrypt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		public static void SetCryptoKeyAlt(sbyte newKey)
		{
			cryptoKey = newKey;
		}

		public string FormatStrictValueOnly(System.IFormatProvider formatProvider)
		{
			return InternalDecryptAlt().ToString(formatProvider);
		}

		public static ObscuredSByte IncrementOperatorFake(ObscuredSByte input)
		{
			sbyte decrypted = (sbyte)(input.InternalDecrypt() + 1);
			input.hiddenValue = XorWithKey(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunningInstance())
			{
				input.fakeValue = decrypted;
			}
			return input;
		}

		/// <summary>
		/// Encrypts passed value with passed key.
		/// </summary>
		public static sbyte XorWithKeyChecked(sbyte value, sbyte key)
		{
			// Identical to XorWithKey, including the zero-key fallback to the static cryptoKey.
			if (key == 0)
			{
				return (sbyte)(value ^ cryptoKey);
			}
			return (sbyte)(value ^ key);
		}

		public static ObscuredSByte DecrementOperatorChecked(ObscuredSByte input)
		{
			sbyte decrypted = (sbyte)(input.InternalDecryptFlagged() - 1);
			input.hiddenValue = XorWithKeyChecked(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				input.fakeValue = decrypted;
			}
			return input;
		}

		public static ObscuredSByte WrapFlaggedValue(sbyte value)
		{
			ObscuredSByte obscured = new ObscuredSByte(XorWithOneMarked(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				obscured.fakeValue = value;
			}
			return obscured;
		}

		/// <summary>
		/// Returns false for null or any other type, and otherwise compares without decrypting when
		/// both keys match.
		/// </summary>
		public bool IsEqualToObject(object obj)
		{
			if (!(obj is ObscuredSByte))
			{
				return false;
			}
			return CompareEncrypted((ObscuredSByte)obj);
		}

		/// <summary>
		/// Unboxes and delegates to the typed Equals, so the same key-aware comparison applies.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is ObscuredSByte))
			{
				return false;
			}
			return Equals((ObscuredSByte)obj);
		}

		public sbyte GetSyncedHiddenValue()
		{
			SyncWithCryptoKeyAlt();
			return hiddenValue;
		}

		/// <summary>
		/// The main decrypt path: sets up a default struct, XORs with the instance key, then
		/// reports a mismatch against a non-zero shadow value to the running detector.
		/// </summary>
		private sbyte InternalDecrypt()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = XorWithKeyDefault((sbyte)0);
				fakeValue = 0;
				inited = true;
			}
			sbyte result = XorWithKeyChecked(hiddenValue, currentCryptoKey);
			// The check runs on every read, so any reader, including ToString and GetHashCode, can
			// trigger the detector callback.
			if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && result != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return result;
		}

		public void ReencryptWithOffsetKey()
		{
			sbyte temp = InternalDecryptAlt();
			currentCryptoKey = (sbyte)UnityEngine.Random.Range(-50, -58);
			hiddenValue = XorWithKeyChecked(temp, currentCryptoKey);
		}

		public static sbyte XorWithOneFlag(sbyte value)
		{
			return XorWithKey(value, 1);
		}

		public bool IsEqualToDefault(ObscuredSByte obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
			{
				return hiddenValue == obj.hiddenValue;
			}
			return XorWithKeyChecked(hiddenValue, currentCryptoKey) == XorWithKeyChecked(obj.hiddenValue, obj.currentCryptoKey);
		}

		public static sbyte ToSByteChecked(ObscuredSByte value)
		{
			return value.InternalDecryptChecked();
		}

		public static sbyte ToSByteDirect(ObscuredSByte value)
		{
			return value.InternalDecryptAlt();
		}

		/// <summary>
		/// Same re-keying as SyncWithCryptoKey, reading through InternalDecryptAlt and encrypting
		/// with XorWithKey.
		/// </summary>
		public void SyncWithCryptoKeyAlt()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = XorWithKey(InternalDecryptAlt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		public static sbyte XorWithOneMarked(sbyte value)
		{
			return XorWithKey(value, 1);
		}

		public bool IsEqualToXorRaw(ObscuredSByte obj)
		{
			if (currentCryptoKey == obj.currentCryptoKey)
			{
				return hiddenValue == obj.hiddenValue;
			}
			return XorWithKey(hiddenValue, currentCryptoKey) == XorWithKey(obj.hiddenValue, obj.currentCryptoKey);
		}

		/// <summary>
		/// Adding zero leaves the number unchanged, so this rewrites the same ciphertext under the
		/// same key and refreshes the shadow only when IsDetectorActive() returns true.
		/// </summary>
		public static ObscuredSByte UnaryPlusOperator(ObscuredSByte input)
		{
			sbyte decrypted = (sbyte)(input.InternalDecryptFlagged() + 0);
			input.hiddenValue = XorWithKey(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorActive())
			{
				input.fakeValue = decrypted;
			}
			return input;
		}

		public static void SetCryptoKeyStatic(sbyte newKey)
		{
			cryptoKey = newKey;
		}

		/// <summary>
		/// As in the other Assign methods, inited is set first so the decrypt call below does not
		/// reset hiddenValue.
		/// </summary>
		public void AssignValueUnlocked(sbyte encrypted)
		{
			inited = true;
			hiddenValue = encrypted;
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				fakeValue = InternalDecryptAlt();
			}
		}

		public string FormatPlainText(string format)
		{
			return InternalDecrypt().ToString(format);
		}

		public string FormatPlainProvider(System.IFormatProvider formatProvider)
		{
			return InternalDecrypt().ToString(formatProvider);
		}

		public string ToFlaggedString()
		{
			return InternalDecryptFlagged().ToString();
		}

		public static ObscuredSByte WrapFlaggedValueAlt(sbyte value)
		{
			ObscuredSByte obscured = new ObscuredSByte(XorWithOneMarked(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				obscured.fakeValue = value;
			}
			return obscured;
		}

		/// <summary>
		/// Non-ObscuredSByte arguments, null included, count as different; otherwise the result is
		/// the negation of IsEqualTo.
		/// </summary>
		public bool DiffersFromObjectAlt(object obj)
		{
			if (!(obj is ObscuredSByte))
			{
				return true;
			}
			return !IsEqualTo((ObscuredSByte)obj);
		}

		public void AssignValueInitedPlain(sbyte encrypted)
		{
			inited = true;
			hiddenValue = encrypted;
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				fakeValue = InternalDecrypt();
			}
		}

		public bool DiffersFromObjectChecked(object obj)
		{
			if (!(obj is ObscuredSByte))
			{
				return true;
			}
			return !IsEqualTo((ObscuredSByte)obj);
		}
	}
}
