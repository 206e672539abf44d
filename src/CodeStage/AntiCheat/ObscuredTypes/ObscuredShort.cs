/*
 * Keeps a short in memory only as its XOR with a key, so the plain number never sits in the
 * struct's fields. A static key seeds each instance's currentCryptoKey. Reads go through the two
 * private decrypt methods, which lazily set up a default struct and, while the cheating detector
 * runs, compare the result with the plain copy in fakeValue and report any mismatch. SyncCryptoKey
 * and ResyncCryptoKey move an instance onto a changed static key, and the Rekey methods move it
 * onto a random one. Arithmetic and factory methods hand back new copies, since the type is a
 * value type.
 */
using System;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;
namespace CodeStage.AntiCheat.ObscuredTypes
{
	 [Serializable]

		 public struct ObscuredShort : IEquatable<ObscuredShort>, IFormattable
		{
			 /// <summary>
			 /// Key this instance's hiddenValue was encrypted with; it can differ from the static
			 /// key after that key changes or after a Rekey call.
			 /// </summary>
			 private short currentCryptoKey;

			 private short hiddenValue;

			 /// <summary>
			 /// Plain copy kept only while the detector runs; 0 means no copy, so a stored value of
			 /// 0 is never cross-checked.
			 /// </summary>
			 private short fakeValue;

			 /// <summary>
			 /// False in a default-constructed struct; the decrypt methods then turn the instance
			 /// into an encrypted 0.
			 /// </summary>
			 private bool inited;

	
		
			 public string FormatWithProvider(IFormatProvider provider)
			{
				return InternalDecryptAlt ().ToString (provider);
			}

		
		
			 public string ToDecryptedString()
			{
				return InternalDecrypt ().ToString ();
			}

		
		
			 public int DecryptedHashCode()
			{
				return InternalDecryptAlt ().GetHashCode ();
			}

		
		
			 /// <summary>
			 /// Syncs first so the returned ciphertext is under the current static key, which is
			 /// the key SetHiddenValue assumes when restoring it.
			 /// </summary>
			 public short GetEncryptedValue ()
			{
				SyncCryptoKey ();
				return hiddenValue;
			}

	
		
			 /// <summary>
			 /// Shared by all instances; a key argument of 0 in the XOR helpers falls back to this
			 /// value.
			 /// </summary>
			 private static short cryptoKey = 214;

	
		
			 public string FormatWithPatternAndProvider(string format, IFormatProvider provider)
			{
				return InternalDecryptAlt ().ToString (format, provider);
			}

			
			
			 public static short EncryptValue(short value)
			{
				return EncryptWithKey (value, 0);
			}
			
			
	
		
			 /// <summary>
			 /// Encrypts with the static key, which is also the key the private constructor records
			 /// as currentCryptoKey, so the pair decrypts correctly.
			 /// </summary>
			 public static ObscuredShort ToObscuredChecked(short value)
			{
				ObscuredShort cryptoDecimal = new ObscuredShort (EncryptValue (value));

				if (ObscuredCheatingDetector.IsDetectorRunning)
				{
					cryptoDecimal.fakeValue = value;
				}

				return cryptoDecimal;
			}

	
		
			 /// <summary>
			 /// Only new encryptions and SyncCryptoKey calls see the new key; existing instances
			 /// keep decrypting with their own currentCryptoKey until synced.
			 /// </summary>
			 public static void SetCryptoKey(short newKey)
			{
				cryptoKey = newKey;
			}

		
		
			
			 public static short ToShort(ObscuredShort input)
			{
				return input.InternalDecrypt();
			}

		
		
			 /// <summary>
			 /// Decrypts with the old key before drawing a new one; reversing the order would lose
			 /// the value. Random.Range with int arguments excludes the upper bound, so keys fall
			 /// in -48..-10.
			 /// </summary>
			 public void RekeyNegative()
			{
				short tempValue = InternalDecryptAlt ();
				currentCryptoKey = (short) UnityEngine.Random.Range (-48, -9);
				hiddenValue = ScrambleWithKey (tempValue, currentCryptoKey);
			}

		
		
			 public short GetHiddenValue ()
			{
				SyncCryptoKey ();
				return hiddenValue;
			}

		
		
			 public string ToPlainString()
			{
				return InternalDecryptAlt ().ToString ();
			}

			
			
	
		
			 public static ObscuredShort ToObscured(short value)
			{
				ObscuredShort cryptoDecimal = new ObscuredShort (EncryptWithDefaultKey (value));

				if (ObscuredCheatingDetector.IsDetectorRunning) {
					cryptoDecimal.fakeValue = value;
				}

				return cryptoDecimal;
			}

	
		
			 /// <summary>
			 /// Does nothing when the keys already match; otherwise it decrypts with the old key
			 /// and re-encrypts under the static one.
			 /// </summary>
			 public void ResyncCryptoKey ()
			{
				if (currentCryptoKey != cryptoKey)
				{
					hiddenValue = ScrambleWithKey (InternalDecryptAlt (), cryptoKey);
					currentCryptoKey = cryptoKey;
				}
			}

		
		
			 public string FormatDecryptedWithProvider(IFormatProvider provider)
			{
				return InternalDecrypt ().ToString (provider);
			}

					 public string ToString(string format, IFormatProvider provider)
			{
				return InternalDecrypt ().ToString (format, provider);
			}

		
		
			 public void RekeyMixed ()
			{
				short tempValue = InternalDecryptAlt ();
				currentCryptoKey = (short) UnityEngine.Random.Range (189, 26);
				hiddenValue = ApplyKey (tempValue, currentCryptoKey);
			}
			
			
	
		
			 /// <summary>
			 /// XOR is its own inverse, so this both encrypts and decrypts: with key 7, 100 becomes
			 /// 99 and 99 becomes 100 again. A key of 0 uses the static key instead.
			 /// </summary>
			 public static short EncryptWithKey(short value, short key)
			{
				if (key == 0) {
					return (short) (value ^ cryptoKey);
				} else {
					return (short) (value ^ key);
				}
			}

	
		
			 public static short ApplyKey(short value, short key)
			{
				if (key == 0) {
					return (short) (value ^ cryptoKey);
				} else {
					return (short) (value ^ key);
				}
			}
			
			
	
		
			 /// <summary>
			 /// XOR with 1 flips only the lowest bit, e.g. 6 becomes 7 and 7 becomes 6.
			 /// </summary>
			 public static short ToggleLowBit(short value)
			{
				return ApplyKey (value, 1);
			}

		
		
			 public string FormatWithPattern(string format)
			{
				return InternalDecrypt ().ToString (format);
			}

		
		
	
		
			 /// <summary>
			 /// Changes the copy passed in and returns it, so the caller must assign the result.
			 /// The sum is computed as int and cast back, so 32767 wraps to -32768. The instance
			 /// keeps its own key rather than moving to the static one.
			 /// </summary>
			 public static ObscuredShort Increment(ObscuredShort input)
			{
				short result = (short) (input.InternalDecrypt () + 1);
				input.hiddenValue = EncryptWithKey (result, input.currentCryptoKey);
				if (ObscuredCheatingDetector.IsDetectorRunning) {
					input.fakeValue = result;
				}
				return input;
			}
			
			
			
	
		
			 public static short ToggleLowBitAlt(short value)
			{
				return MixWithKey (value, 1);
			}

		
		
			 public void RekeyNarrowRange ()
			{
				short tempValue = InternalDecryptAlt ();
				// The range -35..9 can draw 0, in which case the XOR helpers use the static key
				// both when encrypting here and when decrypting later.
				currentCryptoKey = (short) UnityEngine.Random.Range (-35, 10);
				hiddenValue = ScrambleWithKey (tempValue, currentCryptoKey);
			}

			
			
	
		
			 /// <summary>
			 /// Re-encrypts the unchanged value under the same key and refreshes fakeValue, so the
			 /// returned copy holds the same number.
			 /// </summary>
			 public static ObscuredShort UnaryPlus(ObscuredShort input)
			{
				short result = (short) (input.InternalDecrypt () - 0);
				input.hiddenValue = EncryptWithKey (result, input.currentCryptoKey);
				if (ObscuredCheatingDetector.IsRunningInstance ()) {
					input.fakeValue = result;
				}
				return input;
			}

		
		
			 public string FormatWithProviderDirect(IFormatProvider provider)
			{
				return InternalDecrypt ().ToString (provider);
			}

		
		
			 public int HashDecryptedValue()
			{
				return InternalDecryptAlt ().GetHashCode ();
			}

		
		
			 public string FormatDecryptedWithPattern(string format)
			{
				return InternalDecrypt ().ToString (format);
			}

		
		
			 public string FormatCurrentWithProvider(IFormatProvider provider)
			{
				return InternalDecrypt ().ToString (provider);
			}

		
		
			 /// <summary>
			 /// Any boxed value that is not an ObscuredShort, a boxed short included, compares
			 /// unequal.
			 /// </summary>
			 public override bool Equals(object obj)
			{
				if (!(obj is ObscuredShort))
				{
					return false;
				}

				return Equals ((ObscuredShort) obj);
			}

		
		
			 public string FormatWithPatternAlt(string format, IFormatProvider provider)
			{
				return InternalDecrypt ().ToString (format, provider);
			}

		
		
			 /// <summary>
			 /// The range excludes 32767, so every drawn key fits in a short.
			 /// </summary>
			 public void RekeyFullRange ()
			{
				short tempValue = InternalDecrypt ();
				currentCryptoKey = (short) UnityEngine.Random.Range (-32768, 32767);
				hiddenValue = EncryptWithKey (tempValue, currentCryptoKey);
			}

		
		
			 public static short ScrambleLowBit(short value)
			{
				return ScrambleWithKey (value, 1);
			}

						 public static short ScrambleWithKey(short value, short key)
			{
				if (key == 0) {
					return (short) (value ^ cryptoKey);
				} else {
					return (short) (value ^ key);
				}
			}

		
		
			 public void SyncCryptoKey ()
			{
				if (currentCryptoKey != cryptoKey)
				{
					hiddenValue = EncryptWithKey (InternalDecrypt (), cryptoKey);
					currentCryptoKey = cryptoKey;
				}
			}

		
		
			 public string FormatPlainWithProvider(IFormatProvider provider)
			{
				return InternalDecrypt ().ToString (provider);
			}

	
		
			 /// <summary>
			 /// Lazy setup gives default(ObscuredShort) the value 0 under the current static key.
			 /// The detector check is skipped when fakeValue is 0, so it reports only a nonzero
			 /// recorded value that no longer matches the decrypted one.
			 /// </summary>
			 private short InternalDecrypt ()
			{
				if (!inited) {
					currentCryptoKey = cryptoKey;
					hiddenValue = EncryptWithDefaultKey (0);
					fakeValue = 0;
					inited = true;
				}

				short decrypted = EncryptWithKey (hiddenValue, currentCryptoKey);
				if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && decrypted != fakeValue)
				{
					ObscuredCheatingDetector.Instance.OnCheatingDetected ();
				}

				return decrypted;
			}

		
		
	
		
			 public static short EncryptWithDefaultKey(short value)
			{
				return EncryptWithKey (value, 0);
			}

		
		
			 public short GetStoredValue ()
			{
				SyncCryptoKey ();
				return hiddenValue;
			}

		
		
			 /// <summary>
			 /// Hashes the decrypted number, so instances holding the same value under different
			 /// keys hash alike, consistent with Equals.
			 /// </summary>
			 public override int GetHashCode()
			{
				return InternalDecrypt ().GetHashCode ();
			}

		
		
			 /// <summary>
			 /// Under one shared key, ciphertexts match exactly when the values do, so no
			 /// decryption is needed; otherwise each side is decrypted with its own key. No
			 /// detector check happens here.
			 /// </summary>
			 public bool EqualsObscured(ObscuredShort other)
			{
				if (currentCryptoKey == other.currentCryptoKey)
				{
					return hiddenValue == other.hiddenValue;
				}

				return EncryptWithKey (hiddenValue, currentCryptoKey) == EncryptWithKey (other.hiddenValue, other.currentCryptoKey);
			}

	
		
	
		
			 /// <summary>
			 /// Same pattern as Increment; -32768 wraps to 32767.
			 /// </summary>
			 public static ObscuredShort Decrement(ObscuredShort input)
			{
				short result = (short) (input.InternalDecrypt () - 1);
				input.hiddenValue = EncryptWithKey (result, input.currentCryptoKey);
				if (ObscuredCheatingDetector.IsDetectorRunning) {
					input.fakeValue = result;
				}
				return input;
			}
			
			
			
		
			 public static short ToShortDirect(ObscuredShort value)
			{
				return value.InternalDecryptAlt ();
			}

		
		
			 public short GetCipherValue ()
			{
				SyncCryptoKey ();
				return hiddenValue;
			}

		
		
			 /// <summary>
			 /// The argument must be ciphertext under the current static key, such as
			 /// GetEncryptedValue returns, because that key is recorded as currentCryptoKey.
			 /// fakeValue is then taken from the decryption itself, so later edits to hiddenValue
			 /// show up as a mismatch.
			 /// </summary>
			 public void SetHiddenValue(short encrypted)
			{
				inited = true;
				currentCryptoKey = cryptoKey;
				hiddenValue = encrypted;
				fakeValue = 0;

				if (ObscuredCheatingDetector.IsDetectorActive())
				{
					fakeValue = InternalDecryptAlt ();
				}
			}

	
		
			 public static void AssignCryptoKey(short newKey)
			{
				cryptoKey = newKey;
			}

		
		
	
		
			 public static short XorWithKey(short value, short key)
			{
				if (key == 0) {
					return (short) (value ^ cryptoKey);
				} else {
					return (short) (value ^ key);
				}
			}

		
		
			 /// <summary>
			 /// Same comparison as EqualsObscured; it keeps Equals(object) and the IEquatable
			 /// contract value-based.
			 /// </summary>
			 public bool Equals(ObscuredShort other)
			{
				if (currentCryptoKey == other.currentCryptoKey)
				{
					return hiddenValue == other.hiddenValue;
				}

				return EncryptWithKey (hiddenValue, currentCryptoKey) == EncryptWithKey (other.hiddenValue, other.currentCryptoKey);
			}

		
		
			 public static void ReplaceCryptoKey(short newKey)
			{
				cryptoKey = newKey;
			}

		
		
			 public static void OverrideCryptoKey(short newKey)
			{
				cryptoKey = newKey;
			}

		
		
			 public override string ToString()
			{
				return InternalDecrypt ().ToString ();
			}

		
		
			 /// <summary>
			 /// Like SetHiddenValue, but it gates on IsDetectorRunning and records fakeValue
			 /// through InternalDecrypt.
			 /// </summary>
			 public void SetHiddenValueChecked(short encrypted)
			{
				inited = true;
				currentCryptoKey = cryptoKey;
				hiddenValue = encrypted;
				fakeValue = 0;

				if (ObscuredCheatingDetector.IsDetectorRunning)
				{
					fakeValue = InternalDecrypt ();
				}
			}

			 /// <summary>
			 /// Same steps as InternalDecrypt, decrypting through ApplyKey and reaching the
			 /// detector through GetInstanceOne.
			 /// </summary>
			 private short InternalDecryptAlt()
			{
				if (!inited)
				{
					currentCryptoKey = cryptoKey;
					hiddenValue = EncryptWithDefaultKey (0);
					fakeValue = 0;
					inited = true;
				}

				short decrypted = ApplyKey (hiddenValue, currentCryptoKey);
				if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && decrypted != fakeValue)
				{
					ObscuredCheatingDetector.GetInstanceOne ().OnCheatingDetected ();
				}

				return decrypted;
			}

		
		
			 public void SetHiddenValueUninit(short encrypted)
			{
				inited = true;
				currentCryptoKey = cryptoKey;
				hiddenValue = encrypted;
				fakeValue = 0;

				if (ObscuredCheatingDetector.IsDetectorActive())
				{
					fakeValue = InternalDecryptAlt ();
				}
			}

			 /// <summary>
			 /// Takes ciphertext already made with the static key; setting inited stops the decrypt
			 /// methods from overwriting it with an encrypted 0.
			 /// </summary>
			 private ObscuredShort(short value) 
			{
					currentCryptoKey = cryptoKey;
					hiddenValue = value;
					// always inited
					fakeValue = 0;
					inited = true;
			}

		
		
	
		
			 public static short MixWithKey(short value, short key)
			{
				if (key == 0) {
					return (short) (value ^ cryptoKey);
				} else {
					return (short) (value ^ key);
				}
			}

		
		
			 public bool EqualsWithMix(ObscuredShort other)
			{
				if (currentCryptoKey == other.currentCryptoKey)
				{
					return hiddenValue == other.hiddenValue;
				}

				// Both helpers XOR the same way, so this yields the same result as Equals.
				return EncryptWithKey (hiddenValue, currentCryptoKey) == MixWithKey (other.hiddenValue, other.currentCryptoKey);
			}

		
		
			 public void RekeyWideRange ()
			{
				short tempValue = InternalDecryptAlt ();
				// The range -28..193 can also draw 0, which falls back to the static key.
				currentCryptoKey = (short) UnityEngine.Random.Range (-28, 194);
				hiddenValue = ScrambleWithKey (tempValue, currentCryptoKey);
			}

		
		
			 public string FormatStoredWithProvider(IFormatProvider provider)
			{
				return InternalDecrypt ().ToString (provider);
			}

		
		
			 public bool EqualsWithMixedKey(ObscuredShort other)
			{
				if (currentCryptoKey == other.currentCryptoKey)
				{
					return hiddenValue == other.hiddenValue;
				}

				// Mirror of EqualsWithMix with the helpers swapped; the outcome matches Equals.
				return MixWithKey (hiddenValue, currentCryptoKey) == EncryptWithKey (other.hiddenValue, other.currentCryptoKey);
			}
		}
}
