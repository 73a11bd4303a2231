/*
 * Manual screen: any click plays a sound, then a countdown fades out and returns to the title,
 * keeping SoundManager alive so the music continues.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Manual_ButtonCtrl : MonoBehaviour
{
	private int pbn;
	private int pbc;
	private SoundManager soundM;

	private void Start ()
	{
		//文字
		GameObject.Find ("CharParent_RoundRNC").GetComponent<CharParent> ().SetText ("R.RUNNING", 0.75f, 0.5f, 0.5f);
		GameObject.Find ("CharParent_VSMNC").GetComponent<CharParent> ().SetText ("VS.MATCH", 0.75f, 0.75f, 0.5f);

		//効果音操作パーツの取得
		soundM = GameObject.Find ("SoundManager").GetComponent<SoundManager> ();

		//BGM再生
		if (soundM.bgmCheck () == false) {
			soundM.bgmPlay (0, 0.5f);
		}

		//ボタン状態の初期化
		pbn = -1; //pbn=-1:入力待ち, pbn>=0:遷移先
		// Counting starts at 46, so the first frame after the click reaches 45 and starts the
		// fade; the scene changes 45 frames later.
		pbc = 46;

		//フェード設定
		FadeChange.isFadeIn = true;
	}

	private void Update ()
	{
		//ボタン入力待ち
		if (pbn == -1) {
			//ボタンの取得
			if (Input.GetMouseButtonDown (0)) {
				//効果音再生
				soundM.sePlay (2, 0.75f);
				//遷移先の確定
				pbn = 0;
			}
		} else {
			//フレームカウント
			pbc = pbc - 1;

			if (pbc == 45) {
				//カーテン展開
				FadeChange.isFadeOut = true;
			} else if (pbc <= 0) { //0以下でシーン遷移
				//サウンドマネージャの消去禁止
				DontDestroyOnLoad (GameObject.Find ("SoundManager"));
				SceneManager.LoadScene ("title");
			}
		}
	}
}
