/*
 * Moves the hint to a position and activates only the clouds whose name matches, replaying their
 * AlphaController show when the position changed noticeably; hiding parks it far away.
 */
using UnityEngine;

public class HintsCloud : MonoBehaviour {
	public GameObject[] clouds;

	public void show(string nm, Vector3 pos) {
		Vector3 prevPos = transform.localPosition;
		transform.localPosition = pos;

		foreach(GameObject cldObj in clouds) {
			cldObj.SetActive(cldObj.name == nm);
			if(cldObj.name == nm) {
				// Only a move of more than one unit on x or y replays the show, so calls at nearly
				// the same spot don't restart it.
				if(Mathf.Abs(prevPos.x - pos.x) > 1 || Mathf.Abs(prevPos.y - pos.y) > 1) {
					cldObj.GetComponent<AlphaController>().show(0.3f, null, true);
				}
			}
		}
	}

	public void hide() {
		transform.localPosition = new Vector3(2000, 2000, transform.localPosition.z);
	}

}
