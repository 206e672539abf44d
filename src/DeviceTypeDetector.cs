/*
 * Holds static helpers for a Unity app. They report editor and play state, map the runtime
 * platform to a target name, parse separated number strings and convert colours to and from hex or
 * packed integers. They also sort the device into a cached category. GetCategoryF and GetCategoryJ
 * share the static category field: the first call runs DetectCategoryE, and later calls reuse the
 * stored value.
 */
using System;
using System.Globalization;
using UnityEngine;

public class DeviceTypeDetector
{
	/// <summary>
	/// True in a player build, or in the editor while in play mode; false only in the editor
	/// outside play mode.
	/// </summary>
	public static bool IsBuildOrPlaying()
	{
		bool isEditor = Application.isEditor;
		bool isPlaying = Application.isPlaying;
		return !isEditor || isPlaying;
	}

	public static Quaternion MatrixToLookRotationA(Matrix4x4 matrix)
	{
		// Column 2 of the matrix is used as the forward (z) axis and column 1 as the up (y) axis.
		return Quaternion.LookRotation((Vector3)matrix.GetColumn(2), (Vector3)matrix.GetColumn(1));
	}

	/// <summary>
	/// Needs at least 16 parts after the split. Fewer throws when indexing the array, and any extra
	/// parts are ignored.
	/// </summary>
	public static Matrix4x4 ParseMatrix4x4Square(string text, char separator)
	{
		text = text.Trim();
		string[] array = text.Split(new char[]
		{
			separator
		});
		Matrix4x4 result = default(Matrix4x4);
		short num = 0;
		int i = 0;
		while (i < 4)
		{
			int j = 0;
			while (j < 4)
			{
				// The indexer is [row, column], so j walks rows inside each column. Input
				// "1,2,…,16" puts 1..4 down the first column.
				result[j, i] = float.Parse(array[num], CultureInfo.InvariantCulture);
				num += 1;
				j++;
			}
			i++;
		}
		return result;
	}

	public static Vector3 ParseVector3(string text, char separator)
	{
		text = text.Trim();
		string[] array = text.Split(new char[]
		{
			separator
		});
		Vector3 result = new Vector3(float.Parse(array[0], CultureInfo.InvariantCulture), float.Parse(array[1], CultureInfo.InvariantCulture), float.Parse(array[2], CultureInfo.InvariantCulture));
		return result;
	}

	/// <summary>
	/// Expects six hex digits with no leading mark, and alpha is fixed at 255. The Color32 is
	/// converted to Color on return.
	/// </summary>
	public static Color ParseHexColorB(string hex)
	{
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		return new Color32(r, g, b, byte.MaxValue);
	}

	public static bool IsEditorPlaying()
	{
		bool isEditor = Application.isEditor;
		bool isPlaying = Application.isPlaying;
		return isEditor && isPlaying;
	}

	public static bool IsPhoneCategory()
	{
		return DeviceTypeDetector.GetCategoryJ() == DeviceTypeDetector.DeviceCategory.PHONE;
	}

	public static bool IsTabletCategoryB()
	{
		return DeviceTypeDetector.GetCategoryJ() == DeviceTypeDetector.DeviceCategory.TABLET;
	}

	/// <summary>
	/// Because the text is trimmed first, startIndex and endIndex refer to the trimmed string.
	/// </summary>
	public static string SubstringByDelimiterCountTwo(string text, char separator, int startIndex, int count, out int endIndex)
	{
		text = text.Trim();
		int num = 0;
		int i;
		// The counter is checked before each step, so the loop stops just past the count-th
		// separator.
		for (i = startIndex; num < count && i < text.Length; i++)
		{
			if (text[i] == separator)
			{
				num++;
			}
		}
		endIndex = i;
		if (num == count)
		{
			// For "a,b,c" with start 0 and count 2, i ends at 4, so this returns "a,b," with its
			// trailing separator and sets endIndex to 4.
			return text.Substring(startIndex, i - startIndex);
		}
		// When fewer than count separators follow startIndex, the rest of the string is returned
		// and endIndex equals the trimmed length.
		return text.Substring(startIndex);
	}

	public static bool IsEditorPlayingB()
	{
		bool isEditor = Application.isEditor;
		bool isPlaying = Application.isPlaying;
		return isEditor && isPlaying;
	}

	public static Matrix4x4 ParseMatrix4x4Transposed(string text, char separator)
	{
		text = text.Trim();
		string[] array = text.Split(new char[]
		{
			separator
		});
		Matrix4x4 result = default(Matrix4x4);
		short num = 0;
		int i = 0;
		while (i < 4)
		{
			int j = 0;
			while (j < 4)
			{
				// Unlike ParseMatrix4x4Square, this fills row by row: "1,2,…,16" puts 1..4 across
				// the first row.
				result[i, j] = float.Parse(array[num], CultureInfo.InvariantCulture);
				num += 1;
				j++;
			}
			i++;
		}
		return result;
	}

	public static bool IsNotEditorOrNotPlaying()
	{
		return !Application.isEditor || !Application.isPlaying;
	}

	public static bool IsEditorNotPlaying()
	{
		return Application.isEditor && !Application.isPlaying;
	}

	public static bool IsBuildOrPlayingB()
	{
		bool isEditor = Application.isEditor;
		bool isPlaying = Application.isPlaying;
		return !isEditor || isPlaying;
	}

	public static string ColorToHex32(Color32 color)
	{
		// Gives six upper-case hex digits with alpha dropped, the form ParseHexColorB reads back.
		string result = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
		return result;
	}

	/// <summary>
	/// Detection runs lazily. If DetectCategoryE leaves the field at NONE, it runs again on the
	/// next call.
	/// </summary>
	public static DeviceTypeDetector.DeviceCategory GetCategoryF()
	{
		if (DeviceTypeDetector.category == DeviceTypeDetector.DeviceCategory.NONE)
		{
			DeviceTypeDetector.DetectCategoryE();
		}
		return DeviceTypeDetector.category;
	}

	public static string GetBuildTargetName()
	{
		RuntimePlatform platform = Application.platform;
		// Both editor platforms map to the standalone name of their host system. Any platform not
		// listed gives an empty string.
		switch (platform)
		{
		case RuntimePlatform.OSXEditor:
			return "standaloneMacOSX";
		case RuntimePlatform.OSXPlayer:
			return "standaloneMacOSX";
		case RuntimePlatform.WindowsPlayer:
			return "standaloneWindows";
		case RuntimePlatform.OSXDashboardPlayer:
			return "standaloneMacOSX";
		case RuntimePlatform.WindowsEditor:
			return "standaloneWindows";
		case RuntimePlatform.IPhonePlayer:
			return "ios";
		case RuntimePlatform.Android:
			return "android";
		default:
			return string.Empty;
		}
	}

	public static bool IsBuildOrPlayingC()
	{
		bool isEditor = Application.isEditor;
		bool isPlaying = Application.isPlaying;
		return !isEditor || isPlaying;
	}

	public static bool IsEditorNotPlayingB()
	{
		return Application.isEditor && !Application.isPlaying;
	}

	public static bool IsTabletCategoryD()
	{
		return DeviceTypeDetector.GetCategoryJ() == DeviceTypeDetector.DeviceCategory.TABLET;
	}

	public static int ColorToIntH(Color color)
	{
		// Each channel is scaled to 0..255 and truncated, then packed as red, green, blue from
		// high byte to low. Color(1, 0.5, 0) gives (255<<16)+(127<<8)+0 = 16744192.
		int num = ((int)(color.r * 255f) << 16) + ((int)(color.g * 255f) << 8) + (int)(color.b * 255f);
		return num;
	}

	public static bool IsDesktopCategoryC()
	{
		return DeviceTypeDetector.GetCategoryF() == DeviceTypeDetector.DeviceCategory.DESKTOP;
	}

	public static bool IsEditorNotPlayingC()
	{
		return Application.isEditor && !Application.isPlaying;
	}

	public static Vector2 ParseVector2Direct(string text, char separator)
	{
		text = text.Trim();
		string[] array = text.Split(new char[]
		{
			separator
		});
		Vector2 result = new Vector2(float.Parse(array[0], CultureInfo.InvariantCulture), float.Parse(array[1], CultureInfo.InvariantCulture));
		return result;
	}

	public static bool IsNotEditorNotPlaying()
	{
		return !Application.isEditor || !Application.isPlaying;
	}

	public static bool IsBuildOrPlayingD()
	{
		bool isEditor = Application.isEditor;
		bool isPlaying = Application.isPlaying;
		return !isEditor || isPlaying;
	}

	public static bool IsNotEditorNotPlayingB()
	{
		return !Application.isEditor || !Application.isPlaying;
	}

	public static Vector2 ParseVector2Ordered(string text, char separator)
	{
		text = text.Trim();
		string[] array = text.Split(new char[]
		{
			separator
		});
		Vector2 result = new Vector2(float.Parse(array[0], CultureInfo.InvariantCulture), float.Parse(array[1], CultureInfo.InvariantCulture));
		return result;
	}

	public static Vector4 ParseVector4Four(string text, char separator)
	{
		text = text.Trim();
		string[] array = text.Split(new char[]
		{
			separator
		});
		Vector4 result = new Vector4(float.Parse(array[0], CultureInfo.InvariantCulture), float.Parse(array[1], CultureInfo.InvariantCulture), float.Parse(array[2], CultureInfo.InvariantCulture), float.Parse(array[3], CultureInfo.InvariantCulture));
		return result;
	}

	public static string SubstringByDelimiterCountSeven(string text, char separator, int startIndex, int count, out int endIndex)
	{
		text = text.Trim();
		int num = 0;
		int i;
		for (i = startIndex; num < count && i < text.Length; i++)
		{
			if (text[i] == separator)
			{
				num++;
			}
		}
		endIndex = i;
		if (num == count)
		{
			return text.Substring(startIndex, i - startIndex);
		}
		return text.Substring(startIndex);
	}

	public static Color IntToColorJ(int value)
	{
		// Each mask keeps one byte, which is shifted down and scaled back to 0..1. Alpha is always
		// 1, so packing and unpacking loses alpha and up to one step of 1/255 per channel.
		return new Color
		{
			r = ((value & 16711680) >> 16) / 255f,
			g = ((value & 65280) >> 8) / 255f,
			b = (value & 255) / 255f,
			a = 1f
		};
	}

	public static void DetectCategoryE()
	{
		DeviceType deviceType = SystemInfo.deviceType;
		// Non-handheld devices are mapped directly. A device type outside the three cases leaves
		// the field unchanged.
		if (deviceType != DeviceType.Handheld)
		{
			switch (deviceType)
			{
			case DeviceType.Unknown:
				DeviceTypeDetector.category = DeviceTypeDetector.DeviceCategory.UNKNOWN;
				break;
			case DeviceType.Console:
				DeviceTypeDetector.category = DeviceTypeDetector.DeviceCategory.CONSOLE;
				break;
			case DeviceType.Desktop:
				DeviceTypeDetector.category = DeviceTypeDetector.DeviceCategory.DESKTOP;
				break;
			}
			return;
		}
		float num;
		// Only the longer screen side in pixels is compared with 800, whichever the orientation.
		if (Screen.width > Screen.height)
		{
			num = Screen.width;
		}
		else
		{
			num = Screen.height;
		}
		if (num < 800f)
		{
			DeviceTypeDetector.category = DeviceTypeDetector.DeviceCategory.PHONE;
			return;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			// Dividing pixels by dots per inch gives the screen size in inches. The diagonal then
			// comes from the Pythagorean sum of width and height.
			float num2 = Screen.width / Screen.dpi;
			float num3 = Screen.height / Screen.dpi;
			float num4 = Mathf.Sqrt(Mathf.Pow(num2, 2f) + Mathf.Pow(num3, 2f));
			// For example, 1536×2048 pixels at 264 dpi is about 5.8 by 7.8 inches, a 9.7-inch
			// diagonal, so the device counts as a tablet.
			if (num4 >= 6.5f)
			{
				DeviceTypeDetector.category = DeviceTypeDetector.DeviceCategory.TABLET;
				return;
			}
		}
		// Handhelds with a long side of at least 800 pixels end up here when they run on another
		// platform or measure under 6.5 inches.
		DeviceTypeDetector.category = DeviceTypeDetector.DeviceCategory.PHONE;
	}

	public static DeviceTypeDetector.DeviceCategory GetCategoryJ()
	{
		if (DeviceTypeDetector.category == DeviceTypeDetector.DeviceCategory.NONE)
		{
			DeviceTypeDetector.DetectCategoryE();
		}
		return DeviceTypeDetector.category;
	}

	/// <summary>
	/// Starts at NONE, the enum's default value, which tells the getters that detection has not yet
	/// run.
	/// </summary>
	private static DeviceTypeDetector.DeviceCategory category;

	public enum DeviceCategory
	{
		NONE,
		UNKNOWN,
		PHONE,
		TABLET,
		CONSOLE,
		DESKTOP
	}
}
