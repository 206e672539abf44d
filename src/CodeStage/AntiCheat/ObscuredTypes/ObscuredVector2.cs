/*
 * Keeps a Vector2 in memory only as two encrypted int fields. Every read decrypts and every write
 * re-encrypts, whether through the x/y properties, the indexer or the implicit conversions. Each
 * component is encrypted by ObscuredFloat, using either this instance's currentCryptoKey or the
 * shared static cryptoKey. While ObscuredCheatingDetector runs, a plain copy is kept in fakeValue,
 * and each decrypt reports cheating if the two drift apart by the detector's vector2Epsilon. A
 * default struct initializes itself on its first decryption, and an instance moves to a changed
 * static key only when GetRawValue or ReencryptIfKeyChanged is called.
 */
using System;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Stores Vector2 semi-encrypted in memory and obfuscates its raw value in the inspector.
    /// </summary>
    [Serializable]
    public struct ObscuredVector2
    {
        /// <summary>
        /// Key that hiddenValue is currently encrypted with; it can differ from the static
        /// cryptoKey after SetCryptoKey or ReencryptWithFullRangeKey.
        /// </summary>
        [SerializeField]
        int currentCryptoKey;

        [SerializeField]
        RawEncryptedVector2 hiddenValue;

        /// <summary>
        /// Plain copy for the cheating check; a value equal to Vector2.zero switches the check off,
        /// so a stored (0,0) is never compared.
        /// </summary>
        [SerializeField]
        Vector2 fakeValue;

        /// <summary>
        /// False for a default-constructed struct; GetDecrypted uses it to set up the initial
        /// encrypted value on first read.
        /// </summary>
        [SerializeField]
        bool inited;

        /// <summary>
        /// Shared key used by the static Encrypt/DecryptRaw and by newly created instances; changed
        /// only through SetCryptoKey.
        /// </summary>
        static int cryptoKey = 120206;

        static readonly Vector2 initialFakeValue = Vector2.zero;

        #region encryption methods

        public static RawEncryptedVector2 EncryptWithKey(Vector2 value, int key)
        {
            // A key of 0 means "use the shared key", which is why Encrypt passes 0 instead of
            // reading cryptoKey itself.
            if (key == 0) key = cryptoKey;

            return new RawEncryptedVector2
            {
                x = ObscuredFloat.ToEncryptedBitsWithKey(value.x, key),
                y = ObscuredFloat.ToEncryptedBitsWithKey(value.y, key),
                
            };
        }

        public static RawEncryptedVector2 Encrypt(Vector2 value)
        {
            return EncryptWithKey(value, 0);
        }

        public static Vector2 DecryptRawUsingKey(RawEncryptedVector2 value, int key)
        {
            if (key == 0) key = cryptoKey;

            return new Vector2
                {
                    x = ObscuredFloat.DecryptBits(value.x, key),
                    y = ObscuredFloat.DecryptBits(value.y, key)
                };
        }

        public static Vector2 DecryptRaw(RawEncryptedVector2 value)
        {
            return DecryptRawUsingKey(value, 0);
        }

        #endregion

        #region emulation of public Vector2 fields

        public float x
        {
            get
            {
                // Decrypts only this component and checks it against fakeValue.x alone, rather
                // than decrypting the whole vector.
                var decrypted = DecryptX(hiddenValue.x);

                // dirty but needed optimization to avoid double decryption by this.inited and this.GetDecrypted()
                if (ObscuredCheatingDetector.IsDetectorRunning && !fakeValue.Equals(initialFakeValue) && Math.Abs(decrypted - fakeValue.x) > ObscuredCheatingDetector.Instance.vector2Epsilon)
                    ObscuredCheatingDetector.Instance.OnCheatingDetected();

                return decrypted;
            }
            set
            {
                hiddenValue.x = EncryptX(value);
                // Only fakeValue.x is changed, so the y copy stays in step with hiddenValue.y.
                if (ObscuredCheatingDetector.IsDetectorRunning) fakeValue.x = value;
            }
        }

        public float y
        {
            get
            {
                var decrypted = DecryptY(hiddenValue.y);

                // dirty but needed optimization to avoid double decryption by this.inited and this.GetDecrypted()
                if (ObscuredCheatingDetector.IsDetectorRunning && !fakeValue.Equals(initialFakeValue) && Math.Abs(decrypted - fakeValue.y) > ObscuredCheatingDetector.Instance.vector2Epsilon)
                    ObscuredCheatingDetector.Instance.OnCheatingDetected();

                return decrypted;
            }
            set
            {
                hiddenValue.y = EncryptY(value);
                if (ObscuredCheatingDetector.IsDetectorRunning) fakeValue.y = value;
            }
        }

        #endregion

        /// <summary>
        /// Used by the implicit conversion from Vector2; it marks the value as encrypted with the
        /// current static key.
        /// </summary>
        ObscuredVector2(RawEncryptedVector2 value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = value;
            fakeValue = initialFakeValue;
            inited = true;
        }

        #region public methods

        public RawEncryptedVector2 GetRawValue()
        {
            // Re-encrypting first makes the returned raw value match the current static key, so
            // DecryptRaw can read it.
            ReencryptIfKeyChanged();
            return hiddenValue;
        }

        public void SetRawValue(RawEncryptedVector2 encrypted)
        {
            // The incoming data is assumed to be encrypted with the current static cryptoKey,
            // since currentCryptoKey is set to it unchecked.
            inited = true;
            currentCryptoKey = cryptoKey;
            hiddenValue = encrypted;
            if (ObscuredCheatingDetector.IsDetectorRunning) fakeValue = GetDecrypted();
        }

        /// <summary>
        /// Assigns some random crypto key and re-encrypts internal raw value. May be helpfull for updating already created ObscuredVector2.
        /// </summary>
        public void ReencryptWithFullRangeKey()
        {
            // Decrypting must happen before the key is replaced; otherwise the old ciphertext
            // would be read with the new key.
            var decrypted = GetDecrypted();
            // generates random key
            currentCryptoKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            hiddenValue = EncryptWithKey(decrypted, currentCryptoKey);
        }

        Vector2 GetDecrypted()
        {
            // checks inited to auto-init case when decrypting value without prior initialization with anything
            // that happens when you don't call direct constructor or assign any value to ObscuredVector2 *and* trying to access it right upon declaration
            // code snippet: ObscuredVector2 test; Debug.Log(test);
            if (!inited)
            {
                // A default struct is given the encryption of Vector2.zero under the shared key,
                // so it reads as (0,0).
                currentCryptoKey = cryptoKey;
                hiddenValue = Encrypt(initialFakeValue);
                fakeValue = initialFakeValue;
                inited = true;
            }

            var decrypted = new Vector2
            {
                x = DecryptX(hiddenValue.x),
                y = DecryptY(hiddenValue.y)
            };

            // Reports cheating when either component differs by eps or more from a non-zero
            // fakeValue; the decrypted value is returned either way.
            if (ObscuredCheatingDetector.IsDetectorRunning && !fakeValue.Equals(initialFakeValue) && !AlmostEquals(decrypted, fakeValue))
                ObscuredCheatingDetector.Instance.OnCheatingDetected();

            return decrypted;
        }

        bool AlmostEquals(Vector2 target, Vector2 second)
        {
            // Instance is read without a check here, because the only caller, GetDecrypted, has
            // already confirmed IsDetectorRunning.
            var eps = ObscuredCheatingDetector.Instance.vector2Epsilon;
            return Math.Abs(target.x - second.x) < eps && Math.Abs(target.y - second.y) < eps;
        }

        /// <summary>
        /// Existing instances keep decrypting with their own currentCryptoKey until
        /// ReencryptIfKeyChanged or GetRawValue moves them over.
        /// </summary>
        public static void SetCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }

        /// <summary>
        /// Forces ObscuredVector2 variable to change it's crypto key according to ObscuredVector2.cryptoKey.
        /// Does nothing if variable is already uses global crypto key.
        /// </summary>
        public void ReencryptIfKeyChanged()
        {
            if (currentCryptoKey != cryptoKey)
            {
                // GetDecrypted still uses the old per-instance key, because currentCryptoKey is
                // updated only on the next line.
                hiddenValue = EncryptWithKey(GetDecrypted(), cryptoKey);
                currentCryptoKey = cryptoKey;
            }
        }

        float DecryptX(int value)
        {
            // Decrypts with the per-instance key, so stored values stay readable after the static
            // key changes.
            var key = currentCryptoKey;
            if (key != cryptoKey)
                key = currentCryptoKey;

            var decrypted = ObscuredFloat.DecryptBits(value, key);
            return decrypted;
        }

        float DecryptY(int value)
        {
            var key = currentCryptoKey;
            if (key != cryptoKey)
                key = currentCryptoKey;

            var decrypted = ObscuredFloat.DecryptBits(value, key);
            return decrypted;
        }

        int EncryptX(float value)
        {
            // Uses currentCryptoKey rather than the static key, so a setter keeps both components
            // under the same key.
            var encrypted = ObscuredFloat.ToEncryptedBitsWithKey(value, currentCryptoKey);
            return encrypted;
        }

        int EncryptY(float value)
        {
            var encrypted = ObscuredFloat.ToEncryptedBitsWithKey(value, currentCryptoKey);
            return encrypted;
        }

        #endregion

        #region conversion operators

        /// <summary>
        /// Decrypts (which also runs the cheating check) and sets z to 0, e.g. (1.5, 2) becomes
        /// (1.5, 2, 0).
        /// </summary>
        public static implicit operator Vector3(ObscuredVector2 value)
        {
            var decrypted = value.GetDecrypted();
            return new Vector3(decrypted.x, decrypted.y, 0);
        }

        public static implicit operator ObscuredVector2(Vector2 value)
        {
            // The constructor resets fakeValue to zero, so the real value is copied in afterwards
            // when the detector runs.
            var result = new ObscuredVector2(Encrypt(value));
            if (ObscuredCheatingDetector.IsDetectorRunning) result.fakeValue = value;

            return result;
        }

        public static implicit operator Vector2(ObscuredVector2 value)
        {
            return value.GetDecrypted();
        }

        #endregion

        #region other public methods

        public override string ToString()
        {
            return GetDecrypted().ToString();
        }

        public string ToFormattedString(string format)
        {
            return GetDecrypted().ToString(format);
        }

        public override int GetHashCode()
        {
            // The hash is taken from the decrypted vector, so equal values stored under different
            // keys hash alike.
            return GetDecrypted().GetHashCode();
        }

        #endregion

        /// <summary>
        /// Index 0 maps to x and 1 to y, each going through the property's encryption and check;
        /// any other index throws.
        /// </summary>
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return this.x;
                    case 1: return this.y;
                    default:
                        throw new IndexOutOfRangeException("Invalid ObscuredVector2 index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: this.x = value; break;
                    case 1: this.y = value; break;
                    default:
                        throw new IndexOutOfRangeException("Invalid ObscuredVector2 index!");
                }
            }
        }

        /// <summary>
        /// Holds the two components' encrypted bit patterns as ints; being serializable lets Unity
        /// store only the encrypted form.
        /// </summary>
        [Serializable]
        public struct RawEncryptedVector2
        {
            public int x;
            public int y;
        }
    }
}
