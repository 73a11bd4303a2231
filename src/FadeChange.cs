using UnityEngine;

/// <summary>
/// The curtain on each scene: it starts covered, isFadeIn clears it and isFadeOut covers it again,
/// each in 30 frames, so the callers' loads 40 to 45 frames later find it closed.
/// </summary>
public class FadeChange : MonoBehaviour
{
	public static bool isFadeIn = false;
	public static bool isFadeOut = false;
	private float alfa;
	private SpriteRenderer fadeSR;

	private void Start ()
	{
		//カーテンを閉じた状態で開始
		fadeSR = GetComponent<SpriteRenderer> ();
		alfa = 1f;
		fadeSR.color = new Color (0f, 0f, 0f, alfa);
	}

	private void Update ()
	{
		//カーテン展開を優先
		if (isFadeOut) {
			isFadeIn = false;
			alfa = alfa + 1f / 30f;
			if (alfa >= 1f) {
				alfa = 1f;
				isFadeOut = false;
			}
		} else if (isFadeIn) {
			//カーテン格納
			alfa = alfa - 1f / 30f;
			if (alfa <= 0f) {
				alfa = 0f;
				isFadeIn = false;
			}
		}
		fadeSR.color = new Color (0f, 0f, 0f, alfa);
	}
}
