// The scenes and prefabs the host builds for the scripts: only what they find, tag or are attached
// to. Art is blank placeholder sprites named for what they show.
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register ()
	{
		SceneManager.scenes ["logo"] = Logo;
		SceneManager.scenes ["title"] = Title;
		SceneManager.scenes ["manual"] = Manual;
		SceneManager.scenes ["stest"] = STest;
		SceneManager.scenes ["psel"] = PSel;
		SceneManager.scenes ["roomc"] = Room;
		SceneManager.scenes ["roomj"] = Room;
		SceneManager.scenes ["game"] = Game;

		//文字チップ:CharParentの表の順に128文字
		string glyphs = (string)typeof (CharParent).GetField ("_decode", BindingFlags.NonPublic | BindingFlags.Static).GetValue (null);
		GameObject chip = new GameObject ("CharChip");
		chip.AddComponent<SpriteRenderer> ();
		CharChip cc = chip.AddComponent<CharChip> ();
		cc.Chr = new Sprite[glyphs.Length];
		for (int i = 0; i < glyphs.Length; i++) {
			cc.Chr [i] = new Sprite (glyphs [i].ToString ());
		}
		Resources.Add ("Prefabs/CharChip", chip);

		GameObject item = new GameObject ("Item");
		item.AddComponent<SpriteRenderer> ();
		item.AddComponent<Collider2D> ().size = new Vector2 (0.08f, 0.08f);
		item.AddComponent<Game_ItemMove> ().Chr = new Sprite[] { new Sprite ("food"), new Sprite ("poison") };
		Resources.Add ("Prefabs/Item", item);
	}

	static GameObject Obj (string name, float x, float y, string sprite = null)
	{
		GameObject g = new GameObject (name);
		g.transform.position = new Vector3 (x, y, 0);
		if (sprite != null) {
			g.AddComponent<SpriteRenderer> ().sprite = new Sprite (sprite);
		}
		return g;
	}

	// where src gives no name, the name is the tag
	static void Button (string name, float x, float y, string tag = null)
	{
		GameObject g = Obj (name, x, y, name.ToLower ());
		g.tag = tag ?? name;
		g.AddComponent<Collider2D> ();
	}

	static void Label (string name, float x, float y)
	{
		Obj (name, x, y).AddComponent<CharParent> ();
	}

	static Text Txt (string name, float x, float y)
	{
		return Obj (name, x, y).AddComponent<Text> ();
	}

	//カーテン
	static void Curtain ()
	{
		GameObject g = Obj ("Curtain", 0, 0, "black");
		g.GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, 1);
		g.AddComponent<FadeChange> ();
	}

	static void Cloud ()
	{
		Obj ("Cloud", 1.2f, 0.9f, "cloud_0").AddComponent<CloudMove> ().Chr = new Sprite[] { new Sprite ("cloud_0"), new Sprite ("cloud_1") };
	}

	static void Logo ()
	{
		Curtain ();
		Obj ("Logo", 0, 0, "logo").AddComponent<RogoTimer> ();
	}

	static void Title ()
	{
		Curtain ();
		//前のシーンから残っていなければ作る
		if (GameObject.Find ("SoundManager") == null) {
			GameObject g = Obj ("SoundManager", 0, 0);
			SoundManager s = g.AddComponent<SoundManager> ();
			s.bgmSource = g.AddComponent<AudioSource> ();
			s.seSource = g.AddComponent<AudioSource> ();
			for (int i = 0; i < s.bgmtrack.Length; i++) {
				s.bgmtrack [i] = new AudioClip ("bgm_" + i);
			}
			for (int i = 0; i < s.setrack.Length; i++) {
				s.setrack [i] = new AudioClip ("se_" + i);
			}
		}
		Obj ("Title", 0, 0.8f, "title").AddComponent<Title_ButtonCtrl> ();
		Txt ("Copyright", 0, -1.05f);
		Button ("Button_GameI", 0, 0.3f);
		Button ("Button_GameII", 0, 0);
		Button ("Button_Manual", 0, -0.3f);
		Button ("Button_STest", 0, -0.6f);
		Cloud ();
	}

	static void Manual ()
	{
		Curtain ();
		Obj ("Manual", 0, 0, "manual").AddComponent<Manual_ButtonCtrl> ();
		Label ("CharParent_RoundRNC", -1.6f, 0.6f);
		Label ("CharParent_VSMNC", -1.6f, -0.2f);
	}

	static void STest ()
	{
		Curtain ();
		Obj ("STest", 0, 0).AddComponent<STest_ButtonCtrl> ();
		Label ("CharParent_STestNC", -1.2f, 0.9f);
		Label ("CharParent_BGMNC", -1.8f, 0.3f);
		Label ("CharParent_BGMTrack", -1.3f, 0.3f);
		Label ("CharParent_SENC", -1.8f, -0.2f);
		Label ("CharParent_SETrack", -1.3f, -0.2f);
		Button ("Button_BPrev", -0.5f, 0.3f);
		Button ("Button_BPlay", 0, 0.3f);
		Button ("Button_BNext", 0.5f, 0.3f);
		Button ("Button_SPrev", -0.5f, -0.2f);
		Button ("Button_SPlay", 0, -0.2f);
		Button ("Button_SNext", 0.5f, -0.2f);
		Button ("Button_OK", 0, -0.8f);
	}

	static void PSel ()
	{
		Curtain ();
		Obj ("PSel", 0, 0).AddComponent<PSel_ButtonCtrl> ();
		Label ("CharParent_MatchMNC", -0.96f, 0.8f);
		Button ("Button_1P", -0.6f, 0);
		Button ("Button_Not1P", 0.6f, 0);
		Button ("Button_OK", 0, -0.8f);
	}

	// roomc and roomj
	static void Room ()
	{
		Curtain ();
		GameObject g = Obj ("Room", 0, 0);
		g.AddComponent<PhotonView> ().viewID = 1;
		g.AddComponent<Room_ButtonCtrl> ();
		Room_NameSend ns = Obj ("NameSend", 0, 0).AddComponent<Room_NameSend> ();
		Label ("CharParent_MatchMNC", -0.96f, 0.8f);
		Obj ("NameSpace", 0, 0.4f).AddComponent<InputField> ().onEndEdit = ns.NSend;
		Txt ("MCount", 0, 0.1f);
		Txt ("PNum", 0, -0.2f);
		Button ("Button_OK", -0.6f, -0.8f);
		if (SceneManager.GetActiveScene ().name == "roomc") {
			Button ("Button_Start", 0.6f, -0.8f);
		}
	}

	static void Game ()
	{
		Curtain ();
		Label ("CharParent_TimerNC", -2f, 1.1f);
		Label ("CharParent_Timer", -1.55f, 1.1f);
		Label ("CharParent_ScoreNC", 0.6f, 1.1f);
		Label ("CharParent_Score", 1.15f, 1.1f);
		for (int i = 0; i < 4; i++) {
			Label ("CharParent_Score" + i + "NC", -2f + i * 1.05f, 0.95f);
			Label ("CharParent_Score" + i, -1.7f + i * 1.05f, 0.95f);
		}
		Label ("CharParent_Stage", 0, 0);
		Label ("CharParent_CountD", 0, 0);
		Txt ("Mission", 0, 0.4f);

		string[] pose = { "stand", "walk", "hurt", "joy", "sad" };
		GameObject g = Obj ("ItemParent", 0, 0);
		g.AddComponent<PhotonView> ().viewID = 3;
		g.GetComponent<PhotonView> ().ObservedComponents.Add (g.AddComponent<Game_ItemBorn> ());
		for (int i = 0; i < 4; i++) {
			g = Obj ("My_" + i, 0, -0.72f, "my" + i + "_stand");
			g.tag = g.name;
			g.AddComponent<Collider2D> ().size = new Vector2 (0.4f, 0.4f);
			PhotonView pv = g.AddComponent<PhotonView> ();
			pv.viewID = 4 + i;
			pv.ObservedComponents.Add (g.transform);
			Game_MyCtrl my = g.AddComponent<Game_MyCtrl> ();
			pv.ObservedComponents.Add (my);
			my.Chr = new Sprite[5];
			for (int k = 0; k < 5; k++) {
				my.Chr [k] = new Sprite ("my" + i + "_" + pose [k]);
			}
		}
		Button ("button_next", 0, -0.05f, "Button_Next");
		Button ("button_back", 0, -0.3f, "Button_OK");
		Button ("button_retry", -0.6f, -0.3f, "Button_Retry");
		Button ("button_end", 0.6f, -0.3f, "Button_End");

		g = Obj ("backg_0", 0, 0, "backg");
		g.AddComponent<PhotonView> ().viewID = 2;
		g.GetComponent<PhotonView> ().ObservedComponents.Add (g.AddComponent<Game_FinishJudge> ());
		Cloud ();
	}
}
