/*
 * Spawns falling items as children of this object while gamef is 1, using per-stage tables that
 * Game_FinishJudge.StageLoad copies into the static settings. In each waitt-frame cycle a type 1
 * item may drop halfway through, and a type 0 item always drops at the end.
 */
using UnityEngine;

//落ちてくるエサや毒を生成するためのもの
public class Game_ItemBorn : Photon.MonoBehaviour, IPunObservable {
	/// <summary>
	/// Each table holds ten entries, one per stage index from 0 to 9.
	/// </summary>
	public static int[] b_timer		=       {40, 40, 40, 60, 60, 30, 10,40 , 60, 90};
	public static int[] b_mscore	=       {10, 15, 20, 40, 45, 50, 13, 40 , 65,120};
	public static float[] b_speedl	=       {1.5f, 2f, 1.5f,  3f,  2f,  1f,4.5f,   2f,  1f, 1.5f};
	public static int[] b_speedr	=       { 1,   1,   3,    1,   5,   1,  1,   5,  15, 11};
	public static int[] b_waitt		=       {90,   70,  60,  60,  60,  20, 40 ,  45,  45,  40};
	public static int[] b_oldw		=       {15,   15,  15,  20,  20,  15, 20,   25,  20,  20};
	public static int[] b_ebir		=       {0,     0,   8,   8,   5,   5,  5,    2,   5,  10};
	public static int mscore = 0;
	public static float speedl;
	public static int speedr;
	public static int waitt;
	public static int oldw;
	public static int ebir = 0;
	public static int itt = 0;
	public static float itox = 0;
	GameObject itemPR;
	GameObject itemC;
	Vector3 pos;

	void Update () {
		if (Game_FinishJudge.gamef == 1) {
			itt++;
			// For stage 2 (waitt 60, ebir 8) there is a 1 in 8 chance of a type 1 item at frame 30
			// and a sure type 0 item at frame 60; ebir 0 disables type 1.
			if (itt == Mathf.Floor (waitt / 2)) {
				if (ebir > 0 && Random.Range (0, ebir) == 0) {
					itemPR = Resources.Load ("Prefabs/Item") as GameObject;
					itemC = Instantiate (itemPR);
					itemC.transform.parent = transform;
					itemC.GetComponent<Game_ItemMove> ().IBorn (1);
				}
			} else if (itt >= waitt) {
				itemPR = Resources.Load ("Prefabs/Item") as GameObject;
				itemC = Instantiate (itemPR);
				itemC.transform.parent = transform;
				itemC.GetComponent<Game_ItemMove> ().IBorn (0);
				itt = 0;
			}
		}
	}

	//子要素全ての削除
	public void DestroyItems(){
		// Destroy takes effect only after the current frame's updates, so childCount stays
		// constant and the indexed loop reaches every child.
		for (int i = 0; i < transform.childCount; i++) {
			Destroy (transform.GetChild (i).gameObject);
		}
	}

	//オンライン通信用
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
		//送信の処理
		if (stream.isWriting) {
			stream.SendNext (itt);
			stream.SendNext (itox);
		} else {//受信の処理
			itt = (int)stream.ReceiveNext ();
			itox = (float)stream.ReceiveNext ();
		}
	}
}
