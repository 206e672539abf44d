// Stand-in for SocketEx.TcpClient (outside plug-in code): a System.Net.Sockets.TcpClient whose Connect gives up after
// ConnectTimeout with a TimeoutException, and that can tell whether the peer is still there.
using System;
using System.Net.Sockets;

namespace SocketEx
{
	public class TcpClient : System.Net.Sockets.TcpClient
	{
		public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);

		public new void Connect(string hostname, int port)
		{
			var connecting = ConnectAsync(hostname, port);
			bool done;
			try { done = connecting.Wait(ConnectTimeout); }
			catch (AggregateException e) { throw e.InnerException; }
			if (!done)
			{
				Close();
				throw new TimeoutException("Connection timed out");
			}
		}

		public bool IsConnected()
		{
			try
			{
				System.Net.Sockets.Socket s = Client;
				return s != null && s.Connected && !(s.Poll(0, SelectMode.SelectRead) && s.Available == 0);
			}
			catch (ObjectDisposedException) { return false; }
			catch (SocketException) { return false; }
		}
	}
}
