/*
 * Generic modal info panel. Start hooks the close and OK buttons when they are assigned, records
 * the backdrop's alpha and deactivates the object, so it starts hidden. show activates it at z
 * -94, grows the panel from half to full scale while fading it in, and fades the backdrop up to
 * the recorded alpha. OK stays disabled until the scale tween ends. hide reverses this over 0.3 s,
 * and only when the backdrop fade ends is the object deactivated and isShow cleared.
 */
using UnityEngine;
using Holoville.HOTween ;
using System;

public class PanelInfo : MonoBehaviour {
	public exSprite bg;
	public exSprite panel;
	public exButton btClose;
	public MouseInteractive btOk;
	public exSpriteFont txtName;

	public float deafultAlpha;

	private bool _isShow;

	public bool isShow {
		get {
			return _isShow;
		}
	}

	private void Start () {
		if (btClose!=null) {
			btClose.onClick+=hide;
		}
		if (btOk!=null) {
			btOk.onClick+=hide;
			btOk.enabled=false;
		}

		// Read here because show later overwrites bg.color with full transparency.
		deafultAlpha=bg.color.a;

		gameObject.SetActive(false);
	}

	public void  show() {
		_isShow=true;
		gameObject.SetActive(true);

		transform.position=new Vector3(0, 0, -94 );

		// Starts almost invisible; onCompleteShow sets alpha 1 so the panel ends fully opaque.
		panel.GetComponent<AlphaController>().setAlpha(0.01f);
		panel.transform.localScale=new Vector3(0.5f ,0.5f, 1);
		HOTween.To(panel.transform,  0.5f, new TweenParms().Prop("localScale", new Vector3(1,1,1))
		                                          .OnComplete(onCompleteShow)
		                                          .Ease(EaseType.EaseOutBack));
		panel.GetComponent<AlphaController>().show(0.5f);

		bg.color=new Color(0,0,0,0);
		HOTween.To( bg, 0.2f, new TweenParms().Prop("color",new Color(0,0,0,deafultAlpha)));
	}
	void onCompleteShow() {
		if (btOk!=null) {
			btOk.enabled=true;
		}
		panel.GetComponent<AlphaController>().setAlpha(1);
		
	}
	
	void hide(object sender ,EventArgs e) {
		hide();
	}
	public void  hide() {
		// OK is disabled at once so it cannot fire again while the panel closes.
		if (btOk!=null) {
			btOk.enabled=false;
		}
		
		HOTween.To(panel.transform,  0.3f, new TweenParms().Prop("localScale", new Vector3(0.5f ,0.5f, 1))
		          );
		panel.GetComponent<AlphaController>().hide(0.3f);
		
		HOTween.To(bg, 0.3f, new TweenParms().Prop("color",new Color(0,0,0,0)).OnComplete(onCompleteHide));
	}
	void onCompleteHide() {
		_isShow=false;
		gameObject.SetActive(false);
	}
}
