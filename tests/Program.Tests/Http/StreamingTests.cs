using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Program.Tests.Http
{
	public class StreamingTests : HttpTest
	{
		[Fact]
		public void DoubleBufferStreamUploadSendsWhatAnotherThreadWrites()
		{
			var upload = new DoubleBufferStream("upload");
			byte[] data = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
			var request = new HTTPRequest(Url("/echo"), RequestFlags.Post) { UploadStream = upload };
			var writer = new Thread(() =>
			{
				for (int i = 0; i < 3; i++)
				{
					Thread.Sleep(100);
					upload.Write(data, i * 1000, 1000);
				}
				upload.CompleteWrites();
			});
			upload.Flush(); // a writer's Flush ends nothing: the writes after it are sent too
			upload.Flush();
			new StreamWriter(upload).Flush(); // a writer may wrap it (asks CanWrite and CanSeek)
			writer.Start();
			Assert.Equal(data, Run(request).Response.RawData);
			Assert.Equal("chunked", Servers.Headers["/echo"]["Transfer-Encoding"]);
		}

		[Fact]
		public void WebSocketEchoesTextAndFragmentedBinaryAnswersPingsAndCloses()
		{
			var ws = new WebSocket2(new Uri("ws://127.0.0.1:" + Servers.Http.Port + "/ws"));
			ws.UseCompression = true; // the client pings too, every ReceiveLimit ms
			bool opened = false;
			string text = null;
			byte[] binary = null;
			string closed = null;
			ws.Opened = s => opened = true;
			ws.MessageReceived = (s, m) => text = m;
			ws.BinaryReceived = (s, b) => binary = b;
			ws.ErrorReceived = (s, code, reason) => closed = code + " " + reason;
			ws.Open();
			Assert.True(EngineHost.RunUntil(() => opened, 10));

			ws.Send("Hello World!");
			Assert.True(EngineHost.RunUntil(() => text != null, 10));
			Assert.Equal("Hello World!", text);

			byte[] data = new byte[70000];
			new System.Random(1).NextBytes(data);
			ws.Send(data);
			Assert.True(EngineHost.RunUntil(() => binary != null, 10));
			Assert.Equal(data, binary);

			// The server pings every 200 ms and drops a client that leaves a ping unanswered for a second.
			EngineHost.RunFor(2);
			text = null;
			ws.Send("still open");
			Assert.True(EngineHost.RunUntil(() => text != null, 10));

			ws.Close(1000, "Bye!");
			Assert.True(EngineHost.RunUntil(() => closed != null, 10));
			Assert.Equal("1000 Bye!", closed);
		}

		[Fact]
		public void EventSourceParsesEventsAndRetriesOnceWithLastEventId()
		{
			var source = new EventSourceClient(Url("/events"));
			var messages = new System.Collections.Generic.List<KeyValueItem>();
			var ticks = 0;
			var states = new System.Collections.Generic.List<ConnectionState>();
			source.MessageReceived += (s, m) => messages.Add(m);
			source.AddListener("tick", (s, m) => ticks++);
			source.StateChanged += (s, from, to) => states.Add(to);
			source.Connect();
			Assert.True(EngineHost.RunUntil(() => messages.Count == 2, 10));

			Assert.Equal("tick", messages[0].Key);
			Assert.Equal("a" + Environment.NewLine + "b", messages[0].Value);
			Assert.Equal("7", messages[0].Group);
			Assert.Equal("again", messages[1].Value);
			Assert.Equal(1, ticks);
			Assert.Equal(TimeSpan.FromMilliseconds(500), source.ReconnectDelay);
			Assert.Equal("7", Servers.Headers["/events"]["Last-Event-ID"]);
			Assert.Equal("8", source.LastEventId);

			source.Close();
			Assert.True(EngineHost.RunUntil(() => source.State == ConnectionState.Closed, 10));
			Assert.Equal(new[] { ConnectionState.Connecting, ConnectionState.Open, ConnectionState.Retrying, ConnectionState.Connecting, ConnectionState.Open, ConnectionState.Closing, ConnectionState.Closed }, states);
		}
	}
}
