/*
 * Keeps a 32 KB circular buffer of output bytes. Literal bytes, back-reference copies and raw
 * input are appended at windowEnd, and windowFilled counts the bytes not yet handed to a caller.
 * ReadHistoryFour drains those pending bytes, in two pieces when they wrap past the buffer's end.
 */
using System;

internal class SlidingWindow
{
    private const int WindowSize = 32768;
    private const int WindowMask = 32767;
    private byte[] window = new byte[32768];
    private int windowEnd;
    private int windowFilled;

    public int ReadHistoryFour(byte[] output, int offset, int length)
    {
        // End index of the chunk to copy, wrapped: windowEnd 100, windowFilled 300, length 250
        // gives 50.
        int num = this.windowEnd - this.windowFilled + length & WindowMask;
        // A request larger than what is pending takes all of it, ending at windowEnd.
        if (length > this.windowFilled)
        {
            num = this.windowEnd;
            length = this.windowFilled;
        }
        int num2 = length;
        // Bytes lying before index 0 sit at the buffer's tail. In the example, 200 come from 32568
        // and then 50 from index 0.
        int num3 = length - num;
        if (num3 > 0)
        {
            Array.Copy(window, WindowSize - num3, output, offset, num3);
            offset += num3;
            length = num;
        }
        Array.Copy(window, num - length, output, offset, length);
        windowFilled -= num2;
        return num2;
    }

    public void CopyDistanceCircular(int length, int distance)
    {
        this.windowFilled += length;
        // Source start, wrapped backwards from windowEnd by distance.
        int num = this.windowEnd - distance & WindowMask;
        int num2 = WindowSize - length;
        if (num <= num2 && this.windowEnd < num2)
        {
            // Overlapping copies go byte by byte so earlier output repeats: distance 1, length 5
            // writes one byte five times.
            if (length <= distance)
            {
                Array.Copy(window, num, window, this.windowEnd, length);
                this.windowEnd += length;
                return;
            }
            while (length-- > 0)
            {
                this.window[this.windowEnd++] = this.window[num++];
            }
            return;
        }
        while (length-- > 0)
        {
            this.window[this.windowEnd++] = this.window[num++];
            this.windowEnd &= WindowMask;
            num &= WindowMask;
        }
    }

    public int ReadableLength
    {
        get
        {
            return this.windowFilled;
        }
    }

    public void WriteLiteralByteQ(byte value)
    {
        this.window[this.windowEnd++] = value;
        this.windowEnd &= WindowMask;
        this.windowFilled++;
    }

    public int FillFromInputSourceP(BitReader input, int length)
    {
        // Capped by free space and by the bytes the input has.
        length = Math.Min(Math.Min(length, WindowSize - this.windowFilled), input.AvailableBytes);
        int num;
        int num2 = WindowSize - this.windowEnd;
        if (length > num2)
        {
            num = input.CopyBytes(this.window, this.windowEnd, num2);
            // Index 0 is filled only if the tail piece was copied in full.
            if (num == num2)
            {
                num += input.CopyBytes(this.window, 0, length - num2);
            }
        }
        else
        {
            num = input.CopyBytes(this.window, this.windowEnd, length);
        }
        this.windowEnd = (this.windowEnd + num & WindowMask);
        this.windowFilled += num;
        return num;
    }

    public int FreeWindowSpace
    {
        get
        {
            return WindowSize - this.windowFilled;
        }
    }
}
