/*
 * Provides two sources of integers. RandomBag is a static pool of the values 0 through 32766:
 * Initialize shuffles them with UnityEngine.Random and parks the first seed of them as used;
 * NextValue then draws each remaining one once, reusing the used list when the pool runs dry; and
 * NextInRange folds a drawn value into a caller's range. SeededRandom keeps a starting value and a
 * current value. ResetSeed methods set both, each AdvanceState method replaces current with a
 * Scramble function applied to it, and ReadSeed methods return the starting value, so a reset
 * replays the same sequence.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Набор методов определения фиксированной случайной величины.
/// </summary>
public static class RandomBag
{
    /// <summary>
    /// Максимальное количество последовательностей.
    /// </summary>
    private static short seed;

    static RandomBag()
    {
        // Static field initializers run before this body, so both lists exist when Initialize(0)
        // runs; with a seed of 0 all 32767 values start in the clean list and the dirty list is
        // empty.
        Initialize(0);
    }

    /// <summary>
    /// Количество получаемых случайных последовательностей.
    /// </summary>
    public static short Seed
    {
        get
        {
            return seed;
        }
        set
        {
            // Only a change of the reduced value calls Initialize, so assigning the same seed
            // again keeps the pools and earlier draws; 32767 reduces to 0, so assigning it while
            // the seed is 0 does nothing.
            if (seed != (ushort)(value % 32767))
                Initialize(value);
        }
    }

    public static void Reseed(int value)
    {
        // Same guard for an int argument: 32768 reduces to 1, and Initialize stores that reduced
        // value rather than the argument.
        if (seed != (int)(value % 32767))
            Initialize(value);
    }

    /// <summary>
    /// Список чистых.
    /// </summary>
    private static List<short> cleanValues = new List<short>();

    /// <summary>
    /// Список грезных.
    /// </summary>
    private static List<short> dirtyValues = new List<short>();

    /// <summary>
    /// Инициализация.
    /// </summary>
    private static void Initialize(int value)
    {
        // The stored seed is the number of shuffled values that are moved to the dirty list before
        // any draw.
        seed = (short)(value % 32767);
        dirtyValues.Clear();
        cleanValues.Clear();
        // Adds 0 through 32766; the loop stops before 32767, the largest short, so i never
        // overflows.
        for (short i = 0; i < 32767; i++)
            cleanValues.Add(i);
        // Shuffles from the end: the int overload of UnityEngine.Random.Range excludes its upper
        // bound, so j lies in 0..i and each position swaps with itself or an earlier one.
        for (int i = cleanValues.Count - 1; i > 0; i--)
        { int j = UnityEngine.Random.Range(0, i + 1); short t = cleanValues[i]; cleanValues[i] = cleanValues[j]; cleanValues[j] = t; }
        // Copies the first seed values before removing them, so the same values end up dirty; with
        // a seed of 100, 100 values become dirty and 32667 stay available for the first pass.
        dirtyValues.AddRange(cleanValues.GetRange(0, (int)seed));
        cleanValues.RemoveRange(0, (int)seed);
    }

    /// <summary>
    /// Освежение списка чистых.
    /// </summary>
    private static void RefreshClean()
    {
        // Swaps which list object each field refers to instead of copying: Exchange puts the old
        // dirty list into cleanValues and returns the old clean list, empty when NextValue calls
        // this, as the new dirty list.
        dirtyValues = Interlocked.Exchange(ref cleanValues, dirtyValues);
        // After the swap from NextValue the dirty count reported here is 0.
        Logger.Log("after dirty: " + dirtyValues.Count + " source: " + cleanValues.Count);
    }

    /// <summary>
    /// Получение случайного значения из списка чистых.
    /// </summary>
    private static short NextValue
    {
        get
        {
            // Refilling first keeps Count above zero for the draw below; after the first refill
            // the clean list holds all 32767 values.
            if (cleanValues.Count == 0)
                RefreshClean();
            int a = UnityEngine.Random.Range(0, cleanValues.Count);
            short b = cleanValues[a];
            // RemoveAt shifts the later elements down, so each draw costs time proportional to the
            // list length.
            cleanValues.RemoveAt(a);
            // No value repeats until every clean value has been drawn; with a seed of 100 the
            // first pass yields 32667 distinct values and each later pass yields all 32767.
            dirtyValues.Add(b);
            return b;
        }
    }

    public static int NextInRange(int min, int max)
    {
        // Exchange writes the old max into min and returns the old min, which becomes max, so (10,
        // 3) becomes (3, 10).
        if (min > max)
            max = Interlocked.Exchange(ref min, max);
        int a = max - min;
        // The result lies in [min, max) and is min when both bounds match, which also avoids a
        // modulo by zero; for min 5, max 10 and a drawn 12345 it gives 5 + 12345 % 5 = 5. Drawn
        // values never exceed 32766, so a wider span only reaches min + 32766.
        return (a == 0) ? min : min + (RandomBag.NextValue % a);
    }
}

/// <summary>
/// Генератор псевдослучайных чисел.
/// </summary>
public class SeededRandom
{
    /// <summary>
    /// Следующий номер.
    /// </summary>
    private uint current;

    /// <summary>
    /// Первый генерируемый номер.
    /// </summary>
    private uint seed;

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed01(uint seed)
    {
        // Setting both fields makes the next AdvanceState call start from seed while ReadSeed
        // keeps returning it; each ResetSeed method in this class has this same body.
        this.seed = seed;
        this.current = seed;
    }

    public uint Scramble01(uint value)
    {
        // Reads no fields, so the result depends only on the argument. Addition binds tighter than
        // &, so the mask applies to the whole sum, whose overflow wraps modulo 2^32 by default;
        // results stay at or below 61, with 0 mapping to 8 and 8 to 48.
        value = value * 117u + 72u & 61u;
        return value;
    }

    public static uint GetConstant01()
    {
        return 4294967101u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed02(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public static uint GetConstant02()
    {
        return 4294967148u;
    }

    public uint AdvanceState01()
    {
        // Scramble14 masks with 119, so current never exceeds 119 after this call; from 0 the next
        // value is 193 & 119 = 65.
        this.current = Scramble14(this.current);
        return this.current;
    }

    public uint ReadSeed01()
    {
        // Returns the starting value, not current, and AdvanceState calls never change it; every
        // ReadSeed method returns this same field.
        return this.seed;
    }

    public uint AdvanceState02()
    {
        // Scramble09 maps 0 to 81 & 166 = 0, so starting from 0 this method returns 0 on every
        // call.
        this.current = Scramble09(this.current);
        return this.current;
    }

    public uint ReadSeed02()
    {
        return this.seed;
    }

    public uint AdvanceState03()
    {
        // AdvanceState21 also applies Scramble10, so both give the same next value from the same
        // current.
        this.current = Scramble10(this.current);
        return this.current;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed03(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed04(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint Scramble02(uint value)
    {
        value = value * 4294967116u + 98u & 4294967190u;
        return value;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed05(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint ReadSeed03()
    {
        return this.seed;
    }

    public static uint GetConstant03()
    {
        return 4294967243u;
    }

    public uint ReadSeed04()
    {
        return this.seed;
    }

    public uint ReadSeed05()
    {
        return this.seed;
    }

    public uint Scramble03(uint value)
    {
        value = value * 51u + 103u & 26u;
        return value;
    }

    public static uint GetConstant04()
    {
        return 4294967280u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed06(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint Scramble04(uint value)
    {
        value = value * 45u + 8u & 4294967241u;
        return value;
    }

    public uint ReadSeed06()
    {
        return this.seed;
    }

    public uint AdvanceState04()
    {
        // Uses the 31-bit step in Scramble05, as AdvanceState15 does; from a seed of 1 the first
        // result is 1103527590.
        this.current = Scramble05(this.current);
        return this.current;
    }

    public uint AdvanceState05()
    {
        this.current = Scramble11(this.current);
        return this.current;
    }

    public uint ReadSeed07()
    {
        return this.seed;
    }

    public static uint GetConstant05()
    {
        return 67u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed07(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public static uint GetConstant06()
    {
        return 4294967251u;
    }

    public uint AdvanceState06()
    {
        this.current = Scramble13(this.current);
        return this.current;
    }

    public uint AdvanceState07()
    {
        this.current = Scramble08(this.current);
        return this.current;
    }

    public static uint GetConstant07()
    {
        return 26u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed08(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public static uint GetConstant08()
    {
        return 53u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed09(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint Scramble17(uint value)
    {
        // Masking with 31 keeps results in 0..31; 0 maps to 115 & 31 = 19.
        value = value * 4294967273u + 115u & 31u;
        return value;
    }

    public uint ReadSeed08()
    {
        return this.seed;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed10(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public static uint GetConstant09()
    {
        return 4294967137u;
    }

    public static uint GetConstant10()
    {
        return 199u;
    }

    /// <summary>
    /// Конструирует объект указанным первым генерируемым номером.
    /// </summary>
    public SeededRandom(uint seed)
    {
        // Goes through ResetSeed23, so a new instance starts with current equal to seed and
        // ReadSeed returns the constructor argument.
        this.ResetSeed23(seed);
    }

    public static uint GetConstant11()
    {
        return 4294967286u;
    }

    public uint Scramble12(uint value)
    {
        // Mask 112 keeps only the bit values 16, 32 and 64, so results are multiples of 16 from 0
        // to 112.
        value = value * 4294967220u + 4294967288u & 112u;
        return value;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed11(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public static uint GetConstant12()
    {
        return 86u;
    }

    public uint Scramble11(uint value)
    {
        value = value * 4294967105u + 190u & 4294967223u;
        return value;
    }

    public static uint GetConstant13()
    {
        return 4294967219u;
    }

    public uint Scramble15(uint value)
    {
        value = value * 4294967104u + 4294967109u & 4294967278u;
        return value;
    }

    public uint Scramble10(uint value)
    {
        value = value * 196u + 4294967221u & 4294967268u;
        return value;
    }

    public uint ReadSeed09()
    {
        return this.seed;
    }

    public static uint GetConstant14()
    {
        return 134u;
    }

    public uint Scramble16(uint value)
    {
        value = value * 4294967155u + 4294967143u & 4294967140u;
        return value;
    }

    public uint AdvanceState11()
    {
        this.current = Scramble08(this.current);
        return this.current;
    }

    public uint Scramble13(uint value)
    {
        value = value * 4294967110u + 124u & 4294967117u;
        return value;
    }

    public uint Scramble14(uint value)
    {
        value = value * 4294967202u + 193u & 119u;
        return value;
    }

    public static uint GetConstant15()
    {
        return 4294967209u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed12(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint AdvanceState08()
    {
        // AdvanceState08, 09, 10 and 16 all apply Scramble17, so they yield identical sequences
        // from the same state, each within 0..31.
        this.current = Scramble17(this.current);
        return this.current;
    }

    public uint ReadSeed12()
    {
        return this.seed;
    }

    public uint AdvanceState09()
    {
        this.current = Scramble17(this.current);
        return this.current;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed13(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint Scramble09(uint value)
    {
        // The mask allows only the bit values 2, 4, 32 and 128, so results never exceed 166.
        value = value * 127u + 81u & 166u;
        return value;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed14(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint Scramble26(uint value)
    {
        value = value * 183u + 4294967211u & 107u;
        return value;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed15(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public static uint GetConstant25()
    {
        return 4294967251u;
    }

    public uint AdvanceState10()
    {
        this.current = Scramble17(this.current);
        return this.current;
    }

    public static uint GetConstant26()
    {
        return 4294967190u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed16(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint ReadSeed10()
    {
        return this.seed;
    }

    public uint Scramble18(uint value)
    {
        value = value * 4294967184u + 179u & 4294967157u;
        return value;
    }

    public uint Scramble19(uint value)
    {
        // With mask 5 only 0, 1, 4 and 5 can result; 0 maps to 94 & 5 = 4.
        value = value * 4294967258u + 94u & 5u;
        return value;
    }

    public uint Scramble20(uint value)
    {
        value = value * 4294967119u + 4294967171u & 182u;
        return value;
    }

    public uint Scramble21(uint value)
    {
        value = value * 119u + 132u & 4294967131u;
        return value;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed17(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed18(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint AdvanceState20()
    {
        this.current = Scramble22(this.current);
        return this.current;
    }

    public uint Scramble08(uint value)
    {
        // Mask 126 clears bit 0, so results are even and at most 126; 0 maps to 165 & 126 = 36.
        // AdvanceState07, 11 and 17 use this step.
        value = value * 192u + 165u & 126u;
        return value;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed19(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint AdvanceState12()
    {
        this.current = Scramble13(this.current);
        return this.current;
    }

    public uint AdvanceState13()
    {
        this.current = Scramble25(this.current);
        return this.current;
    }

    public uint ReadSeed11()
    {
        return this.seed;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed20(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed21(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint AdvanceState14()
    {
        this.current = Scramble18(this.current);
        return this.current;
    }

    public uint AdvanceState15()
    {
        this.current = Scramble05(this.current);
        return this.current;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed22(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public static uint GetConstant16()
    {
        return 2147483648u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed23(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed24(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public static uint GetConstant17()
    {
        return 4294967283u;
    }

    /// <summary>
    /// Получение значения следующей последовательности.
    /// </summary>
    public uint Scramble05(uint value)
    {
        // The product and sum wrap modulo 2^32 by default, and masking with MaxValue drops the top
        // bit, so results lie in 0..2147483647. From 1 the step gives 1103515245 + 12345 =
        // 1103527590, already below the mask and so unchanged.
        value = value * 1103515245u + 12345u & MaxValue;
        return value;
    }

    public uint Scramble06(uint value)
    {
        value = value * 186u + 113u & 4294967205u;
        return value;
    }

    public uint Scramble07(uint value)
    {
        value = value * 4294967103u + 4294967277u & 4294967279u;
        return value;
    }

    public uint AdvanceState16()
    {
        this.current = Scramble17(this.current);
        return this.current;
    }

    public uint ReadSeed16()
    {
        return this.seed;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed30(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint ReadSeed17()
    {
        return this.seed;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed29(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint AdvanceState17()
    {
        this.current = Scramble08(this.current);
        return this.current;
    }

    public static uint GetConstant18()
    {
        return 4294967192u;
    }

    public uint AdvanceState18()
    {
        // Uses Scramble01, so from a seed of 0 the first two calls return 8 and 48.
        this.current = Scramble01(this.current);
        return this.current;
    }

    public static uint GetConstant19()
    {
        return 4294967146u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed25(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint ReadSeed13()
    {
        return this.seed;
    }

    public static uint GetConstant20()
    {
        return 4294967212u;
    }

    public uint ReadSeed14()
    {
        return this.seed;
    }

    public static uint GetConstant21()
    {
        return 4294967129u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed26(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public static uint GetConstant22()
    {
        return 4294967142u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed27(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public static uint GetConstant23()
    {
        return 4294967253u;
    }

    /// <summary>
    /// Устанавливает первый генерируемый номер.
    /// </summary>
    public void ResetSeed28(uint seed)
    {
        this.seed = seed;
        this.current = seed;
    }

    public uint Scramble22(uint value)
    {
        value = value * 4294967159u + 65u & 4294967200u;
        return value;
    }

    public uint AdvanceState19()
    {
        this.current = Scramble15(this.current);
        return this.current;
    }

    public static uint GetConstant24()
    {
        return 4294967259u;
    }

    public uint Scramble23(uint value)
    {
        value = value * 4294967151u + 30u & 188u;
        return value;
    }

    public uint ReadSeed15()
    {
        return this.seed;
    }

    public uint Scramble24(uint value)
    {
        // Mask 55 limits results to 0..55; 0 maps to 41 & 55 = 33.
        value = value * 131u + 41u & 55u;
        return value;
    }

    public uint Scramble25(uint value)
    {
        value = value * 4294967149u + 52u & 4294967138u;
        return value;
    }

    public uint AdvanceState21()
    {
        // Same step as AdvanceState03, so the two continue one shared sequence through current.
        this.current = Scramble10(this.current);
        return this.current;
    }

    /// <summary>
    /// Верхний предел значения псевдослучайной последовательности.
    /// </summary>
    private const uint MaxValue = 2147483647u;

}
