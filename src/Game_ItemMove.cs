/*
 * Moves one falling item: IBorn picks its x, speed and sprite, Update drops it each play frame,
 * and OnTriggerStay2D applies its effect to the first player it touches. Positions are kept in
 * hundredths of a world unit and scaled by 0.01 when applied.
 */
using UnityEngine;

//エサや毒を落とすためのもの
public class Game_ItemMove : Photon.MonoBehaviour {
	public int itn = 0;
	public float itx = 0;
	public float ity = 0;
	public float its = 0;
	public bool itg;
	public Sprite[] Chr;
	float fr;
	Vector2 tp;
	Collider2D col;
	SpriteRenderer itSR;
	SoundManager soundM;
	GameObject[] myObj = new GameObject[4];

	/// <summary>
	/// Called right after Instantiate; it caches the player objects and SoundManager that
	/// OnTriggerStay2D uses.
	/// </summary>
	public void IBorn(int num){
		itSR = gameObject.GetComponent<SpriteRenderer> ();
		myObj [0] = GameObject.Find ("My_0");
		myObj [1] = GameObject.Find ("My_1");
		myObj [2] = GameObject.Find ("My_2");
		myObj [3] = GameObject.Find ("My_3");
		soundM = GameObject.Find ("SoundManager").GetComponent<SoundManager>();
		if (Game_FinishJudge.gamem == 0) {
			if (num == 0) {
				//アイテム0の場合はMy_0のx座標から40以上、oldw*8未満離れた位置に生成
				do {
					// Integer Random.Range excludes 196, so itx runs from -195 to 195. With oldw
					// 15, a type 0 item lands at least 40 and under 120 units from player 0's
					// centre.
					itx = Random.Range (-195, 196);
					fr = Mathf.Abs (myObj [0].transform.position.x * 100 + 20 - (itx + 4));
				} while (!(fr >= 40 && fr < Game_ItemBorn.oldw * 8));
			} else {
				//アイテム1の場合は前のアイテムのx座標から80未満の位置に生成
				do {
					itx = Random.Range (-195, 196);
					// The +4 terms cancel, leaving the plain distance from the previous item's x.
					fr = Mathf.Abs (Game_ItemBorn.itox + 4 - (itx + 4));
				} while (!(fr < 80));
			}
		} else {
			itx = Random.Range (-195, 196);
		}
		//itxの位置をGame_ItemBornのitoxに反映
		Game_ItemBorn.itox = itx;

		itn = num;
		ity = 124;
		// With speedr 15 and speedl 1, the speed is 0 to 14 quarters plus 1, so 1 to 4.5 units per
		// frame; with speedr 1 it is always speedl.
		its = Random.Range (0, Game_ItemBorn.speedr) / 4f + Game_ItemBorn.speedl;
		itg = false;
		itSR.sprite = Chr [itn];
		transform.position = new Vector3 (itx * 0.01f, ity * 0.01f, 0);
	}

	void Update () {
		if (Game_FinishJudge.gamef == 1) {
			// The bottom check runs before the move, so the item moves once more after passing
			// -96.
			if (ity < -96) {
				Destroy (gameObject);
			}
			ity -= its;
			transform.position = new Vector3 (itx * 0.01f, ity * 0.01f, 0);
			if (itg) {
				Destroy (gameObject);
			}
		}
	}
	void OnTriggerStay2D(Collider2D col){
		// itg lets the effect apply only once while the trigger keeps firing during overlap;
		// Update then destroys the item.
		if (Game_FinishJudge.gamef == 1 && !itg) {
			if (col.gameObject.tag == "My_0" || col.gameObject.tag == "My_1" || col.gameObject.tag == "My_2" || col.gameObject.tag == "My_3") {
				if (col.gameObject.tag == "My_0") {
					if (itn == 0) {
						soundM.sePlay (4, 0.75f);
						myObj [0].GetComponent<Game_MyCtrl> ().SSet (1, true);
					} else {
						soundM.sePlay (5, 0.75f);
						myObj [0].GetComponent<Game_MyCtrl> ().DamageSet (90);
					}
				}
				if (col.gameObject.tag == "My_1") {
					if (itn == 0) {
						soundM.sePlay (4, 0.75f);
						myObj [1].GetComponent<Game_MyCtrl> ().SSet (1, true);
					} else {
						soundM.sePlay (5, 0.75f);
						myObj [1].GetComponent<Game_MyCtrl> ().DamageSet (90);
					}
				}
				if (col.gameObject.tag == "My_2") {
					if (itn == 0) {
						soundM.sePlay (4, 0.75f);
						myObj [2].GetComponent<Game_MyCtrl> ().SSet (1, true);
					} else {
						soundM.sePlay (5, 0.75f);
						myObj [2].GetComponent<Game_MyCtrl> ().DamageSet (90);
					}
				}
				if (col.gameObject.tag == "My_3") {
					if (itn == 0) {
						soundM.sePlay (4, 0.75f);
						myObj [3].GetComponent<Game_MyCtrl> ().SSet (1, true);
					} else {
						soundM.sePlay (5, 0.75f);
						myObj [3].GetComponent<Game_MyCtrl> ().DamageSet (90);
					}
				}
				itg = true;
			}
		}
	}
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		//送信の処理
		if (stream.isWriting) {
			// Sends ity then itg; reads must keep that order.
			stream.SendNext (ity);
			stream.SendNext (itg);
		} else {//受信の処理
			ity = (float)stream.ReceiveNext ();
			itg = (bool)stream.ReceiveNext ();
		}
	}
}
