/*
 * Title screen: starts music if none is playing, then a click on one of four buttons blinks it,
 * fades out and loads the next scene. Button_GameI sets single-player mode and loads the game,
 * Button_GameII sets online mode and goes to psel, and the other two open the manual or the sound
 * test.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Title_ButtonCtrl : MonoBehaviour
{
	private int pbn;
	private int pbc;
	private Vector2 tp;
	private Collider2D col;
	private SpriteRenderer buttonSR;
	private SoundManager soundM;

	private void Start ()
	{
		//著作権表示のテキストにキャラクタ送り
		GameObject.Find ("Copyright").GetComponent<Text> ().text = "(C) BRINOBEX 2017-" + System.DateTime.Now.Year.ToString ();

		//効果音操作パーツの取得
		soundM = GameObject.Find ("SoundManager").GetComponent<SoundManager> ();

		//BGM再生
		if (soundM.bgmCheck () == false) {
			// The check avoids restarting music carried over from the previous scene.
			soundM.bgmPlay (0, 0.5f);
		}

		//ボタン状態の初期化
		pbn = -1; //pbn=-1:入力待ち, pbn>=0:遷移先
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
					if (col.gameObject.tag == "Button_GameI") {
						buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
						//効果音再生
						soundM.sePlay (1, 0.75f);
						//遷移先の確定
						pbn = 0;
					} else if (col.gameObject.tag == "Button_GameII") {
						buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
						//効果音再生
						soundM.sePlay (1, 0.75f);
						//遷移先の確定
						pbn = 1;
					} else if (col.gameObject.tag == "Button_Manual") {
						buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
						//効果音再生
						soundM.sePlay (1, 0.75f);
						//遷移先の確定
						pbn = 2;
					} else if (col.gameObject.tag == "Button_STest") {
						buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
						//効果音再生
						soundM.sePlay (1, 0.75f);
						//遷移先の確定
						pbn = 3;
					}
				}
			}
		} else {
			//フレームカウント
			pbc = pbc - 1;

			//テキスト点滅
			if (pbc > 45) {
				// The same blink cycle as the other menus: grey at (pbc - 45) % 10 == 9, white at
				// 4.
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
				// SoundManager survives the load in every case; the music keeps playing into psel
				// and the manual, and is stopped for the game and the sound test.
				switch (pbn) {
				case 0:
					//BGMを停止
					soundM.bgmStop ();
					//ゲームモード切替
					Game_FinishJudge.gamem = 0;
					// Game_FinishJudge.gamem is static, so the mode set here carries into the
					// loaded scene, where Game_MyCtrl reads it.
					SceneManager.LoadScene ("game");
					break;
				case 1:
					//ゲームモード切替
					Game_FinishJudge.gamem = 1;
					SceneManager.LoadScene ("psel");
					break;
				case 2:
					SceneManager.LoadScene ("manual");
					break;
				case 3:
					//BGMを停止
					soundM.bgmStop ();
					SceneManager.LoadScene ("stest");
					break;
				}
			}
		}
	}
}
