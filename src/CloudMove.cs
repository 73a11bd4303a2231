/*
 * Scrolls a cloud sprite left 0.005 units per frame, wrapping from below -2.16 to 2.16, and swaps
 * between two sprites every 20 frames.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour {
	public Sprite[] Chr;
	public int anic = 0;
	float clx, cly, clz;
	SpriteRenderer clSR;

	// Use this for initialization
	void Start (){
		clSR = gameObject.GetComponent<SpriteRenderer> ();
	}

	// Update is called once per frame
	void Update () {
		clx = transform.position.x;
		cly = transform.position.y;
		clz = transform.position.z;

		clx = clx - 0.005f;
		if (clx < -2.16f) {
			clx = 2.16f;
		}
		transform.position = new Vector3 (clx, cly, 0);

		// anic runs 0 to 39, so Chr needs at least two sprites.
		anic = (anic + 1) % 40;
		switch (anic) {
		case 0:
			clSR.sprite = Chr [0];
			break;
		case 20:
			clSR.sprite = Chr [1];
			break;
		};
	}
}
