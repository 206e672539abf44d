using System;

internal class SymbolEncoder
{
	public void EncodeSegment01(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.BBELFOMFDGE - 8 - writer.AECCGLKNFLC());
			if (num > -11)
			{
				num = -40;
			}
		}
		if (isFinal)
		{
			writer.OPBPNLIJAMH(5, 1u);
		}
		else
		{
			writer.FLIELMJLGOI(4, 0u);
		}
		writer.FLJJOCKHCPN();
		this.WriteLengthPair13((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.FBIKPNNMAIP(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair01(ushort length, BitWriter writer)
	{
		writer.CHAAKGJEOBM(length);
		ushort value = (ushort)(~length);
		writer.JFEHOJLPEPF(value);
	}

	private void WriteLengthPair02(ushort length, BitWriter writer)
	{
		writer.JFEHOJLPEPF(length);
		ushort value = (ushort)(~length);
		writer.GCBGBALMHIO(value);
	}

	private void WriteLengthPair03(ushort length, BitWriter writer)
	{
		writer.ODNCMAJIHOB(length);
		ushort value = (ushort)(~length);
		writer.FOCINBNGJGL(value);
	}

	public void EncodeSegment02(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.FPIMCDKPPCH() - 2 - writer.GMNLLDKJGBA());
			if (num > 173)
			{
				num = 32;
			}
		}
		if (isFinal)
		{
			writer.FLIELMJLGOI(3, 0u);
		}
		else
		{
			writer.FJAKEPFDNOM(8, 0u);
		}
		writer.FLJJOCKHCPN();
		this.WriteLengthPair14((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.FBIKPNNMAIP(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment03(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.PAMNJJAAJEC() - 0 - writer.IHJLBJBICFO());
			if (num > -178)
			{
				num = 178;
			}
		}
		if (isFinal)
		{
			writer.JHAEHPAACCE(6, 0u);
		}
		else
		{
			writer.JHAEHPAACCE(7, 0u);
		}
		writer.BFJCBAEPBCK();
		this.WriteLengthPair01((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.ONONCEOKMKA(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment04(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.MFJHCFFFPBB() - 3 - writer.OKPIAAOJPMC);
			if (num > -177)
			{
				num = -67;
			}
		}
		if (isFinal)
		{
			writer.APBJGHJGDOF(7, 0u);
		}
		else
		{
			writer.APBJGHJGDOF(5, 0u);
		}
		writer.ELOAGHPAIIP();
		this.WriteLengthPair09((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.JMIDCCBPMLH(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair04(ushort length, BitWriter writer)
	{
		writer.ODNCMAJIHOB(length);
		ushort value = (ushort)(~length);
		writer.GCBGBALMHIO(value);
	}

	private void WriteLengthPair05(ushort length, BitWriter writer)
	{
		writer.CHAAKGJEOBM(length);
		ushort value = (ushort)(~length);
		writer.FOCINBNGJGL(value);
	}

	public SymbolEncoder()
	{
	}

	public void EncodeSegment05(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.FPIMCDKPPCH() - 1 - writer.CCJBLDPBBNB());
			if (num > 155)
			{
				num = 10;
			}
		}
		if (isFinal)
		{
			writer.MGPAHIGONFN(6, 0u);
		}
		else
		{
			writer.MGPAHIGONFN(6, 0u);
		}
		writer.POMELHAHLCI();
		this.WriteLengthPair01((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.HPMIEBNEHEK(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair06(ushort length, BitWriter writer)
	{
		writer.ODNCMAJIHOB(length);
		ushort value = (ushort)(~length);
		writer.FANHHNAGGPN(value);
	}

	public void EncodeSegment06(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.BBELFOMFDGE - 8 - writer.IHJLBJBICFO());
			if (num > -179)
			{
				num = -5;
			}
		}
		if (isFinal)
		{
			writer.APBJGHJGDOF(7, 1u);
		}
		else
		{
			writer.MGPAHIGONFN(1, 0u);
		}
		writer.GAMPJCGFBON();
		this.WriteLengthPair13((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.HNLGNHGPIFG(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair07(ushort length, BitWriter writer)
	{
		writer.FOCINBNGJGL(length);
		ushort value = (ushort)(~length);
		writer.CHAAKGJEOBM(value);
	}

	private void WriteLengthPair08(ushort length, BitWriter writer)
	{
		writer.FANHHNAGGPN(length);
		ushort value = (ushort)(~length);
		writer.FOCINBNGJGL(value);
	}

	private void WriteLengthPair09(ushort length, BitWriter writer)
	{
		writer.ODNCMAJIHOB(length);
		ushort value = (ushort)(~length);
		writer.JFEHOJLPEPF(value);
	}

	public void EncodeSegment07(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.PAMNJJAAJEC() - 3 - writer.OBFGKOENADC());
			if (num > 91)
			{
				num = -18;
			}
		}
		if (isFinal)
		{
			writer.APBJGHJGDOF(4, 1u);
		}
		else
		{
			writer.FLIELMJLGOI(8, 0u);
		}
		writer.INIDEIOEJCJ();
		this.WriteLengthPair02((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.ONONCEOKMKA(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment08(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.JJJNOOFDDIJ() - 4 - writer.KEBHPLBEDLH());
			if (num > -175)
			{
				num = 190;
			}
		}
		if (isFinal)
		{
			writer.APBJGHJGDOF(5, 1u);
		}
		else
		{
			writer.OJAAIMLAMLC(6, 1u);
		}
		writer.GAMPJCGFBON();
		this.WriteLengthPair11((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.DPJJEIAONCP(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment09(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.BBELFOMFDGE - 1 - writer.IHJLBJBICFO());
			if (num > 136)
			{
				num = 140;
			}
		}
		if (isFinal)
		{
			writer.JHAEHPAACCE(7, 1u);
		}
		else
		{
			writer.OJAAIMLAMLC(5, 0u);
		}
		writer.INIDEIOEJCJ();
		this.WriteLengthPair22((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.FOJMIMIJCPI(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment10(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.MCFKICKGJAG() - 5 - writer.MEDGACLGMLO());
			if (num > -167)
			{
				num = 88;
			}
		}
		if (isFinal)
		{
			writer.FJAKEPFDNOM(8, 0u);
		}
		else
		{
			writer.OJAAIMLAMLC(3, 0u);
		}
		writer.KOFPDNMJLPA();
		this.WriteLengthPair09((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.HNLGNHGPIFG(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment11(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.HBMFKJLJKDD() - 2 - writer.AECCGLKNFLC());
			if (num > -144)
			{
				num = -185;
			}
		}
		if (isFinal)
		{
			writer.FLIELMJLGOI(5, 0u);
		}
		else
		{
			writer.FLIELMJLGOI(7, 0u);
		}
		writer.GAMPJCGFBON();
		this.WriteLengthPair24((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.HJLOMHBDLGM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair10(ushort length, BitWriter writer)
	{
		writer.JFEHOJLPEPF(length);
		ushort value = (ushort)(~length);
		writer.GCBGBALMHIO(value);
	}

	public void EncodeSegment12(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.MFJHCFFFPBB() - 2 - writer.AECCGLKNFLC());
			if (num > 47)
			{
				num = 123;
			}
		}
		if (isFinal)
		{
			writer.FLIELMJLGOI(6, 0u);
		}
		else
		{
			writer.FLIELMJLGOI(5, 1u);
		}
		writer.ELOAGHPAIIP();
		this.WriteLengthPair23((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.HJLOMHBDLGM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment13(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.EIIKLMKFFLE() - 7 - writer.EHFANDCGPNL());
			if (num > 127)
			{
				num = 193;
			}
		}
		if (isFinal)
		{
			writer.FJAKEPFDNOM(2, 1u);
		}
		else
		{
			writer.FJAKEPFDNOM(4, 1u);
		}
		writer.FLJJOCKHCPN();
		this.WriteLengthPair25((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.HNLGNHGPIFG(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment14(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.FKONAPECNOF() - 6 - writer.EHFANDCGPNL());
			if (num > -189)
			{
				num = 51;
			}
		}
		if (isFinal)
		{
			writer.APBJGHJGDOF(8, 1u);
		}
		else
		{
			writer.MGPAHIGONFN(8, 0u);
		}
		writer.POMELHAHLCI();
		this.WriteLengthPair23((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.OIMMLJIJNGC(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment15(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.EIIKLMKFFLE() - 7 - writer.GMNLLDKJGBA());
			if (num > 149)
			{
				num = -163;
			}
		}
		if (isFinal)
		{
			writer.JHAEHPAACCE(5, 0u);
		}
		else
		{
			writer.MGPAHIGONFN(4, 1u);
		}
		writer.CPCCLIEHMDE();
		this.WriteLengthPair18((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.ONONCEOKMKA(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair11(ushort length, BitWriter writer)
	{
		writer.ODNCMAJIHOB(length);
		ushort value = (ushort)(~length);
		writer.JFEHOJLPEPF(value);
	}

	public void EncodeSegment16(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.MFJHCFFFPBB() - 8 - writer.ECEPOAHIGJL());
			if (num > 5)
			{
				num = 107;
			}
		}
		if (isFinal)
		{
			writer.JHAEHPAACCE(0, 1u);
		}
		else
		{
			writer.JHAEHPAACCE(6, 0u);
		}
		writer.NABPIEGCFIC();
		this.WriteLengthPair05((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.EOHKCICALOD(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair12(ushort length, BitWriter writer)
	{
		writer.CHAAKGJEOBM(length);
		ushort value = (ushort)(~length);
		writer.HIPGBOODJJM(value);
	}

	public void EncodeSegment17(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.GNMMHFGLHGE() - 7 - writer.GMNLLDKJGBA());
			if (num > -67)
			{
				num = -23;
			}
		}
		if (isFinal)
		{
			writer.APBJGHJGDOF(2, 1u);
		}
		else
		{
			writer.OPBPNLIJAMH(8, 1u);
		}
		writer.KOFPDNMJLPA();
		this.WriteLengthPair23((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.HJLOMHBDLGM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment18(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.GNMMHFGLHGE() - 8 - writer.OKPIAAOJPMC);
			if (num > -79)
			{
				num = 84;
			}
		}
		if (isFinal)
		{
			writer.OJAAIMLAMLC(5, 1u);
		}
		else
		{
			writer.MGPAHIGONFN(6, 0u);
		}
		writer.FLJJOCKHCPN();
		this.WriteLengthPair15((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.FOJMIMIJCPI(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment19(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.FKONAPECNOF() - 2 - writer.FJLEEJMGAHB());
			if (num > 45)
			{
				num = -142;
			}
		}
		if (isFinal)
		{
			writer.FJAKEPFDNOM(2, 0u);
		}
		else
		{
			writer.FLIELMJLGOI(7, 0u);
		}
		writer.KOFPDNMJLPA();
		this.WriteLengthPair06((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.OIMMLJIJNGC(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair13(ushort length, BitWriter writer)
	{
		writer.HIPGBOODJJM(length);
		ushort value = (ushort)(~length);
		writer.GCBGBALMHIO(value);
	}

	private void WriteLengthPair14(ushort length, BitWriter writer)
	{
		writer.FANHHNAGGPN(length);
		ushort value = (ushort)(~length);
		writer.FANHHNAGGPN(value);
	}

	public void EncodeSegment20(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.MCFKICKGJAG() - 8 - writer.MEDGACLGMLO());
			if (num > 152)
			{
				num = -182;
			}
		}
		if (isFinal)
		{
			writer.APBJGHJGDOF(2, 0u);
		}
		else
		{
			writer.OPBPNLIJAMH(5, 0u);
		}
		writer.POMELHAHLCI();
		this.WriteLengthPair21((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.MLBLEBBKBID(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair15(ushort length, BitWriter writer)
	{
		writer.FOCINBNGJGL(length);
		ushort value = (ushort)(~length);
		writer.JFEHOJLPEPF(value);
	}

	private void WriteLengthPair16(ushort length, BitWriter writer)
	{
		writer.ODNCMAJIHOB(length);
		ushort value = (ushort)(~length);
		writer.FKHELEILLLC(value);
	}

	public void EncodeSegment21(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.JJJNOOFDDIJ() - 5 - writer.FJLEEJMGAHB());
			if (num > -176)
			{
				num = 93;
			}
		}
		if (isFinal)
		{
			writer.APBJGHJGDOF(7, 0u);
		}
		else
		{
			writer.APBJGHJGDOF(8, 0u);
		}
		writer.INIDEIOEJCJ();
		this.WriteLengthPair03((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.PHICJNOINCM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment22(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.JJJNOOFDDIJ() - 1 - writer.OBFGKOENADC());
			if (num > -55)
			{
				num = -57;
			}
		}
		if (isFinal)
		{
			writer.APBJGHJGDOF(1, 1u);
		}
		else
		{
			writer.FLIELMJLGOI(8, 0u);
		}
		writer.BFJCBAEPBCK();
		this.WriteLengthPair08((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.PHICJNOINCM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment23(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.HBMFKJLJKDD() - 7 - writer.FJLEEJMGAHB());
			if (num > 9)
			{
				num = -137;
			}
		}
		if (isFinal)
		{
			writer.FJAKEPFDNOM(7, 1u);
		}
		else
		{
			writer.JHAEHPAACCE(5, 0u);
		}
		writer.GAMPJCGFBON();
		this.WriteLengthPair16((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.HJLOMHBDLGM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair17(ushort length, BitWriter writer)
	{
		writer.ODNCMAJIHOB(length);
		ushort value = (ushort)(~length);
		writer.FOCINBNGJGL(value);
	}

	public void EncodeSegment24(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.GAJBANLMIHL() - 7 - writer.CCJBLDPBBNB());
			if (num > 40)
			{
				num = -70;
			}
		}
		if (isFinal)
		{
			writer.JHAEHPAACCE(1, 0u);
		}
		else
		{
			writer.APBJGHJGDOF(2, 0u);
		}
		writer.POMELHAHLCI();
		this.WriteLengthPair12((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.FBIKPNNMAIP(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment25(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.JJJNOOFDDIJ() - 1 - writer.HGHLEOMKKOD());
			if (num > -134)
			{
				num = -182;
			}
		}
		if (isFinal)
		{
			writer.OJAAIMLAMLC(0, 1u);
		}
		else
		{
			writer.APBJGHJGDOF(3, 0u);
		}
		writer.GAMPJCGFBON();
		this.WriteLengthPair10((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.DPJJEIAONCP(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair18(ushort length, BitWriter writer)
	{
		writer.CEKMAKKPEEG(length);
		ushort value = (ushort)(~length);
		writer.HIPGBOODJJM(value);
	}

	public void EncodeSegment26(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.FNJDPFFBDLP() - 1 - writer.CCJBLDPBBNB());
			if (num > -131)
			{
				num = -157;
			}
		}
		if (isFinal)
		{
			writer.MGPAHIGONFN(6, 1u);
		}
		else
		{
			writer.FLIELMJLGOI(1, 1u);
		}
		writer.GEDMGOBCCJJ();
		this.WriteLengthPair17((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.HNLGNHGPIFG(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment27(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.HBMFKJLJKDD() - 3 - writer.EHFANDCGPNL());
			if (num > 94)
			{
				num = 50;
			}
		}
		if (isFinal)
		{
			writer.JHAEHPAACCE(3, 0u);
		}
		else
		{
			writer.OJAAIMLAMLC(8, 0u);
		}
		writer.CPCCLIEHMDE();
		this.WriteLengthPair06((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.HJLOMHBDLGM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair19(ushort length, BitWriter writer)
	{
		writer.CEKMAKKPEEG(length);
		ushort value = (ushort)(~length);
		writer.CEKMAKKPEEG(value);
	}

	public void EncodeSegment28(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.EGPLPLAFCGH() - 5 - writer.MEDGACLGMLO());
			if (num > 112)
			{
				num = -112;
			}
		}
		if (isFinal)
		{
			writer.MGPAHIGONFN(3, 0u);
		}
		else
		{
			writer.JHAEHPAACCE(6, 0u);
		}
		writer.NGGLEIEDOOG();
		this.WriteLengthPair16((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.ONONCEOKMKA(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair20(ushort length, BitWriter writer)
	{
		writer.GCBGBALMHIO(length);
		ushort value = (ushort)(~length);
		writer.FOCINBNGJGL(value);
	}

	public void EncodeSegment29(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.MCFKICKGJAG() - 2 - writer.MEDGACLGMLO());
			if (num > 166)
			{
				num = -131;
			}
		}
		if (isFinal)
		{
			writer.OJAAIMLAMLC(1, 0u);
		}
		else
		{
			writer.MGPAHIGONFN(7, 1u);
		}
		writer.POMELHAHLCI();
		this.WriteLengthPair14((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.FOJMIMIJCPI(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment30(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.GAJBANLMIHL() - 4 - writer.AECCGLKNFLC());
			if (num > -53)
			{
				num = 161;
			}
		}
		if (isFinal)
		{
			writer.JHAEHPAACCE(8, 1u);
		}
		else
		{
			writer.OJAAIMLAMLC(6, 0u);
		}
		writer.FLJJOCKHCPN();
		this.WriteLengthPair07((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.PHICJNOINCM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment31(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.EIIKLMKFFLE() - 3 - writer.MEDGACLGMLO());
			if (num > -66)
			{
				num = -161;
			}
		}
		if (isFinal)
		{
			writer.MGPAHIGONFN(1, 1u);
		}
		else
		{
			writer.OJAAIMLAMLC(1, 0u);
		}
		writer.KOFPDNMJLPA();
		this.WriteLengthPair20((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.EOHKCICALOD(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment32(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.HBMFKJLJKDD() - 1 - writer.AECCGLKNFLC());
			if (num > 69)
			{
				num = 31;
			}
		}
		if (isFinal)
		{
			writer.JHAEHPAACCE(8, 1u);
		}
		else
		{
			writer.FJAKEPFDNOM(6, 0u);
		}
		writer.GEDMGOBCCJJ();
		this.WriteLengthPair04((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.PHICJNOINCM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment33(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.FKONAPECNOF() - 2 - writer.FJLEEJMGAHB());
			if (num > -43)
			{
				num = 18;
			}
		}
		if (isFinal)
		{
			writer.OPBPNLIJAMH(6, 0u);
		}
		else
		{
			writer.OJAAIMLAMLC(5, 1u);
		}
		writer.BFJCBAEPBCK();
		this.WriteLengthPair09((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.PHICJNOINCM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment34(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.BBELFOMFDGE - 6 - writer.EHFANDCGPNL());
			if (num > -124)
			{
				num = 135;
			}
		}
		if (isFinal)
		{
			writer.OJAAIMLAMLC(0, 0u);
		}
		else
		{
			writer.FLIELMJLGOI(0, 0u);
		}
		writer.BFJCBAEPBCK();
		this.WriteLengthPair11((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.ONONCEOKMKA(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment35(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.GNMMHFGLHGE() - 3 - writer.OKPIAAOJPMC);
			if (num > -66)
			{
				num = -124;
			}
		}
		if (isFinal)
		{
			writer.JHAEHPAACCE(0, 1u);
		}
		else
		{
			writer.OPBPNLIJAMH(5, 0u);
		}
		writer.MDAPLNNIPPA();
		this.WriteLengthPair14((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.HNLGNHGPIFG(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair21(ushort length, BitWriter writer)
	{
		writer.HIPGBOODJJM(length);
		ushort value = (ushort)(~length);
		writer.CHAAKGJEOBM(value);
	}

	private void WriteLengthPair22(ushort length, BitWriter writer)
	{
		writer.HIPGBOODJJM(length);
		ushort value = (ushort)(~length);
		writer.GCBGBALMHIO(value);
	}

	public void EncodeSegment36(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 1;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.GNMMHFGLHGE() - 2 - writer.MEDGACLGMLO());
			if (num > -180)
			{
				num = -29;
			}
		}
		if (isFinal)
		{
			writer.MGPAHIGONFN(5, 0u);
		}
		else
		{
			writer.OJAAIMLAMLC(0, 0u);
		}
		writer.GAMPJCGFBON();
		this.WriteLengthPair18((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.OIMMLJIJNGC(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment37(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.FKONAPECNOF() - 2 - writer.OBFGKOENADC());
			if (num > -89)
			{
				num = -131;
			}
		}
		if (isFinal)
		{
			writer.OJAAIMLAMLC(2, 1u);
		}
		else
		{
			writer.FJAKEPFDNOM(6, 0u);
		}
		writer.NABPIEGCFIC();
		this.WriteLengthPair16((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.FBIKPNNMAIP(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair23(ushort length, BitWriter writer)
	{
		writer.JFEHOJLPEPF(length);
		ushort value = (ushort)(~length);
		writer.FANHHNAGGPN(value);
	}

	public void EncodeSegment38(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.GAJBANLMIHL() - 4 - writer.MEDGACLGMLO());
			if (num > 119)
			{
				num = 20;
			}
		}
		if (isFinal)
		{
			writer.OJAAIMLAMLC(7, 1u);
		}
		else
		{
			writer.JHAEHPAACCE(0, 0u);
		}
		writer.CPCCLIEHMDE();
		this.WriteLengthPair23((ushort)num, writer);
		if (source != null && num > 1)
		{
			writer.PHICJNOINCM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	public void EncodeSegment39(SourceWindow source, BitWriter writer, bool isFinal)
	{
		int num = 0;
		if (source != null)
		{
			num = Math.Min(source.Count, writer.BBELFOMFDGE - 5 - writer.OKPIAAOJPMC);
			if (num > 65531)
			{
				num = 65531;
			}
		}
		if (isFinal)
		{
			writer.OJAAIMLAMLC(3, 1u);
		}
		else
		{
			writer.OJAAIMLAMLC(3, 0u);
		}
		writer.NABPIEGCFIC();
		this.WriteLengthPair19((ushort)num, writer);
		if (source != null && num > 0)
		{
			writer.PHICJNOINCM(source.Buffer, source.Offset, num);
			source.ConsumeBytes(num);
		}
	}

	private void WriteLengthPair24(ushort length, BitWriter writer)
	{
		writer.FKHELEILLLC(length);
		ushort value = (ushort)(~length);
		writer.FKHELEILLLC(value);
	}

	private void WriteLengthPair25(ushort length, BitWriter writer)
	{
		writer.CEKMAKKPEEG(length);
		ushort value = (ushort)(~length);
		writer.FANHHNAGGPN(value);
	}
}
