// Stands in for the internet as the game's connectivity check sees it: the start points the http_proxy
// setting here, so a check that opens a public site (StarionAuthentifier.HasInternet) reaches only this
// machine. Every request sent through it is answered 200 with an empty body.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class Internet : IDisposable
	{
		TcpListener listener;

		public int Port { get; private set; }

		public void Start()
		{
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Thread thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Dispose()
		{
			if (listener != null)
			{
				listener.Stop();
				listener = null;
			}
		}

		void Serve()
		{
			TcpListener current = listener;
			while (true)
			{
				try
				{
					using (TcpClient client = current.AcceptTcpClient())
					using (NetworkStream stream = client.GetStream())
					{
						StreamReader reader = new StreamReader(stream, Encoding.ASCII);
						while (!string.IsNullOrEmpty(reader.ReadLine()))
						{
						}
						byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
						stream.Write(reply, 0, reply.Length);
					}
				}
				catch (Exception)
				{
					if (listener == null)
						return;
				}
			}
		}
	}
}
