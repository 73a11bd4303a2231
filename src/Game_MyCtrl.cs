/*
 * Drives one player character, either in single-player mode (Game_FinishJudge.gamem 0) or online.
 * Awake binds the on-screen score text and, when online, requests ownership of the character whose
 * tag matches the local player. Update switches on the shared phase Game_FinishJudge.gamef: the
 * owned character follows the mouse sideways, a damaged character flashes, and sprites change once
 * scores are settled. Score and damage count pass between clients through OnPhotonSerializeView,
 * while remote characters take their position from the transform.
 */
using UnityEngine;

public class Game_MyCtrl : Photon.MonoBehaviour, IPunObservable
{
	public int score;
	/// <summary>
	/// Horizontal position in hundredths of a world unit, kept within -179..179, so the transform x
	/// is myx / 100.
	/// </summary>
	public float myx;
	public float myvx;
	/// <summary>
	/// Damage frames left; while this is above zero the character stands still and flashes.
	/// </summary>
	public int myd;
	private int anic;
	public Sprite[] Chr;
	private Vector2 tp;
	private Collider2D col;
	private SpriteRenderer mySR;
	private CharParent charPS;
	private SoundManager soundM;

	private void Awake ()
	{
		mySR = gameObject.GetComponent<SpriteRenderer> ();
		soundM = GameObject.Find ("SoundManager").GetComponent<SoundManager> ();

		if (Game_FinishJudge.gamem == 0) {
			//画面スコアの初期化
			charPS = GameObject.Find ("CharParent_Score").GetComponent<CharParent> ();
		} else {
			// Photon player IDs start at 1, so player 1 controls the object tagged My_0, player 2
			// controls My_1, and so on.
			if (tag == ("My_" + (PhotonNetwork.player.ID - 1))) {
				photonView.RequestOwnership ();
			}

			if (tag == "My_0") {
				//画面スコアの初期化
				charPS = GameObject.Find ("CharParent_Score0").GetComponent<CharParent> ();
			} else if (tag == "My_1") {
				//画面スコアの初期化
				charPS = GameObject.Find ("CharParent_Score1").GetComponent<CharParent> ();
			} else if (tag == "My_2") {
				//画面スコアの初期化
				charPS = GameObject.Find ("CharParent_Score2").GetComponent<CharParent> ();
			} else if (tag == "My_3") {
				//画面スコアの初期化
				charPS = GameObject.Find ("CharParent_Score3").GetComponent<CharParent> ();
			}
		}
	}

	private void Update ()
	{
		//画面初期設定
		if (Game_FinishJudge.gamef == 0) {
			mySR.sprite = Chr [0];
			mySR.color = new Color (1f, 1f, 1f, 1f);
		}

		//スコア獲得待ち
		else if (Game_FinishJudge.gamef == 1) {
			//自キャラ操作
			if (GetComponent<PhotonView> ().isMine || Game_FinishJudge.gamem == 0) {
				if (myd > 0) {
					myvx = 0f;
				} else {
					tp = Camera.main.ScreenToWorldPoint (Input.mousePosition);

					//横位置補正
					myvx = Mathf.Max (-6f, Mathf.Min (tp.x * 100f - myx, 6f));
				}
				myx = myx + myvx;

				//横位置調整
				if (myx < -179f) {
					myx = -179f;
				}
				if (myx > 179f) {
					myx = 179f;
				}

				//位置設定
				transform.position = new Vector3 (myx / 100f, -0.72f, 0f);
			} else {
				//他キャラ補正
				myvx = transform.position.x * 100f - myx;
				myx = transform.position.x * 100f;
			}

			//自キャラの色設定
			if (myd > 0) { //弾が当たっている場合はダメージカウントを減らす
				// Each damaged frame advances anic: values 3..5 tint the sprite red and 0..2 show
				// it white, and the last frame (myd 0) is always white.
				myd = myd - 1;

				//アクションコマの設定
				anic = (anic + 1) % 6;

				//点滅表示
				if (anic < 3 || myd == 0) {
					mySR.color = new Color (1f, 1f, 1f, 1f);
				} else {
					mySR.color = new Color (1f, 0.25f, 0.25f, 1f);
				}

				//キャラ表現設定
				mySR.sprite = Chr [2];
			} else {
				//アクションコマの設定
				if (Mathf.Abs (myvx) < 0.01f) {
					anic = 0;
				} else {
					// anic / 3 is integer division, so frames 0..2 show Chr[0] and frames 3..5
					// show Chr[1]; standing still resets to Chr[0].
					anic = (anic + 1) % 6;
					if (Mathf.Sign (myvx) > 0f) {
						mySR.flipX = false;
					} else {
						mySR.flipX = true;
					}
				}

				//キャラ表現設定
				mySR.sprite = Chr [Mathf.FloorToInt (anic / 3)];
			}
		}

		//スコア獲得
		else if (Game_FinishJudge.gamef == 2) {
			//キャラ表現設定
			mySR.sprite = Chr [3];
		}

		//スコア獲得後
		else if (Game_FinishJudge.gamef == 3) {
			// Single-player always shows Chr[4]; online, every player whose score equals MaxSGet
			// gets Chr[3], including ties.
			if (Game_FinishJudge.gamem == 0) {
				mySR.sprite = Chr [4];
			} else if (score == GameObject.Find ("backg_0").GetComponent<Game_FinishJudge> ().MaxSGet ()) {
				//キャラ表現設定
				mySR.sprite = Chr [3];
			} else {
				//キャラ表現設定
				mySR.sprite = Chr [4];
			}
		}
	}

	//ゲーム状態初期化
	public void NumReset ()
	{
		//スコアリセット
		SSet (0, false);

		//情報リセット
		myvx = 0f;
		myd = 0;
		anic = 0;

		// Start slots: My_0 at -50 and My_1 at 50 face each other near the centre, while My_2 at
		// -150 and My_3 at 150 stand further out.
		if (gameObject.tag == "My_0") {
			//座標補正
			myx = -50f;

			//画面反転
			mySR.flipX = false;
		} else if (gameObject.tag == "My_1") {
			//座標補正
			myx = 50f;

			//画面反転
			mySR.flipX = true;
		} else if (gameObject.tag == "My_2") {
			//座標補正
			myx = -150f;

			//画面反転
			mySR.flipX = false;
		} else if (gameObject.tag == "My_3") {
			//座標補正
			myx = 150f;

			//画面反転
			mySR.flipX = true;
		}

		//位置設定
		transform.position = new Vector3 (myx / 100f, -0.72f, 0f);
	}

	//スコア取得
	public int SGet ()
	{
		return score;
	}

	//スコア変更
	public void SSet (int ns, bool plusf)
	{
		//スコア変更
		if (plusf) {
			score = score + ns;
		} else {
			score = ns;
		}

		//画面スコア変更
		// Scores are shown with at least three digits, e.g. 7 as "007".
		charPS.SetText (score.ToString ("D3"), 1f, 1f, 1f);
	}

	//ダメージカウント変更
	public void DamageSet (int nd)
	{
		myd = nd;
	}

	//通信関係
	public void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		// The reader must take values in the order they were written: score, then damage count.
		if (stream.isWriting) {
			//データ送信
			stream.SendNext (score);
			stream.SendNext (myd);
		} else {
			//データ受信
			score = (int)stream.ReceiveNext ();
			myd = (int)stream.ReceiveNext ();

			//画面スコア変更
			charPS.SetText (score.ToString ("D3"), 1f, 1f, 1f);
		}
	}

	public void OnOwnershipRequest (object[] viewAndPlayer)
	{
		PhotonView view = viewAndPlayer [0] as PhotonView;
		PhotonPlayer requestingPlayer = viewAndPlayer [1] as PhotonPlayer;

		if (view == null || requestingPlayer == null) {
			return;
		}

		Debug.Log ("OnOwnershipRequest(): Player " + requestingPlayer + " requests ownership of: " + view + ".");

		//自分の番号に対応するキャラのみ所有権を渡す
		if (view.gameObject.tag != ("My_" + (requestingPlayer.ID - 1))) {
			return;
		}

		// Ownership moves only when the tag matches the requester's ID minus one, the same rule
		// Awake uses when it requests.
		view.TransferOwnership (requestingPlayer.ID);
	}
}
