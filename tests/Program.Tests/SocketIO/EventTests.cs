using System.Collections.Generic;
using Xunit;

namespace Program.Tests.SocketIO
{
	public class EventTests : SocketIOTest
	{
		/// <summary>Binary attachments travel as "b4" text over polling and as binary frames over WebSocket.</summary>
		[Theory]
		[InlineData("polling")]
		[InlineData("polling,websocket")]
		public void EchoWithBinaryAttachmentAndAck(string transports)
		{
			StartServer(transports);
			Socket socket = Connect();
			Packet echo = null;
			object[] echoArgs = null, ack = null;
			int once = 0;
			socket.On("echo", (s, p, args) => { echo = p; echoArgs = args; });
			socket.Once("echo", (s, p, args) => once++);

			socket.Emit("echo", (s, p, args) => ack = args, "hi", new byte[] { 1, 2, 3 });
			RunUntil(() => echo != null && ack != null);
			Assert.Equal("hi", echoArgs[0]);
			Assert.Equal(new byte[] { 1, 2, 3 }, Assert.Single(echo.Attachments));
			Assert.Equal(new object[] { "got", 2.0 }, ack);

			// Once has gone; after Off the handler hears nothing more.
			echo = null;
			ack = null;
			socket.Emit("echo", (s, p, args) => ack = args, "again");
			RunUntil(() => echo != null && ack != null);
			socket.Off("echo");
			echo = null;
			ack = null;
			socket.Emit("echo", (s, p, args) => ack = args, "off");
			RunUntil(() => ack != null);
			Assert.Null(echo);
			Assert.Equal(1, once);
		}

		/// <summary>The server's acks, numbered from 0 and one for a binary event, get the answers; the connection stays up.</summary>
		[Fact]
		public void AnswersTheServersAcks()
		{
			StartServer();
			Socket socket = Connect();
			var answers = new List<object>();
			socket.On("question", (s, p, args) => s.EmitAck(p, p.AckId));
			socket.On("answer", (s, p, args) => answers.Add(args[0]));
			socket.Emit("ask");
			RunUntil(() => answers.Count == 3);
			Assert.Equal(new object[] { 0.0, 1.0, 2.0 }, answers);
			Assert.Equal(new[] { "/ connect" }, Seen);
		}

		[Fact]
		public void SecondNamespaceGetsItsOwnEvents()
		{
			StartServer();
			Socket root = Connect();
			Socket chat = Connect("/chat");
			object[] welcome = null;
			bool rootWelcome = false;
			chat.On("welcome", (s, p, args) => welcome = args);
			root.On("welcome", (s, p, args) => rootWelcome = true);
			RunUntil(() => welcome != null);
			Assert.Equal(new object[] { "chat", "/chat" }, welcome);
			Assert.Contains("/chat connect", Seen);
			Assert.True(chat.IsConnected);
			Assert.False(rootWelcome);
		}
	}
}
