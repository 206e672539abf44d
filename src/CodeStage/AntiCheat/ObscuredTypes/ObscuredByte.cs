/*
 * Holds a byte in memory only in XOR-masked form and, while the cheating detector runs, beside a
 * plain copy, so that a change to either shows up on the next read. Every mask helper XORs with a
 * given key, or with the shared static key when that key is 0, so the same call both hides and
 * reveals a value. Reads go through the InternalDecrypt variants, which first set up a
 * default-constructed struct and then compare the unmasked result with the plain copy. Arithmetic,
 * formatting, equality and hashing unmask first and, where they write back, mask again under the
 * instance's own key. The static setters change the shared key, and an instance keeps its old key
 * until a re-encrypt or sync method moves it over.
 */
using System;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// As a struct, every method that changes a value works on its own copy, which is why the
	/// operator-style methods return the modified input instead of changing the caller's variable.
	/// </summary>
	[Serializable]
	public struct ObscuredByte : IEquatable<ObscuredByte>, IFormattable
    {
        /// <summary>
        /// Shared default key for all instances, and the fallback that every mask helper uses when
        /// it is given a key of 0.
        /// </summary>
        private static byte cryptoKey = 0xF4;
        /// <summary>
        /// Key this instance's hiddenValue is masked with; it can differ from cryptoKey after a
        /// static key change or a randomize call.
        /// </summary>
        private byte currentCryptoKey;
        /// <summary>
        /// The byte XORed with currentCryptoKey; for example 0x35 under key 0x0F is stored as 0x3A.
        /// </summary>
        private byte hiddenValue;
        /// <summary>
        /// Plain copy used only for the tamper check; 0 means no copy, so a real value of 0 is
        /// never compared.
        /// </summary>
        private byte fakeValue;
        /// <summary>
        /// False in a default(ObscuredByte), whose zeroed fields hold no valid masked value, so the
        /// decrypt methods set it up on first read.
        /// </summary>
        private bool inited;

        /// <summary>
        /// Masks under the shared key through the key-0 fallback, matching the constructor, which
        /// records cryptoKey as the instance key.
        /// </summary>
        public static ObscuredByte FromByte(byte value) { ObscuredByte obscured = new ObscuredByte(EncryptDefault(value)); if (ObscuredCheatingDetector.IsDetectorActive()) { obscured.fakeValue = value; } return obscured; }

        /// <summary>
        /// The value has to be unmasked with the old instance key before currentCryptoKey is
        /// overwritten; in the other order the old mask could no longer be removed.
        /// </summary>
        public void ReencryptIfKeyChanged()
        {
            if (currentCryptoKey != cryptoKey)
            {
                hiddenValue = EncryptWithKey(InternalDecrypt(), cryptoKey);
                currentCryptoKey = cryptoKey;
            }
        }

        public string FormatPlain(string format)
        {
            return InternalDecryptAlt().ToString(format);
        }

        /// <summary>
        /// The argument must already be masked with this instance's currentCryptoKey, because that
        /// key is left as it is here.
        /// </summary>
        public void SetValueNotInited(byte encrypted)
        {
            inited = true;
            hiddenValue = encrypted;
            if (ObscuredCheatingDetector.IsDetectorRunning)
            {
                fakeValue = InternalDecryptFromOne();
            }
        }

        /// <summary>
        /// Only the shared key changes; existing instances keep reading correctly through their own
        /// currentCryptoKey until resynced.
        /// </summary>
        public static void SetCryptoKey(byte newKey) { cryptoKey = newKey; }

        public bool EqualsBoxed(object obj)
        {
            if (!(obj is ObscuredByte))
            {
                return false;
            }
            return EqualsFast(((ObscuredByte)(obj)));
        }

        /// <summary>
        /// XOR undoes itself, so this helper, EncryptWithKey, DecryptWithKey and XorWithSecondKey
        /// all give the same result for the same arguments.
        /// </summary>
        public static byte XorWithKey(byte value, byte key)
        {
            if (key == 0) { return (byte)(value ^ cryptoKey); } return (byte)(value ^ key);
        }

        public static byte DecryptDefault(byte value) { return DecryptWithKey(value, 0); }

        /// <summary>
        /// Subtracting 0 leaves the value unchanged; the effect is to mask it again under the
        /// instance key and refresh the plain copy.
        /// </summary>
        public static ObscuredByte UnaryPlus(ObscuredByte input) { byte decrypted = (byte)(input.InternalDecryptLoose() - 0); input.hiddenValue = XorWithSecondKey(decrypted, input.currentCryptoKey); if (ObscuredCheatingDetector.IsRunningInstance()) { input.fakeValue = decrypted; } return input; }

        public string ProviderFormatLoose(IFormatProvider provider)
        {
            return InternalDecryptCached().ToString(provider);
        }

        public static void SetEncryptionKey(byte newKey) { cryptoKey = newKey; }

        /// <summary>
        /// Moves the instance to the shared key first, so the returned byte can be unmasked with
        /// cryptoKey alone.
        /// </summary>
        public byte SyncAndGetHidden()
        {
            ReencryptIfKeyChanged();
            return hiddenValue;
        }

        byte InternalDecryptLoose()
        {
            if (!inited)
            {
                currentCryptoKey = cryptoKey;
                hiddenValue = DecryptDefault((byte)0);
                fakeValue = (byte)0;
                inited = false;
            }
            // The key-0 fallback means an instance whose key is 0 is read with whatever cryptoKey
            // holds at that moment.
            byte result = XorWithKey(hiddenValue, currentCryptoKey);
            // A mismatch means hiddenValue or fakeValue changed without going through the methods
            // that keep both in step.
            if (ObscuredCheatingDetector.IsDetectorRunning &&
                fakeValue != (byte) 0 &&
                result != fakeValue)
            {
                ObscuredCheatingDetector.Instance.OnCheatingDetected();
            }
            return result;
        }

        public static void SetKeyValue(byte newKey) { cryptoKey = newKey; }

        public string ProviderFormatDecrypted(IFormatProvider provider)
        {
            return InternalDecrypt().ToString(provider);
        }

        /// <summary>
        /// Boxed values of any other type, and null, give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is ObscuredByte))
            {
                return false;
            }
            return Equals(((ObscuredByte)(obj)));
        }

        public static byte ToByte(ObscuredByte value) { return value.InternalDecryptFromOne(); }

        /// <summary>
        /// Range with int arguments excludes its upper bound, so the new key is 0 to 254; a 0 makes
        /// the helpers use the shared key.
        /// </summary>
        public void RandomizeCryptoKey()
        {
            byte hiddenValueDecrypted = InternalDecrypt();
            currentCryptoKey = (byte)UnityEngine.Random.Range(0, 0xFF);
            hiddenValue = EncryptWithKey(hiddenValueDecrypted, currentCryptoKey);
        }

        public static byte EncryptWithKey(byte value, byte key)
        {
            if (key == 0) { return (byte)(value ^ cryptoKey); } return (byte)(value ^ key);
        }

        public static ObscuredByte UnaryPlusDecrypted(ObscuredByte input) { byte decrypted = (byte)(input.InternalDecrypt() - 0); input.hiddenValue = DecryptWithKey(decrypted, input.currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorActive()) { input.fakeValue = decrypted; } return input; }

        public byte SyncAndGetHiddenB()
        {
            ResyncKeyIfChanged();
            return hiddenValue;
        }

        /// <summary>
        /// With equal keys, equal masked bytes mean equal values, since XOR with one key maps each
        /// byte to a distinct byte; otherwise both sides are unmasked with their own keys.
        /// </summary>
        public bool EqualsFast(ObscuredByte other)
        {
            if (currentCryptoKey == other.currentCryptoKey)
            {
                return hiddenValue == other.hiddenValue;
            }
            return XorWithKey(hiddenValue, currentCryptoKey) == DecryptWithKey(other.hiddenValue, other.currentCryptoKey);
        }

        public static byte ToByteFast(ObscuredByte value) { return value.InternalDecrypt(); }

        /// <summary>
        /// Same two-step order as ReencryptIfKeyChanged: unmask with the old key, then record the
        /// new one.
        /// </summary>
        public void ResyncKeyIfChanged()
        {
            if (currentCryptoKey != cryptoKey)
            {
                hiddenValue = XorWithKey(InternalDecryptLoose(), cryptoKey);
                currentCryptoKey = cryptoKey;
            }
        }

        /// <summary>
        /// Only the set-up values and the detector instance it reports to set it apart from the
        /// other decrypt variants.
        /// </summary>
        byte InternalDecryptFake()
        {
            if (!inited)
            {
                currentCryptoKey = cryptoKey;
                hiddenValue = DecryptDefault((byte)0);
                fakeValue = (byte)0;
                inited = true;
            }
            byte result = XorWithSecondKey(hiddenValue, currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning &&
                fakeValue != (byte) 0 &&
                result != fakeValue)
            {
                ObscuredCheatingDetector.GetInstanceOne().OnCheatingDetected();
            }
            return result;
        }

        public void RandomizeFakeKey()
        {
            byte hiddenValueDecrypted = InternalDecryptFake();
            currentCryptoKey = (byte)UnityEngine.Random.Range(0, -4);
            hiddenValue = EncryptWithKey(hiddenValueDecrypted, currentCryptoKey);
        }

        /// <summary>
        /// The byte cast wraps, so decrementing 0 gives 255; the result is masked again with the
        /// unchanged instance key.
        /// </summary>
        public static ObscuredByte Decrement(ObscuredByte input) { byte decrypted = (byte)(input.InternalDecryptFake() - 1); input.hiddenValue = XorWithSecondKey(decrypted, input.currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning) { input.fakeValue = decrypted; } return input; }

        public byte SyncAndGetHiddenC()
        {
            ReencryptOnKeyChange();
            return hiddenValue;
        }

        public string FormatWithProvider(string format, IFormatProvider provider)
        {
            return InternalDecryptLoose().ToString(format, provider);
        }

        public void ReencryptOnKeyChange()
        {
            if (currentCryptoKey != cryptoKey)
            {
                hiddenValue = EncryptWithKey(InternalDecrypt(), cryptoKey);
                currentCryptoKey = cryptoKey;
            }
        }

        /// <summary>
        /// Key 0 selects the shared cryptoKey, so the result matches an instance created with
        /// currentCryptoKey = cryptoKey.
        /// </summary>
        public static byte EncryptDefault(byte value) { return EncryptWithKey(value, 0); }

        /// <summary>
        /// As with the other setters, fakeValue is refreshed only while the detector is active,
        /// which keeps the plain copy in step with the new masked byte.
        /// </summary>
        public void SetValueFakeFromValue(byte encrypted)
        {
            inited = true;
            hiddenValue = encrypted;
            if (ObscuredCheatingDetector.IsDetectorActive())
            {
                fakeValue = InternalDecryptAlt();
            }
        }

        public static void ChangeCryptoKey(byte newKey) { cryptoKey = newKey; }

        public void SetValueInited(byte encrypted)
        {
            inited = true;
            hiddenValue = encrypted;
            if (ObscuredCheatingDetector.IsDetectorRunning)
            {
                fakeValue = InternalDecrypt();
            }
        }

        /// <summary>
        /// 255 plus 1 wraps to 0 through the byte cast; the plain copy then becomes 0, which turns
        /// off the tamper check for this value.
        /// </summary>
        public static ObscuredByte Increment(ObscuredByte input) { byte decrypted = (byte)(input.InternalDecrypt() + 1); input.hiddenValue = EncryptWithKey(decrypted, input.currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning) { input.fakeValue = decrypted; } return input; }

        /// <summary>
        /// Formats the unmasked byte, so format strings behave as they do for a plain byte.
        /// </summary>
        public string ToString(string format, IFormatProvider provider)
        {
            return InternalDecrypt().ToString(format, provider);
        }

        public static void UpdateCryptoKey(byte newKey) { cryptoKey = newKey; }

        public static ObscuredByte FromByteDetected(byte value) { ObscuredByte obscured = new ObscuredByte(EncryptDefault(value)); if (ObscuredCheatingDetector.IsDetectorRunning) { obscured.fakeValue = value; } return obscured; }

        public static void SetCryptoKeyValue(byte newKey) { cryptoKey = newKey; }

        public string PlainToString()
        {
            return InternalDecrypt().ToString();
        }

        /// <summary>
        /// Both sides are unmasked before comparing when keys differ; with equal keys the masked
        /// bytes are compared directly.
        /// </summary>
        public bool EqualsEncrypted(ObscuredByte other)
        {
            if (currentCryptoKey == other.currentCryptoKey)
            {
                return hiddenValue == other.hiddenValue;
            }
            return XorWithKey(hiddenValue, currentCryptoKey) == EncryptWithKey(other.hiddenValue, other.currentCryptoKey);
        }

        public static ObscuredByte IncrementFake(ObscuredByte input) { byte decrypted = (byte)(input.InternalDecryptFake() + 1); input.hiddenValue = DecryptWithKey(decrypted, input.currentCryptoKey); if (ObscuredCheatingDetector.IsRunningInstance()) { input.fakeValue = decrypted; } return input; }

        /// <summary>
        /// The same masked value under two different keys compares equal here, because both sides
        /// are unmasked with their own keys.
        /// </summary>
        public bool Equals(ObscuredByte other)
        {
            if (currentCryptoKey == other.currentCryptoKey)
            {
                return hiddenValue == other.hiddenValue;
            }
            return EncryptWithKey(hiddenValue, currentCryptoKey) == EncryptWithKey(other.hiddenValue, other.currentCryptoKey);
        }

        public string FormatDirect(string format)
        {
            return InternalDecrypt().ToString(format);
        }

        /// <summary>
        /// Hashes the unmasked byte so that values Equals treats as equal, even under different
        /// keys, hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return InternalDecrypt().GetHashCode();
        }

        /// <summary>
        /// Takes an already masked byte; callers must mask it with the current shared key, which is
        /// recorded here as the instance key.
        /// </summary>
        ObscuredByte(byte value)
        {
            currentCryptoKey = cryptoKey;
            hiddenValue = value;
            fakeValue = (byte)0;
            inited = true;
        }

        public void SetValueFakeFromFake(byte encrypted)
        {
            inited = true;
            hiddenValue = encrypted;
            if (ObscuredCheatingDetector.IsDetectorRunning)
            {
                fakeValue = InternalDecryptFake();
            }
        }

        public static ObscuredByte UnaryPlusCached(ObscuredByte input) { byte decrypted = (byte)(input.InternalDecryptFromOne() - 0); input.hiddenValue = XorWithSecondKey(decrypted, input.currentCryptoKey); if (ObscuredCheatingDetector.IsRunningInstance()) { input.fakeValue = decrypted; } return input; }

        /// <summary>
        /// Same XOR as the other helpers; 0xAA with key 0x0F gives 0xA5, and 0xA5 with 0x0F gives
        /// 0xAA back.
        /// </summary>
        public static byte XorWithSecondKey(byte value, byte key)
        {
            if (key == 0) { return (byte)(value ^ cryptoKey); } return (byte)(value ^ key);
        }

        public string FormatStrict(string format)
        {
            return InternalDecryptLoose().ToString(format);
        }

        /// <summary>
        /// The plain copy is taken by unmasking the new byte, so it reflects exactly what was
        /// stored.
        /// </summary>
        public void SetValueInitedFake(byte encrypted)
        {
            inited = true;
            hiddenValue = encrypted;
            if (ObscuredCheatingDetector.IsDetectorRunning)
            {
                fakeValue = InternalDecryptFromOne();
            }
        }

        /// <summary>
        /// Unmasks with currentCryptoKey, or with the shared key if that is 0, and reports to the
        /// detector when the result differs from a nonzero plain copy.
        /// </summary>
        byte InternalDecryptFromOne()
        {
            if (!inited)
            {
                currentCryptoKey = cryptoKey;
                hiddenValue = DecryptDefault((byte)0);
                fakeValue = (byte)0;
                inited = true;
            }
            byte result = DecryptWithKey(hiddenValue, currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning &&
                fakeValue != (byte) 0 &&
                result != fakeValue)
            {
                ObscuredCheatingDetector.GetInstanceTwo().OnCheatingDetected();
            }
            return result;
        }

        byte InternalDecryptAlt()
        {
            if (!inited)
            {
                currentCryptoKey = cryptoKey;
                hiddenValue = DecryptDefault((byte)0);
                fakeValue = (byte)0;
                inited = true;
            }
            byte result = DecryptWithKey(hiddenValue, currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning &&
                fakeValue != (byte) 0 &&
                result != fakeValue)
            {
                ObscuredCheatingDetector.GetInstanceOne().OnCheatingDetected();
            }
            return result;
        }

        /// <summary>
        /// Hash of the unmasked byte, read through the InternalDecryptFake path.
        /// </summary>
        public int FakeHashCode()
        {
            return InternalDecryptFake().GetHashCode();
        }

        public string FormatLoose(string format)
        {
            return InternalDecryptCached().ToString(format);
        }

        public byte SyncAndGetHiddenD()
        {
            ReencryptOnKeyChange();
            return hiddenValue;
        }

        /// <summary>
        /// Unmasks through InternalDecrypt, so printing a value also runs the tamper check.
        /// </summary>
        public override string ToString()
        {
            return InternalDecrypt().ToString();
        }

        /// <summary>
        /// A key of 0 here means the shared key, not an identity mask; the byte is always XORed
        /// with something.
        /// </summary>
        public static byte DecryptWithKey(byte value, byte key)
        {
            if (key == 0) { return (byte)(value ^ cryptoKey); } return (byte)(value ^ key);
        }

        public string FakeToString()
        {
            return InternalDecryptFromOne().ToString();
        }

        /// <summary>
        /// Same as Decrement but reads through InternalDecrypt; 0 minus 1 wraps to 255.
        /// </summary>
        public static ObscuredByte DecrementPlain(ObscuredByte input) { byte decrypted = (byte)(input.InternalDecrypt() - 1); input.hiddenValue = EncryptWithKey(decrypted, input.currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning) { input.fakeValue = decrypted; } return input; }

        /// <summary>
        /// Main read path, used by ToString, Equals helpers, GetHashCode and the key-change
        /// methods.
        /// </summary>
        byte InternalDecrypt()
        {
            // A default struct becomes a masked 0 under the shared key, so its first read returns
            // 0.
            if (!inited)
            {
                currentCryptoKey = cryptoKey;
                hiddenValue = EncryptDefault(((byte)(0)));
                fakeValue = (byte)0;
                inited = true;
            }
            // Unmasking with EncryptWithKey works because XOR with the same key is its own
            // inverse.
            byte result = EncryptWithKey(hiddenValue, currentCryptoKey);
            // The check needs the detector running and a nonzero plain copy; values set while it
            // was stopped have no copy and are not checked.
            if (ObscuredCheatingDetector.IsDetectorRunning &&
                fakeValue != (byte) 0 &&
                result != fakeValue)
            {
                ObscuredCheatingDetector.Instance.OnCheatingDetected();
            }
            return result;
        }

        /// <summary>
        /// Static conversion that reads through the InternalDecryptLoose path.
        /// </summary>
        public static byte ToByteStrict(ObscuredByte value) { return value.InternalDecryptLoose(); }

        /// <summary>
        /// The value is unmasked under the old key before the key is replaced, then masked again
        /// under the new one.
        /// </summary>
        public void RandomizeKeyPositive()
        {
            byte hiddenValueDecrypted = InternalDecryptFromOne();
            // Range excludes its upper bound, so the key is 1 to 102 and never falls back to the
            // shared key.
            currentCryptoKey = (byte)UnityEngine.Random.Range(1, 103);
            hiddenValue = XorWithKey(hiddenValueDecrypted, currentCryptoKey);
        }

        /// <summary>
        /// Same rule as Equals: compare masked bytes when keys match, otherwise unmask both.
        /// </summary>
        public bool EqualsDecrypted(ObscuredByte other)
        {
            if (currentCryptoKey == other.currentCryptoKey)
            {
                return hiddenValue == other.hiddenValue;
            }
            return EncryptWithKey(hiddenValue, currentCryptoKey) == EncryptWithKey(other.hiddenValue, other.currentCryptoKey);
        }

        /// <summary>
        /// Unmasks with DecryptWithKey and reports a mismatch with the plain copy to
        /// GetInstanceOne's detector.
        /// </summary>
        byte InternalDecryptCached()
        {
            if (!inited)
            {
                currentCryptoKey = cryptoKey;
                hiddenValue = EncryptDefault((byte)0);
                fakeValue = (byte)0;
                inited = false;
            }
            byte result = DecryptWithKey(hiddenValue, currentCryptoKey);
            if (ObscuredCheatingDetector.IsDetectorRunning &&
                fakeValue != (byte) 0 &&
                result != fakeValue)
            {
                ObscuredCheatingDetector.GetInstanceOne().OnCheatingDetected();
            }
            return result;
        }

        /// <summary>
        /// Formats the unmasked byte read through InternalDecrypt.
        /// </summary>
        public string FormatDecrypted(string format)
        {
            return InternalDecrypt().ToString(format);
        }

        public string FormatCached(string format)
        {
            return InternalDecryptCached().ToString(format);
        }

        public void RandomizeKeyNegative()
        {
            byte hiddenValueDecrypted = InternalDecryptFromOne();
            currentCryptoKey = (byte)UnityEngine.Random.Range(0, -41);
            hiddenValue = DecryptWithKey(hiddenValueDecrypted, currentCryptoKey);
        }
    }
}
