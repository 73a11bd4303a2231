/*
 * Runs a two-player VS match in which this process hosts over Photon while Other starts either a
 * second game process (Other.Game) or a bare protocol peer (Other.Peer) on the fixture's port.
 * Other takes text commands through Send, and Next returns its first output line that starts with
 * the given prefix. Waits across processes use Play.Until and Play.Real instead of frame counts.
 * The tests shorten the match by writing Game_FinishJudge statics, then check that both sides
 * agree on positions, scores and the result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The VS match between two games
[Collection ("server")]
public class MatchTests
{
	int port;

	public MatchTests (ServerFixture f)
	{
		port = f.port;
	}

	static void ToGame (string room)
	{
		OnlineTests.ToRoom ("Button_1P");
		Play.Do ("type " + room);
		Play.Until (() => PhotonNetwork.inRoom);
	}

	[Fact]
	public void TwoGamesPlayRetryAndEndTogether ()
	{
		using (Other b = Other.Game (port)) {
			// The second game goes from the title through Button_Not1P to roomj, where it waits to
			// join.
			b.Send ("wait 250", "click Button_GameII", "wait 110", "click Button_Not1P", "wait 110");
			ToGame ("VS1");
			Assert.NotNull (b.Next ("scene roomj"));
			// The guest joins only after roomj is confirmed and this side is already in VS1.
			b.Send ("wait 2", "type VS1");
			Play.Until (() => PhotonNetwork.room.PlayerCount == 2);
			Play.Do ("click Button_Start", "wait 46");
			Assert.Equal ("game", SceneManager.GetActiveScene ().name);
			Assert.NotNull (b.Next ("scene game"));
			// Each side moves only its own character, and both positions are then checked here to
			// two decimals.
			Play.Do ("mouse -1 0");
			b.Send ("mouse 1 0");
			Play.Real (300);
			Assert.Equal (-1f, GameObject.Find ("My_0").transform.position.x, 2);
			Assert.Equal (1f, GameObject.Find ("My_1").transform.position.x, 2);
			b.Send ("look");
			// The other process sees My_0 at the same x, so the movement reaches both sides.
			Assert.StartsWith ("My_0 (-1.00, -0.72)", b.Next ("My_0"));

			//90秒を短縮
			Game_FinishJudge.timer = 60;
			Play.Real (80);
			string result = Play.Chips ("CharParent_CountD");
			Assert.EndsWith ("WIN!", result);
			b.Send ("look");
			// Both sides show the same scores and the same WIN! line.
			Assert.Contains (Play.Chips ("CharParent_Score0"), b.Next ("CharParent_Score0 "));
			Assert.Contains (Play.Chips ("CharParent_Score1"), b.Next ("CharParent_Score1 "));
			Assert.Contains (result, b.Next ("CharParent_CountD"));
			Assert.NotNull (GameObject.Find ("button_end"));

			// A retry pressed on the other side restarts this side too, so gamef returns to 0 and
			// button_end disappears.
			b.Send ("click button_retry");
			Play.Real (70);
			Assert.Equal (0, Game_FinishJudge.gamef);
			Assert.Null (GameObject.Find ("button_end"));
			b.Send ("look");
			Assert.Contains ("VS MATCH", b.Next ("CharParent_Stage"));

			// A shorter countdown and timer bring the next result within 60 so that button_end can
			// be clicked.
			Game_FinishJudge.cdown = 2;
			Game_FinishJudge.timer = 30;
			Play.Real (60);
			Play.Do ("click button_end");
			Play.Real (110);
			Assert.Equal ("title", SceneManager.GetActiveScene ().name);
			// Ending leaves the Photon room, and the other game returns to its title as well.
			Assert.False (PhotonNetwork.inRoom);
			Assert.NotNull (b.Next ("scene title"));
		}
	}

	[Fact]
	public void OnlyTheCharactersOwnPlayerGetsIt ()
	{
		using (Other peer = Other.Peer (port)) {
			ToGame ("OWN");
			peer.Send ("J\tOWN");
			Play.Until (() => PhotonNetwork.room.PlayerCount == 2);
			Play.Do ("click Button_Start", "wait 46");
			// Wait until the peer's join has settled ownership, with My_0 owned by player 1 and
			// My_1 owned here.
			Play.Until (() => Play.Get<PhotonView> ("My_0").ownerId == 1);
			Assert.True (Play.Get<PhotonView> ("My_1").isMine);
			peer.Send ("O\t4");
			peer.Send ("O\t5");
			// After the peer's two requests, My_1 is no longer owned here, while My_0 stays with
			// player 1.
			Play.Until (() => !Play.Get<PhotonView> ("My_1").isMine);
			Assert.Equal ("1\tT\t5\t2", peer.Next ("1\tT\t5"));
			Assert.Equal (1, Play.Get<PhotonView> ("My_0").ownerId);
		}
		// Once the peer has gone, the game falls back to the title before the next test starts.
		Play.Until (() => SceneManager.GetActiveScene ().name == "title");
	}
}
