using System;
using System.IO;
using System.Text;
using Selravex.Social;
using Servers;
using UnityEngine;
using Xunit;

namespace Program.Tests.Gateway
{
	/// <summary>The game's gateway client (GatewayServerProvider on "_server") against the stand-in gateway server.</summary>
	public class GatewayTests : EngineTest
	{
		readonly TestServers servers = TestServers.Start();
		readonly GatewayServerProvider client;
		readonly SocialActionBridge social = new SocialActionBridge();

		public GatewayTests()
		{
			client = new GameObject("_server").AddComponent<GatewayServerProvider>();
			client.baseUrl = servers.Http.ToString().TrimEnd('/');
			Environment.SetEnvironmentVariable("SOCIAL_USER", "u1|http://127.0.0.1/p.png|Ann Lee");
			social.AssignWrapperOne(new SocialWrapper());
			social.InitSocialByText("51");
		}

		public override void Dispose()
		{
			social.ReleaseSocial();
			Environment.SetEnvironmentVariable("SOCIAL_USER", null);
			servers.Dispose();
			base.Dispose();
		}

		/// <summary>Runs frames until the call reports; what it reported, "error: ..." from its error callback.</summary>
		static string Call(Action<Action<string>, Action<string>> call)
		{
			string got = null;
			call(v => got = v, e => got = "error: " + e);
			Assert.True(EngineHost.RunUntil(() => got != null, 10));
			return got;
		}

		[Fact]
		public void JoinWaitsForAUserThenTellsNewFromKnown()
		{
			social.ReleaseSocial();
			string got = null;
			client.Join(isNew => got = isNew.ToString(), e => got = "error: " + e);
			EngineHost.Run(5);
			Assert.Null(got);
			social.InitSocialByText("51");
			Assert.True(EngineHost.RunUntil(() => got != null, 10));
			Assert.Equal("True", got);
			Assert.Equal("False", Call((ok, err) => ServerProviderBase.Instance.Join(isNew => ok(isNew.ToString()), err)));

			bool reported = false;
			string error = null;
			client.Join(isNew => { reported = true; throw new InvalidOperationException("handler failed"); }, e => error = e);
			Assert.True(EngineHost.RunUntil(() => reported, 10));
			EngineHost.Run(2);
			Assert.Null(error);
		}

		[Fact]
		public void SavedTextLoadsBackUnchanged()
		{
			const string text = "a/b \"q\"\nnext line";
			Assert.Equal("", Call((ok, err) => client.SaveData("slot", text, () => ok(""), err)));
			Assert.Equal(text, Call((ok, err) => client.LoadData("slot", ok, err)));
		}

		[Fact]
		public void TimeSyncGivesTheServersTimeAndWipeRemovesTheUsersData()
		{
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			long time = long.Parse(Call((ok, err) => client.TimeSync(t => ok(t.ToString()), err)));
			Assert.InRange(time, now - 5, now + 5);

			Assert.Equal("", Call((ok, err) => client.SaveData("slot", "x", () => ok(""), err)));
			Assert.Equal("", Call((ok, err) => client.WipeUser(() => ok(""), err)));
			Assert.Equal("", Call((ok, err) => client.LoadData("slot", ok, err)));
		}

		[Fact]
		public void QueryFiltersOrdersAndLimitsRows()
		{
			foreach (var (alias, data) in new[] { ("a", "3"), ("b", "12.5"), ("c", "7"), ("d", "x") })
				Assert.Equal("", Call((ok, err) => client.SaveData(alias, data, () => ok(""), err)));
			var report = new ServerProviderBase.DiagnosticReport("data", new[] { "Alias", "data" },
				new[] { ServerProviderBase.ServerConnection.CreateWithFormat("uid", "=", "u1"), ServerProviderBase.ServerConnection.CreateWithFormat("alias", "!=", "d") },
				new[] { "data desc" }, 2);
			ServerProviderBase.QueryResult rows = null;
			Assert.Equal("", Call((ok, err) => client.Query(report, r => { rows = r; ok(""); }, err)));
			Assert.Equal(2, rows.RowCount);
			Assert.Equal(12.5f, rows[0]["data"].FloatValue);
			Assert.Equal("c", rows[1]["alias"].TextValue);
			Assert.Equal(7, rows[1]["data"].IntValue);
		}

		[Fact]
		public void ServerErrorsAndWrongSignaturesAreReported()
		{
			var report = new ServerProviderBase.DiagnosticReport("nope", new[] { "id" }, null, null, null);
			Assert.Equal("error: no table nope", Call((ok, err) => client.Query(report, r => ok("rows"), err)));
			Assert.Equal("no table nope", Assert.Throws<Exception>(() => client.Query(report)).Message);
			string key = ServerProviderBase.RequestForm.SigningKey;
			ServerProviderBase.RequestForm.SigningKey = "wrong";
			try
			{
				Assert.Equal("error: 403 Forbidden", Call((ok, err) => client.SaveData("slot", "x", () => ok(""), err)));
			}
			finally { ServerProviderBase.RequestForm.SigningKey = key; }
		}

		[Fact]
		public void SignedFormsCarryFilesUnderTheirNameAndType()
		{
			string path = Path.Combine(DataDir, "p.png");
			Directory.CreateDirectory(DataDir);
			File.WriteAllBytes(path, new byte[] { 1 });
			var form = new ServerProviderBase.RequestForm();
			form.AddBinaryPart("photo", new ServerProviderBase.BinaryPart(path, "image/png", "me.png"));
			string body = Encoding.UTF8.GetString(ServerProviderBase.RequestForm.BuildSignedForm(form).data);
			Assert.Contains("name=\"photo\"; filename=\"me.png\"\r\nContent-Type: image/png", body);
		}
	}
}
