// Replacement for the Photon PUN classic client: the members src/ calls, doing the real work over
// TCP with the server stand-in in stubs/PhotonServer, found by the setting PHOTON_SERVER
// (host:port, default 127.0.0.1:5055). Not Photon's code.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView> (); } }
	}
}

[AttributeUsage (AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
	All
}

public class PhotonMessageInfo
{
}

public class TypedLobby
{
}

public class RoomOptions
{
	public int maxPlayers;
}

public class PhotonPlayer
{
	public int ID;

	public PhotonPlayer (int id)
	{
		ID = id;
	}

	public override string ToString ()
	{
		return "#" + ID;
	}
}

public class Room
{
	public int MaxPlayers;
	public List<int> ids;

	public int PlayerCount { get { return ids.Count; } }
}

public class PhotonStream
{
	public bool isWriting;
	internal List<object> data = new List<object> ();
	private int pos;

	public void SendNext (object obj)
	{
		data.Add (obj);
	}

	public object ReceiveNext ()
	{
		return data [pos++];
	}
}

public class PhotonView : UnityEngine.MonoBehaviour
{
	public int viewID;
	public int ownerId;
	public List<Component> ObservedComponents = new List<Component> ();

	// a scene view (owner 0) belongs to the master client
	public bool isMine {
		get { return PhotonNetwork.inRoom && (ownerId == PhotonNetwork.player.ID || ownerId == 0 && PhotonNetwork.isMasterClient); }
	}

	public void RPC (string methodName, PhotonTargets target, params object[] parameters)
	{
		Run (methodName);
		PhotonNetwork.Send ("R\t" + viewID + "\t" + methodName);
	}

	internal void Run (string methodName)
	{
		foreach (UnityEngine.MonoBehaviour mb in gameObject.comps.OfType<UnityEngine.MonoBehaviour> ()) {
			mb.Call (methodName);
		}
	}

	// the owner's client answers in OnOwnershipRequest
	public void RequestOwnership ()
	{
		if (isMine) {
			PhotonNetwork.inbox.Enqueue (PhotonNetwork.player.ID + "\tO\t" + viewID);
		} else {
			PhotonNetwork.Send ("O\t" + viewID);
		}
	}

	public void TransferOwnership (int newOwnerId)
	{
		ownerId = newOwnerId;
		PhotonNetwork.Send ("T\t" + viewID + "\t" + newOwnerId);
	}

	// observed components in order: a Transform's position, a script's own values
	internal void Serialize (PhotonStream stream)
	{
		foreach (Component c in ObservedComponents) {
			Transform t = c as Transform;
			if (t == null) {
				(c as IPunObservable).OnPhotonSerializeView (stream, new PhotonMessageInfo ());
			} else if (stream.isWriting) {
				stream.SendNext (t.position.x);
				stream.SendNext (t.position.y);
				stream.SendNext (t.position.z);
			} else {
				t.position = new Vector3 ((float)stream.ReceiveNext (), (float)stream.ReceiveNext (), (float)stream.ReceiveNext ());
			}
		}
	}
}

public static class PhotonNetwork
{
	public static int sendRate = 20;
	public static Room room;
	public static PhotonPlayer player = new PhotonPlayer (-1);
	internal static ConcurrentQueue<string> inbox = new ConcurrentQueue<string> ();
	private static StreamWriter w;

	public static bool inRoom { get { return room != null; } }

	public static bool isMasterClient { get { return inRoom && player.ID == room.ids.Min (); } }

	public static bool ConnectUsingSettings (string gameVersion)
	{
		if (w != null) {
			return true;
		}
		string[] hp = (Environment.GetEnvironmentVariable ("PHOTON_SERVER") ?? "127.0.0.1:5055").Split (':');
		try {
			TcpClient tcp = new TcpClient (hp [0], int.Parse (hp [1])) { NoDelay = true };
			StreamReader r = new StreamReader (tcp.GetStream ());
			w = new StreamWriter (tcp.GetStream ()) { AutoFlush = true };
			new Thread (() => {
				try {
					for (string line; (line = r.ReadLine ()) != null;) {
						inbox.Enqueue (line);
					}
				} catch (IOException) {
				}
				inbox.Enqueue ("X");
			}) { IsBackground = true }.Start ();
		} catch (SocketException e) {
			Console.WriteLine ("Photon: no server at " + string.Join (":", hp) + " (" + e.SocketErrorCode + ")");
			return false;
		}
		GameObject go = new GameObject ("PhotonMono");
		go.AddComponent<PhotonHandler> ();
		UnityEngine.Object.DontDestroyOnLoad (go);
		return true;
	}

	public static bool CreateRoom (string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return Write ("C\t" + roomName + "\t" + roomOptions.maxPlayers);
	}

	public static bool JoinRoom (string roomName)
	{
		return Write ("J\t" + roomName);
	}

	public static bool LeaveRoom ()
	{
		room = null;
		return Write ("L");
	}

	internal static void Send (string line)
	{
		if (inRoom) {
			Write (line);
		}
	}

	private static bool Write (string line)
	{
		try {
			w.WriteLine (line);
			return true;
		} catch (Exception e) when (e is IOException || e is NullReferenceException) {
			return false;
		}
	}

	internal static string Encode (object o)
	{
		if (o is float) {
			return "f" + ((float)o).ToString ("R", CultureInfo.InvariantCulture);
		}
		if (o is bool) {
			return (bool)o ? "b1" : "b0";
		}
		return "i" + (int)o;
	}

	private static object Decode (string s)
	{
		switch (s [0]) {
		case 'f':
			return float.Parse (s.Substring (1), CultureInfo.InvariantCulture);
		case 'b':
			return s == "b1";
		default:
			return int.Parse (s.Substring (1));
		}
	}

	// one line from the server: a reply, a player entering or leaving, or what another player sent
	internal static void Receive (string[] t)
	{
		switch (t [0]) {
		case "Y":
			player = new PhotonPlayer (int.Parse (t [2]));
			room = new Room () { MaxPlayers = int.Parse (t [3]), ids = t [4].Split (',').Select (int.Parse).ToList () };
			if (t [1] == "1") {
				UnityEngine.MonoBehaviour.SendToAll ("OnCreatedRoom");
			}
			UnityEngine.MonoBehaviour.SendToAll ("OnJoinedRoom");
			return;
		case "N":
			UnityEngine.MonoBehaviour.SendToAll (t [1] == "C" ? "OnPhotonCreateRoomFailed" : "OnPhotonJoinRoomFailed");
			return;
		case "X":
			Console.WriteLine ("Photon: disconnected");
			w = null;
			room = null;
			return;
		}
		if (room == null) {
			return;
		}
		if (t [0] == "+") {
			room.ids.Add (int.Parse (t [1]));
			UnityEngine.MonoBehaviour.SendToAll ("OnPhotonPlayerConnected", new PhotonPlayer (int.Parse (t [1])));
			return;
		}
		if (t [0] == "-") {
			room.ids.Remove (int.Parse (t [1]));
			UnityEngine.MonoBehaviour.SendToAll ("OnPhotonPlayerDisconnected", new PhotonPlayer (int.Parse (t [1])));
			return;
		}
		PhotonView v = UnityEngine.Object.FindObjectsOfType<PhotonView> ().FirstOrDefault (x => x.viewID == int.Parse (t [2]));
		if (v == null) {
			return;
		}
		switch (t [1]) {
		case "R":
			v.Run (t [3]);
			break;
		case "S":
			PhotonStream s = new PhotonStream ();
			s.data = t.Skip (3).Select (Decode).ToList ();
			v.Serialize (s);
			break;
		case "O":
			if (v.isMine) {
				UnityEngine.MonoBehaviour.SendToAll ("OnOwnershipRequest", (object)new object[] { v, new PhotonPlayer (int.Parse (t [0])) });
			}
			break;
		case "T":
			v.ownerId = int.Parse (t [3]);
			break;
		}
	}
}

// the hidden object: delivers what arrived, then sends the owned views' state every 60/sendRate frames
public class PhotonHandler : UnityEngine.MonoBehaviour
{
	private int frames;

	private void Update ()
	{
		string line;
		while (PhotonNetwork.inbox.TryDequeue (out line)) {
			PhotonNetwork.Receive (line.Split ('\t'));
		}
		if (PhotonNetwork.inRoom && ++frames % (60 / PhotonNetwork.sendRate) == 0) {
			foreach (PhotonView v in FindObjectsOfType<PhotonView> ()) {
				if (v.isMine && v.ObservedComponents.Count > 0) {
					PhotonStream s = new PhotonStream () { isWriting = true };
					v.Serialize (s);
					PhotonNetwork.Send ("S\t" + v.viewID + string.Concat (s.data.Select (o => "\t" + PhotonNetwork.Encode (o))));
				}
			}
		}
	}
}
