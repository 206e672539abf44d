using Xunit;

namespace Program.Tests.SocketIO
{
	public class ErrorReconnectTests : SocketIOTest
	{
		[Fact]
		public void RefusedNamespaceRaisesError()
		{
			StartServer();
			Connect();
			ServiceError error = null;
			Connect("/private").On("error", (s, p, args) => error = args[0] as ServiceError);
			RunUntil(() => error != null);
			Assert.Equal("Not authorized", error.Message);
			Assert.Equal(ErrorCode.Custom, error.Code);
		}

		[Fact]
		public void ReconnectsAfterServerRestartThenCloses()
		{
			StartServer("polling");
			Connect();
			RunUntil(() => Seen.Contains("/ connect"));
			StopServer();
			StartServer("polling");
			RunUntil(() => Seen.Contains("/ reconnect"));
			// The lost transport is reported as "error" too.
			Seen.RemoveAll(e => e.StartsWith("/ error"));
			Assert.Equal(new[] { "/ connect", "/ disconnect", "/ reconnect_attempt", "/ reconnecting" }, Seen.GetRange(0, 4));
			RunUntil(() => Seen[^1] == "/ connect");

			Manager.Close();
			Assert.Equal(SocketManager.ConnectionState.Closed, Manager.State);
			Assert.Equal("/ disconnect", Seen[^1]);
		}
	}
}
