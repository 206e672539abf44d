using System;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

namespace Program.Tests.AntiCheat
{
	/// <summary>Encrypted values: each Obscured* type stores, reads back, ++/--, compares, formats, changes keys and
	/// round-trips its raw value, with and without the memory-tamper detector running (which must then stay silent).</summary>
	public class ObscuredTypesTest : EngineTest
	{
		delegate void Change<T>(ref T value);

		int detections;

		void StartDetector(bool on)
		{
			if (on) ObscuredCheatingDetector.StartDetection(() => detections++);
		}

		// read back, format, ++/--, compare, a new global key, a random key (then ++), raw export into a fresh value
		static void Check<T, TV>(T v, TV value, TV up, TV down, Func<T, TV> read, Func<T, T> inc, Func<T, T> dec,
			Action newGlobalKey, Change<T> reencrypt, Change<T> randomKey, Func<T, T> rawCopy) where T : struct, IEquatable<T>
		{
			Assert.Equal(value, read(v));
			Assert.Equal(value.ToString(), v.ToString());
			Assert.Equal(up, read(inc(v)));
			Assert.Equal(down, read(dec(v)));
			Assert.True(v.Equals(rawCopy(v)));
			Assert.False(v.Equals(inc(v)));
			newGlobalKey();
			reencrypt(ref v);
			Assert.Equal(value, read(v));
			randomKey(ref v);
			Assert.Equal(up, read(inc(v)));
			Assert.Equal(down, read(dec(v)));
			Assert.True(v.Equals(rawCopy(v)));
			Assert.Equal(value, read(rawCopy(v)));
		}

		[Theory, InlineData(false), InlineData(true)]
		public void NumericTypes(bool detector)
		{
			StartDetector(detector);
			Check(ObscuredByte.FromByteDetected(200), (byte)200, (byte)201, (byte)199, ObscuredByte.ToByteFast, ObscuredByte.Increment, ObscuredByte.DecrementPlain,
				() => ObscuredByte.SetCryptoKey(77), (ref ObscuredByte o) => o.ReencryptIfKeyChanged(), (ref ObscuredByte o) => o.RandomizeCryptoKey(),
				o => { var c = new ObscuredByte(); c.SetValueInited(o.SyncAndGetHidden()); return c; });
			Check(ObscuredSByte.WrapSByte(-100), (sbyte)-100, (sbyte)-99, (sbyte)-101, ObscuredSByte.ToSByteValue, ObscuredSByte.IncrementOperatorChecked, ObscuredSByte.DecrementOperator,
				() => ObscuredSByte.SetCryptoKey(55), (ref ObscuredSByte o) => o.SyncWithCryptoKey(), (ref ObscuredSByte o) => o.ReencryptWithRandomKey(),
				o => { var c = new ObscuredSByte(); c.AssignValueInited(o.GetHiddenValueResynced()); return c; });
			Check(ObscuredChar.ConvertFromChar('K'), 'K', 'L', 'J', ObscuredChar.ConvertToCharFromEncrypted, ObscuredChar.IncrementValueAlt, ObscuredChar.DecrementValue,
				() => ObscuredChar.SetGlobalCryptoKey('z'), (ref ObscuredChar o) => o.ReencryptIfKeyChanged(), (ref ObscuredChar o) => o.RandomizeKeyFromValue(),
				o => { var c = new ObscuredChar(); c.SetRawValue(o.GetRawValue()); return c; });
			Check(ObscuredShort.ToObscuredChecked(100), (short)100, (short)101, (short)99, ObscuredShort.ToShort, ObscuredShort.Increment, ObscuredShort.Decrement,
				() => ObscuredShort.SetCryptoKey(321), (ref ObscuredShort o) => o.SyncCryptoKey(), (ref ObscuredShort o) => o.RekeyFullRange(),
				o => { var c = new ObscuredShort(); c.SetHiddenValueChecked(o.GetEncryptedValue()); return c; });
			var sh = new ObscuredShort();
			Assert.Equal("0", sh.ToPlainString());
			sh.SetHiddenValueUninit(ObscuredShort.ToObscuredChecked(100).GetEncryptedValue());
			Assert.Equal((short)100, ObscuredShort.ToShort(sh));
			Assert.Equal((short)100, ObscuredShort.ToShort(ObscuredShort.UnaryPlus(sh)));
			short raw100 = ObscuredShort.ToObscuredChecked(100).GetEncryptedValue();
			var sh1 = ObscuredShort.ToObscuredChecked(5); // a raw value set onto one that holds another, under a random key
			sh1.RekeyFullRange();
			ObscuredShort sh2 = sh1, sh3 = sh1;
			sh1.SetHiddenValue(raw100); sh2.SetHiddenValueChecked(raw100); sh3.SetHiddenValueUninit(raw100);
			Assert.True(ObscuredShort.ToShort(sh1) == 100 && ObscuredShort.ToShort(sh2) == 100 && ObscuredShort.ToShort(sh3) == 100 && detections == 0);
			Check(ObscuredUShort.FromUShortChecked(60000), (ushort)60000, (ushort)60001, (ushort)59999, ObscuredUShort.ToUShortRaw, ObscuredUShort.IncrementValue, ObscuredUShort.DecrementChecked,
				() => ObscuredUShort.SetCryptoKey(4321), (ref ObscuredUShort o) => o.SyncKey(), (ref ObscuredUShort o) => o.RandomizeKeyFull(),
				o => { var c = new ObscuredUShort(); c.SetValue(o.GetSyncedValue()); return c; });
			Check(ObscuredInt.FromInt(123456), 123456, 123457, 123455, ObscuredInt.ToInt, ObscuredInt.IncrementF, ObscuredInt.DecrementE,
				() => ObscuredInt.SetCryptoKeyE(98765), (ref ObscuredInt o) => o.ReencryptOnKeyChangeB(), (ref ObscuredInt o) => o.RandomizeKeyFullRange(),
				o => { var c = new ObscuredInt(); c.SetValueInitializedB(o.GetHiddenValueRefreshD()); return c; });
			Check(ObscuredUInt.ImplicitFromUInt(4000000000), 4000000000u, 4000000001u, 3999999999u, ObscuredUInt.ExplicitToUInt, ObscuredUInt.IncrementValue, ObscuredUInt.DecrementValue,
				() => ObscuredUInt.SetCryptoKey(13579), (ref ObscuredUInt o) => o.ReencryptCurrentValue(), (ref ObscuredUInt o) => o.RandomizeCryptoKeyLarge(),
				o => { var c = new ObscuredUInt(); c.SetValue(o.GetHiddenValue()); return c; });
			Check(ObscuredLong.FromLong(-5000000000L), -5000000000L, -4999999999L, -5000000001L, ObscuredLong.ToLong, ObscuredLong.Increment, ObscuredLong.Decrement,
				() => ObscuredLong.SetCryptoKey(24680), (ref ObscuredLong o) => o.SyncCryptoKey(), (ref ObscuredLong o) => o.RandomizeKeyFull(),
				o => { var c = new ObscuredLong(); c.SetValue(o.ReadValue()); return c; });
			for (int i = 0; i < 1000; i++) { var l = ObscuredLong.FromLong(-5000000000L); l.RandomizeCryptoKey(); Assert.Equal(-5000000000L, ObscuredLong.ToLongChecked(l));
				Assert.Equal("-5000000000", l.FormatAlt("D")); Assert.True(ObscuredLong.FromLong(-5000000000L).EqualsByXorRight(l)); }
			Check(ObscuredULong.FromULongChecked(10000000000UL), 10000000000UL, 10000000001UL, 9999999999UL, ObscuredULong.ExplicitToULong, ObscuredULong.IncrementFlagged, ObscuredULong.DecrementFlagged,
				() => ObscuredULong.SetCryptoKey(11223), (ref ObscuredULong o) => o.RefreshKeyAlt(), (ref ObscuredULong o) => o.RandomizeKey(),
				o => { var c = new ObscuredULong(); c.AssignValueSeeded(o.GetValueSynced()); return c; });
			Check(ObscuredFloat.FromFloat(3.25f), 3.25f, 4.25f, 2.25f, ObscuredFloat.ToSingle, ObscuredFloat.Increment, ObscuredFloat.Decrement,
				() => ObscuredFloat.SetCryptoKey(5555), (ref ObscuredFloat o) => o.UpdateCryptoKey(), (ref ObscuredFloat o) => o.RandomizeKey(),
				o => { var c = new ObscuredFloat(); c.SetEncryptedBitsDirect(o.ReadBitsMapB()); return c; });
			Check(ObscuredDouble.FromDouble(2.5), 2.5, 3.5, 1.5, ObscuredDouble.ReadAsDouble, ObscuredDouble.IncrementValue, ObscuredDouble.DecrementValue,
				() => ObscuredDouble.ReplaceCryptoKey(6666), (ref ObscuredDouble o) => o.RekeyIfStale(), (ref ObscuredDouble o) => o.RandomizeKeyFullRange(),
				o => { var c = new ObscuredDouble(); c.SetRawLongBits(o.ReadHiddenLongE()); return c; });
			Check(ObscuredDecimal.FromDecimal(12.75m), 12.75m, 13.75m, 11.75m, ObscuredDecimal.ToDecimal, ObscuredDecimal.Increment, ObscuredDecimal.DecrementWithFlag,
				() => ObscuredDecimal.SetCryptoKey(7777), (ref ObscuredDecimal o) => o.RefreshCryptoKey(), (ref ObscuredDecimal o) => o.RandomizeCryptoKey(),
				o => { var c = new ObscuredDecimal(); c.SetValueRaw(o.GetValueWithRefresh()); return c; });
			var d = ObscuredDecimal.FromDecimal(12.75m);
			d.RandomizeCryptoKey();
			d.SetValueRaw(ObscuredDecimal.FromDecimal(12.75m).GetValueWithRefresh());
			Assert.Equal(12.75m, ObscuredDecimal.ToDecimal(d));
			Assert.Equal(7, ObscuredInt.ToInt(ObscuredUInt.ToObscuredIntFromCurrent(ObscuredUInt.ImplicitFromUInt(7))));
			var u = ObscuredUInt.ImplicitFromUInt(5);
			u.RandomizeCryptoKeyLarge();
			u.SetValue(ObscuredUInt.ImplicitFromUInt(7).GetHiddenValue());
			var lo = ObscuredLong.FromLong(5);
			lo.RandomizeKeyFull();
			lo.SetValue(ObscuredLong.FromLong(7).ReadValue());
			Assert.True(ObscuredUInt.ExplicitToUInt(u) == 7 && ObscuredLong.ToLong(lo) == 7 && detections == 0);
			Assert.True(u.EqualsBoxedLenient(ObscuredUInt.ImplicitFromUInt(7)) && !u.EqualsBoxedLenient(null) && !u.EqualsBoxedLenient(7u));
			var f = ObscuredFloat.FromFloat(5f); // a raw value set onto one that holds another, under a random key
			f.RandomizeKey();
			ObscuredFloat f2 = f;
			f.SetEncryptedBits(ObscuredFloat.FromFloat(3.25f).ReadBitsMapA());
			f2.SetEncryptedBitsDirect(ObscuredFloat.FromFloat(3.25f).ReadBitsMapA());
			Assert.True(ObscuredFloat.ToFloat(f) == 3.25f && ObscuredFloat.ToSingle(f2) == 3.25f && f.IsEqualTo(f2));
			var b = new ObscuredByte();
			b.SetValueNotInited(ObscuredByte.FromByteDetected(200).SyncAndGetHidden());
			Assert.Equal((byte)200, ObscuredByte.ToByteFast(b));
			Assert.Equal(0, detections);
		}

		[Theory, InlineData(false), InlineData(true)]
		public void BoolStringAndVectorTypes(bool detector)
		{
			StartDetector(detector);
			foreach (bool value in new[] { true, false })
			{
				var b = ObscuredBool.FromBool(value);
				Assert.Equal(value.ToString(), b.ToString());
				Assert.True(b.Equals(ObscuredBool.FromBool(value)) && !b.Equals(ObscuredBool.FromBool(!value)));
				ObscuredBool.SetCryptoKey(99);
				b.RefreshEncryption();
				b.RandomizeKeyFull();
				Assert.Equal(value, ObscuredBool.ToBool(ObscuredBool.FromBoolWithDetectorAlt(value)));
				ObscuredBool offset = b, variant = b;
				offset.RefreshEncryptionOffset();
				variant.RefreshEncryptionVariant();
				Assert.Equal(value, ObscuredBool.ToBool(offset));
				Assert.Equal(value, ObscuredBool.ToBool(variant));
				Assert.True(b.IsEqualTo(ObscuredBool.FromBool(value)));
				Assert.True(offset.Equals(variant) && variant.Equals(ObscuredBool.FromBoolWithDetectorAlt(value)) && offset.Equals(ObscuredBool.FromBool(value)));
				Assert.Equal(!value, ObscuredBool.IsFalseWithKey(ObscuredBool.EncryptBool(value), 0));
				for (int i = 0; i < 1000; i++) { var r = b; r.RandomizeKey(); r.RandomizeKeyFromOne(); Assert.Equal(value, ObscuredBool.ToBool(r)); }
				var copy = new ObscuredBool();
				copy.SetHiddenValue(b.GetHiddenValue());
				Assert.Equal(value, ObscuredBool.ToBool(copy));
				var raw = new ObscuredBool();
				raw.SetHiddenValueRaw(b.GetHiddenValue());
				Assert.Equal(value, ObscuredBool.ToBool(raw));
				var onto = ObscuredBool.FromBool(!value); // a raw value set onto one that holds another, under a random key
				onto.RandomizeKeyFromOne();
				var ontoRaw = onto;
				onto.SetHiddenValue(b.GetHiddenValue());
				ontoRaw.SetHiddenValueRaw(b.GetHiddenValue());
				Assert.True(ObscuredBool.ToBool(onto) == value && ObscuredBool.ToBool(ontoRaw) == value && detections == 0);
			}

			var s = ObscuredString.FromPlainStringDirect("secret");
			Assert.Equal("secret", ObscuredString.ToPlainStringOrNull(s));
			Assert.True(ObscuredString.ValuesNotEqual(s, ObscuredString.FromPlainStringDirect("public")));
			ObscuredString.SetGlobalKey("k3y");
			s.SyncKeyNoRaw();
			s.RandomizeCryptoKey();
			Assert.True(s.EqualsObscured(ObscuredString.FromPlainStringDirect("secret")));
			var rawString = ObscuredString.FromPlainStringDirect("");
			rawString.SetRawStringTwo(s.GetValueSynced());
			Assert.Equal("secret", rawString.ToString());
			Assert.Equal("hello", ObscuredString.XorTransform(ObscuredString.XorTransform("hello", "ab"), "ab"));

			ObscuredVector2 v2 = new Vector2(1, 2);
			v2.ReencryptWithFullRangeKey();
			v2.x = 7;
			Assert.Equal(new Vector2(7, 2), (Vector2)v2);
			ObscuredVector2.SetCryptoKey(1234);
			v2.ReencryptIfKeyChanged();
			var v2Copy = new ObscuredVector2();
			v2Copy.SetRawValue(v2.GetRawValue());
			Assert.Equal("(7.0, 2.0)", v2Copy.ToString());
			v2Copy.ReencryptWithFullRangeKey();
			v2Copy.SetRawValue(v2.GetRawValue());
			Assert.Equal(new Vector2(7, 2), (Vector2)v2Copy);

			var v3 = ObscuredVector3.FromVector3(new Vector3(1, 2, 3));
			v3.RandomizeCryptoKeyFull();
			v3[1] = 5;
			Assert.Equal(new Vector3(1, 5, 3), ObscuredVector3.ToVector3(v3));
			Assert.True(v3.Equals(ObscuredVector3.FromVector3(new Vector3(1, 5, 3))));
			Assert.True(ObscuredVector3.IsEqualVector(ObscuredVector3.Add(v3, Vector3.one), new Vector3(2, 6, 4)));
			ObscuredVector3.SetGlobalCryptoKey(4242);
			v3.ReencryptIfKeyChanged();
			var v3Copy = new ObscuredVector3();
			v3Copy.InitFromRaw(v3.GetRawValue());
			Assert.Equal("(1.0, 5.0, 3.0)", v3Copy.ToString());
			v3Copy.RandomizeCryptoKeyFull();
			v3Copy.InitFromRaw(v3.GetRawValue());
			Assert.Equal(new Vector3(1, 5, 3), ObscuredVector3.ToVector3(v3Copy));

			ObscuredQuaternion q = new Quaternion(0.5f, -0.5f, 0.5f, 0.5f);
			q.RekeyFromReadFullRange();
			ObscuredQuaternion.SetGlobalCryptoKey(31337);
			q.RefreshRawValueUniform();
			var qCopy = new ObscuredQuaternion();
			qCopy.SetRawInitialized(q.GetRawValueUniform());
			Assert.Equal(new Quaternion(0.5f, -0.5f, 0.5f, 0.5f), (Quaternion)qCopy);
			qCopy.RekeyFromReadFullRange();
			qCopy.SetRawInitialized(q.GetRawValueUniform());
			Assert.Equal(new Quaternion(0.5f, -0.5f, 0.5f, 0.5f), (Quaternion)qCopy);
			Assert.Equal(0, detections);
		}
	}
}
