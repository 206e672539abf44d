/// <summary>
/// Decodes a zlib-wrapped or raw deflate stream as a resumable state machine whose position is kept
/// in mode. The zlib path reads the method and flag bytes, an optional four-byte dictionary id, the
/// compressed body through InflateBlocks, and then a four-byte trailer compared with what
/// Blocks.Reset returns. InitWindow must run first: it binds Stream, creates Blocks and resets.
/// DecodeZlib is then called as input arrives, and it returns whenever input runs out. ReadFinal
/// accepts a dictionary after DecodeZlib returns 2, and ReadTrailer resynchronises on a
/// 0,0,0xff,0xff marker.
/// </summary>
internal sealed class Inflate
{
	#region constants

	/// <summary>
	/// Flag-byte bit that announces a preset dictionary id after the header.
	/// </summary>
	private const int PresetDict = 32;

	/// <summary>
	/// Required value of the low nibble of the method byte.
	/// </summary>
	private const int ZDeflated = 8;

	#endregion

	#region private members

	/// <summary>
	/// Survives between DecodeZlib calls so decoding resumes at the exact byte where input ran out.
	/// </summary>
	private InflateMode mode;

	internal ZStream Stream;

	/// <summary>
	/// Keeps the method byte so the Flag step can form the 16-bit header check.
	/// </summary>
	internal int LastByte;

	internal uint ExpectedCheck;

	/// <summary>
	/// Assembles a big-endian 32-bit value one byte per state, shared by the dictionary-id and
	/// trailer steps.
	/// </summary>
	internal uint Accumulator;

	/// <summary>
	/// ReadTrailer stores how many marker bytes are matched so far here, so a scan can continue
	/// across calls.
	/// </summary>
	internal int SubState;

	private static readonly byte[] SyncMarker = new byte[] { 0, 0, 0xff, 0xff };

	internal bool HasZlibHeader
	{
		get { return handleZlibHeader; }
		set { handleZlibHeader = value; }
	}

	private bool handleZlibHeader = true;

	/// <summary>
	/// Log2 of the window size, kept in 8..15 by InitWindow.
	/// </summary>
	internal int WindowBits;

	internal InflateBlocks Blocks = null;

	#endregion

	#region public

	public Inflate()
	{
	}

	public Inflate(bool expectZlibHeader)
	{
		handleZlibHeader = expectZlibHeader;
	}

	internal int Reset()
	{
		Stream.TotalBytesIn = Stream.TotalBytesOut = 0;
		Stream.Message = null;
		// Raw streams skip header parsing entirely. Blocks must already exist, so Reset only works
		// after InitWindow.
		mode = HasZlibHeader ? InflateMode.Method : InflateMode.Blocks;
		Blocks.Reset();
		return 0;
	}

	internal int ResetBlocks()
	{
		if (Blocks != null)
		{
			Blocks.Free();
		}
		Blocks = null;

		return 0;
	}

	internal int InitWindow(ZStream stream, int windowBits)
	{
		Stream = stream;
		Stream.Message = null;
		Blocks = null;
		// For example, 15 gives a window of 1 << 15 = 32768 bytes.
		if (windowBits < 8 || windowBits > 15)
		{
			ResetBlocks();
			throw new InflateException("Bad window size.");
		}
		WindowBits = windowBits;
		Blocks = new InflateBlocks(stream, HasZlibHeader ? this : null, 1 << windowBits);
		Reset();
		return 0;
	}

	internal int DecodeZlib(FlushMode flush)
	{
		if (Stream.InputBuffer == null)
		{
			throw new InflateException("InputBuffer is null. ");
		}

		// Result stays -5 until a byte is consumed, so a call that finds no input returns -5, but
		// running out later returns 0.
		int okResult = 0;
		int result = -5;
		while (true)
		{
			switch (mode)
			{
				case InflateMode.Method:
					if (Stream.AvailableBytesIn == 0)
						return result;
					result = okResult;

					Stream.AvailableBytesIn--;
					Stream.TotalBytesIn++;
					int methodByte;
					LastByte = methodByte = Stream.InputBuffer[Stream.NextIn++];
					// For example, method byte 0x78 has low nibble 8 and needs (7 + 8) = 15 window
					// bits. A larger requirement than WindowBits is rejected.
					if ((((methodByte) & 0x0f) != ZDeflated))
					{
						mode = InflateMode.Bad;
						Stream.Message = string.Format("unknown compression method (0x{0:X2})", LastByte);
						SubState = 5;
					}
					else
						if ((((LastByte >> 4) + 8) > WindowBits))
						{
							mode = InflateMode.Bad;
							Stream.Message = string.Format("invalid window size ({0})", ((LastByte >> 4) + 8));
							SubState = 5;
						}
						else
						{
							mode = InflateMode.Flag;
							goto case InflateMode.Flag;
						}

					// Bad always throws, so header errors surface at once with Stream.Message.
					goto case InflateMode.Bad;
				case InflateMode.Flag:

					if (Stream.AvailableBytesIn == 0)
						return result;
					result = okResult;
					Stream.AvailableBytesIn--;
					Stream.TotalBytesIn++;

					int flagByte;
					flagByte = Stream.InputBuffer[Stream.NextIn++] & 0xff;
					// The two header bytes, read as a big-endian number, must be divisible by 31.
					// For example, 0x78,0x9C gives 30876 = 31 × 996.
					if ((((LastByte << 8) + flagByte) % 31) != 0)
					{
						mode = InflateMode.Bad;
						Stream.Message = "incorrect header check";
						SubState = 5;
					}
					else
					{
						// The break leaves the switch, and the loop re-enters with the new mode.
						mode = ((flagByte & PresetDict) == 0 ? InflateMode.Blocks : InflateMode.Dict4);
						break;
					}

					goto case InflateMode.Bad;

				case InflateMode.Dict4:

					if (Stream.AvailableBytesIn == 0)
						return result;
					result = okResult;
					Stream.AvailableBytesIn--;
					Stream.TotalBytesIn++;
					Accumulator = (uint)((Stream.InputBuffer[Stream.NextIn++] << 24) & 0xff000000u);
					mode = InflateMode.Dict3;

					goto case InflateMode.Dict3;

				case InflateMode.Dict3:

					if (Stream.AvailableBytesIn == 0)
						return result;
					result = okResult;
					Stream.AvailableBytesIn--;
					Stream.TotalBytesIn++;
					Accumulator += (uint)((Stream.InputBuffer[Stream.NextIn++] << 16) & 0xff0000u);
					mode = InflateMode.Dict2;

					goto case InflateMode.Dict2;
				case InflateMode.Dict2:


					if (Stream.AvailableBytesIn == 0)
						return result;
					result = okResult;
					Stream.AvailableBytesIn--;
					Stream.TotalBytesIn++;
					Accumulator += (uint)((Stream.InputBuffer[Stream.NextIn++] << 8) & 0xff00u);
					mode = InflateMode.Dict1;

					goto case InflateMode.Dict1;

				case InflateMode.Dict1:

					if (Stream.AvailableBytesIn == 0)
						return result;
					result = okResult;
					Stream.AvailableBytesIn--;
					Stream.TotalBytesIn++;
					Accumulator += (uint)(Stream.InputBuffer[Stream.NextIn++] & 0xff);
					// Stored so ReadFinal can compare it with the checksum of the dictionary it is
					// given.
					Stream.Adler32 = Accumulator;
					mode = InflateMode.Dict0;
					// Stops in Dict0 for the caller to supply the dictionary. If DecodeZlib is
					// called again instead, it marks the stream Bad and returns -2.
					return 2;

				case InflateMode.Dict0:
					mode = InflateMode.Bad;
					Stream.Message = "need dictionary";
					SubState = 0;

					return -2;

				case InflateMode.Blocks:
					result = Blocks.Process(result);

					// Setting Bad and breaking makes the next loop pass throw.
					if (result == -3)
					{
						mode = InflateMode.Bad;
						SubState = 0;
						break;
					}

					if (result == 0)
						result = okResult;

					// Only 1 continues to the trailer; every other code goes back to the caller.
					if (result != 1)
						return result;
					result = okResult;

					ExpectedCheck = Blocks.Reset();

					// Raw streams carry no trailer, so they finish here.
					if (!HasZlibHeader)
					{

						mode = InflateMode.Done;
						return 1;
					}

					mode = InflateMode.Check4;

					goto case InflateMode.Check4;
				case InflateMode.Check4:

					if (Stream.AvailableBytesIn == 0)
						return result;
					result = okResult;
					Stream.AvailableBytesIn--;
					Stream.TotalBytesIn++;
					// For example, trailer bytes 01 02 03 04 accumulate to 0x01020304.
					Accumulator = (uint)((Stream.InputBuffer[Stream.NextIn++] << 24) & 0xff000000u);
					mode = InflateMode.Check3;

					goto case InflateMode.Check3;
				case InflateMode.Check3:

					if (Stream.AvailableBytesIn == 0)
						return result;
					result = okResult;

					Stream.AvailableBytesIn--;
					Stream.TotalBytesIn++;
					Accumulator += (uint)((Stream.InputBuffer[Stream.NextIn++] << 16) & 0xff0000u);
					mode = InflateMode.Check2;

					goto case InflateMode.Check2;
				case InflateMode.Check2:

					if (Stream.AvailableBytesIn == 0)
						return result;
					result = okResult;
					Stream.AvailableBytesIn--;
					Stream.TotalBytesIn++;
					Accumulator += (uint)((Stream.InputBuffer[Stream.NextIn++] << 8) & 0xff00u);
					mode = InflateMode.Check1;

					goto case InflateMode.Check1;
				case InflateMode.Check1:

					if (Stream.AvailableBytesIn == 0)
						return result;
					result = okResult;
					Stream.AvailableBytesIn--;
					Stream.TotalBytesIn++;
					Accumulator += (uint)(Stream.InputBuffer[Stream.NextIn++] & 0xff);

					if (ExpectedCheck != Accumulator)
					{
						mode = InflateMode.Bad;
						Stream.Message = "incorrect data check";
						SubState = 5;
						break;
					}

					mode = InflateMode.Done;
					return 1;

				case InflateMode.Done:
					return 1;

				case InflateMode.Bad:
					throw new InflateException(string.Format("Bad state ({0})", Stream.Message));

				default:
					throw new InflateException("Stream error.");
			}
		}
	}

	#endregion

	/// <summary>
	/// Puts the inflater into Bad and scans input for SyncMarker. Returns -5 with no input and -3
	/// if the marker is not complete. Otherwise it returns 0 after a reset that keeps the byte
	/// totals, with decoding set to resume at Blocks.
	/// </summary>
	internal int ReadTrailer()
	{
		if (mode != InflateMode.Bad)
		{
			mode = InflateMode.Bad;
			SubState = 0;
		}

		int available;

		if ((available = Stream.AvailableBytesIn) == 0)
			return -5;

		int position = Stream.NextIn;
		int matched = SubState;

		while (available != 0 && matched < 4)
		{
			if (Stream.InputBuffer[position] == SyncMarker[matched])
			{
				matched++;
			}
			else if (Stream.InputBuffer[position] != 0)
			{
				matched = 0;
			}
			else
			{
				// A zero after 0,0 leaves 2 matched, since the last two zeros still start the
				// marker. A zero after 0,0,0xff leaves 1.
				matched = 4 - matched;
			}

			position++;
			available--;
		}

		Stream.TotalBytesIn += position - Stream.NextIn;
		Stream.NextIn = position;
		Stream.AvailableBytesIn = available;

		SubState = matched;

		if (matched != 4)
			return -3;

		// Reset clears both totals, so they are saved here and restored afterwards.
		long totalIn = Stream.TotalBytesIn;
		long totalOut = Stream.TotalBytesOut;

		Reset();

		Stream.TotalBytesIn = totalIn;
		Stream.TotalBytesOut = totalOut;

		// Reset would pick Method when a header is expected, so Blocks is forced here.
		mode = InflateMode.Blocks;

		return 0;
	}

	internal int FlushRemainder(ZStream stream)
	{
		return Blocks.FlushRemainder();
	}

	internal int ReadFinal(byte[] dictionary)
	{
		int index = 0;
		int length = dictionary.Length;

		if (mode != InflateMode.Dict0)
			throw new InflateException("Stream error.");

		// A mismatch returns -3 and leaves mode at Dict0, so another dictionary can be tried.
		if (AdlerChecksum.ComputeChecksumShift16B(1U, dictionary, 0, dictionary.Length) != Stream.Adler32)
			return -3;

		Stream.Adler32 = AdlerChecksum.ComputeChecksumShift16B(0U, null, 0, 0);

		// Only the last window-1 bytes are kept. For example, with WindowBits 8 a 300-byte
		// dictionary gives length 255 and index 45.
		if (length >= 1 << WindowBits)
		{
			length = (1 << WindowBits) - 1;
			index = dictionary.Length - length;
		}

		Blocks.ReadFinal(dictionary, index, length);

		mode = InflateMode.Blocks;

		return 0;
	}

	private enum InflateMode
	{
		Method, 
		Flag, 
		Dict4, 
		Dict3, 
		Dict2, 
		Dict1, 
		Dict0, 
		Blocks, 
		Check4, 
		Check3, 
		Check2, 
		Check1, 
		Done, 
		Bad
	}
}
