/*
 * Stores a char as its XOR with a per-instance key and rebuilds the plain value on each read. The
 * creation helpers XOR the input with the shared static key and record that key in the instance.
 * The read paths XOR the stored char with the instance key again, and the arithmetic, formatting,
 * hashing and equality members all go through those read paths. While ObscuredCheatingDetector
 * runs, a plain copy kept in fakeValue is compared against each decrypted read, and a mismatch
 * reports cheating. Changing the static key leaves existing values under their old key until one
 * of the re-encrypt methods moves them to it.
 */
using System;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Use as a replacement of default char type to make it's value hard to hack.
	/// Value is being encrypted while stored in memory and decrypted on access.
	/// </summary>
	[Serializable]
	public struct ObscuredChar : IEquatable<ObscuredChar>
	{
		// compound crypto key
		private char currentCryptoKey;
		// intentionally hidden value
		private char hiddenValue;
		// fake value for cheating detection
		private char fakeValue;
		/// <summary>
		/// False in a default-constructed struct. The decrypt helpers then lazily turn the value
		/// into an encrypted '\0' under the static key before reading.
		/// </summary>
		private bool inited;

		// single crypto key for all encrypted values in project
		private static char cryptoKey = '—';

		/// <summary>
		/// Takes an already encrypted char. Callers must have XORed it with the static key, because
		/// that is the key recorded as currentCryptoKey.
		/// </summary>
		private ObscuredChar(char value)
		{
			this.currentCryptoKey = cryptoKey;
			this.hiddenValue = value;
			this.fakeValue = (char)0;
			this.inited = true;
		}

		/// <summary>
		/// Each of these setters only replaces the static key. Existing instances keep decoding
		/// with their own currentCryptoKey until they are re-encrypted.
		/// </summary>
		public static void SetGlobalCryptoKey(char newKey)
		{
			cryptoKey = newKey;
		}

		public static void AssignCryptoKey(char newKey)
		{
			cryptoKey = newKey;
		}

		public static void StoreCryptoKey(char newKey)
		{
			cryptoKey = newKey;
		}

		public static void UpdateCryptoKey(char newKey)
		{
			cryptoKey = newKey;
		}

		public static void ChangeCryptoKey(char newKey)
		{
			cryptoKey = newKey;
		}

		/// <summary>
		/// All the XOR helpers below behave the same way: a zero key falls back to the static key,
		/// so an instance whose currentCryptoKey is zero is read and written under whatever the
		/// static key is at that moment. XOR is its own inverse, so one helper both encrypts and
		/// decrypts: 'A' (65) with key 5 gives 68, and 68 with key 5 gives 65 again.
		/// </summary>
		public static char XorCharsPlain(char value, char key)
		{
			if (key == (char)0) 
			    return (char)(value ^ cryptoKey);

			return (char)(value ^ key);
		}

		public static char XorCharsAlt(char value, char key)
		{
			if (key == (char)0) 
			    return (char)(value ^ cryptoKey);

			return (char)(value ^ key);
		}

		public static char XorCharsBase(char value, char key)
		{
			if (key == (char)0) 
			    return (char)(value ^ cryptoKey);

			return (char)(value ^ key);
		}

		public static char XorCharsWithKey(char value, char key)
		{
			if (key == (char)0) 
			    return (char)(value ^ cryptoKey);

			return (char)(value ^ key);
		}

		public static char XorChars(char value, char key)
		{
			if (key == (char)0) 
			    return (char)(value ^ cryptoKey);

			return (char)(value ^ key);
		}

		public static char XorCharsRaw(char value, char key)
		{
			if (key == (char)0) 
			    return (char)(value ^ cryptoKey);

			return (char)(value ^ key);
		}

		public static char XorCharsMain(char value, char key)
		{
			if (key == (char)0) 
			    return (char)(value ^ cryptoKey);

			return (char)(value ^ key);
		}

		/// <summary>
		/// Passing zero forces the static key, so this encrypts under the shared key.
		/// </summary>
		public static char XorCharWithZero(char value)
		{
			return XorCharsMain(value, '\0');
		}

		/// <summary>
		/// Each re-encrypt method first decrypts with the old instance key, then XORs with the
		/// static key and records it. The order matters: updating currentCryptoKey first would
		/// decode with the wrong key. Nothing happens when the keys already match.
		/// </summary>
		public void ReencryptWithCheck()
		{
			if (this.currentCryptoKey != cryptoKey)
			{
				this.hiddenValue = XorCharsBase(this.InternalDecryptLegacy(), cryptoKey);
				this.currentCryptoKey = cryptoKey;
			}
		}

		public void ReencryptIfKeyChanged()
		{
			if (this.currentCryptoKey != cryptoKey)
			{
				this.hiddenValue = XorCharsWithKey(this.InternalDecrypt(), cryptoKey);
				this.currentCryptoKey = cryptoKey;
			}
		}

		public void ReencryptFromDecrypted()
		{
			if (this.currentCryptoKey != cryptoKey)
			{
				this.hiddenValue = XorCharsWithKey(this.InternalDecryptAlt(), cryptoKey);
				this.currentCryptoKey = cryptoKey;
			}
		}

		public void ReencryptAfterRead()
		{
			if (this.currentCryptoKey != cryptoKey)
			{
				this.hiddenValue = XorCharsMain(this.InternalDecrypt(), cryptoKey);
				this.currentCryptoKey = cryptoKey;
			}
		}

		public void ReencryptCopy()
		{
			if (this.currentCryptoKey != cryptoKey)
			{
				this.hiddenValue = XorCharsMain(this.InternalDecrypt(), cryptoKey);
				this.currentCryptoKey = cryptoKey;
			}
		}

		/// <summary>
		/// Returns the stored char only after moving it to the static key, so raw values from any
		/// instance share one key.
		/// </summary>
		public char GetRawValue()
		{
			this.ReencryptIfKeyChanged();
			return this.hiddenValue;
		}

		public char GetRawValueSynced()
		{
			this.ReencryptCopy();
			return this.hiddenValue;
		}

		public char GetRawValueRefreshed()
		{
			this.ReencryptWithCheck();
			return this.hiddenValue;
		}

		public char GetRawValueForced()
		{
			this.ReencryptAfterRead();
			return this.hiddenValue;
		}

		public char GetRawValueAligned()
		{
			this.ReencryptAfterRead();
			return this.hiddenValue;
		}

		/// <summary>
		/// The given char is read with the instance's existing currentCryptoKey, which this method
		/// does not change. fakeValue is refreshed from the new value only while the detector runs.
		/// </summary>
		public void SetRawValue(char encrypted)
		{
			inited = true;
			hiddenValue = encrypted;
			if (ObscuredCheatingDetector.IsDetectorRunning)
				fakeValue = this.InternalDecrypt();
		}

		/// <summary>
		/// Decrypts before replacing the key, so the value survives the key swap.
		/// </summary>
		public void RandomizeCryptoKey()
		{
			char decrypted = this.InternalDecrypt();
			// Unity's integer Random.Range excludes its upper bound, so the key falls between 1
			// and 65534 and is never zero, which keeps the zero-key fallback out of play.
			this.currentCryptoKey = (char)UnityEngine.Random.Range(1, (int)char.MaxValue);
			this.hiddenValue = XorCharsPlain(decrypted, this.currentCryptoKey);
		}

		public void RandomizeCryptoKeyAlt()
		{
			char decrypted = this.InternalDecryptLegacy();
			this.currentCryptoKey = (char)UnityEngine.Random.Range(0, (int)-199);
			this.hiddenValue = XorCharsAlt(decrypted, this.currentCryptoKey);
		}

		/// <summary>
		/// Here the range starts at 0, so the new key can be zero, in which case the XOR helpers
		/// use the static key instead.
		/// </summary>
		public void RandomizeKeyFromValue()
		{
			char decrypted = this.InternalDecrypt();
			this.currentCryptoKey = (char)UnityEngine.Random.Range(0, (int)65535);
			this.hiddenValue = XorCharsMain(decrypted, this.currentCryptoKey);
		}

		// char to safe_char
		public static ObscuredChar ConvertFromChar(char value)
		{
			// The value is encrypted under the static key, which the constructor also records, so
			// a later read undoes it.
			ObscuredChar returnValue = new ObscuredChar(XorCharWithZero(value));

			// The plain copy is kept only while the detector runs. Otherwise fakeValue stays zero
			// and reads skip the comparison.
			if (ObscuredCheatingDetector.IsDetectorRunning)
				returnValue.fakeValue = value;

			return returnValue;
		}

		// char to safe_char
		public static ObscuredChar ConvertFromCharAlt(char value)
		{
			ObscuredChar returnValue = new ObscuredChar(XorCharWithZero(value));

			if (ObscuredCheatingDetector.IsDetectorRunning)
				returnValue.fakeValue = value;

			return returnValue;
		}

		// char to safe_char
		public static ObscuredChar ConvertFromCharChecked(char value)
		{
			ObscuredChar returnValue = new ObscuredChar(XorCharWithZero(value));

			if (ObscuredCheatingDetector.IsRunningInstance())
				returnValue.fakeValue = value;

			return returnValue;
		}

		// char to safe_char
		public static ObscuredChar ConvertFromCharSafe(char value)
		{
			ObscuredChar returnValue = new ObscuredChar(XorCharWithZero(value));

			if (ObscuredCheatingDetector.IsRunningInstance())
				returnValue.fakeValue = value;

			return returnValue;
		}

		// safe_char to char
		public static char ConvertToChar(ObscuredChar value)
		{
			// Conversions receive the struct by value, so lazy initialisation done during
			// decryption lands on the copy, not on the caller's variable.
			return value.InternalDecryptAlt();
		}

		// safe_char to char
		public static char ConvertToCharDecrypted(ObscuredChar value)
		{
			return value.InternalDecryptAlt();
		}

		// safe_char to char
		public static char ConvertToCharChecked(ObscuredChar value)
		{
			return value.InternalDecryptLegacy();
		}

		// safe_char to char
		public static char ConvertToCharUnchecked(ObscuredChar value)
		{
			return value.InternalDecryptAlt();
		}

		// safe_char to char
		public static char ConvertToCharFromEncrypted(ObscuredChar value)
		{
			return value.InternalDecrypt();
		}

		// safe_char to char
		public static char ConvertToCharSafe(ObscuredChar value)
		{
			return value.InternalDecryptAlt();
		}

		/// <summary>
		/// Subtracts zero, so the value is unchanged, yet it is still re-encrypted under the same
		/// key and fakeValue is refreshed.
		/// </summary>
		public static ObscuredChar PreserveIncrement(ObscuredChar input)
		{
		    char result = (char)(input.InternalDecryptLegacy() - 0);

			input.hiddenValue = XorCharsPlain(result, input.currentCryptoKey);

			if (ObscuredCheatingDetector.IsDetectorRunning)
				input.fakeValue = result;

			return input;
		}

		// safe_char++;
		public static ObscuredChar IncrementValue(ObscuredChar input)
		{
            char result = (char)(input.InternalDecrypt() + 1);

			input.hiddenValue = XorCharsRaw(result, input.currentCryptoKey);

			if (ObscuredCheatingDetector.IsDetectorRunning)
				input.fakeValue = result;

			return input;
		}

		// safe_char++;
		public static ObscuredChar IncrementValueAlt(ObscuredChar input)
		{
            char result = (char)(input.InternalDecrypt() + 1);

			input.hiddenValue = XorCharsMain(result, input.currentCryptoKey);

			if (ObscuredCheatingDetector.IsDetectorRunning)
				input.fakeValue = result;

			return input;
		}

		// safe_char++;
		public static ObscuredChar IncrementOperator(ObscuredChar input)
		{
            char result = (char)(input.InternalDecryptAlt() + 1);

			input.hiddenValue = XorCharsAlt(result, input.currentCryptoKey);

			if (ObscuredCheatingDetector.IsDetectorRunning)
				input.fakeValue = result;

			return input;
		}

		// safe_char -= 1; 
		public static ObscuredChar DecrementValue(ObscuredChar input)
		{
            char result = (char)(input.InternalDecrypt() - 1);

			input.hiddenValue = XorCharsMain(result, input.currentCryptoKey);

			if (ObscuredCheatingDetector.IsDetectorRunning)
				input.fakeValue = result;

			return input;
		}

		// safe_char -= 1; 
		public static ObscuredChar DecrementValueChecked(ObscuredChar input)
		{
            char result = (char)(input.InternalDecryptLegacy() - 1);

			input.hiddenValue = XorCharsWithKey(result, input.currentCryptoKey);

			if (ObscuredCheatingDetector.IsDetectorRunning)
				input.fakeValue = result;

			return input;
		}

		public string DecryptedString()
		{
			return this.InternalDecryptAlt().ToString();
		}

		public string DecryptedText()
		{
			return this.InternalDecryptAlt().ToString();
		}

		public string DecryptedStringUnchecked()
		{
			return this.InternalDecrypt().ToString();
		}

		/// <summary>
		/// Formats the decrypted char, so the text shows the plain value rather than the stored
		/// one.
		/// </summary>
		public string FormatValue(IFormatProvider provider)
		{
			return this.InternalDecrypt().ToString(provider);
		}

		public string FormatDecrypted(IFormatProvider provider)
		{
			return this.InternalDecryptLegacy().ToString(provider);
		}

		public string FormatWithProvider(IFormatProvider provider)
		{
			return this.InternalDecryptAlt().ToString(provider);
		}

		public int HashOfValue()
		{
			return this.InternalDecryptAlt().GetHashCode();
		}

		public override string ToString()
		{
			return this.InternalDecrypt().ToString();
		}

		/// <summary>
		/// Hashes the decrypted char, so equal values held under different keys hash alike,
		/// matching Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return this.InternalDecrypt().GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is ObscuredChar))
				return false;

			return this.Equals((ObscuredChar)obj);
		}

		public bool Equals(ObscuredChar other)
		{
			// Under one key XOR is a one-to-one mapping, so comparing the stored chars is enough;
			// for example, key 5 turns 'A' into 68 on both sides.
			if (this.currentCryptoKey == other.currentCryptoKey)
			{
				return this.hiddenValue == other.hiddenValue;
			}
			else
			{
				// With different keys, each side is decrypted with its own key before comparing.
				// This path runs neither the cheat check nor lazy initialisation.
				return XorCharsMain(this.hiddenValue, this.currentCryptoKey) ==
						XorCharsMain(other.hiddenValue, other.currentCryptoKey);
			}
		}

		public bool EqualsBoxed(object other)
		{
			if (!(other is ObscuredChar))
				return false;

			return this.EqualsObscured((ObscuredChar)other);
		}

		/// <summary>
		/// The other equality variants follow the same two-case rule, using XOR helpers that all
		/// behave identically.
		/// </summary>
		public bool EqualsObscured(ObscuredChar other)
		{
			if (this.currentCryptoKey == other.currentCryptoKey)
			{
				return this.hiddenValue == other.hiddenValue;
			}
			else
			{
				return XorCharsRaw(this.hiddenValue, this.currentCryptoKey) ==
						XorCharsAlt(other.hiddenValue, other.currentCryptoKey);
			}
		}

		public bool IsEquivalentTo(ObscuredChar other)
		{
			if (this.currentCryptoKey == other.currentCryptoKey)
			{
				return this.hiddenValue == other.hiddenValue;
			}
			else
			{
				return XorCharsPlain(this.hiddenValue, this.currentCryptoKey) ==
						XorCharsRaw(other.hiddenValue, other.currentCryptoKey);
			}
		}

		public bool MatchesEncrypted(ObscuredChar other)
		{
			if (this.currentCryptoKey == other.currentCryptoKey)
			{
				return this.hiddenValue == other.hiddenValue;
			}
			else
			{
				return XorCharsRaw(this.hiddenValue, this.currentCryptoKey) ==
						XorChars(other.hiddenValue, other.currentCryptoKey);
			}
		}

		public bool IsSameAs(ObscuredChar other)
		{
			if (this.currentCryptoKey == other.currentCryptoKey)
			{
				return this.hiddenValue == other.hiddenValue;
			}
			else
			{
				return XorCharsMain(this.hiddenValue, this.currentCryptoKey) ==
						XorCharsBase(other.hiddenValue, other.currentCryptoKey);
			}
		}

		/// <summary>
		/// The three decrypt helpers share one shape: initialise if needed, XOR with the instance
		/// key, then compare with fakeValue. InternalDecryptAlt queries the detector through
		/// IsRunningInstance and GetInstanceTwo instead of IsDetectorRunning and Instance.
		/// </summary>
		private char InternalDecrypt()
		{
			if (!inited)
			{
				this.currentCryptoKey = cryptoKey;
				this.hiddenValue = XorCharWithZero('\0');
				this.fakeValue = (char)0;
				this.inited = true;
			}

			char retVal = XorCharsMain(this.hiddenValue, this.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				// A zero fakeValue means no plain copy was recorded, so the check is skipped; as a
				// result, a stored '\0' is never checked.
				if (this.fakeValue != (char)0 && retVal != this.fakeValue)
					ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}

			return retVal;
		}

		private char InternalDecryptAlt()
		{
			if (!inited)
			{
				this.currentCryptoKey = cryptoKey;
				this.hiddenValue = XorCharWithZero('\0');
				this.fakeValue = (char)0;
				this.inited = true;
			}

			char retVal = XorCharsWithKey(this.hiddenValue, this.currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunningInstance())
			{
				if (this.fakeValue != (char)0 && retVal != this.fakeValue)
					ObscuredCheatingDetector.GetInstanceTwo().OnCheatingDetected();
			}
			return retVal;
		}

		private char InternalDecryptLegacy()
		{
			if (!inited)
			{
				this.currentCryptoKey = cryptoKey;
				this.hiddenValue = XorCharWithZero('\0');
				this.fakeValue = (char)0;
				this.inited = true;
			}

			char retVal = XorCharsMain(this.hiddenValue, this.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				if (this.fakeValue != (char)0 && retVal != this.fakeValue)
					ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}

			return retVal;
		}
	}
}
