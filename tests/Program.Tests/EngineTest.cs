using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

// Tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Program.Tests
{
	/// <summary>Base of the tests: a fresh engine and a fresh data folder for each test.</summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));

		protected EngineTest()
		{
			EngineHost.Reset();
			Application.persistentDataPath = DataDir;
		}

		public virtual void Dispose()
		{
			EngineHost.Reset();
			try { Directory.Delete(DataDir, true); } catch (IOException) { }
		}

		/// <summary>Sets a non-public static field (the code's statics outlive the engine's reset).</summary>
		protected static void SetStatic(Type type, string field, object value) =>
			type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);

		/// <summary>A 127.0.0.1 port that nothing listens on just now.</summary>
		internal static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>Runs the player in this process with the arguments and returns what it printed.</summary>
		protected static string RunPlayer(params string[] args) => RunPlayer(new StringReader(""), args);

		/// <summary>Runs the player in this process with this standard input and returns what it printed.</summary>
		protected static string RunPlayer(TextReader input, params string[] args)
		{
			TextWriter stdout = Console.Out;
			TextReader stdin = Console.In;
			var output = new StringWriter();
			Console.SetOut(output);
			Console.SetIn(input);
			try { Assert.Equal(0, Player.Main(args)); }
			finally { Console.SetOut(stdout); Console.SetIn(stdin); }
			return output.ToString();
		}
	}
}
