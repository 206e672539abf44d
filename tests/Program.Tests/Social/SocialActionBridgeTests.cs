using System.Collections.Generic;
using Selravex.Social;
using UnityEngine;
using Xunit;

namespace Program.Tests.Social
{
	public class SocialActionBridgeTests : EngineTest
	{
		// Before Init every call only logs the "must call Social.Init" message; Init goes through, then each call
		// reaches the wrapper.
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
			Assert.True(wrapper.Initialized);
			Assert.Equal("51", wrapper.AppId);
			bridge.SendSingleItem("x");
			bridge.SendWithHeaders("a", "b", "c");
			Assert.Equal(new[] { new[] { "x" }, new[] { "a", "b", "c" } }, wrapper.Outgoing);
			bridge.FinalizeSocial();
			Assert.Empty(wrapper.Outgoing);
			bridge.LeaveSocial();
			Assert.False(wrapper.Enabled);
			SocialWrapper.CurrentUser = new ConfigEntry("7|http://127.0.0.1/p.png|Ann Lee");
			bridge.ReleaseSocial();
			Assert.Null(SocialWrapper.CurrentUser);
			bridge.FinalizeKernel();
			Assert.False(wrapper.Initialized);
			bridge.EnableSocialFlag();
			Assert.Equal(2, logs.Count);
		}
	}
}
