using UnityEngine;
using System;
using Holoville.HOTween;

// "Are you sure?": the caller adds its own handler to btYes; yes and no both close the panel.
public class PanelYesNo : MonoBehaviour {
	public exButton btYes;
	public exButton btNo;
	public bool isShow;

	void Start () {
		btYes.onClick += hide;
		btNo.onClick += hide;
	}

	public void show(){
		isShow = true;
		gameObject.SetActive(true);
		SoundManager.playWindow();

		transform.localScale = new Vector3(0.5f, 0.5f, 1);
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutBack));
	}

	public void hide(object sender, EventArgs e){
		isShow = false;
		gameObject.SetActive(false);
	}
}
