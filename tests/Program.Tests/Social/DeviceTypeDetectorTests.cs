using System.Globalization;
using UnityEngine;
using Xunit;
using Category = DeviceTypeDetector.DeviceCategory;

namespace Program.Tests.Social
{
	public class DeviceTypeDetectorTests : EngineTest
	{
		static Category Detect(DeviceType type, int width, int height, float dpi)
		{
			SetStatic(typeof(DeviceTypeDetector), "category", Category.NONE);
			SystemInfo.deviceType = type;
			(Screen.width, Screen.height, Screen.dpi) = (width, height, dpi);
			return DeviceTypeDetector.GetCategoryJ();
		}

		public override void Dispose()
		{
			Detect(DeviceType.Desktop, 1280, 720, 96f);
			Application.platform = RuntimePlatform.LinuxPlayer;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			base.Dispose();
		}

		// Handhelds by screen diagonal (a small screen stays a phone whatever its dpi), other devices by type.
		[Fact]
		public void CategoryFromScreenAndDeviceType()
		{
			Application.platform = RuntimePlatform.Android;
			Assert.Equal(Category.TABLET, Detect(DeviceType.Handheld, 1200, 1920, 320f));
			Assert.Equal(Category.PHONE, Detect(DeviceType.Handheld, 1080, 1920, 480f));
			Assert.Equal(Category.PHONE, Detect(DeviceType.Handheld, 480, 760, 72f));
			Assert.Equal(Category.DESKTOP, Detect(DeviceType.Desktop, 1920, 1080, 96f));
			Assert.True(DeviceTypeDetector.IsDesktopCategoryC());
		}

		[Fact]
		public void EditorAndPlayingChecks()
		{
			Assert.False(DeviceTypeDetector.IsEditorNotPlaying());
			Assert.True(DeviceTypeDetector.IsBuildOrPlaying());
			Application.isEditor = true;
			Application.isPlaying = false;
			Assert.True(DeviceTypeDetector.IsEditorNotPlaying());
			Assert.False(DeviceTypeDetector.IsBuildOrPlaying());
			Assert.False(DeviceTypeDetector.IsEditorPlaying());
		}

		// Parsing reads '.' decimals whatever the machine's culture.
		[Fact]
		public void ParseAndFormatHelpers()
		{
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Assert.Equal(new Vector3(1.5f, 2f, -3f), DeviceTypeDetector.ParseVector3(" 1.5;2;-3 ", ';'));
			Matrix4x4 m = DeviceTypeDetector.ParseMatrix4x4Transposed("1,0,0,0,0,1,0,0,0,0,1,0,0.5,0,0,1", ',');
			Assert.Equal((1f, 0.5f), (m[1, 1], m[3, 0]));
			Assert.True(DeviceTypeDetector.MatrixToLookRotationA(m) == Quaternion.identity);
			Color c = DeviceTypeDetector.IntToColorJ(0xFF8000);
			Assert.Equal((1f, 128f / 255f, 0f, 1f), (c.r, c.g, c.b, c.a));
			Assert.Equal(0xFF8000, DeviceTypeDetector.ColorToIntH(c));
			Assert.Equal("FF8000", DeviceTypeDetector.ColorToHex32(DeviceTypeDetector.ParseHexColorB("FF8000")));
		}
	}
}
