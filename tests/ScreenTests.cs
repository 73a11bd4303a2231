/*
 * Covers the scenes that need no network: the logo fade, curtain transitions through FadeChange,
 * the title buttons, title music, the drifting cloud, CharParent text chips, the manual and the
 * sound test. Each test starts a scene with Play.Start and checks state at exact frame counts, so
 * every number here is tied to the frame timing of the fades and scene loads. Play.Heard drains
 * the sound log, so each call sees only what played since the previous one.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The screens without network
[Collection ("server")]
public class ScreenTests
{
	[Fact]
	public void LogoFadesAndLeadsToTheTitle ()
	{
		Play.Start ("logo");
		SpriteRenderer curtain = Play.Get<SpriteRenderer> ("Curtain");
		Play.Do ("wait 40");
		// The curtain stays open at frames 40 and 200, is fully closed by 238, and the title loads
		// two frames later.
		Assert.Equal (0f, curtain.color.a);
		Play.Do ("wait 160");
		Assert.Equal (0f, curtain.color.a);
		Play.Do ("wait 38");
		Assert.Equal (1f, curtain.color.a);
		Assert.Equal ("logo", SceneManager.GetActiveScene ().name);
		Play.Do ("wait 2");
		Assert.Equal ("title", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void CurtainOpensAndClosesWithin40Frames ()
	{
		Play.Start ("manual");
		SpriteRenderer curtain = Play.Get<SpriteRenderer> ("Curtain");
		Assert.Equal (1f, curtain.color.a);
		// A click at frame 5 starts the close, which is complete 39 frames later; the title loads
		// within 40 more, and its curtain has opened 40 frames after that.
		Play.Do ("wait 5", "click 0 0", "wait 39");
		Assert.False (FadeChange.isFadeIn);
		Assert.Equal (1f, curtain.color.a);
		Play.Do ("wait 40");
		Assert.Equal ("title", SceneManager.GetActiveScene ().name);
		Play.Do ("wait 40");
		Assert.Equal (0f, Play.Get<SpriteRenderer> ("Curtain").color.a);
	}

	[Theory]
	[InlineData ("Button_GameI", "game")]
	[InlineData ("Button_GameII", "psel")]
	[InlineData ("Button_Manual", "manual")]
	[InlineData ("Button_STest", "stest")]
	public void TitleButtonsBlinkAndLead (string button, string scene)
	{
		Play.Start ("title");
		Play.Do ("wait 1");
		string look = Play.Look ();
		// The footer year comes from the clock, so the expected text follows DateTime.Now.
		Assert.Contains ("Copyright (0.00, -1.05) (C) BRINOBEX 2017-" + DateTime.Now.Year, look);
		Play.Do ("click " + button, "wait 1");
		Assert.Contains ("♪ se_1", Play.Heard ());
		SpriteRenderer sr = Play.Get<SpriteRenderer> (button);
		// A clicked button dims its red to 0.5 and is back to 1 within six frames.
		Assert.Equal (0.5f, sr.color.r);
		Play.Do ("wait 5");
		Assert.Equal (1f, sr.color.r);
		Play.Do ("wait 100");
		Assert.Equal (scene, SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void TitleMusicPlaysOnceAcrossScenes ()
	{
		Play.Start ("title");
		Play.Get<SoundManager> ("SoundManager").bgmStop ();
		// Reading the log after stopping the music drops the earlier entries, so the next check
		// sees only the restart.
		Play.Heard ();
		Play.Do ("wait 2");
		Assert.Contains ("♪ bgm_0 (loop)", Play.Heard ());
		Play.Do ("click Button_Manual", "wait 120", "click 0 0", "wait 60");
		Assert.Equal ("title", SceneManager.GetActiveScene ().name);
		// Coming back from the manual does not start bgm_0 again, because it is still playing.
		Assert.DoesNotContain ("bgm_0", Play.Heard ());
	}

	[Fact]
	public void CloudDriftsWrapsAndSwapsSprites ()
	{
		Play.Start ("title");
		GameObject cloud = GameObject.Find ("Cloud");
		// Placed just past the left edge, the cloud wraps to about 2.07 within 19 frames, and its
		// z is forced to 0.
		cloud.transform.position = new Vector3 (-2.158f, 0.9f, 5f);
		Play.Do ("wait 19");
		Assert.Equal ("cloud_0", cloud.GetComponent<SpriteRenderer> ().sprite.name);
		Assert.InRange (cloud.transform.position.x, 2.069f, 2.071f);
		Assert.Equal (0f, cloud.transform.position.z);
		Play.Do ("wait 1");
		Assert.Contains ("Cloud (2.06", Play.Look ());
		// The sprite alternates: cloud_1 at frame 20, and cloud_0 again by frame 40.
		Assert.Equal ("cloud_1", cloud.GetComponent<SpriteRenderer> ().sprite.name);
		Play.Do ("wait 20");
		Assert.Equal ("cloud_0", cloud.GetComponent<SpriteRenderer> ().sprite.name);
	}

	[Fact]
	public void ChipsAreReusedAndUnknownCharactersBlank ()
	{
		Play.Start ("manual");
		Play.Do ("wait 1");
		CharParent cp = Play.Get<CharParent> ("CharParent_VSMNC");
		Assert.Contains ("CharParent_VSMNC (-1.60, -0.20) VS.MATCH rgba(0.75, 0.75, 0.5, 1)", Play.Look ());
		// The new text overwrites only the first three of the eight chips of VS.MATCH: the unknown
		// "a" turns blank, and the child count stays 8, so chips are reused. The fourth chip sits
		// at local x 0.24.
		cp.SetText ("ｱa!", 1f, 0f, 0f);
		Assert.Equal (8, cp.transform.childCount);
		Assert.Equal ("ｱ !MATCH", Play.Chips ("CharParent_VSMNC"));
		Assert.Equal (0.24f, cp.transform.GetChild (3).localPosition.x, 3);
		cp.ClrText ();
		// ClrText's removal shows only after a frame, since Unity destroys objects at the end of a
		// frame.
		Play.Do ("wait 1");
		Assert.Equal (0, cp.transform.childCount);
	}

	[Fact]
	public void ManualReturnsToTitleOnAnyClick ()
	{
		Play.Start ("manual");
		// A click anywhere, even away from any button, plays se_2 and returns to the title.
		Play.Do ("wait 2", "click 1.5 -1");
		Assert.Contains ("♪ se_2", Play.Heard ());
		Play.Do ("wait 46");
		Assert.Equal ("title", SceneManager.GetActiveScene ().name);
	}

	[Fact]
	public void SoundTestStepsPlaysAndReturns ()
	{
		Play.Start ("title");
		Play.Do ("click Button_STest", "wait 110");
		Play.Do ("click Button_BPrev", "click Button_BPlay");
		// BPrev wraps from 00 to 05, which plays bgm_4 once; BNext wraps back to 00, which stops
		// the music, and 01 loops bgm_0. So BGM track k plays bgm_(k−1).
		Assert.Equal ("05", Play.Chips ("CharParent_BGMTrack"));
		Assert.Contains ("♪ bgm_4\n", Play.Heard ());
		Play.Do ("click Button_BNext", "click Button_BPlay");
		Assert.Equal ("00", Play.Chips ("CharParent_BGMTrack"));
		Assert.Contains ("♪ stop bgm_4", Play.Heard ());
		Play.Do ("click Button_BNext", "click Button_BPlay");
		Assert.Contains ("♪ bgm_0 (loop)", Play.Heard ());
		Play.Do ("click Button_SPrev", "click Button_SPlay", "click Button_SNext", "click Button_SNext", "click Button_SPlay");
		// SPrev wraps to the last effect, which plays se_5, and two SNexts then pass 00 to reach
		// 01, which plays se_1.
		Assert.Equal ("01", Play.Chips ("CharParent_SETrack"));
		Assert.Equal ("♪ se_5\n♪ se_1\n", Play.Heard ());
		Play.Do ("click Button_OK", "wait 105");
		Assert.Equal ("title", SceneManager.GetActiveScene ().name);
	}
}
