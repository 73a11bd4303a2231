/*
 * Button handling for the two room scenes. In roomc, Start goes ahead only with at least two
 * players in the room, and then makes every client load the game through VGS; OK leaves any room
 * and returns to psel. In the other room scene, OK returns to psel only when not in a room, and
 * otherwise plays the refusal sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Room_ButtonCtrl : Photon.MonoBehaviour
{
	/// <summary>
	/// Serialized so it shows in the inspector; Start still resets it to -1.
	/// </summary>
	[SerializeField]
	private int pbn;
	private int pbc;
	private Vector2 tp;
	private Collider2D col;
	private SpriteRenderer buttonSR;
	private SoundManager soundM;

	private void Start ()
	{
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
		// Starting at 46 means the first counted frame is 45, so the fade begins on the frame
		// after a choice and the scene change follows 45 frames later.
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
				tp = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				col = Physics2D.OverlapPoint (tp);

				//オブジェクトを押していたら
				if (col != null) {
					if (SceneManager.GetActiveScene ().name == "roomc") {
						if (col.gameObject.tag == "Button_Start") {
							//人数が足りていたら
							if (PhotonNetwork.inRoom && PhotonNetwork.room.PlayerCount >= 2) {
								buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
								//効果音再生
								soundM.sePlay (1, 0.75f);
								//遷移先の確定
								pbn = 0;
							} else { //オンライン接続のみ表示
								//効果音再生
								soundM.sePlay (3, 0.75f);
							}
						} else if (col.gameObject.tag == "Button_OK") {
							//通信中なら切断
							if (PhotonNetwork.inRoom) {
								PhotonNetwork.LeaveRoom ();
							}

							buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
							//効果音再生
							soundM.sePlay (2, 0.75f);
							//遷移先の確定
							pbn = 1;
						}
					} else {
						if (col.gameObject.tag == "Button_OK") {
							//通信中でなければ次
							if (PhotonNetwork.inRoom == false) {
								buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
								//効果音再生
								soundM.sePlay (2, 0.75f);
								//遷移先の確定
								pbn = 2;
							} else { //オンライン接続のみ表示
								//効果音再生
								soundM.sePlay (3, 0.75f);
							}
						}
					}
				}
			}
		} else {
			//フレームカウント
			pbc = pbc - 1;

			//テキスト点滅
			if (pbc > 45) {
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
			} else if (pbc == 0) { //0でシーン遷移
				//サウンドマネージャの消去禁止
				DontDestroyOnLoad (GameObject.Find ("SoundManager"));
				// The test is pbc == 0, so this block runs on a single frame and the VGS call is
				// sent only once.
				switch (pbn) {
				// PhotonTargets.All runs VGS on every client in the room, this one included, so
				// all players switch to the game together.
				case 0:
					//ゲーム開始のRPC
					GetComponent<PhotonView> ().RPC ("VGS", PhotonTargets.All);
					break;
				case 1:
					SceneManager.LoadScene ("psel");
					break;
				case 2:
					SceneManager.LoadScene ("psel");
					break;
				}
			}
		}
	}

	//ゲーム開始関数
	[PunRPC]
	private void VGS ()
	{
		//BGM消す
		soundM.bgmStop ();

		//ランダム値固定
		Random.seed = 12;

		//次のシーンに遷移
		SceneManager.LoadScene ("game");
	}
}
