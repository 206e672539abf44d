using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Program.Tests.Http;
using UnityEngine;
using Xunit;

namespace Program.Tests.SocketIO
{
	/// <summary>
	/// Base of the Socket.IO tests: the real socket.io 2.x server (stubs/socketio-server, node) on a free 127.0.0.1
	/// port, started as a child process and ended by its process id; a manager on it; the events each socket saw.
	/// The HTTP library's static state is set back as for the HTTP tests (the stand-in servers are not needed).
	/// </summary>
	public abstract class SocketIOTest : EngineTest
	{
		static readonly string ServerDir = FindServerDir();

		protected readonly int Port = FreePort();
		protected readonly List<string> Seen = new List<string>();
		protected SocketManager Manager;
		Process server;

		protected SocketIOTest() => HttpTest.ResetLibrary();

		static string FindServerDir()
		{
			for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
				if (Directory.Exists(Path.Combine(dir, "stubs", "socketio-server")))
					return Path.Combine(dir, "stubs", "socketio-server");
			throw new DirectoryNotFoundException("stubs/socketio-server");
		}

		/// <summary>Starts the server ("polling" alone offers no upgrade) and waits until it listens.</summary>
		protected void StartServer(string transports = "polling,websocket", string pingMs = "")
		{
			var info = new ProcessStartInfo("node", $"server.js {Port} {transports} {pingMs}")
			{
				WorkingDirectory = ServerDir,
				RedirectStandardOutput = true,
				UseShellExecute = false
			};
			server = Process.Start(info);
			Assert.StartsWith("listening", server.StandardOutput.ReadLine());
		}

		protected void StopServer()
		{
			server.Kill();
			server.WaitForExit();
			server.Dispose();
			server = null;
		}

		/// <summary>A manager on the server; the sockets it makes record their events in <see cref="Seen"/>.</summary>
		protected Socket Connect(string nsp = "/", ManagerOptions options = null)
		{
			Manager ??= new SocketManager(new Uri($"http://127.0.0.1:{Port}/socket.io/"), options ?? new ManagerOptions());
			Socket socket = Manager.GetNamespace(nsp);
			foreach (string name in new[] { "connect", "disconnect", "error", "reconnect_attempt", "reconnecting", "reconnect" })
				socket.On(name, (s, p, args) => Seen.Add(nsp + " " + name));
			return socket;
		}

		protected void RunUntil(Func<bool> condition, float timeout = 20) =>
			Assert.True(EngineHost.RunUntil(condition, timeout), "timed out; seen: " + string.Join(", ", Seen));

		public override void Dispose()
		{
			Manager?.Close();
			if (server != null)
				StopServer();
			HttpTest.ResetLibrary();
			base.Dispose();
		}
	}
}
