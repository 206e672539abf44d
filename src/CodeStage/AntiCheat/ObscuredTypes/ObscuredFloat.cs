/*
 * Keeps a float in memory only as its bits XORed with an int key and stored as four bytes, so the
 * plain number never sits in the struct's fields. Values enter through the static factories or the
 * SetEncryptedBits methods, which encrypt under the shared static cryptoKey. They leave through
 * the InternalDecrypt methods, which XOR with the instance's own currentCryptoKey. When the
 * cheating detector is running and fakeValue is non-zero, those methods also compare the result
 * with fakeValue. Arithmetic helpers decrypt, adjust and re-encrypt a copy under its existing key,
 * and ApplyCryptoKey or UpdateCryptoKey moves an instance onto a changed static key.
 */
namespace CodeStage.AntiCheat.ObscuredTypes
{
    using System;
    using System.Runtime.InteropServices;
    using CodeStage.AntiCheat.Detectors;
    using UnityEngine;

    /// <summary>
    /// Being a struct, every assignment and parameter pass copies the key, the fake value and the
    /// reference to hiddenValue. Helpers such as Increment change only their own copy and return
    /// it, so callers must use the return value.
    /// </summary>
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable
    {
        /// <summary>
        /// Key this instance's bytes were encrypted with. Every decrypt path XORs with this field
        /// and not with the static cryptoKey, so instances made before a key change still decode.
        /// </summary>
        [SerializeField]
        int currentCryptoKey;
        /// <summary>
        /// Four bytes holding the float's bits XORed with currentCryptoKey, in FloatIntUnion byte
        /// order. The field is null in a default struct until a decrypt method fills it.
        /// </summary>
        [SerializeField]
        byte[] hiddenValue;
        /// <summary>
        /// Plain copy written by the factories, arithmetic helpers and SetEncryptedBits methods
        /// only while the detector runs. A value of 0 makes the decrypt methods skip their
        /// comparison.
        /// </summary>
        [SerializeField]
        float fakeValue;
        /// <summary>
        /// False for a default struct, such as a fresh field or default(ObscuredFloat). The decrypt
        /// methods check it and lazily store an encrypted 0.
        /// </summary>
        [SerializeField]
        bool inited;

        /// <summary>
        /// Decrypts the passed copy, subtracts 1, and re-encrypts under that copy's own key rather
        /// than the static one. fakeValue is refreshed only while the detector runs. Example: 2.5
        /// becomes 1.5.
        /// </summary>
        public static ObscuredFloat Decrement(ObscuredFloat value1)
        {
            var valueToBeHidden = (value1.InternalDecrypt() - 1f);
            value1.hiddenValue = InternalEncrypt(valueToBeHidden, value1.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning)
                value1.fakeValue = valueToBeHidden;

            return value1;
        }
        /// <summary>
        /// Changes only the static key used by later encryptions. Existing instances keep decoding
        /// with their own currentCryptoKey until ApplyCryptoKey or UpdateCryptoKey is called on
        /// them.
        /// </summary>
        public static void SetCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }
        /// <summary>
        /// Records the static cryptoKey as the instance key, so value1 must already be encrypted
        /// with it; the factories meet this by calling InternalEncrypt. fakeValue starts at 0 and
        /// is set by the caller.
        /// </summary>
        private ObscuredFloat(byte[] value1)
        {
            this.currentCryptoKey = cryptoKey;
            this.hiddenValue = value1;
            this.fakeValue = 0;
            this.inited = true;
        }
        public void ApplyCryptoKey()
        {
            if (this.currentCryptoKey != cryptoKey)
            {
                // Decryption must happen before currentCryptoKey is overwritten, because
                // InternalDecryptAlt2 reads the old key. Swapping these two lines would decode
                // with the wrong key.
                this.hiddenValue = InternalEncrypt(this.InternalDecryptAlt2(), cryptoKey);
                this.currentCryptoKey = cryptoKey;
            }
        }
        /// <summary>
        /// Returns the float's bits XORed with the static key as an int, without creating an
        /// instance. DecryptBits with the same key restores the float.
        /// </summary>
        public static int ToEncryptedBits(float value)
        {
            return ToEncryptedBitsWithKey(value, cryptoKey);
        }
        /// <summary>
        /// Same decrypt-adjust-re-encrypt steps as Decrement, adding 1950. The result keeps
        /// value1's key.
        /// </summary>
        public static ObscuredFloat Add1950(ObscuredFloat value1)
        {
            var valueToBeHidden = (value1.InternalDecryptAlt2() + 1950f);
            value1.hiddenValue = InternalEncrypt(valueToBeHidden, value1.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning)
                value1.fakeValue = valueToBeHidden;

            return value1;
        }

        /// <summary>
        /// Same steps as InternalDecrypt, but the detector is queried through IsRunningInstance and
        /// GetInstanceOne.
        /// </summary>
        float InternalDecryptAlt()
        {
            // Stores an encrypted 0 under the static key in a default struct. Because this is a
            // struct method, the change lands only in the copy being read.
            if (this.inited == false)
            {
                this.currentCryptoKey = cryptoKey;
                this.hiddenValue = InternalEncrypt(0f);
                this.fakeValue = 0;
                this.inited = true;
            }

            // Rebuilds the int from the stored bytes in the order InternalEncrypt wrote them, then
            // XORs with the instance key. XOR undoes itself: with key 5, the bits of 1f,
            // 0x3F800000, are stored as 0x3F800005 and come back as 0x3F800000.
            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.Byte0 = this.hiddenValue[0];
            valueTypeConverter.Byte1 = this.hiddenValue[1];
            valueTypeConverter.Byte2 = this.hiddenValue[2];
            valueTypeConverter.Byte3 = this.hiddenValue[3];

            valueTypeConverter.IntValue = valueTypeConverter.IntValue ^ this.currentCryptoKey;

            float result = valueTypeConverter.FloatValue;

            // Reports cheating when the decoded value and the plain copy differ by more than
            // floatEpsilon, meaning one was changed without the other. No check runs while
            // fakeValue is 0.
            if (ObscuredCheatingDetector.IsRunningInstance() &&
                this.fakeValue != 0 &&
                Math.Abs(result - this.fakeValue) > ObscuredCheatingDetector.GetInstanceOne().floatEpsilon)
                ObscuredCheatingDetector.Instance.OnCheatingDetected();

            return result;
        }
        public static ObscuredFloat Add1549(ObscuredFloat value1)
        {
            var valueToBeHidden = (value1.InternalDecryptAlt2() + 1549f);
            value1.hiddenValue = InternalEncrypt(valueToBeHidden, value1.currentCryptoKey);
            if (ObscuredCheatingDetector.IsRunningInstance())
                value1.fakeValue = valueToBeHidden;

            return value1;
        }
        /// <summary>
        /// Compares the decrypted floats with float.Equals. Two instances under different keys
        /// holding the same value are therefore equal, and NaN equals NaN.
        /// </summary>
        public bool Equals(ObscuredFloat other)
        {
            var left = other.InternalDecrypt();
            var right = this.InternalDecrypt();
            return left.Equals(right);
        }
        public string ToStringWithFormat(string format)
        {
            return this.InternalDecrypt().ToString(format);
        }
        /// <summary>
        /// fakeValue is filled only while the detector runs. An instance created otherwise stays
        /// unchecked until an arithmetic helper or SetEncryptedBits writes fakeValue.
        /// </summary>
        public static ObscuredFloat EncryptFloat(float value)
        {
            var o = new ObscuredFloat(InternalEncrypt(value));

            if (ObscuredCheatingDetector.IsDetectorRunning)
                o.fakeValue = value;

            return o;
        }
        public static void SetCryptoKeyValue(int newKey)
        {
            cryptoKey = newKey;
        }
        /// <summary>
        /// Inverse of ToEncryptedBits. It returns the original float only if the static key has not
        /// changed in between.
        /// </summary>
        public static float DecryptFloatBits(int value)
        {
            return DecryptBits(value, cryptoKey);
        }
        /// <summary>
        /// Works on ints rather than byte arrays. Unlike InternalEncrypt, a key of 0 is used as
        /// given and leaves the bits unchanged.
        /// </summary>
        public static int ToEncryptedBitsWithKey(float value, int key)
        {
            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.FloatValue = value;
            valueTypeConverter.IntValue = valueTypeConverter.IntValue ^ key;

            return valueTypeConverter.IntValue;
        }
        public static ObscuredFloat Add863(ObscuredFloat value1)
        {
            var valueToBeHidden = (value1.InternalDecryptAlt2() + 863f);
            value1.hiddenValue = InternalEncrypt(valueToBeHidden, value1.currentCryptoKey);
            if (ObscuredCheatingDetector.IsRunningInstance())
                value1.fakeValue = valueToBeHidden;

            return value1;
        }
        public static ObscuredFloat Add423(ObscuredFloat value1)
        {
            var valueToBeHidden = (value1.InternalDecrypt() + 423f);
            value1.hiddenValue = InternalEncrypt(valueToBeHidden, value1.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning)
                value1.fakeValue = valueToBeHidden;

            return value1;
        }
        /// <summary>
        /// Decrypts through InternalDecryptAlt2, so the detector comparison runs on this read.
        /// </summary>
        public static float ToFloat(ObscuredFloat value)
        {
            return value.InternalDecryptAlt2();
        }
        public static float DecryptFloatBitsAlt(int value)
        {
            return DecryptBits(value, cryptoKey);
        }
        public static float DecryptFloatBitsAlt2(int value)
        {
            return DecryptBits(value, cryptoKey);
        }
        public static float ToFloatValue(ObscuredFloat value)
        {
            return value.InternalDecrypt();
        }
        /// <summary>
        /// Re-encrypts the same value under a new per-instance key from Unity's Random, so the
        /// stored bytes change while the decoded value stays the same. The int overload of
        /// Random.Range excludes int.MaxValue. fakeValue stays valid because the plain value has
        /// not changed.
        /// </summary>
        public void RandomizeKey()
        {
            float value = this.InternalDecrypt();
            this.currentCryptoKey = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
            this.hiddenValue = InternalEncrypt(value, this.currentCryptoKey);
        }
        public string ToStringFormatted(string format)
        {
            return this.InternalDecrypt().ToString(format);
        }
        public string ToStringFormattedWithProvider(string format, IFormatProvider formatProvider)
        {
            return this.InternalDecryptAlt2().ToString(format, formatProvider);
        }
        /// <summary>
        /// Returns false for null and for any boxed value that is not an ObscuredFloat, including a
        /// plain float.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ObscuredFloat))
                return false;

            return this.Equals((ObscuredFloat)obj);
        }
        public string ToStringDecrypted()
        {
            return this.InternalDecryptAlt().ToString();
        }

        /// <summary>
        /// Shared key for new encryptions and for the key-sync methods. SetCryptoKey,
        /// SetCryptoKeyValue and ResetCryptoKey each overwrite it.
        /// </summary>
        private static int cryptoKey = 230887;

        /// <summary>
        /// Passes 0, which InternalEncrypt(float, int) replaces with the static key.
        /// </summary>
        private static byte[] InternalEncrypt(float value)
        {
            return InternalEncrypt(value, 0);
        }
        public string ToStringWithProvider(IFormatProvider formatProvider)
        {
            return this.InternalDecrypt().ToString(formatProvider);
        }
        /// <summary>
        /// XORs and then reinterprets the int's bits as a float. No instance state or detector
        /// check is involved.
        /// </summary>
        public static float DecryptBits(int value, int key)
        {
            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.IntValue = value ^ key;

            return valueTypeConverter.FloatValue;
        }
        /// <summary>
        /// Re-encrypts under the static key first, so the returned int is the float's bits XORed
        /// with cryptoKey. That int can be passed to SetEncryptedBits, or to DecryptBits with that
        /// key. The call changes this instance's key and bytes.
        /// </summary>
        public int ReadBitsMapA()
        {
            this.UpdateCryptoKey();

            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.Byte0 = this.hiddenValue[0];
            valueTypeConverter.Byte1 = this.hiddenValue[1];
            valueTypeConverter.Byte2 = this.hiddenValue[2];
            valueTypeConverter.Byte3 = this.hiddenValue[3];
            return valueTypeConverter.IntValue;
        }
        public override string ToString()
        {
            return this.InternalDecrypt().ToString();
        }
        public int ReadBitsMapB()
        {
            this.UpdateCryptoKey();

            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.Byte0 = this.hiddenValue[0];
            valueTypeConverter.Byte1 = this.hiddenValue[1];
            valueTypeConverter.Byte2 = this.hiddenValue[2];
            valueTypeConverter.Byte3 = this.hiddenValue[3];
            return valueTypeConverter.IntValue;
        }
        /// <summary>
        /// Hashes the decrypted value, so two instances that are equal under Equals hash alike
        /// whatever their keys.
        /// </summary>
        public override int GetHashCode()
        {
            return this.InternalDecrypt().GetHashCode();
        }
        public string ToStringChecked()
        {
            return this.InternalDecryptAlt().ToString();
        }
        public static int EncryptBitsWithKeyAlt(float value, int key)
        {
            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.FloatValue = value;
            valueTypeConverter.IntValue = valueTypeConverter.IntValue ^ key;

            return valueTypeConverter.IntValue;
        }
        /// <summary>
        /// Expects bits produced under the current static key, such as from ReadBitsMapA or
        /// ToEncryptedBits, and adopts that key as the instance key.
        /// </summary>
        public void SetEncryptedBits(int encrypted)
        {
            this.inited = true;
            this.currentCryptoKey = cryptoKey;

            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.IntValue = encrypted;

            byte[] value = new byte[4];
            value[0] = valueTypeConverter.Byte0;
            value[1] = valueTypeConverter.Byte1;
            value[2] = valueTypeConverter.Byte2;
            value[3] = valueTypeConverter.Byte3;

            this.hiddenValue = value;
            // fakeValue is cleared before the decrypt below so the comparison does not use an old
            // copy. While the detector runs, the decoded value then becomes the new copy.
            this.fakeValue = 0;

            if (ObscuredCheatingDetector.IsRunningInstance())
                this.fakeValue = this.InternalDecryptAlt();
        }
        /// <summary>
        /// Random.Range(int, int) excludes its upper bound, so the key falls between 10 and 145.
        /// XOR with such a key changes only the lowest eight bits of the stored int.
        /// </summary>
        public void RandomizeKeySmall()
        {
            float value = this.InternalDecryptAlt();
            this.currentCryptoKey = UnityEngine.Random.Range(10, 146);
            this.hiddenValue = InternalEncrypt(value, this.currentCryptoKey);
        }

        /// <summary>
        /// A key of 0 means "use the static key". The four bytes are copied out of the union into a
        /// new array on each call.
        /// </summary>
        private static byte[] InternalEncrypt(float value, int key)
        {
            if (key == 0)
                key = cryptoKey;

            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.FloatValue = value;
            valueTypeConverter.IntValue = valueTypeConverter.IntValue ^ key;

            return new byte[] { valueTypeConverter.Byte0, valueTypeConverter.Byte1, valueTypeConverter.Byte2, valueTypeConverter.Byte3 };
        }
        /// <summary>
        /// Decrypt path behind Equals, ToString, GetHashCode and several conversions. It follows
        /// the same steps as InternalDecryptAlt, with the detector queried through
        /// IsDetectorRunning and Instance.
        /// </summary>
        float InternalDecrypt()
        {
            if (this.inited == false)
            {
                this.currentCryptoKey = cryptoKey;
                this.hiddenValue = InternalEncrypt(0f);
                this.fakeValue = 0;
                this.inited = true;
            }

            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.Byte0 = this.hiddenValue[0];
            valueTypeConverter.Byte1 = this.hiddenValue[1];
            valueTypeConverter.Byte2 = this.hiddenValue[2];
            valueTypeConverter.Byte3 = this.hiddenValue[3];

            valueTypeConverter.IntValue = valueTypeConverter.IntValue ^ this.currentCryptoKey;

            float result = valueTypeConverter.FloatValue;

            if (ObscuredCheatingDetector.IsDetectorRunning &&
                this.fakeValue != 0 &&
                Math.Abs(result - this.fakeValue) > ObscuredCheatingDetector.Instance.floatEpsilon)
                ObscuredCheatingDetector.Instance.OnCheatingDetected();

            return result;
        }
        public static int EncryptBitsWithKeyLegacy(float value, int key)
        {
            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.FloatValue = value;
            valueTypeConverter.IntValue = valueTypeConverter.IntValue ^ key;

            return valueTypeConverter.IntValue;
        }
        /// <summary>
        /// Same as ReadBitsMapA, but syncs the key through ApplyCryptoKey.
        /// </summary>
        public int ReadBitsMapC()
        {
            this.ApplyCryptoKey();

            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.Byte0 = this.hiddenValue[0];
            valueTypeConverter.Byte1 = this.hiddenValue[1];
            valueTypeConverter.Byte2 = this.hiddenValue[2];
            valueTypeConverter.Byte3 = this.hiddenValue[3];
            return valueTypeConverter.IntValue;
        }
        public string ToStringCheckedFormat(string format, IFormatProvider formatProvider)
        {
            return this.InternalDecryptAlt().ToString(format, formatProvider);
        }
        public static float DecryptFloatBitsAlt3(int value)
        {
            return DecryptBits(value, cryptoKey);
        }
        /// <summary>
        /// IFormattable implementation. string.Format and interpolation with a format specifier
        /// reach here, so formatting decrypts and may run the detector comparison.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return this.InternalDecrypt().ToString(format, formatProvider);
        }
        public static ObscuredFloat Subtract1119(ObscuredFloat value1)
        {
            var valueToBeHidden = (value1.InternalDecryptAlt2() - 1119f);
            value1.hiddenValue = InternalEncrypt(valueToBeHidden, value1.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning)
                value1.fakeValue = valueToBeHidden;

            return value1;
        }
        /// <summary>
        /// Decrypts through InternalDecryptAlt, so the detector comparison here goes through
        /// IsRunningInstance and GetInstanceOne.
        /// </summary>
        public static ObscuredFloat Add188(ObscuredFloat value1)
        {
            var valueToBeHidden = (value1.InternalDecryptAlt() + 188f);
            value1.hiddenValue = InternalEncrypt(valueToBeHidden, value1.currentCryptoKey);
            if (ObscuredCheatingDetector.IsRunningInstance())
                value1.fakeValue = valueToBeHidden;

            return value1;
        }
        public static ObscuredFloat FromFloat(float value)
        {
            ObscuredFloat o = new ObscuredFloat(InternalEncrypt(value));

            if (ObscuredCheatingDetector.IsDetectorRunning)
                o.fakeValue = value;

            return o;
        }
        /// <summary>
        /// Example: 2.5 is decrypted, becomes 3.5, and is encrypted with value1.currentCryptoKey.
        /// fakeValue becomes 3.5 if the detector runs.
        /// </summary>
        public static ObscuredFloat Increment(ObscuredFloat value1)
        {
            var valueToBeHidden = (value1.InternalDecrypt() + 1f);
            value1.hiddenValue = InternalEncrypt(valueToBeHidden, value1.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning)
                value1.fakeValue = valueToBeHidden;

            return value1;
        }
        /// <summary>
        /// Widens both floats to double before comparing. The widening is exact, so the outcome
        /// matches comparing the floats directly.
        /// </summary>
        public bool IsEqualTo(ObscuredFloat other)
        {
            double left = other.InternalDecryptAlt();
            double right = this.InternalDecryptAlt2();
            return left.Equals(right);
        }
        public static float ToSingleChecked(ObscuredFloat value)
        {
            return value.InternalDecrypt();
        }
        private static byte[] InternalEncryptAlt(float value)
        {
            return InternalEncrypt(value, cryptoKey);
        }
        /// <summary>
        /// Same type test as Equals(object), but compares through IsEqualTo.
        /// </summary>
        public bool EqualsLoose(object other)
        {
            if (!(other is ObscuredFloat))
                return false;

            return this.IsEqualTo((ObscuredFloat)other);
        }
        /// <summary>
        /// Encrypts with the static key passed explicitly through InternalEncryptAlt, rather than
        /// through the key-0 substitution. The fakeValue copy depends on IsDetectorActive.
        /// </summary>
        public static ObscuredFloat EncryptFloatDefault(float value)
        {
            var o = new ObscuredFloat(InternalEncryptAlt(value));

            if (ObscuredCheatingDetector.IsDetectorActive())
                o.fakeValue = value;

            return o;
        }

        /// <summary>
        /// Same steps as InternalDecrypt. ApplyCryptoKey, ToFloat and several arithmetic helpers
        /// decode through it.
        /// </summary>
        float InternalDecryptAlt2()
        {
            if (this.inited == false)
            {
                this.currentCryptoKey = cryptoKey;
                this.hiddenValue = InternalEncrypt(0f);
                this.fakeValue = 0;
                this.inited = true;
            }

            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.Byte0 = this.hiddenValue[0];
            valueTypeConverter.Byte1 = this.hiddenValue[1];
            valueTypeConverter.Byte2 = this.hiddenValue[2];
            valueTypeConverter.Byte3 = this.hiddenValue[3];

            valueTypeConverter.IntValue = valueTypeConverter.IntValue ^ this.currentCryptoKey;

            float result = valueTypeConverter.FloatValue;

            if (ObscuredCheatingDetector.IsDetectorRunning &&
                this.fakeValue != 0 &&
                Math.Abs(result - this.fakeValue) > ObscuredCheatingDetector.Instance.floatEpsilon)
                ObscuredCheatingDetector.Instance.OnCheatingDetected();

            return result;
        }
        public string ToStringRaw()
        {
            return this.InternalDecryptAlt2().ToString();
        }
        /// <summary>
        /// Same as ApplyCryptoKey, but decodes through InternalDecrypt. It does nothing when the
        /// keys already match, so repeated calls leave the bytes untouched.
        /// </summary>
        public void UpdateCryptoKey()
        {
            if (this.currentCryptoKey != cryptoKey)
            {
                this.hiddenValue = InternalEncrypt(this.InternalDecrypt(), cryptoKey);
                this.currentCryptoKey = cryptoKey;
            }
        }
        public static void ResetCryptoKey(int newKey)
        {
            cryptoKey = newKey;
        }
        public static ObscuredFloat FromSingle(float value)
        {
            var o = new ObscuredFloat(InternalEncrypt(value));

            if (ObscuredCheatingDetector.IsDetectorRunning)
                o.fakeValue = value;

            return o;
        }
        public static float ToSingle(ObscuredFloat value)
        {
            return value.InternalDecrypt();
        }
        /// <summary>
        /// Gives the same int as ToEncryptedBits for the same float and static key.
        /// </summary>
        public static int EncryptBitsDefault(float value)
        {
            return EncryptBitsWithKeyLegacy(value, cryptoKey);
        }
        public int ReadBitsMapD()
        {
            this.ApplyCryptoKey();

            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.Byte0 = this.hiddenValue[0];
            valueTypeConverter.Byte1 = this.hiddenValue[1];
            valueTypeConverter.Byte2 = this.hiddenValue[2];
            valueTypeConverter.Byte3 = this.hiddenValue[3];
            return valueTypeConverter.IntValue;
        }
        public int ReadBitsMapE()
        {
            this.UpdateCryptoKey();

            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.Byte0 = this.hiddenValue[0];
            valueTypeConverter.Byte1 = this.hiddenValue[1];
            valueTypeConverter.Byte2 = this.hiddenValue[2];
            valueTypeConverter.Byte3 = this.hiddenValue[3];
            return valueTypeConverter.IntValue;
        }
        public static ObscuredFloat Add1080(ObscuredFloat value1)
        {
            var valueToBeHidden = (value1.InternalDecryptAlt2() + 1080f);
            value1.hiddenValue = InternalEncrypt(valueToBeHidden, value1.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning)
                value1.fakeValue = valueToBeHidden;

            return value1;
        }
        public static float DecryptBitsDefault(int value)
        {
            return DecryptBits(value, cryptoKey);
        }
        /// <summary>
        /// Same as SetEncryptedBits, building the array inline and checking IsDetectorRunning.
        /// </summary>
        public void SetEncryptedBitsDirect(int encrypted)
        {
            this.inited = true;
            this.currentCryptoKey = cryptoKey;

            FloatIntUnion valueTypeConverter = new FloatIntUnion();
            valueTypeConverter.IntValue = encrypted;

            this.hiddenValue = new byte[] { valueTypeConverter.Byte0, valueTypeConverter.Byte1, valueTypeConverter.Byte2, valueTypeConverter.Byte3 };
            this.fakeValue = 0;

            if (ObscuredCheatingDetector.IsDetectorRunning)
                this.fakeValue = this.InternalDecrypt();
        }

        /// <summary>
        /// Places a float, an int and its four bytes at the same address, so bits can be
        /// reinterpreted without unsafe code. Byte0 is the lowest address, so byte order follows
        /// the machine's. Encryption and decryption both go through this union, so they agree on
        /// one machine.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct FloatIntUnion
        {
            [FieldOffset(0)]
            public float FloatValue;
            [FieldOffset(0)]
            public int IntValue;
            [FieldOffset(0)]
            public byte Byte0;
            [FieldOffset(1)]
            public byte Byte1;
            [FieldOffset(2)]
            public byte Byte2;
            [FieldOffset(3)]
            public byte Byte3;
        }
    }
}
