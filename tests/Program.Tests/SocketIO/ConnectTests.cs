using Xunit;

namespace Program.Tests.SocketIO
{
	public class ConnectTests : SocketIOTest
	{
		[Fact]
		public void ConnectsOverPolling()
		{
			StartServer("polling");
			Socket socket = Connect();
			RunUntil(() => Seen.Contains("/ connect"));
			Assert.True(socket.IsConnected);
			Assert.IsType<PollingTransport>(Manager.ActiveTransport);
		}

		/// <summary>Only a ping left unanswered for the ping timeout may end the connection.</summary>
		[Fact]
		public void StaysConnectedAcrossPings()
		{
			StartServer("polling", "300");
			Socket socket = Connect();
			int pongs = 0;
			socket.On("pong", (s, p, args) => pongs++);
			RunUntil(() => pongs >= 3);
			Assert.Equal(new[] { "/ connect" }, Seen);
		}

		[Fact]
		public void UpgradesToWebSocketWhenOffered()
		{
			StartServer();
			Socket socket = Connect();
			RunUntil(() => Seen.Contains("/ connect"));
			Assert.True(socket.IsConnected);
			Assert.IsType<WebSocketTransport>(Manager.ActiveTransport);
			Assert.Equal(TransportState.Open, Manager.ActiveTransport.State);
		}
	}
}
