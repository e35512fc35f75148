// Stand-in for the web hosts the game names (the texture depot, the score server): a small static
// web server. It answers requests in proxy form (GET http://host/path) from ROOT/host/path, so that
// with http_proxy=http://127.0.0.1:PORT the URLs the code names reach this machine unchanged.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class WebServer
{
	public static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.WriteLine("usage: WebServer ROOT [PORT]");
			return 2;
		}
		TcpListener listener = Start(args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
		Console.WriteLine("serving " + Path.GetFullPath(args[0]) + " on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		Task.Delay(-1).Wait();
		return 0;
	}

	/// <summary>Listens on 127.0.0.1:port (0 picks a free port) and serves until the process ends.</summary>
	public static TcpListener Start(string root, int port)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				TcpClient client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Serve(client, root));
			}
		});
		return listener;
	}

	static void Serve(TcpClient client, string root)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			string file = null;
			if (request.Length == 3 && request[0] == "GET" && Uri.TryCreate(request[1], UriKind.Absolute, out Uri uri))
				file = Path.Combine(root, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
			bool found = file != null && File.Exists(file) && Path.GetFullPath(file).StartsWith(Path.GetFullPath(root));
			byte[] body = found ? File.ReadAllBytes(file) : Encoding.ASCII.GetBytes("not found");
			Console.WriteLine((found ? "200 " : "404 ") + (request.Length > 1 ? request[1] : string.Empty));
			byte[] head = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") +
				"\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
			stream.Write(head, 0, head.Length);
			stream.Write(body, 0, body.Length);
		}
	}
}
