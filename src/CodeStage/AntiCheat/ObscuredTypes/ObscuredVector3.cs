/*
 * Stores a Vector3 as three encrypted ints, each float component converted by ObscuredFloat with
 * an int key, and decrypts it on every read. Each instance keeps the key its bits were encrypted
 * with, while a static global key is used for new values. ReencryptIfKeyChanged and GetRawValue
 * move an instance onto the current global key. While ObscuredCheatingDetector runs, a plain copy
 * is kept beside the encrypted value, and a read that finds the two more than vector3Epsilon apart
 * reports cheating. The arithmetic and comparison helpers decode, work on plain Vector3 values and
 * re-encrypt results through FromVector3.
 */
using UnityEngine;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// An encrypted/obscured version of <seealso cref="UnityEngine.Vector3"/> struct with some similarities.
	/// </summary>
	/// <seealso cref="UnityEngine.Vector3"/>
	[System.Serializable]
	public struct ObscuredVector3
	{
		/// <summary>
		/// Every decrypt uses this key. It can differ from the static cryptoKey after
		/// SetGlobalCryptoKey or RandomizeCryptoKeyFull.
		/// </summary>
		[SerializeField]
		private int currentCryptoKey;
		[SerializeField]
		private RawEncryptedVector3 hiddenValue;
		
		/// <summary>
		/// This plain copy is written only while the detector runs. A zero vector here turns the
		/// cross-check off.
		/// </summary>
		[SerializeField]
		private Vector3 fakeValue;
		/// <summary>
		/// A default-constructed struct has this false, so InternalDecode first stores an encrypted
		/// zero vector under the global key.
		/// </summary>
		[SerializeField]
		private bool inited;
		
		private static readonly Vector3 initialFakeValue = Vector3.zero;
		private static int cryptoKey = 120207;

		/// <summary>
		/// The global key is recorded as the instance key, so value must already be encrypted with
		/// it. FromVector3 sets fakeValue afterwards.
		/// </summary>
		private ObscuredVector3(RawEncryptedVector3 value)
		{
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValue = initialFakeValue;

			inited = true;
		}

		public float x
		{
			get
			{
				var realValue = DecryptFloatField(hiddenValue.x);
				// The check is skipped while the whole fake vector is zero, not just its x
				// component.
				if (ObscuredCheatingDetector.IsDetectorRunning && !fakeValue.Equals(initialFakeValue))
				{
					// The test is strict, so a difference exactly equal to vector3Epsilon is not
					// reported.
					if (Mathf.Abs(realValue - fakeValue.x) > ObscuredCheatingDetector.Instance.vector3Epsilon)
						ObscuredCheatingDetector.Instance.OnCheatingDetected();
				}

				return realValue;
			}
			set
			{
				// This encrypts with the instance key, keeping all three components under one key.
				// fakeValue.x is updated only while the detector runs.
				hiddenValue.x = EncryptFloatField(value);
				if (ObscuredCheatingDetector.IsDetectorRunning)
					fakeValue.x = value;
			}
		}

		public float y
		{
			get
			{
				var realValue = DecryptFloatField(hiddenValue.y);
				if (ObscuredCheatingDetector.IsDetectorRunning && !fakeValue.Equals(initialFakeValue))
				{
					if (Mathf.Abs(realValue - fakeValue.y) > ObscuredCheatingDetector.Instance.vector3Epsilon)
						ObscuredCheatingDetector.Instance.OnCheatingDetected();
				}

				return realValue;
			}
			set
			{
				hiddenValue.y = EncryptFloatField(value);
				if (ObscuredCheatingDetector.IsDetectorRunning)
					fakeValue.y = value;
			}
		}

		public float z
		{
			get
			{
				var realValue = DecryptFloatField(hiddenValue.z);
				if (ObscuredCheatingDetector.IsDetectorRunning && !fakeValue.Equals(initialFakeValue))
				{
					if (Mathf.Abs(realValue - fakeValue.z) > ObscuredCheatingDetector.Instance.vector3Epsilon)
						ObscuredCheatingDetector.Instance.OnCheatingDetected();
				}

				return realValue;
			}
			set
			{
				hiddenValue.z = EncryptFloatField(value);
				if (ObscuredCheatingDetector.IsDetectorRunning)
					fakeValue.z = value;
			}
		}

		/// <summary>
		/// Indexes 0, 1 and 2 go to x, y and z through the checked properties. Any other index,
		/// such as 3 or -1, throws.
		/// </summary>
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0:
						return x;
					case 1:
						return y;
					case 2:
						return z;
					default:
						throw new System.IndexOutOfRangeException("Invalid ObscuredVector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0:
						x = value;
						break;
					case 1:
						y = value;
						break;
					case 2:
						z = value;
						break;
					default:
						throw new System.IndexOutOfRangeException("Invalid ObscuredVector3 index!");
				}
			}
		}

		/// <summary>
		/// Both branches end with the instance key: when the two keys differ currentCryptoKey is
		/// chosen, and otherwise they are equal. Bits encrypted before a global key change
		/// therefore still decrypt.
		/// </summary>
		private float DecryptFloatField(int obscuredValue)
		{
			int currentKey = cryptoKey;
			if (currentCryptoKey != cryptoKey)
			{
				currentKey = currentCryptoKey;
			}

			var value = ObscuredFloat.DecryptBits(obscuredValue, currentKey);
			return value;
		}

		private int EncryptFloatField(float value)
		{
			var obscured = ObscuredFloat.ToEncryptedBitsWithKey(value, currentCryptoKey);
			return obscured;
		}
		
		/// <summary>
		/// For a match, every component must differ by strictly less than vector3Epsilon.
		/// </summary>
		private bool CompareVector3s(Vector3 a, Vector3 b)
		{
			return (Mathf.Abs(a.x - b.x) < ObscuredCheatingDetector.Instance.vector3Epsilon)
					&& (Mathf.Abs(a.y - b.y) < ObscuredCheatingDetector.Instance.vector3Epsilon)
					&& (Mathf.Abs(a.z - b.z) < ObscuredCheatingDetector.Instance.vector3Epsilon);
		}

		/// <summary>
		/// Every helper below reads through this method. It initializes a default struct if needed,
		/// decrypts with the instance key and checks the result against fakeValue.
		/// </summary>
		private Vector3 InternalDecode()
		{
			if (!inited)
			{
				currentCryptoKey = cryptoKey;
				hiddenValue = Encrypt(initialFakeValue, cryptoKey);
				fakeValue = initialFakeValue;
				inited = true;
			}

			Vector3 decoded;
			decoded.x = DecryptFloatField(hiddenValue.x);
			decoded.y = DecryptFloatField(hiddenValue.y);
			decoded.z = DecryptFloatField(hiddenValue.z);

			if (ObscuredCheatingDetector.IsDetectorRunning && !fakeValue.Equals(Vector3.zero))
			{
				if (!CompareVector3s(decoded, fakeValue))
					ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}

			return decoded;
		}
		
		#region operators, overrides, utility
		/// <summary>
		/// Operands are passed by value, so any lazy initialization inside InternalDecode does not
		/// reach the caller's variables. Results are always encrypted with the global key.
		/// </summary>
		public static ObscuredVector3 Add(ObscuredVector3 v1, ObscuredVector3 v2)
		{
			return FromVector3(v1.InternalDecode() + v2.InternalDecode());
		}

		public static ObscuredVector3 Add(ObscuredVector3 v1, Vector3 v2)
		{
			return FromVector3(v1.InternalDecode() + v2);
		}

		public static ObscuredVector3 Add(Vector3 v1, ObscuredVector3 v2)
		{
			return FromVector3(v1 + v2.InternalDecode());
		}

		public static ObscuredVector3 Subtract4(ObscuredVector3 v1, ObscuredVector3 v2)
		{
			return FromVector3(v1.InternalDecode() - v2.InternalDecode());
		}

		public static ObscuredVector3 Subtract(ObscuredVector3 v1, Vector3 v2)
		{
			return FromVector3(v1.InternalDecode() - v2);
		}

		public static ObscuredVector3 Subtract2(Vector3 v1, ObscuredVector3 v2)
		{
			return FromVector3(v1 - v2.InternalDecode());
		}

		public static ObscuredVector3 Negate(ObscuredVector3 v)
		{
			return FromVector3(-v.InternalDecode());
		}

		public static ObscuredVector3 Multiply3(ObscuredVector3 v, float d)
		{
			return FromVector3(v.InternalDecode() * d);
		}

		public static ObscuredVector3 Multiply(float d, ObscuredVector3 v)
		{
			return FromVector3(d * v.InternalDecode());
		}

		/// <summary>
		/// A d of 0 does not throw: float division yields infinite or NaN components, and these are
		/// encrypted as they are.
		/// </summary>
		public static ObscuredVector3 Divide(ObscuredVector3 v, float d)
		{
			return FromVector3(v.InternalDecode() / d);
		}

		/// <summary>
		/// Decoded vectors are compared with Vector3's own operators, not by raw bits. Two
		/// instances under different keys can still be equal.
		/// </summary>
		public static bool IsEqual(ObscuredVector3 lhs, ObscuredVector3 rhs)
		{
			return lhs.InternalDecode() == rhs.InternalDecode();
		}

		public static bool NotEquals(ObscuredVector3 lhs, ObscuredVector3 rhs)
		{
			return lhs.InternalDecode() != rhs.InternalDecode();
		}

		public static bool IsEqualVector(ObscuredVector3 lhs, Vector3 rhs)
		{
			return lhs.InternalDecode() == rhs;
		}

		public static bool NotEquals(ObscuredVector3 lhs, Vector3 rhs)
		{
			return lhs.InternalDecode() != rhs;
		}

		public static bool IsEqualVectorOnLeftAltTwo(Vector3 lhs, ObscuredVector3 rhs)
		{
			return lhs == rhs.InternalDecode();
		}

		public static bool NotEquals(Vector3 lhs, ObscuredVector3 rhs)
		{
			return lhs != rhs.InternalDecode();
		}

		public static Vector3 ToVector3(ObscuredVector3 value)
		{
			return value.InternalDecode();
		}

		public static ObscuredVector3 FromVector3(Vector3 value)
		{
			var obscured = new ObscuredVector3(Encrypt(value, cryptoKey));
			if (ObscuredCheatingDetector.IsDetectorRunning)
				obscured.fakeValue = value;
			return obscured;
		}

		/// <summary>
		/// An ObscuredVector3 argument is decoded first. Any other object, a plain Vector3
		/// included, goes to Vector3.Equals unchanged.
		/// </summary>
		public override bool Equals(object obj)
		{
			return InternalDecode().Equals(obj is ObscuredVector3 other ? other.InternalDecode() : obj);
		}

		/// <summary>
		/// The decoded vector is hashed, so equal values under different keys give equal hashes.
		/// </summary>
		public override int GetHashCode()
		{
			return InternalDecode().GetHashCode();
		}

		public override string ToString()
		{
			return InternalDecode().ToString();
		}

		public string ToFormattedText(string format)
		{
			return InternalDecode().ToString(format);
		}

		/// <summary>
		/// Existing instances keep their old key until ReencryptIfKeyChanged or GetRawValue runs on
		/// them.
		/// </summary>
		public static void SetGlobalCryptoKey(int newKey)
		{
			cryptoKey = newKey;
		}

		/// <summary>
		/// Obscures Vector3 with the current crypto key.
		/// </summary>
		public static RawEncryptedVector3 Encrypt(Vector3 value)
		{
			// Encrypt(value, key) replaces a key of 0 with the global key, so this equals
			// Encrypt(value, cryptoKey).
			return Encrypt(value, 0);
		}

		/// <summary>
		/// The value is re-encrypted first, so the returned bits are under the global key that
		/// Decrypt(raw) and InitFromRaw assume.
		/// </summary>
		public RawEncryptedVector3 GetRawValue()
		{
			ReencryptIfKeyChanged();
			return hiddenValue;
		}

		/// <summary>
		/// Decrypts previously manually encrypted value.
		/// </summary>
		public static Vector3 Decrypt(RawEncryptedVector3 value)
		{
			return Decrypt(value, 0);
		}
		
		/// <summary>
		/// The global key becomes this instance's key, so encrypted must have been made with it,
		/// for example by GetRawValue.
		/// </summary>
		public void InitFromRaw(RawEncryptedVector3 encrypted)
		{
			inited = true;
			currentCryptoKey = cryptoKey;
			hiddenValue = encrypted;
			if (ObscuredCheatingDetector.IsDetectorRunning)
				fakeValue = InternalDecode();
		}

		/// <summary>
		/// Forces encryption to be changed.
		/// </summary>
		public void RandomizeCryptoKeyFull()
		{
			// The value is decoded with the old key before that key is replaced. fakeValue stays
			// valid because the plain value does not change.
			var value = InternalDecode();
			currentCryptoKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			hiddenValue = Encrypt(value, currentCryptoKey);
		}

		/// <summary>
		/// Re-encrypts obscured value with the current crypto key if it was changed.
		/// </summary>
		public void ReencryptIfKeyChanged()
		{
			if (currentCryptoKey != cryptoKey)
			{
				// InternalDecode must run while currentCryptoKey still holds the old key. Swapping
				// these two lines would decrypt with the new key.
				hiddenValue = Encrypt(InternalDecode(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		/// <summary>
		/// Obscures Vector3 with specified key.
		/// </summary>
		public static RawEncryptedVector3 Encrypt(Vector3 value, int key)
		{
			// Zero means "use the global key", so 0 itself is never used as a key here.
			if (key == 0) 
				key = cryptoKey;

			RawEncryptedVector3 result;
			result.x = ObscuredFloat.ToEncryptedBitsWithKey(value.x, key);
			result.y = ObscuredFloat.ToEncryptedBitsWithKey(value.y, key);
			result.z = ObscuredFloat.ToEncryptedBitsWithKey(value.z, key);

			return result;
		}
				
		/// <summary>
		/// Recovers Vector3 from <c>encrypted</c> using provided <c>key</c>.
		/// </summary>
		public static Vector3 Decrypt(RawEncryptedVector3 encrypted, int key)
		{
			// Encrypt(v, 0) followed by Decrypt(raw, 0) round-trips only if the global key did not
			// change in between.
			if (key == 0) 
				key = cryptoKey;

			Vector3 result;
			result.x = ObscuredFloat.DecryptBits(encrypted.x, key);
			result.y = ObscuredFloat.DecryptBits(encrypted.y, key);
			result.z = ObscuredFloat.DecryptBits(encrypted.z, key);

			return result;
		}

		/// <summary>
		/// Represents crypted Vector3 data.
		/// </summary>
		[System.Serializable]
		public struct RawEncryptedVector3
		{
			public int x;
			public int y;
			public int z;
		}
		#endregion
	}
}
