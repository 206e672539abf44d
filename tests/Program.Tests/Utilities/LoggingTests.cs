using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Program.Tests.Utilities
{
	public class LoggingTests : EngineTest
	{
		readonly List<string> logged = new List<string>();

		public LoggingTests()
		{
			Application.logMessageReceived += (condition, stack, type) => logged.Add(type + " " + condition);
		}

		[Fact]
		public void AppLoggerWritesAtOrAboveMinimumLevel()
		{
			Logger2 logger = new AppLogger { MinimumLevel = LogLevel.All };
			logger.InfoMessage("D", "m");
			logger.Information("D", "n");
			logger.ExceptionLogMessage("D", "x", new Exception("boom"));
			logger.MinimumLevel = LogLevel.Error;
			logger.WarnMessage("D", "hidden");
			logger.Information("D", "hidden");
			logger.ErrorMessage("D", "e");
			Assert.Equal(new[] { "Log I [D]: m", "Log I [D]: n", "Error Ex [D]: x - Message: boom  StackTrace: ", "Error Err [D]: e" }, logged);
		}

		[Fact]
		public void TrustedUrlCheckAcceptsOnlyHttpsOnTheGameDomain()
		{
			Assert.True(LogMessageFilter.MatchesUrlPatternC("https://api.gamestudio.example/p?x"));
			Assert.True(LogMessageFilter.MatchesUrlPatternC("https://gamestudio.example:8443/a/b"));
			Assert.False(LogMessageFilter.MatchesUrlPatternC("http://127.0.0.1:8000/"));
			Assert.False(LogMessageFilter.MatchesUrlPatternC("https://api.gamestudio.example/p?a=1"));
			Assert.False(LogMessageFilter.MatchesUrlPatternC("http://api.gamestudio.example/p"));
			Assert.False(LogMessageFilter.MatchesUrlPatternC("https://other.example?from=www.gamestudio.example"));
		}

		[Fact]
		public void FileLogWritesFilteredAndCapturedLinesEverySecondAndStopsCleanly()
		{
			string dir = Path.Combine(DataDir, "logs");
			SelravexLog.Init(dir, "t", true, false, true, SelravexLog.LogLevel.Warning);
			SelravexLog.Log("dropped");
			SelravexLog.Warning("hello");
			Debug.LogError("captured");
			string file = Path.Combine(dir, "t.nekkilog");
			Assert.Equal("", File.ReadAllText(file));
			EngineHost.Run(11, 0.1f);
			Assert.Matches(new Regex(@"^\[Warning\] \[\d\d:\d\d:\d\d\] hello\n\[Error\] \[\d\d:\d\d:\d\d\] captured\n$"), File.ReadAllText(file));

			SelravexLog.Stop();
			var console = new StringWriter();
			TextWriter stdout = Console.Out;
			Console.SetOut(console);
			try { Debug.Log("after stop"); }
			finally { Console.SetOut(stdout); }
			Assert.Equal("after stop" + Environment.NewLine, console.ToString());
		}

		[Fact]
		public void SendMeLogOpensAMailtoUrlWithTheEscapedLog()
		{
			SendMeLog.Init("a@b.c");
			Debug.Log("x y");
			SendMeLog.Stop();
			Debug.Log("not sent");
			string url = Assert.Single(Application.OpenedUrls);
			Assert.StartsWith("mailto:a@b.c?subject=Log%20from%20%5BPC%3Aplayer%3ADesktop%5D%200123", url);
			Assert.EndsWith("&body=%5BLog%5D%20x%20y%0A", url);
		}

		[Fact]
		public void LogControllerTracksTheLoggingFlag()
		{
			var controller = new LogController();
			Assert.False(controller.IsLogging);
			controller.IsLogging = true;
			Assert.True(controller.IsLogging);
			controller.IsLogging = false;
			Assert.False(controller.IsLogging);
		}
	}
}
