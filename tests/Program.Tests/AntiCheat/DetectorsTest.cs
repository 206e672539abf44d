using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Program.Tests.AntiCheat
{
	/// <summary>The anti-cheat kit's start (the rotating demo) and its three detectors.</summary>
	public class DetectorsTest : EngineTest
	{
		const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;

		[Fact]
		public void RotatorDemoTurnsAtItsSpeed()
		{
			string output = RunPlayer("--seconds", "1", "ActRotatorExample");
			Match m = Regex.Match(output, @"GameObject ""ActRotatorExample"" .* rotation \([-\d.]+, ([-\d.]+),");
			Assert.True(m.Success, output);
			Assert.InRange(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 4.5f, 5.5f);
		}

		[Fact]
		public void TamperedValueFiresTheCallbackOnce()
		{
			int hits = 0;
			ObscuredCheatingDetector.StartDetection(() => hits++);
			ObscuredCheatingDetector.Instance.enabled = false; // paused, then resumed by OnEnable
			ObscuredCheatingDetector.Instance.enabled = true;
			object boxed = ObscuredInt.FromInt(5);
			typeof(ObscuredInt).GetField("hiddenValue", Hidden).SetValue(boxed, 12345);
			var tampered = (ObscuredInt)boxed;
			ObscuredInt.ToInt(tampered);
			ObscuredInt.ToInt(tampered);
			Assert.Equal(1, hits);
			Assert.True(ObscuredCheatingDetector.Instance == null); // disposed after the detection

			ObscuredCheatingDetector.StartDetection(() => hits++);
			ObscuredCheatingDetector.StopDetection();
			ObscuredInt.ToInt(tampered);
			ObscuredCheatingDetector.StartDetection(() => hits++);
			ObscuredCheatingDetector.StopDetectionSilently();
			ObscuredInt.ToInt(tampered);
			ObscuredCheatingDetector.StartDetection(() => hits++);
			ObscuredCheatingDetector.Instance.enabled = false; // stopped while paused stays stopped
			ObscuredCheatingDetector.StopDetection();
			ObscuredCheatingDetector.Instance.enabled = true;
			ObscuredInt.ToInt(tampered);
			ObscuredCheatingDetector.StartDetection(() => hits++);
			ObscuredCheatingDetector.Dispose();
			ObscuredInt.ToInt(tampered);
			Assert.Equal(1, hits);
			Assert.True(ObscuredCheatingDetector.Instance == null);

			EngineHost.Step(0.02f); // the released detectors go at the end of the frame
			ObscuredCheatingDetector.StartDetection(() => hits++);
			ObscuredCheatingDetector.Instance.keepAlive = false;
			SceneManager.LoadScene(1);
			Assert.True(ObscuredCheatingDetector.Instance == null);

			ObscuredCheatingDetector.StartDetectionBasic(() => hits++);
			ObscuredInt.ToInt(tampered);
			Assert.Equal(2, hits);
		}

		[Fact]
		public void SpeedHackFiresOnceOnAShiftedClock()
		{
			int hits = 0;
			SpeedHackDetector.StartDetection(() => hits++, 0.1f, 0, 0);
			EngineHost.RunFor(0.6f);
			Assert.Equal(0, hits);
			FieldInfo lastTicksGame = typeof(SpeedHackDetector).GetField("lastTicksGame", Hidden);
			lastTicksGame.SetValue(SpeedHackDetector.Instance, (long)lastTicksGame.GetValue(SpeedHackDetector.Instance) - 50000000L);
			EngineHost.RunFor(0.4f);
			Assert.Equal(1, hits);
		}

		[Fact]
		public void InjectionDetectorWithoutWhitelistReportsAtStart()
		{
			int hits = 0;
			InjectionDetector.StartDetection(() => hits++);
			Assert.Equal(1, hits);
			Assert.True(InjectionDetector.Instance == null);
		}
	}
}
