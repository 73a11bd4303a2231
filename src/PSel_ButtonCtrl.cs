/*
 * Online menu: a Photon connection starts when the scene opens, and a click on one of three
 * buttons picks the next scene after a blink and a fade. Button_1P leads to room creation,
 * Button_Not1P to joining a room, and Button_OK back to the title.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PSel_ButtonCtrl : MonoBehaviour
{
	private int pbn;
	private int pbc;
	private Vector2 tp;
	private Collider2D col;
	private SpriteRenderer buttonSR;
	private SoundManager soundM;

	private void Start ()
	{
		//オンライン初期化
		PhotonNetwork.ConnectUsingSettings ("v1.0.0");
		// Photon sends this client's updates 20 times per second.
		PhotonNetwork.sendRate = 20;

		//文字
		GameObject.Find ("CharParent_MatchMNC").GetComponent<CharParent> ().SetText ("MATCH MAKING", 1f, 1f, 1f);

		//効果音操作パーツの取得
		soundM = GameObject.Find ("SoundManager").GetComponent<SoundManager> ();

		//BGM再生
		if (soundM.bgmCheck () == false) {
			soundM.bgmPlay (0, 0.5f);
		}

		//ボタン状態の初期化
		pbn = -1; //pbn=-1:入力待ち, pbn>=0:遷移先
		// After a click, frames 104..46 blink the pressed button, frame 45 starts the fade and
		// frame 0 loads the scene.
		pbc = 105;

		//フェード設定
		FadeChange.isFadeIn = true;
	}

	private void Update ()
	{
		//ボタン入力待ち
		if (pbn == -1) {
			//ボタンの取得
			if (Input.GetMouseButtonDown (0)) {
				tp = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				col = Physics2D.OverlapPoint (tp);

				//オブジェクトを押していたら
				if (col != null) {
					if (col.gameObject.tag == "Button_1P") {
						buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
						//効果音再生
						soundM.sePlay (1, 0.75f);
						//遷移先の確定
						pbn = 0;
					} else if (col.gameObject.tag == "Button_Not1P") {
						buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
						//効果音再生
						soundM.sePlay (1, 0.75f);
						//遷移先の確定
						pbn = 1;
					} else if (col.gameObject.tag == "Button_OK") {
						buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
						//効果音再生
						soundM.sePlay (2, 0.75f);
						//遷移先の確定
						pbn = 2;
					}
				}
			}
		} else {
			//フレームカウント
			pbc = pbc - 1;

			//テキスト点滅
			if (pbc > 45) {
				// (pbc - 45) % 10 gives a 10-frame cycle: 9 greys the button and 4 restores white,
				// e.g. pbc 104 greys, 99 whitens and 94 greys again.
				if ((pbc - 45) % 10 == 9) {
					//ボタンの色変える
					buttonSR.color = new Color (0.5f, 0.5f, 0.5f, 1f);
				} else if ((pbc - 45) % 10 == 4) {
					//ボタンの色変える
					buttonSR.color = new Color (1f, 1f, 1f, 1f);
				}
			} else if (pbc == 45) {
				//カーテン展開
				FadeChange.isFadeOut = true;
			} else if (pbc <= 0) { //0以下でシーン遷移
				//サウンドマネージャの消去禁止
				DontDestroyOnLoad (GameObject.Find ("SoundManager"));
				// pbn is set only by the three button branches, so here it is 0, 1 or 2.
				switch (pbn) {
				case 0:
					SceneManager.LoadScene ("roomc");
					break;
				case 1:
					SceneManager.LoadScene ("roomj");
					break;
				case 2:
					SceneManager.LoadScene ("title");
					break;
				}
			}
		}
	}
}
