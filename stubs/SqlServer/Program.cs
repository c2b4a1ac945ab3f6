// Stand-in for Microsoft SQL Server (see README, "stubs/"): the server process. Listens for TDS on
// 127.0.0.1:<port> and answers the SQL Server Browser's SSRP requests on UDP 127.0.0.1:1434 for its instance.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
	/// <summary>
	/// Starts the stand‑in server. It listens on loopback TCP, opens one SQLite engine, and serves
	/// each connection on its own background thread. It also answers SSRP for the instance when UDP
	/// 1434 is free.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 1433;
			string instance = "SQLEXPRESS", data = "data", saPassword = "StandIn1!";
			bool verbose = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--port": port = int.Parse(args[++i]); break;
					case "--instance": instance = args[++i]; break;
					case "--data": data = args[++i]; break;
					case "--sa-password": saPassword = args[++i]; break;
					case "--verbose": verbose = true; break;
					default: Console.Error.WriteLine("usage: SqlServerStandIn [--port N] [--instance NAME] [--data DIR] [--sa-password PW] [--verbose]"); return 2;
				}
			}
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			IEngine engine = new SqliteEngine(Path.GetFullPath(data), saPassword);
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			StartBrowser(instance, port);
			Console.WriteLine("listening on 127.0.0.1:" + port);
			string serverName = Environment.MachineName + "\\" + instance;
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => new TdsConnection(client, engine, serverName, verbose).Run()) { IsBackground = true }.Start();
			}
		}

		/// <summary>SSRP (SQL Server Browser): CLNT_BCAST_EX/CLNT_UCAST_EX (2, 3) and CLNT_UCAST_INST (4) get SVR_RESP (5).</summary>
		static void StartBrowser(string instance, int port)
		{
			UdpClient udp;
			try { udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434)); }
			catch (SocketException e) { Console.Error.WriteLine("SSRP not answered, UDP 1434: " + e.Message); return; }
			// The reported version is fixed text, not the engine's ProductVersion. The listener is
			// bound to loopback only.
			byte[] reply = Encoding.ASCII.GetBytes("ServerName;" + Environment.MachineName + ";InstanceName;" + instance
				+ ";IsClustered;No;Version;11.0.2100.60;tcp;" + port + ";;");
			reply = Concat(new byte[] { 5, (byte)reply.Length, (byte)(reply.Length >> 8) }, reply);
			new Thread(() =>
			{
				while (true)
				{
					var from = new IPEndPoint(IPAddress.Any, 0);
					byte[] req;
					try { req = udp.Receive(ref from); } catch (SocketException) { continue; }
					bool asked = req.Length > 0 && (req[0] == 2 || req[0] == 3)
						|| req.Length > 1 && req[0] == 4 && string.Equals(Encoding.ASCII.GetString(req, 1, req.Length - 1).TrimEnd('\0'), instance, StringComparison.OrdinalIgnoreCase);
					if (asked)
						udp.Send(reply, reply.Length, from);
				}
			}) { IsBackground = true }.Start();
		}

		static byte[] Concat(byte[] a, byte[] b)
		{
			var r = new byte[a.Length + b.Length];
			a.CopyTo(r, 0);
			b.CopyTo(r, a.Length);
			return r;
		}
	}
}
