/*
 * Covers online select (psel) and the room scenes roomc (create) and roomj (join) against the
 * fixture's server, with Other.Peer acting as a second player that speaks the server's
 * tab-separated text protocol. ToRoom is shared with MatchTests and goes from the title through
 * select into the room scene picked by the button. The tests check that a refused room name beeps
 * se_3, that the player-count and waiting text are shown, and that leaving the room, by pressing
 * OK or by the host going away, returns the player to select.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Online select and the room, through the server stand-in
[Collection ("server")]
public class OnlineTests
{
	int port;

	public OnlineTests (ServerFixture f)
	{
		port = f.port;
	}

	public static void ToRoom (string button)
	{
		Play.Start ("title");
		Play.Do ("click Button_GameII", "wait 106");
		Play.Do ("click " + button, "wait 106");
	}

	[Theory]
	[InlineData ("Button_1P", "roomc")]
	[InlineData ("Button_Not1P", "roomj")]
	[InlineData ("Button_OK", "title")]
	public void SelectConnectsAndLeads (string button, string scene)
	{
		Play.Start ("title");
		Play.Do ("click Button_GameII", "wait 107");
		// Select switches to gamem 1, unlike the ten-round game's 0.
		Assert.Equal (1, Game_FinishJudge.gamem);
		Assert.Contains ("CharParent_MatchMNC (-0.96, 0.80) MATCH MAKING", Play.Look ());
		Assert.NotNull (GameObject.Find ("PhotonMono"));
		// The Photon object exists at this point, but nothing Photon-related has reached the sound
		// log yet.
		Assert.DoesNotContain ("Photon:", Play.Heard ());
		Play.Do ("click " + button, "wait 105");
		Assert.Equal (scene, SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void HostCreatesAndStartsWithTwo ()
	{
		ToRoom ("Button_1P");
		// Start beeps se_3 while there is no room, and an empty name beeps again.
		Play.Do ("click Button_Start");
		Assert.Contains ("♪ se_3", Play.Heard ());
		Play.Do ("type ");
		Assert.Contains ("♪ se_3", Play.Heard ());
		Play.Do ("type ROOM1");
		Play.Until (() => PhotonNetwork.inRoom);
		string look = Play.Look ();
		Assert.Contains ("MCount (0.00, 0.10) 参加人数 : 1/4人", look);
		Assert.Contains ("「アカ」", look);
		using (Other guest = Other.Peer (port)) {
			guest.Send ("J\tROOM1");
			Assert.Equal ("Y\t0\t2\t4\t1,2", guest.Next ("Y"));
			// The host's count follows the guest's join before Start is allowed to begin the game.
			Play.Until (() => Play.Get<Text> ("MCount").text == "参加人数 : 2/4人");
			// After 45 frames the scene is still roomc, and the next frame loads game.
			Play.Do ("click Button_Start", "wait 45");
			Assert.Equal ("roomc", SceneManager.GetActiveScene ().name);
			Play.Do ("wait 1");
			Assert.Equal ("game", SceneManager.GetActiveScene ().name);
			Assert.Equal ("1\tR\t1\tVGS", guest.Next ("1\tR"));
		}
		// Disposing the guest leaves the host alone, so the game returns to the title and leaves
		// the room.
		Play.Until (() => SceneManager.GetActiveScene ().name == "title");
		Assert.False (PhotonNetwork.inRoom);
	}

	[Fact]
	public void GuestJoinsWaitsAndIsSentBackWhenTheHostLeaves ()
	{
		using (Other host = Other.Peer (port)) {
			host.Send ("C\tROOM2\t4");
			host.Next ("Y");
			ToRoom ("Button_Not1P");
			// A room name that does not exist beeps se_3 and keeps the player in roomj.
			Play.Do ("type NOPE");
			Play.Until (() => Play.Heard ().Contains ("♪ se_3"));
			Play.Do ("type ROOM2");
			Play.Until (() => PhotonNetwork.inRoom);
			string look = Play.Look ();
			Assert.Contains ("MCount (0.00, 0.10) しばらくお待ちください…", look);
			Assert.Contains ("「キイロ」", look);
			Play.Do ("click Button_OK", "wait 50");
			Assert.Contains ("♪ se_3", Play.Heard ());
			Assert.Equal ("roomj", SceneManager.GetActiveScene ().name);
			host.Send ("L");
			// The host's leave sends the guest back to psel and out of the room.
			Play.Until (() => SceneManager.GetActiveScene ().name == "psel");
			Assert.False (PhotonNetwork.inRoom);
		}
	}

	[Fact]
	public void TakenNameBeepsAndHostLeavingGoesToSelect ()
	{
		using (Other other = Other.Peer (port)) {
			other.Send ("C\tROOM3\t4");
			other.Next ("Y");
			ToRoom ("Button_1P");
			// ROOM3 already exists, so creating it beeps and the player stays out of any room.
			Play.Do ("type ROOM3");
			Play.Until (() => Play.Heard ().Contains ("♪ se_3"));
			Assert.False (PhotonNetwork.inRoom);
			Play.Do ("type ROOM4");
			Play.Until (() => PhotonNetwork.inRoom);
			Play.Do ("click Button_OK", "wait 105");
			Assert.False (PhotonNetwork.inRoom);
			Assert.Equal ("psel", SceneManager.GetActiveScene ().name);
			other.Send ("J\tROOM4");
			// Once the host has left ROOM4, the peer's join to it is refused.
			Assert.Equal ("N\tJ", other.Next ("N"));
		}
	}
}
