/*
 * Holds a Quaternion as four encrypted integer components, so the plain value never sits in the
 * struct, and decrypts it on every read through GetDecrypted. Assigning a Quaternion encrypts it
 * with the static key that all instances share. While the cheating detector runs, a plain copy is
 * kept and compared with each decrypted read, and a mismatch is reported. Each instance records
 * the key its data was encrypted with, so one value can be re-keyed alone, and
 * RefreshRawValueUniform brings it back to the shared key before raw data is handed out.
 */
namespace CodeStage.AntiCheat.ObscuredTypes
{
	using UnityEngine;
	using System;
	using Detectors;

	[Serializable]
	public struct ObscuredQuaternion
	{
		/// <summary>
		/// Changing the shared key affects only later encryptions, because each instance keeps its
		/// own key in currentCryptoKey.
		/// </summary>
		private static int cryptoKey = 120205;
		private static readonly Quaternion initialFakeValue = Quaternion.identity;

		[SerializeField] private int currentCryptoKey;
		[SerializeField] private RawEncryptedQuaternion hiddenValue;
		/// <summary>
		/// Plain copy used for tamper checks; while it equals identity, no check is made.
		/// </summary>
		[SerializeField] private Quaternion fakeValue;
		/// <summary>
		/// Stays false in a default struct, and GetDecrypted then fills the fields with an
		/// encrypted identity before decrypting.
		/// </summary>
		[SerializeField] private bool inited;

		private ObscuredQuaternion(RawEncryptedQuaternion value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValue = initialFakeValue;
			inited = true;
		}

		public static void SetGlobalCryptoKey(int newKey)
		{
			cryptoKey = newKey;
		}

		public static RawEncryptedQuaternion EncryptDefaultKey(Quaternion value)
		{
			return EncryptUniform(value, 0);
		}

		public static RawEncryptedQuaternion EncryptUniform(Quaternion value, int key)
		{
			// A key of 0 selects the shared key, so 0 cannot act as a key of its own.
			if (key == 0)
			{
				key = cryptoKey;
			}

			RawEncryptedQuaternion result;

			result.x = ObscuredFloat.ToEncryptedBitsWithKey(value.x, key);
			result.y = ObscuredFloat.ToEncryptedBitsWithKey(value.y, key);
			result.z = ObscuredFloat.ToEncryptedBitsWithKey(value.z, key);
			result.w = ObscuredFloat.ToEncryptedBitsWithKey(value.w, key);

			return result;
		}

		public static Quaternion DecryptDefaultKey(RawEncryptedQuaternion value)
		{
			return DecryptUniform(value, 0);
		}

		public static Quaternion DecryptUniform(RawEncryptedQuaternion value, int key)
		{
			if (key == 0)
			{
				key = cryptoKey;
			}

			Quaternion result;

			result.x = ObscuredFloat.DecryptBits(value.x, key);
			result.y = ObscuredFloat.DecryptBits(value.y, key);
			result.z = ObscuredFloat.DecryptBits(value.z, key);
			result.w = ObscuredFloat.DecryptBits(value.w, key);

			return result;
		}

		public void RekeyFromReadFullRange()
		{
			// Decrypt with the old key before replacing it, or the stored bits could no longer be
			// read.
			var decrypted = GetDecrypted();

			currentCryptoKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			hiddenValue = EncryptUniform(decrypted, currentCryptoKey);
		}

		public static implicit operator ObscuredQuaternion(Quaternion value)
		{
			var obscured = new ObscuredQuaternion(EncryptDefaultKey(value));
			// Without a running detector, fakeValue stays identity, which turns off the comparison
			// in GetDecrypted.
			if (ObscuredCheatingDetector.IsDetectorRunning)
				obscured.fakeValue = value;

			return obscured;
		}

		public static implicit operator Quaternion(ObscuredQuaternion value)
		{
			return value.GetDecrypted();
		}

		private Quaternion GetDecrypted()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = EncryptDefaultKey(initialFakeValue);
				fakeValue = initialFakeValue;
				inited = true;
			}

			Quaternion value;

			value.x = ObscuredFloat.DecryptBits(hiddenValue.x, currentCryptoKey);
			value.y = ObscuredFloat.DecryptBits(hiddenValue.y, currentCryptoKey);
			value.z = ObscuredFloat.DecryptBits(hiddenValue.z, currentCryptoKey);
			value.w = ObscuredFloat.DecryptBits(hiddenValue.w, currentCryptoKey);

			// An identity fakeValue skips the check, so stored identity values are never compared.
			if (ObscuredCheatingDetector.IsDetectorRunning && !fakeValue.Equals(initialFakeValue))
			{
				if (!QuaternionEquals(value, fakeValue))
				{
					ObscuredCheatingDetector.Instance.OnCheatingDetected();
				}
			}

			return value;
		}

		private bool QuaternionEquals(Quaternion first, Quaternion second)
		{
			float epsilon = ObscuredCheatingDetector.Instance.quaternionEpsilon;
			// Components are compared one at a time against a tolerance rather than exactly, so
			// small float drift between the two copies is not reported.
			return Math.Abs(first.x - second.x) < epsilon &&
				   Math.Abs(first.y - second.y) < epsilon &&
				   Math.Abs(first.z - second.z) < epsilon &&
				   Math.Abs(first.w - second.w) < epsilon;
		}

		public void RefreshRawValueUniform()
		{
			// Re-encrypts only when this value's key differs from the shared key.
			if (currentCryptoKey != cryptoKey)
			{
				hiddenValue = EncryptUniform(GetDecrypted(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		public RawEncryptedQuaternion GetRawValueUniform()
		{
			RefreshRawValueUniform();
			return hiddenValue;
		}

		public void SetRawInitialized(RawEncryptedQuaternion encrypted)
		{
			inited = true;
			// The incoming bits are taken to be encrypted with the shared key.
			if (currentCryptoKey == 0)
			{
				fakeValue = initialFakeValue;
			}
			currentCryptoKey = cryptoKey;
			hiddenValue = encrypted;
			if (ObscuredCheatingDetector.IsDetectorRunning)
			{
				fakeValue = GetDecrypted();
			}
		}

		public override int GetHashCode()
		{
			// Hashes the decrypted value, so equal quaternions stored under different keys hash
			// alike.
			return GetDecrypted().GetHashCode();
		}

		public override string ToString()
		{
			return GetDecrypted().ToString();
		}

		public string FormatReadWithSpec(string format)
		{
			return GetDecrypted().ToString(format);
		}

		[Serializable]
		public struct RawEncryptedQuaternion
		{
			public int x;
			public int y;
			public int z;
			public int w;
		}
	}
}
