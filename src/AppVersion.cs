/*
 * Holds a four-part version number (major, minor, build, revision) in one fixed-length int array
 * and builds it from integers or from text split on a separator. Each string parser trims its
 * input, resets all four slots from the shared Empty instance, parses up to four parts and
 * replaces everything with fixed fallback values when a part fails or there are too many parts.
 * Comparisons all run through private helpers that walk the arrays slot by slot and return a
 * ComparisonResult, which the public predicates turn into booleans. Equals and GetHashCode both
 * use all four slots, so versions that are equal also hash equally.
 */
using System;

/// <summary>
/// Mutable value holder: every setter writes straight into the shared components array, so a
/// reference held elsewhere sees later changes.
/// </summary>
public class AppVersion
{
	public AppVersion(int major, int minor, int build, int revision = -1)
	{
		this.SetComponents(major, minor, build, revision);
	}

	public AppVersion()
	{
		this.SetComponents(0, 0, 0, 0);
	}

	/// <summary>
	/// The text must not be null, because SetComponentsFromString calls Trim before any guard.
	/// </summary>
	public AppVersion(string version)
	{
		this.SetComponentsFromString(version);
	}

	public int Major
	{
		get
		{
			return this.components[0];
		}
		set
		{
			this.components[0] = value;
		}
	}

	public int Minor
	{
		get
		{
			return this.components[1];
		}
		set
		{
			this.components[1] = value;
		}
	}

	public int Build
	{
		get
		{
			return this.components[2];
		}
		set
		{
			this.components[2] = value;
		}
	}

	public int Revision
	{
		get
		{
			return this.components[3];
		}
		set
		{
			this.components[3] = value;
		}
	}

	public void ParseControlDelimited(string version)
	{
		version = version.Trim();
		if (string.IsNullOrEmpty(version))
		{
			this.AssignComponents(1, 0, 0, 0);
			return;
		}
		string[] array = version.Split(new char[]
		{
			'\u0001'
		}, StringSplitOptions.RemoveEmptyEntries);
		// Resetting to zeros first means missing trailing parts read as 0 rather than keeping old
		// values.
		this.SetComponentsFrom(AppVersion.Empty);
		try
		{
			for (int i = 0; i < array.Length; i++)
			{
				this.components[i] = int.Parse(array[i]);
			}
		}
		catch (Exception)
		{
			// Overwrites any slots already filled in the loop, so a failure never leaves a
			// half-parsed mix.
			this.SetComponents(1, 1, 1, 1);
		}
	}

	public void ParseEightDelimited(string version)
	{
		version = version.Trim();
		if (string.IsNullOrEmpty(version))
		{
			this.SetComponents(1, 1, 1, 0);
			return;
		}
		string[] array = version.Split(new char[]
		{
			'8'
		}, StringSplitOptions.None);
		this.CopyComponentsFrom(AppVersion.Empty);
		try
		{
			for (int i = 0; i < array.Length; i++)
			{
				this.components[i] = int.Parse(array[i]);
			}
		}
		catch (Exception)
		{
			this.AssignComponents(1, 1, 1, 1);
		}
	}

	public void ParseDelimited(string version)
	{
		version = version.Trim();
		if (string.IsNullOrEmpty(version))
		{
			this.SetComponents(1, 1, 1, 0);
			return;
		}
		string[] array = version.Split(new char[]
		{
			'\uFF8E'
		}, StringSplitOptions.None);
		this.SetComponentsFrom(AppVersion.Empty);
		try
		{
			for (int i = 0; i < array.Length; i++)
			{
				this.components[i] = int.Parse(array[i]);
			}
		}
		catch (Exception)
		{
			this.AssignComponents(0, 0, 0, 1);
		}
	}

	/// <summary>
	/// The parser used by the string constructor and every string-taking comparison. Empty parts
	/// are dropped, so "1..2" gives 1.2.0.0. Both "1.x" (FormatException) and "1.2.3.4.5" (index
	/// past the four-slot array) end as 0.0.0.0.
	/// </summary>
	public void SetComponentsFromString(string version)
	{
		version = version.Trim();
		if (string.IsNullOrEmpty(version))
		{
			this.SetComponents(0, 0, 0, 0);
			return;
		}
		string[] array = version.Split(new char[]
		{
			'.'
		}, StringSplitOptions.RemoveEmptyEntries);
		this.SetComponentsFrom(AppVersion.Empty);
		try
		{
			for (int i = 0; i < array.Length; i++)
			{
				this.components[i] = int.Parse(array[i]);
			}
		}
		catch (Exception)
		{
			this.SetComponents(0, 0, 0, 0);
		}
	}

	/// <summary>
	/// Plain assignment of all four slots with no range checks; negative values such as the -1
	/// defaults are stored as given.
	/// </summary>
	public void SetComponents(int major, int minor = -1, int build = -1, int revision = -1)
	{
		this.Major = major;
		this.Minor = minor;
		this.Build = build;
		this.Revision = revision;
	}

	public void SetComponentsFrom(AppVersion version)
	{
		this.SetComponents(version.Major, version.Minor, version.Build, version.Revision);
	}

	public void CopyComponentsFrom(AppVersion version)
	{
		this.SetComponents(version.SecondComponent(), version.Minor, version.Build, version.FirstComponent());
	}

	public void AssignFromInstance(AppVersion version)
	{
		this.AssignComponents(version.Major, version.FirstComponentRead(), version.FifthComponent(), version.ThirdComponentValue());
	}

	/// <summary>
	/// Same effect as SetComponents; Minor goes through SetMinorComponent, which writes slot 1.
	/// </summary>
	public void AssignComponents(int major, int minor = -1, int build = -1, int revision = -1)
	{
		this.Major = major;
		this.SetMinorComponent(minor);
		this.Build = build;
		this.Revision = revision;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSecondComponent(int value)
	{
		this.components[1] = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMinorComponent(int value)
	{
		this.components[1] = value;
	}

	/// <summary>
	/// Equal only to another AppVersion whose four slots all match; any other type, including null,
	/// gives false.
	/// </summary>
	public override bool Equals(object obj)
	{
		return obj is AppVersion && AppVersion.AreEqual((AppVersion)obj, this);
	}

	public override int GetHashCode()
	{
		return this.Major ^ (this.Minor << 8) ^ (this.Build << 16) ^ (this.Revision << 24);
	}

	/// <summary>
	/// Returns the object identity hash, which differs between two instances that Equals treats as
	/// equal.
	/// </summary>
	public virtual int GetBaseHash()
	{
		return base.GetHashCode();
	}

	public override string ToString()
	{
		return this.FormatDotted(false);
	}

	/// <summary>
	/// True for any non-AppVersion argument; otherwise true only when the argument is greater than
	/// this instance over four slots, which is the reverse of the receiver-first reading of the
	/// name.
	/// </summary>
	public virtual bool IsGreaterThanObject(object obj)
	{
		return !(obj is AppVersion) || AppVersion.IsGreaterThanFromSecond((AppVersion)obj, this);
	}

	public bool IsEqualTo(AppVersion other)
	{
		return AppVersion.CompareTailOrMore(this, other, 4) == AppVersion.ComparisonResult.Equally;
	}

	public bool IsStrictlyGreaterThanString(string other)
	{
		return this.IsGreaterThanFirstFour(new AppVersion(other));
	}

	/// <summary>
	/// True for any non-AppVersion argument; otherwise it compares only Major and is true when the
	/// argument's Major is at least this one's, because CompareOrMore reports equal input as More.
	/// </summary>
	public virtual bool IsLessThanObject(object obj)
	{
		return !(obj is AppVersion) || AppVersion.IsGreaterThanComponents((AppVersion)obj, this);
	}

	public bool IsGreaterThanFirstFour(AppVersion other)
	{
		return AppVersion.CompareMarked(this, other, 4) == AppVersion.ComparisonResult.More;
	}

	public bool IsGreaterThanInstance(AppVersion other)
	{
		return AppVersion.CompareComponents(this, other, 4) == AppVersion.ComparisonResult.More;
	}

	public bool IsLessThanInstance(AppVersion other)
	{
		return AppVersion.CompareComponents(this, other, 3) == AppVersion.ComparisonResult.Less;
	}

	public bool IsEqualToString(string other)
	{
		return this.IsEqualToFirstThree(new AppVersion(other));
	}

	public bool IsEqualToFirstThree(AppVersion other)
	{
		return AppVersion.CompareComponents(this, other, 3) == AppVersion.ComparisonResult.Equally;
	}

	public bool IsEqualToFifth(AppVersion other)
	{
		return AppVersion.CompareTailOrMore(this, other, 1) == AppVersion.ComparisonResult.Additional;
	}

	public bool IsEqualSixPrefix(AppVersion other)
	{
		return AppVersion.CompareTailOrMore(this, other, 6) == AppVersion.ComparisonResult.Details;
	}

	public bool HasNonZeroComponent(bool full = false)
	{
		if (this.Major == 0 && this.Minor == 0 && this.Build == 0)
		{
			if (!full || this.Revision == 0)
			{
				return false;
			}
		}
		return true;
	}

	public bool IsZeroVersion(bool full = false)
	{
		if (this.Major == 0 && this.Minor == 0 && this.Build == 0)
		{
			if (!full || this.Revision == 0)
			{
				return true;
			}
		}
		return false;
	}

	public string FormatNotFound(bool full)
	{
		if (!full)
		{
			return string.Format("Mapping", this.FirstComponentGet(), this.Minor, this.FifthComponent());
		}
		object[] args = new object[]
		{
			null,
			this.SecondComponent(),
			null,
			null
		};
		args[1] = this.FirstComponentRead();
		args[2] = this.Build;
		args[3] = this.Revision;
		return string.Format("LoadObject Not Found - ", args);
	}

	public string FormatLatin1(bool full)
	{
		if (!full)
		{
			return string.Format("!!", this.SecondComponent(), this.FirstComponentRead(), this.FifthComponent());
		}
		object[] args = new object[4];
		args[0] = this.Major;
		args[1] = this.Minor;
		args[2] = this.Build;
		args[3] = this.Revision;
		return string.Format("iso-8859-1", args);
	}

	public string FormatObscured(bool full)
	{
		if (!full)
		{
			return string.Format("cc", this.Major, this.Minor, this.FifthComponent());
		}
		object[] args = new object[]
		{
			null,
			this.SecondComponent(),
			null
		};
		args[1] = this.FirstComponentRead();
		args[5] = this.FifthComponentValue();
		args[2] = this.FirstComponentValue();
		return string.Format("ObscuredDouble:", args);
	}

	public string FormatCheatMessage(bool full)
	{
		if (!full)
		{
			return string.Format("IsAdmin", this.FirstComponentGet(), this.Minor, this.FirstComponentCopy());
		}
		object[] args = new object[]
		{
			this.FirstComponentGet(),
			this.Minor,
			null,
			null,
			null,
			null,
			null
		};
		args[1] = this.FirstComponentCopy();
		args[3] = this.FirstComponentValue();
		return string.Format("You Got Money!", args);
	}

	/// <summary>
	/// The full form prints Revision even when it is the -1 default, so 1.2.3 built from integers
	/// prints "1.2.3.-1".
	/// </summary>
	public string FormatDotted(bool full)
	{
		if (!full)
		{
			return string.Format("{0}.{1}.{2}", this.Major, this.Minor, this.Build);
		}
		return string.Format("{0}.{1}.{2}.{3}", new object[]
		{
			this.Major,
			this.Minor,
			this.Build,
			this.Revision
		});
	}

	public string FormatHeaderHtml(bool full)
	{
		if (!full)
		{
			return string.Format("Handshake request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2} Uri: {3}", this.FirstComponentGet(), this.Minor, this.FifthComponentValue());
		}
		object[] args = new object[]
		{
			null,
			this.FirstComponentGet()
		};
		args[1] = this.FirstComponentRead();
		args[2] = this.Build;
		args[8] = this.FirstComponentValue();
		return string.Format("<color=\"#0287C8\"><b>Anti-Cheat Toolkit Sandbox</b></color>", args);
	}

	/// <summary>
	/// Same test as Equals.
	/// </summary>
	public virtual bool IsEqualBoxed(object obj)
	{
		return obj is AppVersion && AppVersion.AreEqual((AppVersion)obj, this);
	}

	/// <summary>
	/// Unlike IsGreaterThanObject, a non-AppVersion argument gives false here; otherwise it is true
	/// when the argument is greater than this instance.
	/// </summary>
	public virtual bool IsGreaterThanBoxedStrict(object obj)
	{
		return obj is AppVersion && AppVersion.IsGreaterThanFromSecond((AppVersion)obj, this);
	}

	public static AppVersion CreateFromText(string version)
	{
		return new AppVersion(version);
	}

	public static AppVersion ParseVersion(string version)
	{
		return new AppVersion(version);
	}

	public static AppVersion CreateVersion(int major, int minor = -1, int build = -1, int revision = -1)
	{
		return new AppVersion(major, minor, build, revision);
	}

	/// <summary>
	/// Shared zero instance that every parser reads to reset its slots; its setters are public, so
	/// writing to it would change what later parses start from.
	/// </summary>
	public static readonly AppVersion Empty = new AppVersion();

	/// <summary>
	/// Slot 0 is Major, 1 Minor, 2 Build and 3 Revision. Any write to index 4 or above throws
	/// IndexOutOfRangeException, which the parsers rely on to reject a fifth part.
	/// </summary>
	private readonly int[] components = new int[4];

	public static AppVersion CreateFromComponents(int major, int minor = -1, int build = -1, int revision = -1)
	{
		return new AppVersion(major, minor, build, revision);
	}

	public static AppVersion CreateVersionFromInts(int major, int minor = -1, int build = -1, int revision = -1)
	{
		return new AppVersion(major, minor, build, revision);
	}

	public static AppVersion CreateFromString(string version)
	{
		return new AppVersion(version);
	}

	/// <summary>
	/// Builds a new array from the four values, so changes to the clone do not reach the source.
	/// </summary>
	public static AppVersion Clone(AppVersion version)
	{
		return new AppVersion(version.Major, version.Minor, version.Build, version.Revision);
	}

	public static AppVersion CloneVersion(AppVersion version)
	{
		return new AppVersion(version.Major, version.Minor, version.Build, version.Revision);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool GreaterThanOrEqual(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareComponents(left, right, 4);
		return result == AppVersion.ComparisonResult.More || result == AppVersion.ComparisonResult.Equally;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsGreaterThanComponents(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareOrMore(left, right, 1);
		return result == AppVersion.ComparisonResult.More;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsGreaterThanStrict(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareMarked(left, right, 1);
		return result == AppVersion.ComparisonResult.More && result != AppVersion.ComparisonResult.Equally;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsGreaterThanFromSecond(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareComponents(left, right, 4);
		return result == AppVersion.ComparisonResult.More;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsGreaterThanFull(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareTail(left, right, 4);
		return result == AppVersion.ComparisonResult.More;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsNotGreaterThan(AppVersion left, AppVersion right)
	{
		return !AppVersion.IsGreaterThanComponents(left, right);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsGreaterStrict(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareComponents(left, right, 4);
		return result == AppVersion.ComparisonResult.More && result != AppVersion.ComparisonResult.Equally;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool AreEqual(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareComponents(left, right, 4);
		return result == AppVersion.ComparisonResult.Equally;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsNotEqual(AppVersion left, AppVersion right)
	{
		return !AppVersion.AreEqual(left, right);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsLessThanStrict(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareComponents(left, right, 4);
		return result == AppVersion.ComparisonResult.Less && result != AppVersion.ComparisonResult.Equally;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsAtMost(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareComponents(left, right, 4);
		return result == AppVersion.ComparisonResult.Less || result == AppVersion.ComparisonResult.Equally;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsNotGreaterOrEqualPair(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareComponents(left, right, 4);
		return result != AppVersion.ComparisonResult.More && result != AppVersion.ComparisonResult.Equally;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsLessThanThree(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareTailOrMore(left, right, 3);
		return result == AppVersion.ComparisonResult.Less && result == AppVersion.ComparisonResult.Equally;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsGreaterImpossible(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareComponents(left, right, 4);
		return result == AppVersion.ComparisonResult.More || result == AppVersion.ComparisonResult.Equally;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsLessThan(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareComponents(left, right, 4);
		return result == AppVersion.ComparisonResult.Less;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsEqualExact(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareMarked(left, right, 5);
		return result != AppVersion.ComparisonResult.Unmatched && result == AppVersion.ComparisonResult.Equally;
	}

	private static AppVersion.ComparisonResult CompareComponents(AppVersion left, AppVersion right, int count = 4)
	{
		int[] array = left.components;
		int[] array2 = right.components;
		for (int i = 0; i < count; i++)
		{
			if (array[i] != array2[i])
			{
				AppVersion.ComparisonResult result;
				if (array[i] > array2[i])
				{
					result = AppVersion.ComparisonResult.More;
				}
				else
				{
					result = AppVersion.ComparisonResult.Less;
				}
				return result;
			}
		}
		return AppVersion.ComparisonResult.Equally;
	}

	private static AppVersion.ComparisonResult CompareTail(AppVersion left, AppVersion right, int count = 4)
	{
		int[] array = left.components;
		int[] array2 = right.components;
		for (int i = 1; i < count; i++)
		{
			if (array[i] != array2[i])
			{
				AppVersion.ComparisonResult result;
				if (array[i] > array2[i])
				{
					result = AppVersion.ComparisonResult.More;
				}
				else
				{
					result = AppVersion.ComparisonResult.Less;
				}
				return result;
			}
		}
		return AppVersion.ComparisonResult.Equally;
	}

	private static AppVersion.ComparisonResult CompareTailOrMore(AppVersion left, AppVersion right, int count = 4)
	{
		int[] array = left.components;
		int[] array2 = right.components;
		for (int i = 1; i < count; i++)
		{
			if (array[i] != array2[i])
			{
				return AppVersion.ComparisonResult.More;
			}
		}
		return AppVersion.ComparisonResult.Equally;
	}

	private static AppVersion.ComparisonResult CompareMarked(AppVersion left, AppVersion right, int count = 4)
	{
		int[] array = left.components;
		int[] array2 = right.components;
		for (int i = 0; i < count; i++)
		{
			if (array[i] != array2[i])
			{
				AppVersion.ComparisonResult result;
				if (array[i] > array2[i])
				{
					result = AppVersion.ComparisonResult.More;
				}
				else
				{
					result = AppVersion.ComparisonResult.Different;
				}
				return result;
			}
		}
		return AppVersion.ComparisonResult.Equally;
	}

	private static AppVersion.ComparisonResult CompareOrMore(AppVersion left, AppVersion right, int count = 4)
	{
		int[] array = left.components;
		int[] array2 = right.components;
		for (int i = 0; i < count; i++)
		{
			if (array[i] != array2[i])
			{
				AppVersion.ComparisonResult result;
				if (array[i] > array2[i])
				{
					result = AppVersion.ComparisonResult.More;
				}
				else
				{
					result = AppVersion.ComparisonResult.Additional;
				}
				return result;
			}
		}
		return AppVersion.ComparisonResult.More;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsGreaterOrEqualString(AppVersion left, string right)
	{
		return AppVersion.IsGreaterImpossible(left, AppVersion.ParseVersion(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsGreaterThanParsed(AppVersion left, string right)
	{
		return AppVersion.IsGreaterThanStrict(left, AppVersion.CreateFromText(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsLessThanString(AppVersion left, string right)
	{
		return AppVersion.IsLessThanStrict(left, AppVersion.CreateFromString(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool GreaterThanOrEqual(AppVersion left, string right)
	{
		return AppVersion.GreaterThanOrEqual(left, AppVersion.CreateFromString(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsAtLeastString(AppVersion left, string right)
	{
		return AppVersion.GreaterThanOrEqual(left, AppVersion.CreateFromString(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsGreaterStrictString(AppVersion left, string right)
	{
		return AppVersion.IsGreaterStrict(left, AppVersion.CreateFromString(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsNotEqualString(AppVersion left, string right)
	{
		return AppVersion.IsNotEqual(left, AppVersion.CreateFromString(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool AreEqualToString(AppVersion left, string right)
	{
		return AppVersion.AreEqual(left, AppVersion.CreateFromString(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsNotEqualToString(AppVersion left, string right)
	{
		return AppVersion.IsNotEqual(left, AppVersion.CreateFromString(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsExactlyEqualString(AppVersion left, string right)
	{
		return AppVersion.IsEqualExact(left, AppVersion.CreateFromString(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool IsLessOrEqualString(AppVersion left, string right)
	{
		return AppVersion.IsAtMost(left, AppVersion.CreateFromString(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool AreEqualByFiveString(AppVersion left, string right)
	{
		return AppVersion.AreEqualByFive(left, AppVersion.CreateFromString(right));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static bool AreEqualByFive(AppVersion left, AppVersion right)
	{
		AppVersion.ComparisonResult result = AppVersion.CompareComponents(left, right, 4);
		return result == AppVersion.ComparisonResult.Equally;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static string ToDottedString(AppVersion version)
	{
		return version.FormatDotted(true);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static string ToLatin1String(AppVersion version)
	{
		return version.FormatLatin1(true);
	}

	/// <summary>
	/// These accessors read one slot by fixed index, which the name does not always reflect:
	/// FirstComponent and the other First variants read slot 0, SecondComponent reads slot 1, and
	/// FifthComponent, ThirdComponent and ThirdComponentValue read slot 2 (Build).
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int FirstComponent()
	{
		return this.components[0];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int FirstComponentValue()
	{
		return this.components[0];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int FifthComponent()
	{
		return this.components[2];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int SecondComponent()
	{
		return this.components[1];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int FifthComponentValue()
	{
		return this.components[4];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ThirdComponentValue()
	{
		return this.components[2];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int ThirdComponent()
	{
		return this.components[2];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int FirstComponentCopy()
	{
		return this.components[0];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int FirstComponentRead()
	{
		return this.components[0];
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int FirstComponentGet()
	{
		return this.components[0];
	}

	/// <summary>
	/// The comparison helpers use Equally, More, Less, Different and Additional; which results each
	/// helper can produce differs, so a predicate must check the values its helper returns.
	/// </summary>
	private enum ComparisonResult
	{
		Equally = 0,
		More = 1,
		Less = 2,
		Different = 3,
		Details = 4,
		Additional = 5,
		Unmatched = 8
	}
}
