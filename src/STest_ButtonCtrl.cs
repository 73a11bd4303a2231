/*
 * Sound test screen: it stops the music, then clicks step through BGM and SE numbers 0..5, shown
 * as two digits, and play the chosen track. OK blinks, fades out, stops the music and returns to
 * the title, keeping SoundManager alive.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class STest_ButtonCtrl : MonoBehaviour
{
	private int bgmtrack;
	private int setrack;
	private int pbn;
	private int pbc;
	private Vector2 tp;
	private Collider2D col;
	private CharParent charPBGM;
	private CharParent charPSE;
	private SpriteRenderer buttonSR;
	private SoundManager soundM;

	private void Start ()
	{
		//文字
		GameObject.Find ("CharParent_STestNC").GetComponent<CharParent> ().SetText ("SOUND TEST MODE", 1f, 1f, 1f);
		GameObject.Find ("CharParent_BGMNC").GetComponent<CharParent> ().SetText ("BGM", 0.5f, 0.5f, 0.75f);
		GameObject.Find ("CharParent_SENC").GetComponent<CharParent> ().SetText ("SE", 0.75f, 0.5f, 0.5f);

		//状態表示文字の取得
		charPBGM = GameObject.Find ("CharParent_BGMTrack").GetComponent<CharParent> ();
		charPSE = GameObject.Find ("CharParent_SETrack").GetComponent<CharParent> ();

		//サウンドマネージャの取得
		soundM = GameObject.Find ("SoundManager").GetComponent<SoundManager> ();
		//BGM停止
		soundM.bgmStop ();

		//トラック番号初期化
		bgmtrack = 0;
		setrack = 0;
		// D2 pads each number to two digits, e.g. track 3 shows as "03".
		charPBGM.SetText (bgmtrack.ToString ("D2"), 1f, 1f, 1f);
		charPSE.SetText (setrack.ToString ("D2"), 1f, 1f, 1f);

		//ボタン状態の初期化
		pbn = -1; //pbn=-1:入力待ち, pbn>=0:遷移先
		// 105 frames after OK: blinking through frames 104..46, the fade at 45, and the scene
		// change at 0.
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
					if (col.gameObject.tag == "Button_OK") {
						buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
						//効果音再生
						soundM.sePlay (2, 0.75f);
						//遷移先の確定
						pbn = 0;
					} else if (col.gameObject.tag == "Button_BNext") {
						//トラック番号更新
						bgmtrack = (bgmtrack + 1) % 6;
						// Next and Prev wrap over 0..5: Next adds 1 mod 6 (5 becomes 0), while
						// Prev adds 5 mod 6, one step back (0 becomes 5).
						charPBGM.SetText (bgmtrack.ToString ("D2"), 1f, 1f, 1f);
					} else if (col.gameObject.tag == "Button_BPrev") {
						//トラック番号更新
						bgmtrack = (bgmtrack + 5) % 6;
						charPBGM.SetText (bgmtrack.ToString ("D2"), 1f, 1f, 1f);
					} else if (col.gameObject.tag == "Button_BPlay") {
						// BGM number n plays SoundManager slot n - 1, so numbers 1..5 cover slots
						// 0..4 and 0 means silence.
						if (bgmtrack == 0) {
							//BGM停止
							soundM.bgmStop ();
						} else { //トラック0は無音なので弾く
							//BGM再生
							soundM.bgmPlay (bgmtrack - 1, 0.5f);
						}
					} else if (col.gameObject.tag == "Button_SNext") {
						//トラック番号更新
						setrack = (setrack + 1) % 6;
						// SE numbers map straight to SoundManager slots 0..5, so unlike BGM, slot
						// 0 can be played here.
						charPSE.SetText (setrack.ToString ("D2"), 1f, 1f, 1f);
					} else if (col.gameObject.tag == "Button_SPrev") {
						//トラック番号更新
						setrack = (setrack + 5) % 6;
						charPSE.SetText (setrack.ToString ("D2"), 1f, 1f, 1f);
					} else if (col.gameObject.tag == "Button_SPlay") {
						//効果音再生
						soundM.sePlay (setrack, 0.75f);
					}
				}
			}
		} else {
			//フレームカウント
			pbc = pbc - 1;

			//テキスト点滅
			if (pbc > 45) {
				// Blinks on a 10-frame cycle: grey when (pbc - 45) % 10 is 9, white when it is 4.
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
				//BGMを停止
				soundM.bgmStop ();

				//サウンドマネージャの消去禁止
				DontDestroyOnLoad (GameObject.Find ("SoundManager"));
				// The music was stopped first, so the title finds nothing playing and starts its
				// own track.
				SceneManager.LoadScene ("title");
			}
		}
	}
}
