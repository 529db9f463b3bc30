using UnityEngine;
using System;
using Holoville.HOTween;

// The options gear in the menu's corner: it turns one way when pressed and back when the options close.
public class BtOptions : MonoBehaviour {
	void Start () {
		GetComponent<MouseInteractive>().onClick += spinOpen;
	}

	void spinOpen (object sender, EventArgs e) {
		spin(-180);
	}

	public void spinClose () {
		spin(180);
	}

	void spin (float angle) {
		HOTween.Kill(transform);
		transform.localRotation = Quaternion.identity;
		HOTween.To(transform, 0.7f, new TweenParms().Prop("localRotation", new Vector3(0, 0, angle)).Ease(EaseType.EaseOutBack));
	}
}
