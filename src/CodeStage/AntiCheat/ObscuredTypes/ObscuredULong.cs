/*
 * Keeps a ulong in memory only in XOR-encrypted form, using a per-instance key that is copied from
 * a shared static key, so the plain number never sits in the struct's fields. Values come in
 * through the FromULong factories, which encrypt with the static key. They go out through the
 * ExplicitToULong converters and the formatting members, which decrypt with one of three
 * InternalDecrypt helpers that have identical bodies. When the detector reports itself active, a
 * plain copy is kept in fakeValue and compared on each decrypt. The static key can be replaced at
 * any time, and existing instances keep their own key until a refresh method re-encrypts them.
 */
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [System.Serializable]
    public struct ObscuredULong : System.IEquatable<ObscuredULong>, System.IFormattable
    {
        /// <summary>
        /// Shared default key. New instances copy it into currentCryptoKey, so changing it later
        /// does not touch values already created until they are refreshed or rekeyed.
        /// </summary>
        private static ulong cryptoKey = 444443;

        /// <summary>
        /// Key that this instance's hiddenValue was encrypted with. A key of 0 acts as a sentinel
        /// in XorWithKey and XorEncrypt, meaning the static cryptoKey is used instead.
        /// </summary>
        private ulong currentCryptoKey;
        /// <summary>
        /// Plain value XORed with currentCryptoKey. Example: with key 444443 and value 5, the low
        /// three bits 011 and 101 give 110, so hiddenValue is 444446, and 444446 ^ 444443 gives
        /// back 5.
        /// </summary>
        private ulong hiddenValue;

        // for internal use
        // only for comparison and does not save anything
        private ulong fakeValue;

        /// <summary>
        /// False for a default(ObscuredULong) built without the constructor, such as a fresh field
        /// or array slot. The decrypt helpers then lazily set the instance to an encrypted zero.
        /// </summary>
        private bool inited;

        #region constructors

        /// <summary>
        /// Expects an already-encrypted value, so callers pass it through XorWithCryptoKey first.
        /// fakeValue starts at 0, which the decrypt check reads as nothing to compare.
        /// </summary>
        private ObscuredULong(ulong value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = value;

            fakeValue = 0;

            inited = true;
        }

        #endregion

        #region converts and operators overloading
        /// <summary>
        /// Because XOR is its own inverse, the same call both encrypts and decrypts. Passing 0
        /// selects the static cryptoKey, so this returns value ^ cryptoKey.
        /// </summary>
        public static ulong XorDefault(ulong value)
        {
            return XorWithKey(value, 0);
        }

        /// <summary>
        /// XorEncrypt with key 0 falls back to cryptoKey, so this encrypts with the current static
        /// key.
        /// </summary>
        public static ulong XorWithCryptoKey(ulong value)
        {
            return XorEncrypt(value, 0);
        }

        public static ulong XorDefaultC(ulong value)
        {
            return XorWithKey(value, 0);
        }

        /// <summary>
        /// Same rule as XorWithKey: a zero key selects cryptoKey, and any other key is XORed in
        /// directly.
        /// </summary>
        public static ulong XorWithKeyB(ulong value, ulong key)
        {
            return key == 0 ? value ^ cryptoKey : value ^ key;
        }

        public static ulong XorDefaultB(ulong value)
        {
            return XorWithKey(value, 0);
        }

        public static ulong XorWithKeyF(ulong value, ulong key)
        {
            return key == 0 ? value ^ cryptoKey : value ^ key;
        }

        public static ulong XorDefaultAlt(ulong value)
        {
            return XorWithKey(value, 0);
        }

        public static ulong XorWithKeyD(ulong value, ulong key)
        {
            return key == 0 ? value ^ cryptoKey : value ^ key;
        }

        /// <summary>
        /// XorWithKey treats 1 as an ordinary key, so the result is value with its lowest bit
        /// flipped.
        /// </summary>
        public static ulong XorOne(ulong value)
        {
            return XorWithKey(value, 1);
        }

        public static ulong XorWithKeyE(ulong value, ulong key)
        {
            return key == 1 ? value ^ cryptoKey : value ^ key;
        }

        public static ulong XorWithKeyC(ulong value, ulong key)
        {
            return key == 1 ? value ^ cryptoKey : value ^ key;
        }

        /// <summary>
        /// Main decrypt path for InternalDecrypt and Equals. The cast changes nothing, because both
        /// operands are already ulong.
        /// </summary>
        public static ulong XorWithKey(ulong value, ulong key)
        {
            return key == 0 ? value ^ cryptoKey : (ulong)(value ^ key);
        }

        public static ulong XorEncrypt(ulong value, ulong key)
        {
            return key == 0 ? value ^ cryptoKey : (ulong)(value ^ key);
        }

        public static ulong XorEncryptB(ulong value, ulong key)
        {
            return key == 0 ? value ^ cryptoKey : value ^ key;
        }

        /// <summary>
        /// SpecialName flags these factories as special-name members. Each one builds an instance
        /// from a plain ulong by encrypting it with the current static key. It stores the plain
        /// copy only when its detector check is true.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong FromULongFlaggedC(ulong value)
        {
            ObscuredULong prop = new ObscuredULong(XorWithCryptoKey(value));
            // Without an active detector, fakeValue stays 0 and later decrypts skip the mismatch
            // check for this value.
            if (ObscuredCheatingDetector.IsRunningInstance())
                prop.fakeValue = value;
            return prop;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong FromULongDefault(ulong value)
        {
            ObscuredULong prop = new ObscuredULong(XorWithCryptoKey(value));
            if (ObscuredCheatingDetector.IsDetectorActive())
                prop.fakeValue = value;
            return prop;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong FromULongChecked(ulong value)
        {
            ObscuredULong prop = new ObscuredULong(XorWithCryptoKey(value));
            if (ObscuredCheatingDetector.IsDetectorRunning)
                prop.fakeValue = value;
            return prop;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong FromULongFlaggedD(ulong value)
        {
            ObscuredULong prop = new ObscuredULong(XorWithCryptoKey(value));
            if (ObscuredCheatingDetector.IsDetectorRunning)
                prop.fakeValue = value;
            return prop;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong FromULongFlagged(ulong value)
        {
            ObscuredULong prop = new ObscuredULong(XorWithCryptoKey(value));
            if (ObscuredCheatingDetector.IsDetectorRunning)
                prop.fakeValue = value;
            return prop;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong FromULongFlaggedB(ulong value)
        {
            ObscuredULong prop = new ObscuredULong(XorWithCryptoKey(value));
            if (ObscuredCheatingDetector.IsDetectorRunning)
                prop.fakeValue = value;
            return prop;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong FromULongPlain(ulong value)
        {
            ObscuredULong prop = new ObscuredULong(XorWithCryptoKey(value));
            if (ObscuredCheatingDetector.IsDetectorActive())
                prop.fakeValue = value;
            return prop;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong FromULongFlaggedE(ulong value)
        {
            ObscuredULong prop = new ObscuredULong(XorWithCryptoKey(value));
            if (ObscuredCheatingDetector.IsDetectorRunning)
                prop.fakeValue = value;
            return prop;
        }

        /// <summary>
        /// Returns the plain value. The argument is a by-value copy, so any lazy initialization
        /// done inside the decrypt helper affects only that copy.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static ulong ExplicitToULong(ObscuredULong value)
        {
            return value.InternalDecrypt();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ulong ExplicitToULongAlt(ObscuredULong value)
        {
            return value.InternalDecrypt();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ulong ExplicitToULongRaw(ObscuredULong value)
        {
            return value.InternalDecrypt();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ulong ExplicitToULongSeeded(ObscuredULong value)
        {
            // InternalDecryptOne has the same body as InternalDecrypt, so the result is identical.
            return value.InternalDecryptOne();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ulong ExplicitToULongCurrent(ObscuredULong value)
        {
            return value.InternalDecryptOne();
        }

        /// <summary>
        /// The increment and decrement members all follow one pattern: decrypt, adjust by one,
        /// re-encrypt with the instance's own currentCryptoKey (which they leave unchanged), then
        /// update fakeValue. input is a copy, so the caller gets the new value only through the
        /// returned struct.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong IncrementFlaggedB(ObscuredULong input)
        {
            // Under C#'s default unchecked arithmetic, ulong.MaxValue + 1 wraps to 0. fakeValue
            // then becomes 0, which turns off the tamper check for that value.
            ulong result = input.InternalDecrypt() + 1;
            input.hiddenValue = XorEncryptB(result, input.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning)
                input.fakeValue = result;

            return input;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong DecrementGetValue(ObscuredULong input)
        {
            // Under default unchecked arithmetic, 0 - 1 wraps to ulong.MaxValue,
            // 18446744073709551615.
            ulong result = input.InternalDecryptAlt() - 1;
            input.hiddenValue = XorWithKeyF(result, input.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorActive())
                input.fakeValue = result;

            return input;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong DecrementChecked(ObscuredULong input)
        {
            ulong result = input.InternalDecrypt() - 1;
            input.hiddenValue = XorWithKeyE(result, input.currentCryptoKey);
            if (ObscuredCheatingDetector.IsRunningInstance())
                input.fakeValue = result;

            return input;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong IncrementDefault(ObscuredULong input)
        {
            ulong result = input.InternalDecrypt() + 1;
            input.hiddenValue = XorWithKeyC(result, input.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorActive())
                input.fakeValue = result;

            return input;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong IncrementRekey(ObscuredULong input)
        {
            ulong result = input.InternalDecrypt() + 1;
            input.hiddenValue = XorWithKeyF(result, input.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorActive())
                input.fakeValue = result;

            return input;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong Decrement(ObscuredULong input)
        {
            ulong result = input.InternalDecryptOne() - 1;
            input.hiddenValue = XorWithKeyB(result, input.currentCryptoKey);
            if (ObscuredCheatingDetector.IsRunningInstance())
                input.fakeValue = result;

            return input;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong DecrementFlagged(ObscuredULong input)
        {
            ulong result = input.InternalDecrypt() - 1;
            // With a nonzero currentCryptoKey this yields result ^ key. A key of 0 would fall back
            // to cryptoKey, which matches how XorWithKey decrypts it.
            input.hiddenValue = XorEncrypt(result, input.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning)
                input.fakeValue = result;

            return input;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong Increment(ObscuredULong input)
        {
            ulong result = input.InternalDecrypt() + 1;
            input.hiddenValue = XorWithKeyC(result, input.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorActive())
                input.fakeValue = result;

            return input;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ObscuredULong IncrementFlagged(ObscuredULong input)
        {
            ulong result = input.InternalDecrypt() + 1;
            input.hiddenValue = XorEncrypt(result, input.currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning)
                input.fakeValue = result;

            return input;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Hashes the plain value, so equal numbers hash alike even when they are stored under
        /// different keys, in line with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return InternalDecrypt().GetHashCode();
        }

        /// <summary>
        /// IFormattable implementation. It formats the decrypted number, so format strings and
        /// providers behave exactly as on a plain ulong.
        /// </summary>
        public string ToString(string format, System.IFormatProvider provider)
        {
            return InternalDecrypt().ToString(format, provider);
        }

        public override string ToString()
        {
            return InternalDecrypt().ToString();
        }

        public string FormatGetValueAlt(string format)
        {
            return InternalDecrypt().ToString(format);
        }

        public string FormatProviderRaw(System.IFormatProvider provider)
        {
            return InternalDecrypt().ToString(provider);
        }

        public string FormatWithProviderRaw(string format, System.IFormatProvider provider)
        {
            return InternalDecrypt().ToString(format, provider);
        }

        /// <summary>
        /// InternalDecryptAlt has the same body as InternalDecrypt, so this prints the same text as
        /// ToString().
        /// </summary>
        public string ToPlainString()
        {
            return InternalDecryptAlt().ToString();
        }

        public string FormatGetValueB(string format)
        {
            return InternalDecrypt().ToString(format);
        }

        public string FormatWithProvider(string format, System.IFormatProvider provider)
        {
            return InternalDecryptOne().ToString(format, provider);
        }

        public string FormatWithProviderAlt(string format, System.IFormatProvider provider)
        {
            return InternalDecryptOne().ToString(format, provider);
        }

        public string ToPlainStringAlt()
        {
            return InternalDecryptAlt().ToString();
        }

        public string FormatProviderSeeded(System.IFormatProvider provider)
        {
            return InternalDecryptOne().ToString(provider);
        }

        public string FormatChecked(string format)
        {
            return InternalDecryptAlt().ToString(format);
        }

        public string FormatCurrentProvider(System.IFormatProvider provider)
        {
            return InternalDecryptAlt().ToString(provider);
        }

        public string FormatWithProviderChecked(string format, System.IFormatProvider provider)
        {
            return InternalDecryptAlt().ToString(format, provider);
        }

        public string FormatGetValue(string format)
        {
            return InternalDecrypt().ToString(format);
        }

        public string FormatProvider(System.IFormatProvider provider)
        {
            return InternalDecryptOne().ToString(provider);
        }

        public string FormatValue(string format)
        {
            return InternalDecryptOne().ToString(format);
        }

        #region equality members
        /// <summary>
        /// When the keys match, comparing the encrypted values is enough, because XOR with one key
        /// maps distinct values to distinct results. Example: two instances under key 444443
        /// holding 5 both store 444446. When the keys differ, each side is decrypted with its own
        /// key. This path does no lazy initialization and no tamper check.
        /// </summary>
        public bool Equals(ObscuredULong other)
        {
            return currentCryptoKey == other.currentCryptoKey ? hiddenValue == other.hiddenValue : XorWithKey(hiddenValue, currentCryptoKey) == XorWithKey(other.hiddenValue, other.currentCryptoKey);
        }

        /// <summary>
        /// XorWithKeyD follows the same zero-key rule as XorWithKey, so the result equals that of
        /// Equals.
        /// </summary>
        public bool IsEqualMirrored(ObscuredULong other)
        {
            return currentCryptoKey == other.currentCryptoKey ? hiddenValue == other.hiddenValue : XorWithKeyD(hiddenValue, currentCryptoKey) == XorWithKey(other.hiddenValue, other.currentCryptoKey);
        }

        public bool IsEqualDirect(ObscuredULong other)
        {
            return currentCryptoKey == other.currentCryptoKey ? hiddenValue == other.hiddenValue : XorWithKey(hiddenValue, currentCryptoKey) == XorWithKey(other.hiddenValue, other.currentCryptoKey);
        }

        public bool IsSameValue(ObscuredULong other)
        {
            return currentCryptoKey == other.currentCryptoKey ? hiddenValue == other.hiddenValue : XorWithKey(hiddenValue, currentCryptoKey) == XorWithKeyD(other.hiddenValue, other.currentCryptoKey);
        }

        public bool IsEqualToObscured(ObscuredULong other)
        {
            return currentCryptoKey == other.currentCryptoKey ? hiddenValue == other.hiddenValue : XorWithKey(hiddenValue, currentCryptoKey) == XorWithKeyD(other.hiddenValue, other.currentCryptoKey);
        }

        /// <summary>
        /// Any object that is not a boxed ObscuredULong compares unequal, including a boxed plain
        /// ulong holding the same number.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ObscuredULong && Equals((ObscuredULong)obj);
        }
        #endregion
        #endregion

        #region inner methods
        /// <summary>
        /// First turns a default instance into an encrypted zero under the current static key, then
        /// decrypts with the instance's own key. A mismatch is reported to the detector instance,
        /// but the decrypted value is still returned to the caller.
        /// </summary>
        private ulong InternalDecrypt()
        {
            if (!inited)
            {
                currentCryptoKey = cryptoKey;
                hiddenValue = XorWithCryptoKey(0);
                fakeValue = 0;
                inited = true;
            }

            ulong result = XorWithKey(hiddenValue, currentCryptoKey);
            // A real value of 0 looks the same as no stored copy, so zero values are never
            // cross-checked. The check also needs the detector to be running at decrypt time.
            if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && result != fakeValue)
                ObscuredCheatingDetector.Instance.OnCheatingDetected();

            return result;
        }

        /// <summary>
        /// Same steps and result as InternalDecrypt.
        /// </summary>
        private ulong InternalDecryptOne()
        {
            if (!inited)
            {
                currentCryptoKey = cryptoKey;
                hiddenValue = XorWithCryptoKey(0);
                fakeValue = 0;
                inited = true;
            }

            ulong result = XorWithKey(hiddenValue, currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && result != fakeValue)
                ObscuredCheatingDetector.Instance.OnCheatingDetected();

            return result;
        }

        private ulong InternalDecryptAlt()
        {
            if (!inited)
            {
                currentCryptoKey = cryptoKey;
                hiddenValue = XorWithCryptoKey(0);
                fakeValue = 0;
                inited = true;
            }

            ulong result = XorWithKey(hiddenValue, currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && result != fakeValue)
                ObscuredCheatingDetector.Instance.OnCheatingDetected();

            return result;
        }
        #endregion

        #region public methods

        #region readonly key control

        /// <summary>
        /// Replaces the shared key used by new instances and by the refresh methods. Existing
        /// instances still decrypt with their own currentCryptoKey.
        /// </summary>
        public static void SetCryptoKeyD(ulong newKey)
        {
            cryptoKey = newKey;
        }

        public static void SetCryptoKey(ulong newKey)
        {
            cryptoKey = newKey;
        }

        public static void SetCryptoKeyAlt(ulong newKey)
        {
            cryptoKey = newKey;
        }

        public static void SetCryptoKeyB(ulong newKey)
        {
            cryptoKey = newKey;
        }

        public static void SetCryptoKeyC(ulong newKey)
        {
            cryptoKey = newKey;
        }
        #endregion

        /// <summary>
        /// Stores an already-encrypted value as it is and leaves currentCryptoKey alone, so the
        /// value must have been encrypted with this instance's key. On a default instance that key
        /// is 0, which makes decryption use the static cryptoKey. Pairs with GetHiddenValue, which
        /// first moves the value onto the static key.
        /// </summary>
        public void AssignHiddenValue(ulong encrypted)
        {
            inited = true;
            hiddenValue = encrypted;
            // Records the newly decrypted value as the comparison copy for later decrypts.
            if (ObscuredCheatingDetector.IsDetectorActive())
                fakeValue = InternalDecryptOne();
        }

        public void AssignValueSeeded(ulong encrypted)
        {
            inited = true;
            hiddenValue = encrypted;
            if (ObscuredCheatingDetector.IsDetectorRunning)
                fakeValue = InternalDecrypt();
        }

        public void AssignValueChecked(ulong encrypted)
        {
            inited = true;
            hiddenValue = encrypted;
            if (ObscuredCheatingDetector.IsDetectorActive())
                fakeValue = InternalDecryptAlt();
        }

        /// <summary>
        /// Returns the encrypted value after moving it onto the current static key, so it can be
        /// decrypted with cryptoKey alone.
        /// </summary>
        public ulong GetHiddenValueAlt()
        {
            RefreshKey();
            return hiddenValue;
        }

        public ulong GetHiddenValue()
        {
            RefreshKey();
            return hiddenValue;
        }

        /// <summary>
        /// Re-encrypts only when the static key differs from this instance's key. It decrypts with
        /// the old key, encrypts with the new one, and only then records the new key. The order
        /// matters, because decrypting reads currentCryptoKey.
        /// </summary>
        public void RefreshKeyChecked()
        {
            if (currentCryptoKey != cryptoKey)
            {
                hiddenValue = XorWithKeyF(InternalDecryptAlt(), cryptoKey);
                currentCryptoKey = cryptoKey;
            }
        }

        public void RefreshKey()
        {
            if (currentCryptoKey != cryptoKey)
            {
                hiddenValue = XorWithKeyF(InternalDecryptOne(), cryptoKey);
                currentCryptoKey = cryptoKey;
            }
        }

        /// <summary>
        /// Same as GetHiddenValue, except the refresh goes through RefreshKeyAlt.
        /// </summary>
        public ulong GetValueSynced()
        {
            RefreshKeyAlt();
            return hiddenValue;
        }

        /// <summary>
        /// Same decrypt-then-record order as RefreshKeyChecked. The plain value and fakeValue stay
        /// unchanged.
        /// </summary>
        public void RefreshKeyAlt()
        {
            if (currentCryptoKey != cryptoKey)
            {
                hiddenValue = XorEncrypt(InternalDecrypt(), cryptoKey);
                currentCryptoKey = cryptoKey;
            }
        }

        /// <summary>
        /// Unity's integer Random.Range excludes its maximum, so the new key lies between 1 and
        /// int.MaxValue - 1 and is never the 0 sentinel. The value is decrypted with the old key
        /// before the key is swapped, and fakeValue needs no update because the plain value does
        /// not change.
        /// </summary>
        public void RandomizeKey()
        {
            ulong originalValue = InternalDecrypt();

            currentCryptoKey = (ulong)Random.Range(1, int.MaxValue);
            hiddenValue = XorEncrypt(originalValue, currentCryptoKey);
        }

        /// <summary>
        /// Brings the instance onto the current static key only when its key is out of date,
        /// decrypting with the old key before the new one is recorded.
        /// </summary>
        public void RekeyIfChanged()
        {
            if (currentCryptoKey != cryptoKey)
            {
                hiddenValue = XorWithKeyC(InternalDecryptAlt(), cryptoKey);
                currentCryptoKey = cryptoKey;
            }
        }
        #endregion
    }
}
