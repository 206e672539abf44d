using Xunit;

namespace Program.Tests.SocketIO
{
	public class ConnectTests : SocketIOTest
	{
		[Fact]
		public void ConnectsAndUpgradesToWebSocketWhenOffered()
		{
			StartServer();
			Socket socket = Connect();
			RunUntil(() => Seen.Contains("/ connect"));
			Assert.True(socket.IsConnected);
			Assert.IsType<WebSocketTransport>(Manager.ActiveTransport);
			Assert.Equal(TransportState.Open, Manager.ActiveTransport.State);
		}

		/// <summary>Over polling alone (no upgrade offered) only a ping left unanswered for the ping timeout may end the connection.</summary>
		[Fact]
		public void StaysConnectedOverPollingAcrossPings()
		{
			StartServer("polling", "300");
			Socket socket = Connect();
			int pongs = 0;
			socket.On("pong", (s, p, args) => pongs++);
			RunUntil(() => pongs >= 3);
			Assert.Equal(new[] { "/ connect" }, Seen);
			Assert.True(socket.IsConnected);
			Assert.IsType<PollingTransport>(Manager.ActiveTransport);
		}
	}
}
