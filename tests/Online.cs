// The server stand-in for all the tests (the game may go online in any), on a free loopback port,
// stopped when they end; and the other players.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[CollectionDefinition ("server")]
public class OnlineCollection : ICollectionFixture<ServerFixture>
{
}

public class ServerFixture : IDisposable
{
	public PhotonServer.Server server = new PhotonServer.Server ();
	public int port;

	public ServerFixture ()
	{
		port = server.Start (0);
		Environment.SetEnvironmentVariable ("PHOTON_SERVER", "127.0.0.1:" + port);
	}

	public void Dispose ()
	{
		server.Stop ();
	}
}

// another player: a bare client speaking the server's line protocol, or a second game, the built
// host in its own process; what it says is read line by line
public class Other : IDisposable
{
	BlockingCollection<string> lines = new BlockingCollection<string> ();
	TextWriter w;
	Action end;

	Other (TextReader r, TextWriter w, Action end)
	{
		this.w = w;
		this.end = end;
		new Thread (() => {
			try {
				for (string line; (line = r.ReadLine ()) != null;) {
					lines.Add (line);
				}
			} catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
			}
		}) { IsBackground = true }.Start ();
	}

	public static Other Peer (int port)
	{
		TcpClient tcp = new TcpClient ("127.0.0.1", port);
		return new Other (new StreamReader (tcp.GetStream ()), new StreamWriter (tcp.GetStream ()) { AutoFlush = true }, tcp.Close);
	}

	public static Other Game (int port)
	{
		ProcessStartInfo si = new ProcessStartInfo ("dotnet", "\"" + typeof (Program).Assembly.Location + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true };
		si.Environment ["PHOTON_SERVER"] = "127.0.0.1:" + port;
		Process p = Process.Start (si);
		return new Other (p.StandardOutput, p.StandardInput, () => p.Kill ());
	}

	public void Send (params string[] commands)
	{
		foreach (string c in commands) {
			w.WriteLine (c);
		}
		w.Flush ();
	}

	// the next line that starts so, within twenty seconds
	public string Next (string start)
	{
		string line;
		while (lines.TryTake (out line, 20000)) {
			if (line.StartsWith (start)) {
				return line;
			}
		}
		return null;
	}

	public void Dispose ()
	{
		end ();
	}
}
