using System;
using System.Collections.Generic;
using Selravex.Social;
using UnityEngine;
using Xunit;

namespace Program.Tests.Social
{
	public class SocialActionBridgeTests : EngineTest
	{
		// Before Init every call only logs the "must call Social.Init" message; Init signs in the user that SOCIAL_USER
		// names (nobody without it), then each call reaches the wrapper and Release signs out.
		[Fact]
		public void ForwardsToTheWrapperOnceInitialized()
		{
			var logs = new List<string>();
			Application.logMessageReceived += (text, stack, type) => logs.Add(text);
			var wrapper = new SocialWrapper();
			var bridge = new SocialActionBridge();
			bridge.AssignWrapperOne(wrapper);
			bridge.SendSingleItem("x");
			Assert.Equal(new[] { "you must call Social.Init(..) method first" }, logs);
			Assert.Empty(wrapper.Outgoing);

			bridge.InitSocialByNumber(51);
			Assert.Null(SocialWrapper.CurrentUser);
			Environment.SetEnvironmentVariable("SOCIAL_USER", "7|http://127.0.0.1/p.png|Ann Lee");
			bridge.InitSocialByNumber(51);
			Environment.SetEnvironmentVariable("SOCIAL_USER", null);
			Assert.Equal(("7", "http://127.0.0.1/p.png", "Ann", "Lee"), (SocialWrapper.CurrentUser.Uid, SocialWrapper.CurrentUser.Photo, SocialWrapper.CurrentUser.FirstName, SocialWrapper.CurrentUser.LastName));
			Assert.True(wrapper.Initialized);
			Assert.Equal("51", wrapper.AppId);
			bridge.SendSingleItem("x");
			bridge.SendWithHeaders("a", "b", "c");
			Assert.Equal(new[] { new[] { "x" }, new[] { "a", "b", "c" } }, wrapper.Outgoing);
			bridge.FinalizeSocial();
			Assert.Empty(wrapper.Outgoing);
			bridge.LeaveSocial();
			Assert.False(wrapper.Enabled);
			bridge.ReleaseSocial();
			Assert.Null(SocialWrapper.CurrentUser);
			bridge.FinalizeKernel();
			Assert.False(wrapper.Initialized);
			bridge.EnableSocialFlag();
			Assert.Equal(2, logs.Count);
		}
	}
}
