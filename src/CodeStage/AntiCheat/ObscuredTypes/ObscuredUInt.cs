/*
 * Keeps a uint in memory XOR-encrypted, so the plain number is not stored directly: it is
 * decrypted on every read and re-encrypted on every write. Each instance records the key it was
 * encrypted with. A static default key, which can be replaced at run time, is used for new values
 * and whenever a key of 0 is given. While the cheating detector runs, writes also keep a plain
 * copy, and each read compares the decrypted value with it and reports any mismatch. A
 * default-constructed struct is set to an encrypted 0 on its first read.
 */
using CodeStage.AntiCheat.Detectors;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Obscured <b>uint</b> value. Automatically detects most memory cheaters and injections.
	/// </summary>
	[Serializable]
	public struct ObscuredUInt : IEquatable<ObscuredUInt>, IFormattable
	{
		/// <summary>
		/// Shared default key for all instances. Changing it does not touch existing values, which
		/// keep decrypting with their own currentCryptoKey until they are re-encrypted.
		/// </summary>
		private static uint cryptoKey = 240513;

		/// <summary>
		/// Key that this instance's hiddenValue was encrypted with. A value of 0 makes the XOR
		/// helpers use the static cryptoKey instead.
		/// </summary>
		private uint currentCryptoKey;
		private uint hiddenValue;
		/// <summary>
		/// Plain copy used only for tamper checks. It is written only while the detector runs, and
		/// 0 disables the check, so a stored 0 is never verified.
		/// </summary>
		private uint fakeValue;
		/// <summary>
		/// False in a default struct, which tells the decrypt methods to initialise the value to an
		/// encrypted 0 before use.
		/// </summary>
		private bool inited;

        /// <summary>
        /// The (int) cast reinterprets values above int.MaxValue in an unchecked context, so
        /// 3000000000 becomes -1294967296.
        /// </summary>
        public static ObscuredInt ToObscuredIntFromFallback(ObscuredUInt value) { return ObscuredInt.FromIntVariantA((int)value.InternalDecryptFallback()); }
        /// <summary>
        /// Moves the instance onto the current static key: it decrypts with the old key, encrypts
        /// with the new one and records the new key. It does nothing if the keys already match.
        /// </summary>
        public void RefreshHiddenValue() {  if (currentCryptoKey != cryptoKey) { hiddenValue = XorWithKey(InternalDecryptAlt(), cryptoKey); currentCryptoKey = cryptoKey; } }
        public static ObscuredInt ToObscuredIntFromPrimary(ObscuredUInt value) { return ObscuredInt.ImplicitFromInt((int)value.InternalDecrypt()); }
        public void RefreshHiddenValueOnKeyChange() {  if (currentCryptoKey != cryptoKey) { hiddenValue = XorWithKey(InternalDecryptAlt(), cryptoKey); currentCryptoKey = cryptoKey; } }
        /// <summary>
        /// XOR is its own inverse, so this method and the Decrypt helpers are interchangeable: 5 ^
        /// 3 = 6, and 6 ^ 3 = 5.
        /// </summary>
        public static uint EncryptWithKey(uint value, uint key) { if (key == 0) return value ^ cryptoKey; else return value ^ key; }
        public int GetValueHashCode() { return InternalDecrypt().GetHashCode(); }
        /// <summary>
        /// Takes an already encrypted value and marks it with the current static key, so callers
        /// must first encrypt with that same key, as ImplicitFromUInt does.
        /// </summary>
        private ObscuredUInt(uint value) { currentCryptoKey = cryptoKey; hiddenValue = value; fakeValue = 0; inited = true; }
        public bool MatchesObject(object other) { if (!(other is ObscuredUInt)) return false; return Equals((ObscuredUInt)other); }
        public static uint DecryptWithKey(uint value, uint key) { if (key == 0) return value ^ cryptoKey; else return value ^ key; }
        /// <summary>
        /// The struct arrives as a copy. The value is re-encrypted with the copy's own key, the
        /// plain copy is refreshed if the detector runs, and the modified copy is returned.
        /// </summary>
        public static ObscuredUInt UnaryPlusValue(ObscuredUInt input) { uint progressiveOperand = input.InternalDecrypt() + 0; input.hiddenValue = XorWithKey(progressiveOperand, input.currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning) input.fakeValue = progressiveOperand; return input; }
        public static uint DecryptUnitKeyValue(uint value) { return DecryptWithKey(value, 1u); }
        /// <summary>
        /// Random.Range with int bounds excludes the maximum, so the new key is 0 to 177. A key of
        /// 0 makes later encryption use the static key.
        /// </summary>
        public void RandomizeCryptoKeySmall() { uint decrypted = InternalDecryptSecondary(); currentCryptoKey = (uint)Random.Range(0, 178); hiddenValue = EncryptWithKey(decrypted, currentCryptoKey); }
        public string ToFormattedString(string format, IFormatProvider provider) { return InternalDecrypt().ToString(format, provider); }
        /// <summary>
        /// Initialises a default struct on first use and decrypts with the instance key. It reports
        /// cheating only when the detector runs, a non-zero plain copy exists and that copy differs
        /// from the decrypted value.
        /// </summary>
        private uint InternalDecrypt() { if (!inited) { currentCryptoKey = cryptoKey; hiddenValue = EncryptWithDefaultKey(0); fakeValue = 0; inited = true; } var decrypted = DecryptWithKey(hiddenValue, currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && decrypted != fakeValue) { ObscuredCheatingDetector.Instance.OnCheatingDetected(); } return decrypted; }
        /// <summary>Converter from ObscuredUInt to ObscuredInt.</summary><param name="value">ObscuredUInt variable.</param>
        public static ObscuredInt ToObscuredIntFromCurrent(ObscuredUInt value) { return ObscuredInt.FromIntVariantD((int)value.InternalDecryptFallback()); }
        /// <summary>
        /// Accepts a raw encrypted value, as returned by GetHiddenValue, and assumes it was
        /// encrypted with the current static key. The plain copy is then rebuilt by decrypting it.
        /// </summary>
        public void SetValue(uint encrypted) { inited = true; currentCryptoKey = cryptoKey; hiddenValue = encrypted; fakeValue = 0; if (ObscuredCheatingDetector.IsDetectorRunning) fakeValue = InternalDecrypt(); }
        /// <summary>
        /// When both keys match, the encrypted values can be compared directly; otherwise both are
        /// decrypted. The raw fields are used, so no tamper check runs here.
        /// </summary>
        public bool Equals(ObscuredUInt other) {  if (currentCryptoKey == other.currentCryptoKey) return hiddenValue == other.hiddenValue; return DecryptWithKey(hiddenValue, currentCryptoKey) == DecryptWithKey(other.hiddenValue, other.currentCryptoKey); }
        /// <summary>
        /// In the default unchecked context, decrementing 0 wraps to 4294967295.
        /// </summary>
        public static ObscuredUInt DecrementChecked(ObscuredUInt input) { uint progressiveOperand = input.InternalDecryptFallback() - 1; input.hiddenValue = XorWithKey(progressiveOperand, input.currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning) input.fakeValue = progressiveOperand; return input; }
        /// <summary>Converts the numeric value of this instance to its equivalent string representation, using the specified format.</summary>
        public string ToStringWithFormat(string format) { return InternalDecryptFallback().ToString(format); }
        public static uint DecryptOneKey(uint value) { return DecryptWithKey(value, 1u); }
        /// <summary>Converts the numeric value of this instance to its equivalent string representation using the specified culture-specific format information.</summary>
        public string ToStringWithProvider(IFormatProvider provider) { return InternalDecrypt().ToString(provider); }
        /// <summary>Converts the numeric value of this instance to its equivalent string representation using the specified format.</summary>
        public string ToStringWithFormatString(string format) { return InternalDecrypt().ToString(format); }
        /// <summary>
        /// Passing key 0 makes EncryptWithKey use the static cryptoKey.
        /// </summary>
        public static uint EncryptWithDefaultKey(uint value) {  return EncryptWithKey(value, 0u); }
        /// <summary>Returns the hash code for this instance.</summary>
        public override int GetHashCode() { return InternalDecrypt().GetHashCode(); }
        /// <summary>
        /// Only new encryptions use the new key. Existing instances stay readable through their
        /// stored key until they are re-encrypted.
        /// </summary>
        public static void SetCryptoKey(uint newKey) { cryptoKey = newKey; }
        public static void UpdateCryptoKey(uint newKey) { cryptoKey = newKey; }
        /// <summary>Converts the numeric value of this instance to its equivalent string representation using the specified culture-specific format information.</summary>
        public string ToStringFromSecondary(IFormatProvider provider) { return InternalDecryptAlt().ToString(provider); }
        /// <summary>Converts the numeric value of this instance to its equivalent string representation using the specified format and culture-specific format information.</summary><param name="format">The format specification.</param><param name="formatProvider">The provider of culture-specific formatting information.</param><returns>The string representation of the current instance as specified by format and provider.</returns>
        public string ToString(string format, IFormatProvider formatProvider) { return InternalDecrypt().ToString(format, formatProvider); }
        /// <summary>Converter from ObscuredUInt to uint.</summary><param name="value">ObscuredUInt variable.</param>
        public static uint ExplicitToUInt(ObscuredUInt value) { return value.InternalDecrypt(); }
        public static ObscuredUInt UnaryPlusEncrypted(ObscuredUInt input) { uint progressiveOperand = input.InternalDecryptFallback() - 0; input.hiddenValue = EncryptWithKey(progressiveOperand, input.currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning) input.fakeValue = progressiveOperand; return input; }
        /// <summary>
        /// In the default unchecked context, incrementing uint.MaxValue wraps to 0.
        /// </summary>
        public static ObscuredUInt IncrementValue(ObscuredUInt input) { uint progressiveOperand = input.InternalDecrypt() + 1; input.hiddenValue = EncryptWithKey(progressiveOperand, input.currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning) input.fakeValue = progressiveOperand; return input; }
        public static uint XorWithKey(uint value, uint key) {  if (key == 0) return value ^ cryptoKey; else return value ^ key; }
        public void ReencryptIfKeyChanged() {  if (currentCryptoKey != cryptoKey) { hiddenValue = XorWithKey(InternalDecryptAlt(), cryptoKey); currentCryptoKey = cryptoKey; } }
        /// <summary>
        /// Follows the same steps as InternalDecrypt, but the running check and the report go
        /// through IsRunningInstance and GetInstanceOne.
        /// </summary>
        private uint InternalDecryptAlt() { if (!inited) { currentCryptoKey = cryptoKey; hiddenValue = EncryptInitialValue(0); fakeValue = 0; inited = true; } var decrypted = DecryptWithKey(hiddenValue, currentCryptoKey); if (ObscuredCheatingDetector.IsRunningInstance() && fakeValue != 0 && decrypted != fakeValue) { ObscuredCheatingDetector.GetInstanceOne().OnCheatingDetected(); } return decrypted; }
        public bool EqualsBoxed(object other) { if (!(other is ObscuredUInt)) { return false; } return Equals((ObscuredUInt)other); }
        public static void ReplaceCryptoKey(uint newKey) { cryptoKey = newKey; }
        /// <summary>
        /// Reads through InternalDecrypt, so a tamper check runs before the value is re-encrypted
        /// under the static key.
        /// </summary>
        public void ReencryptCurrentValue() {  if (currentCryptoKey != cryptoKey) { hiddenValue = EncryptWithKey(InternalDecrypt(), cryptoKey); currentCryptoKey = cryptoKey; } }
        public string ToFormattedStringPlain(string format, IFormatProvider provider) { return InternalDecrypt().ToString(format, provider); }
        /// <summary>
        /// The new key is drawn from 0 to int.MaxValue - 1. The value is decrypted with the old key
        /// first so that it survives the key swap.
        /// </summary>
        public void RandomizeCryptoKeyLarge() { uint decrypted = InternalDecrypt(); currentCryptoKey = (uint)Random.Range(0, int.MaxValue); hiddenValue = EncryptWithKey(decrypted, currentCryptoKey); }
        public static uint EncryptInitialValue(uint value) {  return EncryptWithKey(value, 0u); }
        public string ToStringFromRawValue(string format, IFormatProvider provider) { return InternalDecryptSecondary().ToString(format, provider); }
        public static uint DecryptWithKeySafe(uint value, uint key) {  if (key == 0) return value ^ cryptoKey; else return value ^ key; }
        public override string ToString() { return InternalDecrypt().ToString(); }
        public override bool Equals(object other) { if (!(other is ObscuredUInt)) { return false; } return Equals((ObscuredUInt)other); }
        /// <summary>
        /// Follows the same steps as InternalDecrypt, except that the report goes through
        /// GetInstanceTwo.
        /// </summary>
        private uint InternalDecryptFallback() {  if (!inited) { currentCryptoKey = cryptoKey; hiddenValue = EncryptInitialValue(0); fakeValue = 0; inited = true; } var decrypted = DecryptWithKeySafe(hiddenValue, currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && decrypted != fakeValue) { ObscuredCheatingDetector.GetInstanceTwo().OnCheatingDetected(); } return decrypted; }
        public string ToStringWithProviderChecked(IFormatProvider provider) { return InternalDecryptFallback().ToString(provider); }
        public string ToStringWithProviderRaw(IFormatProvider provider) { return InternalDecryptSecondary().ToString(provider); }
        public static ObscuredUInt IncrementRaw(ObscuredUInt input) { uint progressiveOperand = input.InternalDecryptSecondary() + 1; input.hiddenValue = EncryptWithKey(progressiveOperand, input.currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning) input.fakeValue = progressiveOperand; return input; }
        public static uint DecryptWithDefaultKey(uint value) {  return DecryptWithKey(value, 0u); }
        /// <summary>
        /// Re-encrypts to the static key before returning, so the result can be passed back to
        /// SetValue as long as the static key has not changed.
        /// </summary>
        public uint GetHiddenValue() { ReencryptCurrentValue(); return hiddenValue; }
        public bool EqualsBoxedLenient(object other) { if (!(other is ObscuredUInt)) { return false; } return Equals((ObscuredUInt)other); }
        public int GetRawHashCode() { return InternalDecryptSecondary().GetHashCode(); }
        /// <summary>Converter from uint to ObscuredUInt.</summary><param name="value">uint value.</param>
        public static ObscuredUInt ImplicitFromUInt(uint value) { ObscuredUInt variable = new ObscuredUInt(EncryptWithDefaultKey(value)); if (ObscuredCheatingDetector.IsDetectorRunning) variable.fakeValue = value; return variable; }
        /// <summary>
        /// Identical to InternalDecrypt apart from reporting through GetInstanceOne.
        /// </summary>
        private uint InternalDecryptSecondary() {  if (!inited) { currentCryptoKey = cryptoKey; hiddenValue = EncryptWithDefaultKey(0u); fakeValue = 0; inited = true; } var decrypted = DecryptWithKey(hiddenValue, currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning && fakeValue != 0 && decrypted != fakeValue) { ObscuredCheatingDetector.GetInstanceOne().OnCheatingDetected(); } return decrypted; }
        public void RandomizeCryptoKeyNegative() { uint decrypted = InternalDecryptSecondary(); currentCryptoKey = (uint)Random.Range(0, -164); hiddenValue = XorWithKey(decrypted, currentCryptoKey); }
        public static ObscuredUInt DecrementValue(ObscuredUInt input) { uint progressiveOperand = input.InternalDecrypt() - 1; input.hiddenValue = EncryptWithKey(progressiveOperand, input.currentCryptoKey); if (ObscuredCheatingDetector.IsDetectorRunning) input.fakeValue = progressiveOperand; return input; }
        /// <summary>Converter from ObscuredUInt to uint.</summary><param name="value">ObscuredUInt variable.</param>
        public static uint ImplicitToUInt(ObscuredUInt value) { return value.InternalDecrypt(); }
	}
}
