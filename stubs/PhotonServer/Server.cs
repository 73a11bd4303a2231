// Stand-in for the Photon cloud: a small relay on loopback. It keeps rooms by name with their max
// players, gives IDs 1 to 4, passes each player's messages to the others in the room and tells
// them when a player leaves or drops. Not Photon's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PhotonServer
{
	public class Server
	{
		private class Client
		{
			public TcpClient tcp;
			public StreamWriter w;
			public int id;
			public Room room;

			public void Send (string line)
			{
				try {
					w.WriteLine (line);
				} catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
				}
			}
		}

		private class Room
		{
			public string name;
			public int max;
			public List<Client> players = new List<Client> ();
		}

		private TcpListener listener;
		private Dictionary<string, Room> rooms = new Dictionary<string, Room> ();
		private List<Client> clients = new List<Client> ();

		public static void Main (string[] args)
		{
			int port = new Server ().Start (args.Length > 0 ? int.Parse (args [0]) : 5055);
			Console.WriteLine ("Photon server stand-in on 127.0.0.1:" + port);
			Thread.Sleep (Timeout.Infinite);
		}

		// port 0 takes a free one; returns the port
		public int Start (int port)
		{
			listener = new TcpListener (IPAddress.Loopback, port);
			listener.Start ();
			new Thread (() => {
				try {
					while (true) {
						TcpClient tcp = listener.AcceptTcpClient ();
						new Thread (() => Serve (tcp)) { IsBackground = true }.Start ();
					}
				} catch (SocketException) {
				}
			}) { IsBackground = true }.Start ();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public void Stop ()
		{
			listener.Stop ();
			lock (rooms) {
				foreach (Client c in clients) {
					c.tcp.Close ();
				}
			}
		}

		private void Serve (TcpClient tcp)
		{
			Client c = new Client () { tcp = tcp, w = new StreamWriter (tcp.GetStream ()) { AutoFlush = true } };
			lock (rooms) {
				clients.Add (c);
			}
			try {
				StreamReader r = new StreamReader (tcp.GetStream ());
				for (string line; (line = r.ReadLine ()) != null;) {
					lock (rooms) {
						Handle (c, line.Split ('\t'), line);
					}
				}
			} catch (Exception e) when (e is IOException || e is ObjectDisposedException) {
			}
			lock (rooms) {
				Leave (c);
				clients.Remove (c);
			}
			tcp.Close ();
		}

		// C name max: create, J name: join, L: leave; anything else goes to the others in the room
		private void Handle (Client c, string[] a, string line)
		{
			Room room;
			switch (a [0]) {
			case "C":
				if (c.room != null || rooms.ContainsKey (a [1])) {
					c.Send ("N\tC");
				} else {
					rooms [a [1]] = new Room () { name = a [1], max = int.Parse (a [2]) };
					Join (c, rooms [a [1]], "1");
				}
				break;
			case "J":
				if (c.room != null || !rooms.TryGetValue (a [1], out room) || room.players.Count >= room.max) {
					c.Send ("N\tJ");
				} else {
					Join (c, room, "0");
				}
				break;
			case "L":
				Leave (c);
				break;
			default:
				if (c.room != null) {
					foreach (Client o in c.room.players.Where (o => o != c)) {
						o.Send (c.id + "\t" + line);
					}
				}
				break;
			}
		}

		private void Join (Client c, Room room, string created)
		{
			c.id = Enumerable.Range (1, room.max).First (i => room.players.All (p => p.id != i));
			foreach (Client o in room.players) {
				o.Send ("+\t" + c.id);
			}
			room.players.Add (c);
			c.room = room;
			c.Send ("Y\t" + created + "\t" + c.id + "\t" + room.max + "\t" + string.Join (",", room.players.Select (p => p.id)));
		}

		private void Leave (Client c)
		{
			if (c.room == null) {
				return;
			}
			c.room.players.Remove (c);
			foreach (Client o in c.room.players) {
				o.Send ("-\t" + c.id);
			}
			if (c.room.players.Count == 0) {
				rooms.Remove (c.room.name);
			}
			c.room = null;
		}
	}
}
