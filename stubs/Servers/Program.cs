// Runs the stand-in servers alone: `dotnet run --project stubs/Servers`, until Enter.
using System;

namespace Servers
{
	public static class Program
	{
		public static void Main()
		{
			using TestServers servers = TestServers.Start();
			Console.WriteLine("http:  " + servers.Http);
			Console.WriteLine("https: " + servers.Https);
			Console.WriteLine("proxy: " + servers.Proxy.Uri);
			Console.WriteLine("signalr: " + new Uri(servers.Http, "signalr") + ", " + new Uri(servers.Http, "streaming-connection"));
			Console.ReadLine();
		}
	}
}
