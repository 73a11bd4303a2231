/*
 * Plays the one-player game through the Play harness, which runs scripted commands frame by frame,
 * then checks the scene, the static state on Game_FinishJudge and Game_ItemBorn, on-screen text
 * read with Play.Chips and Play.Look, and the sound log from Play.Heard. ToPlay brings a fresh
 * game to the first frame of round 1, and Steer moves the pointer under falling items until a
 * condition holds. As asserted below, gamef reads 1 during play, 2 after a clear, 3 after game
 * over and 0 after a retry. Tests write statics such as stage, timer and ebir directly to reach
 * late rounds or force item kinds, so they rely on the "server" collection running them one at a
 * time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The ten-round game (gamem 0)
[Collection ("server")]
public class GameTests
{
	// from the title into round 1, up to the first frame of play
	static void ToPlay ()
	{
		Play.Start ("title");
		// The two waits add up to 347 frames, the same total that RoundOneIsClearedByCatchingFood
		// waits from the click until the timer first shows 40.
		Play.Do ("click Button_GameI", "wait 106");
		Assert.Equal ("game", SceneManager.GetActiveScene ().name);
		Play.Do ("wait 241");
		Assert.Equal (1, Game_FinishJudge.gamef);
	}

	// each frame the pointer goes under the lowest falling item of that kind, until done
	static void Steer (int itn, System.Func<bool> done)
	{
		// The 2400-frame cap ends the loop when the condition never holds, and the caller's assert
		// then fails instead of hanging.
		for (int i = 0; i < 2400 && !done (); i++) {
			// The lowest item is the one with the smallest ity, and itn filters the kind: the
			// tests steer to 0 for food and to 1 once ebir forces the stunning kind.
			Game_ItemMove it = Object.FindObjectsOfType<Game_ItemMove> ().Where (m => m.itn == itn).OrderBy (m => m.ity).FirstOrDefault ();
			// Dividing itx by 100 gives the pointer x, so an itx of 150 sends "mouse 1.5 0". The
			// invariant culture keeps the decimal point a dot under any locale, and with no item
			// on screen the frame is simply waited out.
			Play.Do (it == null ? "wait 1" : "mouse " + (it.itx / 100f).ToString (System.Globalization.CultureInfo.InvariantCulture) + " 0");
		}
	}

	[Fact]
	public void RoundOneIsClearedByCatchingFood ()
	{
		Play.Start ("title");
		Play.Do ("click Button_GameI", "wait 107");
		string look = Play.Look ();
		Assert.Contains ("ROUND 1", look);
		Assert.Contains ("Mission (0.00, 0.40) 40秒で010粒集めよう!", look);
		Assert.Contains ("SCORE: rgba", look);
		Assert.Contains ("000/010", look);
		Play.Do ("wait 80");
		Assert.Equal ("3", Play.Chips ("CharParent_CountD"));
		Play.Do ("wait 120");
		Assert.Equal ("START!", Play.Chips ("CharParent_CountD"));
		Play.Do ("wait 40");
		// Three se_0 beeps mark the count, se_1 marks START, and bgm_1 then loops for play.
		Assert.Equal ("♪ se_0\n♪ se_0\n♪ se_0\n♪ se_1\n♪ bgm_1 (loop)\n", Play.Heard ());
		Assert.Equal ("40", Play.Chips ("CharParent_Timer"));
		// two physics steps before the item's next Update: the catch counts once
		Play.Do ("wait 90");
		// Single fails if a second item has already spawned, so the 90-frame wait must stay below
		// the next spawn.
		Game_ItemMove first = Object.FindObjectsOfType<Game_ItemMove> ().Single ();
		first.Call ("OnTriggerStay2D", Play.Get<Collider2D> ("My_0"));
		first.Call ("OnTriggerStay2D", Play.Get<Collider2D> ("My_0"));
		Assert.Equal ("001/010", Play.Chips ("CharParent_Score"));
		// Nine more catches are needed, and Steer stops as soon as gamef leaves 1.
		Steer (0, () => Game_FinishJudge.gamef != 1);
		Assert.Equal (2, Game_FinishJudge.gamef);
		Assert.Equal ("010/010", Play.Chips ("CharParent_Score"));
		Assert.StartsWith ("ROUND CLEAR", Play.Chips ("CharParent_CountD"));
		Assert.Contains ("♪ bgm_2 (loop)", Play.Heard ());
		Play.Do ("click button_next", "wait 60");
		look = Play.Look ();
		Assert.Contains ("ROUND 2", look);
		Assert.Contains ("40秒で015粒集めよう!", look);
		// Round 2 raises the target to 015 and leaves Game_ItemBorn.waitt at 70.
		Assert.Equal (70, Game_ItemBorn.waitt);
		Assert.DoesNotContain ("button_next", look);
	}

	[Fact]
	public void TimeUpIsGameOverWithRetryOrEnd ()
	{
		ToPlay ();
		// Waiting one frame fewer than the remaining timer leaves the display at 01, and the next
		// frame ends the round.
		Play.Do ("wait " + (Game_FinishJudge.timer - 1));
		Assert.Equal ("01", Play.Chips ("CharParent_Timer"));
		Play.Do ("wait 1");
		Assert.Equal (3, Game_FinishJudge.gamef);
		Assert.StartsWith ("GAME OVER", Play.Chips ("CharParent_CountD"));
		Assert.Contains ("♪ bgm_3\n", Play.Heard ());
		// Retry resets both gamef and stage to 0 and removes the retry button.
		Play.Do ("click button_retry", "wait 60");
		Assert.Equal (0, Game_FinishJudge.gamef);
		Assert.Equal (0, Game_FinishJudge.stage);
		Assert.Null (GameObject.Find ("button_retry"));
		// The 2640-frame wait lets the retried round run through its countdown and timer until
		// button_end is shown again.
		Play.Do ("wait 2640", "click button_end", "wait 105");
		Assert.Equal ("title", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void PoisonStunsFor90Frames ()
	{
		ToPlay ();
		// With ebir at 1, only the stunning kind falls; it is set back to 0 before more can spawn.
		Game_ItemBorn.ebir = 1;
		Game_MyCtrl my = Play.Get<Game_MyCtrl> ("My_0");
		Steer (1, () => my.myd > 0);
		// The stun starts at 90, and one frame has passed by the time Steer sees it, so it reads
		// 89.
		Assert.Equal (89, my.myd);
		Game_ItemBorn.ebir = 0;
		// Clearing the remaining items keeps a second hit from restarting the stun.
		Play.Get<Game_ItemBorn> ("ItemParent").DestroyItems ();
		Assert.Contains ("♪ se_5", Play.Heard ());
		float x = my.transform.position.x;
		// 3 + 85 = 88 frames stay frozen at x while the sprite shows my0_hurt tinted with green
		// 0.25; on the 89th frame the character moves 0.06 toward the pointer at 2, and its color
		// returns.
		Play.Do ("mouse 2 0", "wait 3");
		Assert.Equal (x, my.transform.position.x);
		Assert.Equal ("my0_hurt", my.GetComponent<SpriteRenderer> ().sprite.name);
		Assert.Equal (0.25f, my.GetComponent<SpriteRenderer> ().color.g);
		Play.Do ("wait 85");
		Assert.Equal (x, my.transform.position.x);
		Play.Do ("wait 1");
		Assert.Equal (x + 0.06f, my.transform.position.x, 3);
		Assert.Equal (1f, my.GetComponent<SpriteRenderer> ().color.g);
	}

	[Fact]
	public void AllClearAfterRoundTenLeadsToTitle ()
	{
		ToPlay ();
		// Stage 9 is round ten, because a retry resets stage to 0 for round 1.
		Game_FinishJudge.stage = 9;
		// the last catch comes as time runs out: the clear stands
		Game_FinishJudge.timer = 1;
		// With the score at the target and one timer frame left, a single frame must decide
		// between a clear and a time-up.
		Play.Get<Game_MyCtrl> ("My_0").SSet (10, false);
		Play.Do ("wait 1");
		Assert.Equal (2, Game_FinishJudge.gamef);
		Assert.Equal ("ALL ROUND CLEAR !!", Play.Chips ("CharParent_CountD"));
		Assert.Contains ("♪ bgm_4\n", Play.Heard ());
		// After the last round only button_back is offered.
		Assert.Null (GameObject.Find ("button_next"));
		Assert.Null (GameObject.Find ("button_retry"));
		Play.Do ("click button_back", "wait 105");
		Assert.Equal ("title", SceneManager.GetActiveScene ().name);
	}
}
