/*
 * Runs each round as a per-frame state machine on the static gamef: 0 counts down, 1 plays, 2
 * waits after a cleared round, and 3 waits after a game over or VS result. gamem selects single
 * play (0) or the Photon VS match. In single play, StageLoad copies the current stage's row of
 * Game_ItemBorn tables into its static settings; VS always uses row 9. Game_ItemBorn and
 * Game_ItemMove read gamef and only spawn or move items while it is 1. A button press starts a
 * 105-frame sequence that flashes the button, then either reloads a stage or fades out and loads
 * the title scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game_FinishJudge : Photon.MonoBehaviour, IPunObservable {
	/// <summary>
	/// Static and never assigned here, so its value comes from outside this scene; 0 means single
	/// play, any other value the VS match.
	/// </summary>
	[SerializeField] public static int gamem = 0;
	public static int gamef = 0;
	public static int stage = 0;
	/// <summary>
	/// Frames left in the round, at 60 frames per second.
	/// </summary>
	public static int timer = 0;
	public static int cdown = 0;
	/// <summary>
	/// pbn is -1 while waiting for a press, 0 for the advancing button (next or retry) and 1 for
	/// the leaving one (back or end); pbc counts the frames after the press.
	/// </summary>
	int pbn = 0;
	int pbc;
	int vsws = 0;
	string vsr;
	Vector2 tp;
	Collider2D col;
	SpriteRenderer buttonSR;
	GameObject[] myObj = new GameObject[4];
	GameObject[] btObj = new GameObject[4];
	CharParent charPT;
	SoundManager soundM;

	void Start(){
		GameObject.Find ("CharParent_TimerNC").GetComponent<CharParent> ().SetText ("TIME:", 1f, 1f, 1f);
		if (gamem == 0) {
			GameObject.Find ("CharParent_ScoreNC").GetComponent<CharParent> ().SetText ("SCORE:", 1f, 1f, 1f);
		} else {
			GameObject.Find ("CharParent_Score0NC").GetComponent<CharParent> ().SetText ("1P:", 1f, 0.5f, 0.5f);
			GameObject.Find ("CharParent_Score1NC").GetComponent<CharParent> ().SetText ("2P:", 1f, 1f, 0.5f);
			GameObject.Find ("CharParent_Score2NC").GetComponent<CharParent> ().SetText ("3P:", 0.5f, 0.5f, 1f);
			GameObject.Find ("CharParent_Score3NC").GetComponent<CharParent> ().SetText ("4P:", 0.5f, 1f, 0.5f);
		}
		// These lookups run before any player is deactivated; GameObject.Find does not return
		// inactive objects, so all four slots keep their references afterwards.
		myObj [0] = GameObject.Find ("My_0");
		myObj [1] = GameObject.Find ("My_1");
		myObj [2] = GameObject.Find ("My_2");
		myObj [3] = GameObject.Find ("My_3");
		btObj [0] = GameObject.Find ("button_next");
		btObj [1] = GameObject.Find ("button_back");
		btObj [2] = GameObject.Find ("button_retry");
		btObj [3] = GameObject.Find ("button_end");
		charPT = GameObject.Find ("CharParent_Timer").GetComponent<CharParent> ();
		soundM = GameObject.Find ("SoundManager").GetComponent<SoundManager>();

		if (gamem == 0) {
			for (int i = 1; i < 4; i++) {
				myObj [i].SetActive (false);
			}
		} else {
			// Slots 0 to PlayerCount-1 stay active; with three players in the room, only My_3 is
			// hidden.
			for (int i = PhotonNetwork.room.PlayerCount; i < 4; i++) {
				myObj [i].SetActive (false);
			}
		}

		for (int i = 0; i < 4; i++) {
			btObj [i].SetActive (false);
		}
		// The button handlers in Update wait while pbn is -1 and count pbc down from 105, so both
		// must be set before the first round ends.
		pbn = -1;
		pbc = 105;
		gamef = 0;
		stage = 0;
		StageLoad ();
		FadeChange.isFadeIn = true;
	}

	//次のステージ読み込み
	void StageLoad(){
		if (gamem == 0) {
			// Stage 0 has 40 seconds, so timer becomes 2400 frames.
			timer = Game_ItemBorn.b_timer [stage] * 60;	//ステージごとの制限時間(フレーム数)
			Game_ItemBorn.mscore = Game_ItemBorn.b_mscore [stage];					//ステージごとの超えるべき粒子数
			Game_ItemBorn.speedl = Game_ItemBorn.b_speedl [stage];					//粒子生成スピード最低速値
			Game_ItemBorn.speedr = Game_ItemBorn.b_speedr [stage];					//粒子生成スピード範囲値
			Game_ItemBorn.waitt = Game_ItemBorn.b_waitt [stage];					//粒子生成の間隔
			Game_ItemBorn.oldw = Game_ItemBorn.b_oldw[stage];						//粒子生成の前の粒子とのX座標の差異
			Game_ItemBorn.ebir = Game_ItemBorn.b_ebir[stage];						//1/○の確率でエサを排出
			GameObject.Find ("CharParent_Score").GetComponent<CharParent> ().SetText("000/" + Game_ItemBorn.mscore.ToString ("D3"),1f,1f,1f);
		} else {
			// VS uses the last stage's row; waitt 40 / 3 gives 13 frames by integer division.
			timer = 90 * 60;	//1:30インターバル
			Game_ItemBorn.mscore = Game_ItemBorn.b_mscore [9];					//ステージ10のデータ参照
			Game_ItemBorn.speedl = Game_ItemBorn.b_speedl [9];					//粒子生成スピード最低速値
			Game_ItemBorn.speedr = Game_ItemBorn.b_speedr [9];					//粒子生成スピード範囲値
			Game_ItemBorn.waitt = Game_ItemBorn.b_waitt [9] / 3;				//通常ステージの3倍の頻度で降ってくる
			Game_ItemBorn.oldw = Game_ItemBorn.b_oldw[9];						//粒子生成の前の粒子とのX座標の差異
			Game_ItemBorn.ebir = Game_ItemBorn.b_ebir[9];						//1/○の確率でエサを排出
			for (int i = 1; i < PhotonNetwork.room.PlayerCount; i++) {
				GameObject.Find ("CharParent_Score" + i).GetComponent<CharParent> ().SetText("000",1f,1f,1f);
			}
		}
		// Adding 59 rounds up to whole seconds: 2400 and 2341 both show "40", and 2340 shows "39".
		charPT.SetText(((timer + 59) / 60).ToString ("D2"),1f,1f,1f);
		for (int i = 0; i < 4; i++) {
			if (myObj [i].activeSelf) {
				myObj [i].GetComponent<Game_MyCtrl> ().NumReset ();
			}
		}

		// Old items are removed and the spawn counter cleared, so the first type 0 item of the
		// round waits a full waitt interval.
		GameObject.Find ("ItemParent").GetComponent<Game_ItemBorn> ().DestroyItems ();
		Game_ItemBorn.itt = 0;			//item生成時間リセット
		Game_ItemBorn.itox = 0;			//item最後のx位置リセット
		// 240 frames before play: 80 with no count, then "3", "2", "1" and "START!" 40 frames
		// apart, as handled in Update.
		cdown = 240;

		if (gamem == 0) {
			//ステージ表示
			GameObject.Find ("CharParent_Stage").transform.position = new Vector3 (-0.48f, 0.72f, 0);
			// Stage 9 reads "ROUND10" and earlier stages "ROUND 1" to "ROUND 9"; both are seven
			// characters, so the label keeps its width.
			if (stage >= 9) {
				GameObject.Find ("CharParent_Stage").GetComponent<CharParent> ().SetText ("ROUND" + (stage + 1).ToString ("D2"),1f,0.25f,0.25f);
			} else {
				GameObject.Find ("CharParent_Stage").GetComponent<CharParent> ().SetText ("ROUND " + (stage + 1).ToString ("D1"),1f,0.25f,0.25f);
			}
			GameObject.Find ("Mission").GetComponent<Text> ().text = (timer / 60).ToString ("D2") + "秒で" + Game_ItemBorn.mscore.ToString ("D3") + "粒集めよう!";
		} else {
			//ステージ表示
			GameObject.Find ("CharParent_Stage").transform.position = new Vector3 (-0.56f, 0.72f, 0);
			GameObject.Find ("CharParent_Stage").GetComponent<CharParent> ().SetText ("VS MATCH" ,1f,0.25f,0.25f);
			GameObject.Find ("Mission").GetComponent<Text> ().text = "90秒で誰よりも多く集めよう!";
		}
	}

	void Update() {
		if (gamef == 0) {
			//スタートカウント
			cdown--;
			if (cdown == 160) {
				GameObject.Find ("CharParent_CountD").transform.position = new Vector3 (0, 0.16f, 0);
				GameObject.Find ("CharParent_CountD").GetComponent<CharParent> ().SetText ("3",0f, 0.75f, 0.75f);
				soundM.sePlay (0, 0.75f);
			} else if (cdown == 120) {
				GameObject.Find ("CharParent_CountD").transform.position = new Vector3 (0, 0.16f, 0);
				GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("2",0f, 0.75f, 0.75f);
				soundM.sePlay (0, 0.75f);
			} else if (cdown == 80) {
				GameObject.Find ("CharParent_CountD").transform.position = new Vector3 (0, 0.16f, 0);
				GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("1",0f, 0.75f, 0.75f);
				soundM.sePlay (0, 0.75f);
			} else if (cdown == 40) {
				GameObject.Find ("CharParent_CountD").transform.position = new Vector3 (-0.4f, 0.16f, 0);
				GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("START!",0f, 0.75f, 0.75f);
				soundM.sePlay (1, 0.75f);
			} else if (cdown <= 0) {
				GameObject.Find("CharParent_Stage").GetComponent<CharParent>().ClrText();
				GameObject.Find("Mission").GetComponent<Text> ().text = string.Empty;
				GameObject.Find("CharParent_CountD").GetComponent<CharParent>().ClrText();
				soundM.bgmPlay (1, 0.5f);
				gamef = 1;
			}
		} else if (gamef == 1) {
			//ゲーム中
			timer--;
			charPT.SetText(((timer + 59) / 60).ToString ("D2"),1f,1f,1f);
			if (gamem == 0) {
				// The quota is checked before the timeout, so reaching it on the last frame still
				// counts as a clear.
				if (myObj [0].GetComponent<Game_MyCtrl> ().SGet () >= Game_ItemBorn.mscore) {
					stage++;
					// After the tenth round only the back button is shown; otherwise the next
					// button.
					if (stage >= 10) {	//全クリ
						GameObject.Find ("CharParent_CountD").transform.position = new Vector3 (-1.36f, 0.32f, 0);
						GameObject.Find("CharParent_CountD").GetComponent<CharParent>().SetText("ALL ROUND CLEAR !!",0.75f, 0.75f, 0);
						btObj [1].SetActive (true);
						soundM.bgmPlay (4, 0.5f);
					} else {
						GameObject.Find ("CharParent_CountD").transform.position = new Vector3 (-0.8f, 0.32f, 0);
						GameObject.Find ("CharParent_CountD").GetComponent<CharParent> ().SetText ("ROUND CLEAR", 0.75f, 0.75f, 0);
						btObj [0].SetActive (true);
						soundM.bgmPlay (2, 0.5f);
					}
					GameObject.Find ("ItemParent").GetComponent<Game_ItemBorn> ().DestroyItems ();
					pbn = -1;
					pbc = 105;
					gamef = 2;
				} else if (timer <= 0) {
					GameObject.Find ("CharParent_CountD").transform.position = new Vector3 (-0.64f, 0.32f, 0);
					GameObject.Find ("CharParent_CountD").GetComponent<CharParent> ().SetText ("GAME OVER", 0.75f, 0, 0.75f);
					btObj [2].SetActive (true);
					btObj [3].SetActive (true);
					GameObject.Find ("ItemParent").GetComponent<Game_ItemBorn> ().DestroyItems ();
					soundM.bgmPlay (3, 0.5f);
					pbn = -1;
					pbc = 105;
					gamef = 3;
				}
			} else if(timer <= 0) {
				// Every player whose score equals the maximum is listed, so a tie between 1P and
				// 3P gives "1P 3P WIN!". Its ten characters set x to 9 * -0.08 = -0.72.
				vsws = MaxSGet ();
				vsr = string.Empty;
				if (vsws == myObj [0].GetComponent<Game_MyCtrl> ().SGet ()) {
					vsr += "1P ";
				}
				if (vsws == myObj [1].GetComponent<Game_MyCtrl> ().SGet ()) {
					vsr += "2P ";
				}
				if (vsws == myObj [2].GetComponent<Game_MyCtrl> ().SGet ()) {
					vsr += "3P ";
				}
				if (vsws == myObj [3].GetComponent<Game_MyCtrl> ().SGet ()) {
					vsr += "4P ";
				}
				vsr += "WIN!";
				GameObject.Find ("CharParent_CountD").transform.position = new Vector3 ((vsr.Length - 1) * -0.08f, 0.32f, 0);
				GameObject.Find ("CharParent_CountD").GetComponent<CharParent> ().SetText (vsr, 0.75f, 0.75f, 0.75f);
				btObj [2].SetActive (true);
				btObj [2].GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
				btObj [3].SetActive (true);
				btObj [3].GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 1f);
				GameObject.Find ("ItemParent").GetComponent<Game_ItemBorn> ().DestroyItems ();
				soundM.bgmPlay (2, 0.5f);
				pbn = -1;
				pbc = 105;
				gamef = 3;
			}
		} else if (gamef == 2) {
			// Waits for a click: the mouse position is turned into a world point and tested
			// against 2D colliders, and the hit button's tag decides pbn.
			if (pbn == -1) {
				if (Input.GetMouseButtonDown (0)) {
					tp = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					col = Physics2D.OverlapPoint (tp);
					if (col != null) {
						if (col.gameObject.tag == "Button_Next") {
							buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
							soundM.sePlay (1, 0.75f);
							pbn = 0;
						}
						if (col.gameObject.tag == "Button_OK") {
							buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
							soundM.sePlay (2, 0.75f);
							pbn = 1;
						}
					}
				}
			} else {
				// From 104 down to 46 the button turns grey when (pbc-45)%10 is 9 and white when
				// it is 4. That gives grey at 104, white at 99 and grey at 94, so it blinks every
				// 5 frames for 60 frames.
				pbc--;
				if (pbc > 45) {
					if ((pbc - 45) % 10 == 9) {
						buttonSR.color = new Color (0.5f, 0.5f, 0.5f, 1);
					} else if ((pbc - 45) % 10 == 4) {
						buttonSR.color = new Color (1, 1, 1, 1);
					}
				} else if (pbc == 45) {
					if (pbn == 0) {
						btObj [0].SetActive (false);
						btObj [1].SetActive (false);
						GameObject.Find ("CharParent_CountD").GetComponent<CharParent> ().ClrText ();
						gamef = 0;
						StageLoad ();
					} else {
						FadeChange.isFadeOut = true;
					}
				} else if (pbc <= 0) {
					// DontDestroyOnLoad keeps the SoundManager object alive through the scene
					// load.
					DontDestroyOnLoad (GameObject.Find ("SoundManager"));
					soundM.bgmStop ();
					Application.LoadLevel("title");
				}
			}
		} else if (gamef == 3) {
			if (pbn == -1) {
				if (Input.GetMouseButtonDown (0)) {
					tp = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					col = Physics2D.OverlapPoint (tp);
					if (col != null) {
						if (col.gameObject.tag == "Button_Retry") {
							if (gamem == 0) {
								buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
								soundM.sePlay (1, 0.75f);
								pbn = 0;
							} else {
								// In VS the press goes to every client by RPC instead of being
								// handled locally, so each client flashes and acts on the same
								// button.
								GetComponent<PhotonView> ().RPC ("VGR", PhotonTargets.All);
							}
						}
						if (col.gameObject.tag == "Button_End") {
							if (gamem == 0) {
								buttonSR = col.gameObject.GetComponent<SpriteRenderer> ();
								soundM.sePlay (2, 0.75f);
								pbn = 1;
							} else {
								GetComponent<PhotonView> ().RPC ("VGE", PhotonTargets.All);
							}
						}
					}
				}
			} else {
				pbc--;
				if (pbc > 45) {
					if ((pbc - 45) % 10 == 9) {
						buttonSR.color = new Color (0.5f, 0.5f, 0.5f, 1);
					} else if ((pbc - 45) % 10 == 4) {
						buttonSR.color = new Color (1, 1, 1, 1);
					}
				} else if (pbc == 45) {
					if (pbn == 0) {
						btObj [2].SetActive (false);
						btObj [3].SetActive (false);
						GameObject.Find ("CharParent_CountD").GetComponent<CharParent> ().ClrText ();
						// pbn and pbc are reset here so the next round starts with no button
						// pending.
						pbn = -1;
						pbc = 105;
						gamef = 0;
						StageLoad ();
					} else {
						FadeChange.isFadeOut = true;
					}
				} else if (pbc <= 0) {
					DontDestroyOnLoad (GameObject.Find ("SoundManager"));
					soundM.bgmStop ();
					// A VS client leaves the Photon room before loading the title.
					if (PhotonNetwork.inRoom) {
						PhotonNetwork.LeaveRoom ();
					}
					Application.LoadLevel ("title");
				}
			}
		}
	}

	//スコアのMax値を取得する関数
	public int MaxSGet(){
		// Reads all four slots, hidden ones included.
		return Mathf.Max(
			myObj [0].GetComponent<Game_MyCtrl> ().SGet(),
			myObj [1].GetComponent<Game_MyCtrl> ().SGet(),
			myObj [2].GetComponent<Game_MyCtrl> ().SGet(),
			myObj [3].GetComponent<Game_MyCtrl> ().SGet()
		);
	}


	//オンライン通信用
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		//送信の処理
		if (stream.isWriting) {
			// Writes and reads must keep the same order and int types: gamef, timer, cdown, pbc.
			// Receiving overwrites the static phase and timers that the item scripts also read.
			// pbn is not sent; button choices travel by RPC.
			stream.SendNext (gamef);
			stream.SendNext (timer);
			stream.SendNext (cdown);
			stream.SendNext (pbc);
		} else {//受信の処理
			gamef = (int)stream.ReceiveNext ();
			timer = (int)stream.ReceiveNext ();
			cdown = (int)stream.ReceiveNext ();
			pbc = (int)stream.ReceiveNext ();
		}
	}

	//断線したらタイトル画面に移行
	void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer){
		// Any other player's disconnect ends the match on this client and returns it to the title.
		if (PhotonNetwork.inRoom) {
			PhotonNetwork.LeaveRoom ();
		}
		soundM.bgmStop ();
		Application.LoadLevel("title");
	}

	// Allを指定しているので、送った人にも届く
	[PunRPC]
	void VGR(){
		// Each receiving client seeds Unity's random generator with its own 1P score before the
		// retry.
		Random.seed = myObj [0].GetComponent<Game_MyCtrl> ().SGet ();
		buttonSR = btObj [2].GetComponent<SpriteRenderer> ();
		soundM.sePlay (1, 0.75f);
		pbn = 0;
	}

	[PunRPC]
	void VGE(){
		// Follows the same path as a local End press: btObj[3] flashes, then the fade starts and
		// the title loads.
		buttonSR = btObj [3].GetComponent<SpriteRenderer> ();
		soundM.sePlay (2, 0.75f);
		pbn = 1;
	}
}
