/*
 * Keeps a string in memory only as its XOR-transformed UTF-16 bytes and decodes it again on each
 * read. A static key is shared by all instances, while each instance records in currentCryptoKey
 * the key its bytes were made with, so changing the global key does not break decoding until
 * SyncKeyNoRaw re-encodes. When the cheating detector is running, fakeValue holds a plain copy,
 * and every decode through EncryptDecrypt reports cheating if the result differs from it. Equality
 * compares the raw bytes when both keys match and otherwise compares decoded strings.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public sealed class ObscuredString
	{
		[SerializeField] private string currentCryptoKey;
		[SerializeField] private byte[] hiddenValue;
		[SerializeField] private string fakeValue;
		[SerializeField] private bool inited;
		private static string cryptoKey = "4441";

		private ObscuredString()
		{
		}

		private ObscuredString(byte[] value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValue = null;
			inited = true;
		}

		#region static stuff

		public static void SetGlobalKey(string newKey)
		{
			cryptoKey = newKey;
		}

		public static string XorTransformDefault(string value)
		{
			return XorTransform(value, string.Empty);
		}

		/// <summary>
		/// XOR with the same key is its own inverse, so this both encodes and decodes. The key
		/// repeats: with a 4-char key, value index 4 uses key[0] again. Null or empty input gives
		/// an empty string, and an empty key falls back to the global key.
		/// </summary>
		public static string XorTransform(string value, string key)
		{
			if (string.IsNullOrEmpty(value)) return string.Empty;
			if (string.IsNullOrEmpty(key)) key = cryptoKey;

			int keyLen = key.Length;
			int valueLen = value.Length;

			var result = new char[valueLen];
			for (var i = 0; i < valueLen; ++i)
			{
				result[i] = (char)(value[i] ^ key[i % keyLen]);
			}

			return new string(result);
		}

		#endregion

		#region public members

		/// <summary>
		/// Re-encodes under the current global key only when this instance was encoded with a
		/// different one.
		/// </summary>
		public void SyncKeyNoRaw()
		{
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = InternalEncrypt(EncryptDecrypt());
				currentCryptoKey = cryptoKey;
			}
		}

		public void RandomizeCryptoKey()
		{
			var decrypted = EncryptDecrypt();
			// The new key is the decimal text of a random int, so it differs from the global key,
			// and a later SyncKeyNoRaw re-encodes back under the global key.
			currentCryptoKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
			hiddenValue = InternalEncrypt(decrypted, currentCryptoKey);
		}

		/// <summary>
		/// Returns the encoded form under the global key, not the plain value.
		/// </summary>
		public string GetValueSynced()
		{
			SyncKeyNoRaw();
			return KeepAsString(hiddenValue);
		}

		/// <summary>
		/// Takes text already encoded with this instance's key. The plain copy is refreshed so that
		/// later decodes compare against the new value.
		/// </summary>
		public void SetRawStringTwo(string encrypted)
		{
			inited = true;
			hiddenValue = KeepAsBytes(encrypted);
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				fakeValue = EncryptDecrypt();
			}
		}

		public string GetValueDecrypted()
		{
			return EncryptDecrypt();
		}

		#endregion

		#region encryption/decryption stuff

		private string EncryptDecrypt()
		{
			// Serialized or default-constructed instances arrive uninitialised and become an
			// encoded empty string here.
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = InternalEncrypt(string.Empty);
				fakeValue = string.Empty;
				inited = true;
			}

			var key = currentCryptoKey;

			if (string.IsNullOrEmpty(key)) key = cryptoKey;

			var result = XorTransform(KeepAsString(hiddenValue), key);
			// An empty fakeValue skips the check, so empty values are never compared.
			if (ObscuredCheatingDetector.IsDetectorRunning && !string.IsNullOrEmpty(fakeValue) && result != fakeValue)
			{
				ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return result;
		}

		private static byte[] InternalEncrypt(string value)
		{
			return InternalEncrypt(value, cryptoKey);
		}

		private static byte[] InternalEncrypt(string value, string key)
		{
			return KeepAsBytes(XorTransform(value, key));
		}

		private static string KeepAsString(byte[] source)
		{
			// Two bytes per char: 6 bytes give 3 chars, using the machine's byte order.
			var result = new char[source.Length / 2];
			Buffer.BlockCopy(source, 0, result, 0, source.Length);
			return new string(result);
		}

		private static byte[] KeepAsBytes(string source)
		{
			var result = new byte[source.Length * 2];
			Buffer.BlockCopy(source.ToCharArray(), 0, result, 0, result.Length);
			return result;
		}

		private static bool BytesArraysEquals(byte[] first, byte[] second)
		{
			if (first == second) return true;
			if (first == null || second == null) return false;
			if (first.Length != second.Length) return false;

			for (var i = 0; i < first.Length; ++i)
			{
				if (first[i] != second[i]) return false;
			}
			return true;
		}

		#endregion

		#region conversion

		public static ObscuredString FromPlainStringDirect(string value)
		{
			if (value == null) return null;

			var result = new ObscuredString(InternalEncrypt(value));
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				// Null maps to null, while an empty string becomes an empty byte array.
				result.fakeValue = value;
			}
			return result;
		}

		public static string ToPlainStringOrNull(ObscuredString value)
		{
			if (ValuesEqualNullSafe(value, null)) return null;
			return value.EncryptDecrypt();
		}

		#endregion

		#region string comparsion

		public static bool ValuesEqualNullSafe(ObscuredString first, ObscuredString second)
		{
			if (ReferenceEquals(first, second)) return true;
			if (first == null || second == null) return false;

			// Same key means same bytes exactly when the plain values match, which avoids
			// decoding.
			if (first.currentCryptoKey == second.currentCryptoKey)
			{
				return BytesArraysEquals(first.hiddenValue, second.hiddenValue);
			}
			return string.Equals(first.EncryptDecrypt(), second.EncryptDecrypt());
		}

		public static bool ValuesNotEqual(ObscuredString first, ObscuredString second)
		{
			return !ValuesEqualNullSafe(first, second);
		}

		/// <summary>
		/// <para>Determines whether the specified object and the current encrypted string are equal.</para>
		/// <para>Returns false no matter the value of the specified object if it isn't ObscuredString.</para>
		/// </summary>
		/// <param name="anObject">An object variable to compare.</param>
		/// <returns>true if the obj parameter is an ObscuredString and has same value as current; otherwise, false.</returns>
		public override bool Equals(object anObject)
		{
			if (anObject is ObscuredString) return EqualsObscured((ObscuredString) anObject);
			else return false;
		}

		/// <summary>
		/// Determines whether the specified string and the value of the current encrypted string are equal.
		/// </summary>
		/// <param name="other">A string variable to compare.</param>
		/// <returns>true if the two strings have the same value; otherwise, false.</returns>
		public bool EqualsObscured(ObscuredString other)
		{
			if (ValuesEqualNullSafe(other, null)) return false;
			if (currentCryptoKey == other.currentCryptoKey)
			{
				return BytesArraysEquals(hiddenValue, other.hiddenValue);
			}
			else
			{
				return string.Equals(EncryptDecrypt(), other.EncryptDecrypt());
			}
		}

		public bool EqualsWithComparerNull(ObscuredString other, StringComparison comparisonType)
		{
			if (ValuesEqualNullSafe(other, null)) return false;
			// Options such as ignoring case cannot work on encoded bytes, so both sides are always
			// decoded.
			return string.Equals(EncryptDecrypt(), other.EncryptDecrypt(), comparisonType);
		}

		#endregion

		public override string ToString()
		{
			return EncryptDecrypt();
		}

		public override int GetHashCode()
		{
			// Hashes the plain value, so instances with equal values but different keys hash
			// alike, as Equals requires.
			return EncryptDecrypt().GetHashCode();
		}
	}
}
