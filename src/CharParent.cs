/*
 * Draws a string as a row of CharChip sprites under this object, one child per character, all
 * tinted with the given colour; ClrText removes every child.
 */
using UnityEngine;

public class CharParent : MonoBehaviour {
	private static string _decode =
		" !\"#$%&'()*+,-./0123456789:;<=>?@" +
		"ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`" +
		"｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻ" +
		"ｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛ" +
		"ﾜﾝﾞﾟ";

	/// <summary>
	/// Child N shows character N: existing children are reused in order, and only characters beyond
	/// the child count get a new CharChip, placed 0.08 local units apart, so "TIME:" puts chips at
	/// x 0 to 0.32.
	/// </summary>
	public void SetText(string text, float tr, float tg, float tb){
		int num = 0;
		foreach (char ct in text) {
			GameObject go = null;
			if (num < transform.childCount) {
				go = transform.GetChild (num).gameObject;
			} else {
				go = GameObject.Instantiate (Resources.Load ("Prefabs/CharChip") as GameObject);
				go.transform.parent = transform;
				go.transform.localPosition = new Vector3 (num * 0.01f * 8, 0, 0);
				go.transform.localScale = new Vector3 (0.01f, 0.01f, 0.01f);
			}
			// IndexOf returns the character's position in the table above, or -1 if the character
			// is not in it.
			go.GetComponent<CharChip> ().SetChar (_decode.IndexOf (ct));
			go.GetComponent<SpriteRenderer> ().color = new Color (tr, tg, tb, 1);
			num++;
		}
	}

	public void ClrText(){
		//子オブジェクトを全削除
		foreach (Transform child in gameObject.transform) {
			Destroy(child.gameObject);
		}
	}

}
