using UnityEngine;
using System;
using Holoville.HOTween;

// The "about" page, slid over the options panel; a click on it (or the options' close) slides it back.
public class PanelAbout : MonoBehaviour {
	PanelOptions owner;
	Vector3 hidePos;

	void Start () {
		hidePos = transform.localPosition;
		GetComponent<MouseInteractive>().onClick += hide;
	}

	public void show (PanelOptions owner) {
		this.owner = owner;
		SoundManager.playWindow();
		Vector3 v = new Vector3(0, 0, hidePos.z);
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", v).Ease(EaseType.EaseOutBack));
	}

	public void hide (object sender, EventArgs e) {
		if (owner == null || owner.state != 1) {
			return;
		}
		owner.state = 0;
		SoundManager.playWindow();
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", hidePos));
	}
}
