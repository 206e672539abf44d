using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Program.Tests.Http;
using UnityEngine;
using Xunit;

namespace Program.Tests.SignalR
{
	/// <summary>The classic SignalR client against the stand-in server (stubs/Servers/SignalRServer.cs) in this process.</summary>
	public class SignalRTests : HttpTest
	{
		/// <summary>Draws the rooms' message lists, so what the hubs received shows in EngineHost.GuiText.</summary>
		class RoomsView : MonoBehaviour
		{
			public CallSite[] Hubs;

			void OnGUI()
			{
				foreach (RoomClient room in Hubs)
					room.DrawRoomLabel();
			}
		}

		ConnectionOptions connection;

		/// <summary>Closes the connection and waits until its requests are done (a request thread outliving the test would save the cookie jar into the next one).</summary>
		public override void Dispose()
		{
			IConnectionOwner transport = connection.Transport;
			connection.Close();
			EngineHost.RunUntil(() => (transport == null || transport.State == ConnectionState3.Closed) &&
				HttpManager.GetStatistics(StatisticsFlags.Connections).ActiveConnections == 0, 10);
			base.Dispose();
		}

		void Open(string path, params CallSite[] hubs)
		{
			connection = new ConnectionOptions(Url(path), hubs);
			connection.Open();
			Assert.True(EngineHost.RunUntil(() => connection.State == ConnectionState2.Connected, 20), "not connected");
		}

		static string Field(object o, string name) => (string)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

		[Theory]
		[InlineData("webSockets", TransportType.WebSocket)]
		[InlineData("serverSentEvents", TransportType.ServerSentEvents)]
		[InlineData("longPolling", TransportType.LongPoll)]
		public void HubCallAndServerCallOverEachTransport(string accepted, TransportType expected)
		{
			Servers.SignalR.Transports.RemoveWhere(t => t != accepted);
			var echo = new EchoHub();
			Open("/signalr", echo);
			Assert.Equal(expected, connection.Transport.TransportType);

			echo.Echo("hello");
			Assert.True(EngineHost.RunUntil(() => Field(echo, "typedCallbackText") != "" && Field(echo, "invokedText") != "", 10));
			Assert.Equal("hello #1 triggered!", Field(echo, "typedCallbackText"));
			Assert.Equal("TypedDemoHub.Echo(string message) invoked!", Field(echo, "invokedText"));
		}

		[Fact]
		public void FailedNegotiationEndsClosedWithTheError()
		{
			connection = new ConnectionOptions(Url("/no-signalr"));
			string error = null;
			connection.OnError += (c, e) => error = e;
			connection.Open();
			Assert.True(EngineHost.RunUntil(() => connection.State == ConnectionState2.Closed, 10));
			Assert.Contains("Negotiate - Request Finished Successfully, but the server sent an error. Status Code: 404", error);
		}

		[Fact]
		public void DroppedWebSocketReconnectsAndCallsGoOn()
		{
			var echo = new EchoHub();
			Open("/signalr", echo);
			var states = new List<ConnectionState2>();
			connection.OnStateChanged += (c, from, to) => states.Add(to);
			Servers.SignalR.DropTransports();
			Assert.True(EngineHost.RunUntil(() => connection.State == ConnectionState2.Connected && states.Count == 2, 10), string.Join(",", states));
			Assert.Equal(new[] { ConnectionState2.Reconnecting, ConnectionState2.Connected }, states);
			Assert.Equal(TransportType.WebSocket, connection.Transport.TransportType);

			echo.Echo("again");
			Assert.True(EngineHost.RunUntil(() => Field(echo, "typedCallbackText") == "again #1 triggered!", 10));
		}

		[Fact]
		public void FailingCallReachesErrorCallbackAndProgressReachesProgressCallback()
		{
			Servers.SignalR.Transports.RemoveWhere(t => t != "longPolling");
			var hub = new CallSite("typeddemohub");
			Open("/signalr", hub);
			string error = null, result = null;
			var progress = new List<double>();

			hub.Call("fail", (h, f, r) => result = "fail answered", (h, f, e) => error = f.Key + ": " + e.Text);
			hub.Call("longRunningJob", (h, f, r) => result = (string)r.Payload, (h, f, e) => error = e.Text, (h, f, p) => progress.Add(p.Progress));
			Assert.True(EngineHost.RunUntil(() => result != null, 10));
			Assert.Equal("fail: The job failed.", error);
			Assert.Equal("done", result);
			Assert.Equal(new double[] { 50, 100 }, progress);
		}

		[Fact]
		public void AuthenticatedUserHeadersReachTheAuthHubs()
		{
			var log = new List<string>();
			Application.logMessageReceived += (text, stack, type) => log.Add(text);
			string[] names = { "noauthhub", "invokeauthhub", "authhub", "inheritauthhub", "incomingauthhub", "adminauthhub", "userandroleauthhub" };
			CallSite[] rooms = names.Select(n => (CallSite)new RoomClient(n, n + " messages")).ToArray();
			connection = new ConnectionOptions(Url("/signalr"), rooms) { AuthenticationProvider = new AuthenticatedUser("User", "Admin") };
			connection.OnConnected += c => { foreach (RoomClient room in c.Hubs) room.SubscribeInvokedFromClient(); };
			new GameObject("rooms").AddComponent<RoomsView>().Hubs = rooms;
			connection.Open();

			Assert.True(EngineHost.RunUntil(() => names.All(n => log.Contains(n + " invokedFromClient success!")), 20), string.Join("\n", log));
			Assert.True(EngineHost.RunUntil(() => EngineHost.GuiText.Split("invoked hub method at").Length == 8, 10), EngineHost.GuiText);
			Assert.Equal(7, EngineHost.GuiText.Split("IsAuthenticated: True IsAdmin: True UserName: User").Length - 1);
		}

		[Fact]
		public void PersistentConnectionMessagesStateChangesAndClose()
		{
			connection = new ConnectionOptions(Url("/streaming-connection"));
			var states = new List<string>();
			var messages = new List<object>();
			connection.OnStateChanged += (c, from, to) => states.Add(from + " => " + to);
			connection.OnNonHubMessage += (c, data) => messages.Add(data);
			connection.Open();
			Assert.True(EngineHost.RunUntil(() => messages.Count >= 2, 20));
			Assert.StartsWith("Streaming message 1 at ", (string)messages[0]);

			IConnectionOwner transport = connection.Transport;
			connection.Close();
			Assert.True(EngineHost.RunUntil(() => transport.State == ConnectionState3.Closed, 10));
			Assert.Equal(new[] { "Initial => Negotiating", "Negotiating => Connecting", "Connecting => Connected", "Connected => Closed" }, states);
			int received = messages.Count;
			EngineHost.RunFor(0.5f);
			Assert.Equal(received, messages.Count);
		}
	}
}
