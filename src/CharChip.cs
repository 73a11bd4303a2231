using UnityEngine;

/// <summary>
/// One text chip of a CharParent: shows sprite charid of the 128-sprite sheet, in the order of
/// CharParent's table; -1 (a character not in the table) shows no sprite.
/// </summary>
public class CharChip : MonoBehaviour
{
	public Sprite[] Chr;

	//文字の設定:生成したフレームでも呼ばれる
	public void SetChar (int charid)
	{
		if (charid < 0) {
			GetComponent<SpriteRenderer> ().sprite = null;
		} else {
			GetComponent<SpriteRenderer> ().sprite = Chr [charid];
		}
	}
}
