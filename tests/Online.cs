// The server stand-in for all the tests (the game may go online in any), on a free loopback port,
// stopped when they end; and a
// bare client that speaks its line protocol, standing for another player.
using System;
using System.IO;
using System.Net.Sockets;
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

public class Peer : IDisposable
{
	TcpClient tcp;
	StreamReader r;
	StreamWriter w;

	public Peer (int port)
	{
		tcp = new TcpClient ("127.0.0.1", port);
		r = new StreamReader (tcp.GetStream ());
		w = new StreamWriter (tcp.GetStream ()) { AutoFlush = true };
	}

	public void Send (string line)
	{
		w.WriteLine (line);
	}

	// the next line that starts so, within ten seconds
	public string Next (string start)
	{
		tcp.ReceiveTimeout = 10000;
		for (string line; (line = r.ReadLine ()) != null;) {
			if (line.StartsWith (start)) {
				return line;
			}
		}
		return null;
	}

	public void Dispose ()
	{
		tcp.Close ();
	}
}
