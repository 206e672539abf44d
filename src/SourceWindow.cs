/// <summary>
/// The unread bytes of LzMatchEncoder's window that SymbolEncoder copies into a stored block.
/// </summary>
internal class SourceWindow
{
	public byte[] Buffer;

	public int Offset;

	public int Count;

	public void ConsumeBytes(int count)
	{
		Offset += count;
		Count -= count;
	}

	// The names SymbolEncoder calls, each standing for one member above.
	internal int ABLPBGEJDND() => Count;
	internal int BCLCFADIBCJ() => Count;
	internal int CMLDKENHENA() => Count;
	internal int EPEJJFEMBCD() => Count;
	internal int FFMLOOIIECM() => Count;
	internal int FGIIFDDFFAN() => Count;
	internal int GHFDFMOKPKC() => Count;
	internal int HCCFAKEBEEA() => Count;
	internal int HLMLJBDDNOB() => Count;
	internal int IMINICMGALH() => Count;
	internal int JPDBHCKCHFG() => Count;
	internal int MMHEILNCMEC() => Count;
	internal int NMFFCJPINIJ() => Count;
	internal int PKLIFJDGIEK => Count;
	internal byte[] BEOPIBPNAJC() => Buffer;
	internal byte[] CMFCEENCPLH => Buffer;
	internal byte[] CMPENPGHEAD() => Buffer;
	internal byte[] FFFJGAAFJAA() => Buffer;
	internal byte[] FPPMEMODOKL() => Buffer;
	internal byte[] HAILAFDGHLD() => Buffer;
	internal byte[] HJKIGPDMKJA() => Buffer;
	internal byte[] JICAIAFLMEP() => Buffer;
	internal byte[] KLJILALOOBD() => Buffer;
	internal byte[] MBBNJMBAHJM() => Buffer;
	internal byte[] MLEOBIBMMOL() => Buffer;
	internal int ACHJBDOAKBM() => Offset;
	internal int DOAKKCALOEG() => Offset;
	internal int DPEKAKMIMHL() => Offset;
	internal int HCMFKFNDNLB() => Offset;
	internal int HKENIPDBGIC() => Offset;
	internal int KHAAEMCNJMF() => Offset;
	internal int LIKJEJNFKPK() => Offset;
	internal int NCOHHOAPCNF() => Offset;
	internal int NLIAJACLPMM() => Offset;
	internal int NLJEANNOCMM() => Offset;
	internal int NMEFDFKLLCJ() => Offset;
	internal int OLKAKGDGKJI => Offset;
	internal void BDPLOPIMNLG(int count) => ConsumeBytes(count);
	internal void BMIGOEEDJPO(int count) => ConsumeBytes(count);
	internal void DJANAHNJJAB(int count) => ConsumeBytes(count);
	internal void FGGPNACDBOH(int count) => ConsumeBytes(count);
	internal void FLGEPPCBDFL(int count) => ConsumeBytes(count);
	internal void GLDOEPGJCBC(int count) => ConsumeBytes(count);
	internal void GOHLMMJPILH(int count) => ConsumeBytes(count);
	internal void JMEANJAEFFF(int count) => ConsumeBytes(count);
	internal void LAMDDAMHAJH(int count) => ConsumeBytes(count);
	internal void OFPGOAMCAPG(int count) => ConsumeBytes(count);
	internal void PMHPCDEEPDN(int count) => ConsumeBytes(count);
}
