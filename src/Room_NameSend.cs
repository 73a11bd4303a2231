/*
 * Creates or joins an online room named by the text field, then shows the room status. NSend
 * creates a four-player room in roomc and joins a room by name in other scenes. Photon callbacks
 * then update the player count, show the local colour from the player ID and play sounds. A
 * joining player who sees anyone leave also leaves and returns to psel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Room_NameSend : Photon.MonoBehaviour
{
	private string name;
	private InputField nameIF;
	private Text mcountT;
	private Text pnumT;

	private SoundManager soundM;

	private void Start ()
	{
		//コンポーネント取得
		nameIF = GameObject.Find ("NameSpace").GetComponent<InputField> ();

		mcountT = GameObject.Find ("MCount").GetComponent<Text> ();
		pnumT = GameObject.Find ("PNum").GetComponent<Text> ();

		//効果音操作パーツの取得
		soundM = GameObject.Find ("SoundManager").GetComponent<SoundManager> ();
	}

	//オンライン開始:inputから呼ばれるので注意
	public void NSend ()
	{
		//接続されていなかったら
		if (PhotonNetwork.inRoom == false) {
			//名前が空でなかったら
			if (nameIF.text != string.Empty) {
				// The room name is the typed text, so joiners must type the same name the creator
				// used.
				if (SceneManager.GetActiveScene ().name == "roomc") {
					//部屋の作成
					PhotonNetwork.CreateRoom (nameIF.text, new RoomOptions () { maxPlayers = 4 }, null);
				} else {
					//部屋に入る
					PhotonNetwork.JoinRoom (nameIF.text);
				}
			} else { //空だったら
				soundM.sePlay (3, 0.75f); //効果音再生
			}
		}
	}

	//オンラインのCreateRoom成功:親
	public void OnCreatedRoom ()
	{
		// Runs only for the creator, who is player 1 and so takes the first colour.
		mcountT.text = "参加人数 : " + PhotonNetwork.room.PlayerCount + "/" + PhotonNetwork.room.MaxPlayers + "人";
		pnumT.text = "あなたは「アカ」のキッコーマソです";
		soundM.sePlay (1, 0.75f); //効果音再生
	}

	//オンラインのCreateRoom失敗:親
	public void OnPhotonCreateRoomFailed ()
	{
		soundM.sePlay (3, 0.75f); //効果音再生
	}

	//オンラインの入室者変化:親
	private void OnPhotonPlayerConnected (PhotonPlayer newPlayer)
	{
		mcountT.text = "参加人数 : " + PhotonNetwork.room.PlayerCount + "/" + PhotonNetwork.room.MaxPlayers + "人";
		soundM.sePlay (1, 0.75f); //効果音再生
	}

	//オンラインのJoinRoom成功:子＋親
	public void OnJoinedRoom ()
	{
		// Photon calls this for the creator too, so the roomc check keeps the text set by
		// OnCreatedRoom; joiners with IDs 2..4 get the other colours.
		if (SceneManager.GetActiveScene ().name != "roomc") {
			mcountT.text = "しばらくお待ちください…";

			switch (PhotonNetwork.player.ID) {
			case 2:
				pnumT.text = "あなたは「キイロ」のキッコーマソです";
				break;
			case 3:
				pnumT.text = "あなたは「アオ」のキッコーマソです";
				break;
			case 4:
				pnumT.text = "あなたは「ミドリ」のキッコーマソです";
				break;
			}

			soundM.sePlay (1, 0.75f); //効果音再生
		}
	}

	//オンラインのJoinRoom失敗:子＋親
	public void OnPhotonJoinRoomFailed ()
	{
		soundM.sePlay (3, 0.75f); //効果音再生
	}

	//オンラインの切断:子＋親
	private void OnPhotonPlayerDisconnected (PhotonPlayer otherPlayer)
	{
		if (SceneManager.GetActiveScene ().name != "roomc") {
			//通信を切る
			if (PhotonNetwork.inRoom) {
				PhotonNetwork.LeaveRoom ();
			}
			//効果音再生
			soundM.sePlay (2, 0.75f);

			//シーン遷移
			SceneManager.LoadScene ("psel");
		}
	}
}
