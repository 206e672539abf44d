using System.Collections.Generic;
using Xunit;

namespace Program.Tests.YamlJson
{
	public class JsonCodecTests
	{
		const string Payload = "[\"chat message\",{\"n\":3,\"ok\":true,\"arr\":[1,2]}]";
		const string Frame = "{\"C\":\"d-1\",\"M\":[{\"H\":\"EchoHub\",\"M\":\"Send\",\"A\":[\"hi\"]}]}";

		[Fact]
		public void SocketIoCodecsDecodeAndEncodeThePayload()
		{
			foreach (ICodec codec in new ICodec[] { new ListTextConverter(), new ObjectListCodec() })
			{
				List<object> args = codec.Decode(Payload);
				Assert.Equal("chat message", args[0]);
				var data = Assert.IsType<Dictionary<string, object>>(args[1]);
				Assert.Equal(3.0, data["n"]);
				Assert.Equal(true, data["ok"]);
				Assert.Equal(new List<object> { 1.0, 2.0 }, data["arr"]);
				Assert.Equal(Payload, codec.Encode(args));
				Assert.Null(codec.Decode("[\"a\","));
			}
		}

		[Fact]
		public void SignalREncodersDecodeAFrameAndEncodeItBack()
		{
			foreach (JsonServiceBase encoder in new JsonServiceBase[] { new JsonCodec2(), new JsonService() })
			{
				IDictionary<string, object> message = encoder.Decode(Frame);
				Assert.Equal("d-1", message["C"]);
				var hub = Assert.IsType<Dictionary<string, object>>(Assert.IsType<List<object>>(message["M"])[0]);
				Assert.Equal(new List<object> { "hi" }, hub["A"]);
				Assert.Equal(Frame, encoder.Encode(message));
				Assert.Null(encoder.Decode("{\"C\":"));
				Assert.Null(encoder.Decode("[1]"));
			}
		}

		[Fact]
		public void ParserSetsTheSuccessFlagAndIgnoresTrailingText()
		{
			bool ok = false;
			var handshake = (Dictionary<string, object>)JsonParser.Decode("{\"sid\":\"abc\",\"pingInterval\":25000} 2probe", ref ok);
			Assert.True(ok);
			Assert.Equal(25000, (int)(double)handshake["pingInterval"]);
			foreach (string bad in new[] { "{\"a\":", "{a:1}", "[1 2]", "\"open", "tru", "" })
			{
				Assert.Null(JsonParser.Decode(bad, ref ok));
				Assert.False(ok, bad);
			}
		}

		[Fact]
		public void StringsRoundTripWithEscapes()
		{
			string text = "q\"b\\s/n\nt\tu\u0001é";
			string json = JsonParser.Encode(new object[] { text, null, false, -1.5e-7, new Dictionary<string, object>() });
			Assert.Equal("[\"q\\\"b\\\\s/n\\nt\\tu\\u0001é\",null,false,-1.5E-07,{}]", json);
			Assert.Equal(new List<object> { text, null, false, -1.5e-7, new Dictionary<string, object>() }, JsonParser.Decode(json));
			Assert.Equal("A/", JsonParser.Decode("\"\\u0041\\/\""));
		}
	}
}
