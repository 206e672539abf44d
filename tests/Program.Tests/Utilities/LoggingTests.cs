using System;
using System.Collections.Generic;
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
			logger.NKKFJNCPCED("D", "n");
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
		}
	}
}
