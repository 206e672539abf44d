/// <summary>
/// The bases of the LZMA encoder CipherEngine. It overrides and implements nothing of them, so they carry no members.
/// </summary>
public class CipherBase
{
}

public interface ICipherMode
{
}

public interface IKeySchedule
{
}
