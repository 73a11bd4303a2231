using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Logo timer: fade in at frame 1, fade out at 200, title at 240.
/// </summary>
public class RogoTimer : MonoBehaviour
{
	private int rogocnt;

	private void Start ()
	{
		//初期化
		rogocnt = 0;
	}

	// Update is called once per frame
	void Update ()
	{
		//カウント
		rogocnt++;

		//ロゴカウント
		if (rogocnt == 1) {
			//カーテン格納
			FadeChange.isFadeIn = true;
		} else if (rogocnt == 200) {
			//カーテン展開
			FadeChange.isFadeOut = true;
		} else if (rogocnt == 240) {
			//シーン遷移
			SceneManager.LoadScene ("title");
		}
	}
}
