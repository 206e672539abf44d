/*
 * Stores a ushort inside a struct only as an XOR-encrypted copy in hiddenValue, alongside the key
 * used to encrypt it. Conversions, formatting and arithmetic decrypt through one of four private
 * helpers. Each helper first turns an uninitialised default struct into an encrypted zero, then
 * XORs hiddenValue with currentCryptoKey. While the ObscuredCheatingDetector reports running, it
 * also compares the result with the plain shadow copy in fakeValue and calls OnCheatingDetected on
 * a mismatch. The static arithmetic members work on a by-value copy and return it re-encrypted
 * under the same key. The static cryptoKey is shared by all instances, and changing it leaves
 * existing values under their old key until SyncKey or SyncKeyIfChanged re-encrypts them.
 */
using System;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;
using Random = UnityEngine.Random;

#pragma warning disable 660,661

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredUShort : IEquatable<ObscuredUShort>, IFormattable
	{
		/// <summary>
		/// Default key shared by every instance. Encrypt substitutes it whenever it is given key 0,
		/// and SetCryptoKey, ResetCryptoKey, ChangeCryptoKey and UpdateCryptoKey each overwrite it.
		/// </summary>
		static ushort cryptoKey = 224;
		/// <summary>
		/// Key this instance's hiddenValue was encrypted with. It can differ from cryptoKey after
		/// the static key changes or after a RandomizeKey call.
		/// </summary>
		private ushort currentCryptoKey;
		private ushort hiddenValue;
		/// <summary>
		/// Plain shadow copy used only for tamper checks. A value of 0 disables the comparison, so
		/// a stored value that is really 0 is never checked.
		/// </summary>
		private ushort fakeValue;
		/// <summary>
		/// False in a default-constructed struct; the decrypt helpers treat that as the value 0 and
		/// fill in the fields on first read.
		/// </summary>
		private bool inited;

		/// <summary>
		/// Takes a value that is already encrypted and records the static key as its key, so
		/// callers must have encrypted with cryptoKey or with key 0, which Encrypt maps to it.
		/// </summary>
		private ObscuredUShort(ushort value) {
			currentCryptoKey = cryptoKey;
			hiddenValue = value;
			fakeValue = 0;
			inited = true;
		}

		#region operators, overrides, etc

		[System.Runtime.CompilerServices.SpecialName]
		public static ushort ToUShort(ObscuredUShort value) { return value.InternalDecryptFromOne(); }
		/// <summary>
		/// Stores a value already encrypted under this instance's currentCryptoKey without
		/// re-encrypting it. When the detector runs, fakeValue is rebuilt from the stored value, so
		/// any change made before this call goes unnoticed.
		/// </summary>
		public void SetValueChecked(ushort encrypted) {
			inited = true;
			hiddenValue = encrypted;
			if (ObscuredCheatingDetector.IsRunningInstance()) {
				fakeValue = InternalDecryptGuarded();
			}
		}
		public static ushort EncryptWithZeroKey(ushort value) { return Encrypt(value, 0); }
		/// <summary>
		/// XOR is its own inverse, so the same call both encrypts and decrypts. Example with
		/// cryptoKey 224: Encrypt(5, 0) gives 5 ^ 224 = 229, and Encrypt(229, 0) gives 5 again. Key
		/// 0 is never applied as-is; it selects cryptoKey.
		/// </summary>
		public static ushort Encrypt(ushort value, ushort key) {
			if (key == 0) {
				return (ushort)(value ^ cryptoKey);
			}
			return (ushort)(value ^ key);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort Identity(ObscuredUShort input) {
			ushort decrypted = (ushort)(input.InternalDecryptVolatile() + 0);
			input.hiddenValue = Encrypt(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorActive()) {
				input.fakeValue = decrypted;
			}
			return input;
		}
		/// <summary>
		/// Returns the encrypted form after moving it to the current static key, not the plain
		/// number.
		/// </summary>
		public ushort GetSyncedValue() {
			SyncKey();
			return hiddenValue;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort FromUShort(ushort value) {
			ObscuredUShort obscured = new ObscuredUShort(EncryptWithZeroKey(value));
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				obscured.fakeValue = value;
			}
			return obscured;
		}
		public static void SetCryptoKey(ushort newKey) { cryptoKey = newKey; }
		public string ToString(string format, IFormatProvider provider) { return InternalDecrypt().ToString(format, provider); }
		public static ushort EncryptWithKeyOne(ushort value) { return Encrypt(value, 1); }
		public static ushort Encrypt(ushort value) { return Encrypt(value, 0); }
		/// <summary>
		/// A boxed value of any other type, including a plain ushort, is not equal.
		/// </summary>
		public override bool Equals(object obj) {
			if (!(obj is ObscuredUShort)) return false;

			return Equals((ObscuredUShort)obj);
		}
		public ushort GetSyncedValueAlt() {
			SyncKey();
			return hiddenValue;
		}
		public string ToFormattedString(string format) { return InternalDecrypt().ToString(format); }
		/// <summary>
		/// Decrypts with the old key before switching, so the order matters: assigning
		/// currentCryptoKey first would decrypt with the new key. Example: 5 stored as 229 under
		/// key 224, with cryptoKey now 7, becomes 5 ^ 7 = 2 with currentCryptoKey 7.
		/// </summary>
		public void SyncKey() {
			if (currentCryptoKey != cryptoKey) {
				hiddenValue = Encrypt(InternalDecrypt(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort Decrement(ObscuredUShort input) {
			// Arithmetic is unchecked and wraps, so 0 - 1 becomes 65535. The parameter is a copy,
			// so callers see the change only through the returned struct.
			ushort decrypted = (ushort)(input.InternalDecrypt() - 1);
			input.hiddenValue = Encrypt(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsRunningInstance()) {
				input.fakeValue = decrypted;
			}
			return input;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort PlusIdentity(ObscuredUShort input) {
			ushort decrypted = (ushort)(input.InternalDecryptGuarded() - 0);
			input.hiddenValue = Encrypt(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				input.fakeValue = decrypted;
			}
			return input;
		}

		/// <summary>
		/// When the keys match, the encrypted forms are compared directly, since XOR with one key
		/// maps equal values to equal results. Otherwise each side is decrypted with its own key.
		/// No detector check runs here.
		/// </summary>
		public bool IsEqualToObscured(ObscuredUShort obj) {
			if (currentCryptoKey == obj.currentCryptoKey)
				return hiddenValue == obj.hiddenValue;

			return Encrypt(hiddenValue, currentCryptoKey) == Encrypt(obj.hiddenValue, obj.currentCryptoKey);
		}
		public bool IsValueEqual(ObscuredUShort obj) {
			if (currentCryptoKey == obj.currentCryptoKey)
				return hiddenValue == obj.hiddenValue;

			return Encrypt(hiddenValue, currentCryptoKey) == Encrypt(obj.hiddenValue, obj.currentCryptoKey);
		}

		public ushort ReadValue() {
			SyncKeyIfChanged();
			return hiddenValue;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static ushort ToUShortGuarded(ObscuredUShort value) { return value.InternalDecryptGuarded(); }
		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort Increment(ObscuredUShort input) {
			// 65535 + 1 wraps to 0, and fakeValue then becomes 0, which turns off the tamper check
			// for this value until it changes again.
			ushort decrypted = (ushort)(input.InternalDecrypt() + 1);
			input.hiddenValue = Encrypt(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				input.fakeValue = decrypted;
			}
			return input;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort DecrementChecked(ObscuredUShort input) {
			ushort decrypted = (ushort)(input.InternalDecrypt() - 1);
			input.hiddenValue = Encrypt(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				input.fakeValue = decrypted;
			}
			return input;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort FromUShortChecked(ushort value) {
			ObscuredUShort obscured = new ObscuredUShort(Encrypt(value));
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				obscured.fakeValue = value;
			}
			return obscured;
		}

		public void SetValueRaw(ushort encrypted) {
			inited = true;
			hiddenValue = encrypted;
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				fakeValue = InternalDecryptFromOne();
			}
		}
		public string FormatWithProvider(string format, IFormatProvider provider) { return InternalDecryptVolatile().ToString(format, provider); }

		[System.Runtime.CompilerServices.SpecialName]
		public static ushort ToUShortVerified(ObscuredUShort value) { return value.InternalDecryptVolatile(); }

		/// <summary>
		/// Decrypts with currentCryptoKey and, while the detector runs, reports through
		/// GetInstanceOne when a non-zero fakeValue disagrees.
		/// </summary>
		private ushort InternalDecryptVolatile() {
			if (!inited) {
				currentCryptoKey = cryptoKey;
				hiddenValue = EncryptWithDefaultKey(0);
				fakeValue = 0;
				inited = false;
			}

			ushort decrypted = Encrypt(hiddenValue, currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				if (fakeValue != 0 && decrypted != fakeValue)
					ObscuredCheatingDetector.GetInstanceOne().OnCheatingDetected();
			}
			return decrypted;
		}
		public ushort ReadSyncedValue() {
			SyncKey();
			return hiddenValue;
		}
		public void RandomizeKeyNarrow() {
			ushort decrypted = InternalDecryptFromOne();
			currentCryptoKey = (ushort)Random.Range(0, 12345 - 12419);
			hiddenValue = Encrypt(decrypted, currentCryptoKey);
		}
		/// <summary>
		/// Keys are per instance, so two structs holding the same number under different keys still
		/// compare equal through the decrypting branch. Example: 5 under key 224 (229) and 5 under
		/// key 1 (4) both decrypt to 5.
		/// </summary>
		public bool Equals(ObscuredUShort obj) {
			if (currentCryptoKey == obj.currentCryptoKey)
				return hiddenValue == obj.hiddenValue;

			return Encrypt(hiddenValue, currentCryptoKey) == Encrypt(obj.hiddenValue, obj.currentCryptoKey);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort IncrementChecked(ObscuredUShort input) {
			ushort decrypted = (ushort)(input.InternalDecrypt() + 1);
			input.hiddenValue = Encrypt(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				input.fakeValue = decrypted;
			}
			return input;
		}
		public void SyncKeyIfChanged() {
			if (currentCryptoKey != cryptoKey) {
				hiddenValue = Encrypt(InternalDecryptGuarded(), cryptoKey);
				currentCryptoKey = cryptoKey;
			}
		}

		/// <summary>
		/// Main decrypt helper. On an uninitialised struct it stores the encryption of 0 under
		/// cryptoKey, so a default ObscuredUShort reads as 0 without raising a detection.
		/// </summary>
		private ushort InternalDecrypt() {
			if (!inited) {
				currentCryptoKey = cryptoKey;
				hiddenValue = Encrypt((ushort)0);
				fakeValue = 0;
				inited = true;
			}

			ushort decrypted = Encrypt(hiddenValue, currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				if (fakeValue != 0 && decrypted != fakeValue)
					ObscuredCheatingDetector.Instance.OnCheatingDetected();
			}
			return decrypted;
		}
		public string ToFormattedProvider(IFormatProvider provider) { return InternalDecrypt().ToString(provider); }
		public static ushort EncryptWithDefaultKey(ushort value) { return Encrypt(value, 0); }

		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort PlusChecked(ObscuredUShort input) {
			ushort decrypted = (ushort)(input.InternalDecryptVolatile() + 0);
			input.hiddenValue = Encrypt(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorActive()) {
				input.fakeValue = decrypted;
			}
			return input;
		}

		public override string ToString() { return InternalDecrypt().ToString(); }

		/// <summary>
		/// Decrypts before replacing the key so the value survives. Random.Range with int arguments
		/// excludes its upper bound, so the new key is 1 to 33 and never 0.
		/// </summary>
		public void RandomizeKey() {
			ushort decrypted = InternalDecryptFromOne();
			currentCryptoKey = (ushort)Random.Range(1, 34);
			hiddenValue = Encrypt(decrypted, currentCryptoKey);
		}

		public ushort GetValue() {
			SyncKeyIfChanged();
			return hiddenValue;
		}
		/// <summary>
		/// The argument must already be encrypted under currentCryptoKey. When the detector runs,
		/// fakeValue is set by decrypting it, which also brings it into agreement with the new
		/// value.
		/// </summary>
		public void SetValue(ushort encrypted) {
			inited = true;
			hiddenValue = encrypted;
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				fakeValue = InternalDecrypt();
			}
		}
		public void RandomizeKeyFromValue() {
			ushort decrypted = InternalDecrypt();
			currentCryptoKey = (ushort)Random.Range(1, -54);
			hiddenValue = Encrypt(decrypted, currentCryptoKey);
		}
		/// <summary>
		/// Same type test as Equals(object), but compares through IsValueEqual.
		/// </summary>
		public bool IsSameAs(object obj) {
			if (!(obj is ObscuredUShort)) return false;

			return IsValueEqual((ObscuredUShort)obj);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static ushort ToUShortChecked(ObscuredUShort value) { return value.InternalDecryptVolatile(); }

		/// <summary>
		/// Same decrypt steps as InternalDecrypt, reporting through GetInstanceThree.
		/// </summary>
		private ushort InternalDecryptGuarded() {
			if (!inited) {
				currentCryptoKey = cryptoKey;
				hiddenValue = EncryptWithDefaultKey(0);
				fakeValue = 0;
				inited = true;
			}

			ushort decrypted = Encrypt(hiddenValue, currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				if (fakeValue != 0 && decrypted != fakeValue)
					ObscuredCheatingDetector.GetInstanceThree().OnCheatingDetected();
			}
			return decrypted;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static ushort ToUShortPlain(ObscuredUShort value) { return value.InternalDecryptFromOne(); }

		public static void ResetCryptoKey(ushort newKey) { cryptoKey = newKey; }

		public string FormatWithProviderAlt(string format, IFormatProvider provider) { return InternalDecryptVolatile().ToString(format, provider); }

		public void RandomizeKeyWide() {
			ushort decrypted = InternalDecryptGuarded();
			currentCryptoKey = (ushort)Random.Range(1, -70);
			hiddenValue = Encrypt(decrypted, currentCryptoKey);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort FromUShortWithOne(ushort value) {
			// Encrypts with key 1 and sets currentCryptoKey to 1 to match, replacing the static
			// key the constructor stored, so the value keeps decrypting correctly after cryptoKey
			// changes.
			ObscuredUShort obscured = new ObscuredUShort(EncryptWithKeyOne(value));
			obscured.currentCryptoKey = 1;
			if (ObscuredCheatingDetector.IsRunningInstance()) {
				obscured.fakeValue = value;
			}
			return obscured;
		}

		public static void ChangeCryptoKey(ushort newKey) { cryptoKey = newKey; }

		[System.Runtime.CompilerServices.SpecialName]
		public static ushort ToUShortRaw(ObscuredUShort value) { return value.InternalDecrypt(); }

		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort IncrementValue(ObscuredUShort input) {
			ushort decrypted = (ushort)(input.InternalDecrypt() + 1);
			input.hiddenValue = Encrypt(decrypted, input.currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				input.fakeValue = decrypted;
			}
			return input;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static ObscuredUShort FromUShortWithOneChecked(ushort value) {
			ObscuredUShort obscured = new ObscuredUShort(EncryptWithKeyOne(value));
			obscured.currentCryptoKey = 1;
			if (ObscuredCheatingDetector.IsRunningInstance()) {
				obscured.fakeValue = value;
			}
			return obscured;
		}

		/// <summary>
		/// Hashes the decrypted number, so structs that are equal under different keys hash alike.
		/// Reading the hash can also initialise the struct and trigger detection.
		/// </summary>
		public override int GetHashCode() { return InternalDecrypt().GetHashCode(); }

		public static void UpdateCryptoKey(ushort newKey) { cryptoKey = newKey; }

		/// <summary>
		/// Same decrypt steps as InternalDecrypt, reporting through GetInstanceTwo.
		/// </summary>
		private ushort InternalDecryptFromOne() {
			if (!inited) {
				currentCryptoKey = cryptoKey;
				hiddenValue = EncryptWithZeroKey(0);
				fakeValue = 0;
				inited = true;
			}

			ushort decrypted = Encrypt(hiddenValue, currentCryptoKey);
			if (ObscuredCheatingDetector.IsDetectorRunning) {
				if (fakeValue != 0 && decrypted != fakeValue)
					ObscuredCheatingDetector.GetInstanceTwo().OnCheatingDetected();
			}
			return decrypted;
		}

		public void RandomizeKeyFull() {
			ushort decrypted = InternalDecrypt();
			// Range(0, 32767) yields 0 to 32766. Drawing 0 makes Encrypt use cryptoKey, both for
			// this encryption and for later decryption.
			currentCryptoKey = (ushort)Random.Range(0, 32767);
			hiddenValue = Encrypt(decrypted, currentCryptoKey);
		}
		#endregion
	}
}
