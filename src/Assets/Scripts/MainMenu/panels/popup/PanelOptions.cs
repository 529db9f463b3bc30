/*
 * Options popup with music and sound sliders and an About sub-panel. initialize must run first: it
 * stores the menu, wires the buttons, loads slider values from Saves.curSaves and hides both
 * sign-out buttons. show and hide slide the panel to and from MENU state. While About is open
 * (state 1), hide closes only About. Update pushes slider values to the SoundManager sources only
 * in OPTIONS state, but copies them into the save every frame.
 */
using UnityEngine;
using System;
using Prime31;
using Holoville.HOTween;

public class PanelOptions : MonoBehaviour {
	public int state; //0 -options , 1-about
	public PanelAbout panelAbout;
	public exButton btAbout;
	public exButton btClose;
	public Slider sliderMusic;
	public Slider sliderSound;
	MainMenu mainMenu;
	public MouseInteractive btAchSignOut;
	public MouseInteractive btFbSignOut;
	bool isLoginFacebook;

	public void initialize (MainMenu menu) {
		mainMenu=menu;
		btAbout.onClick +=	HandleBtAboutonClick;
		btClose.onClick+=hide;
		sliderMusic.val=Saves.curSaves.musicVol;
		sliderSound.val=Saves.curSaves.soundVol;

		btAchSignOut.gameObject.SetActive(false);
		btFbSignOut.gameObject.SetActive(false);
	}

	void sessionOpenedEvent () {
		Debug.Log("FB Login success");
		isLoginFacebook=true;
	}

	void loginFailedEvent (P31Error error) {
		Debug.Log("FB Login success");
		isLoginFacebook=false;
	}

	void HandleBtFbSignOutonClick (object sender, EventArgs e)
	{
		isLoginFacebook=false;
	}

	public void show (object sender, EventArgs e) {
		if (mainMenu.state==MainMenuState.MENU) {
			SoundManager.playWindow();
			mainMenu.state=MainMenuState.OPTIONS;
			mainMenu.backBg.showShadow();
			Vector3 v=new Vector3(0,-1,transform.position.z);
			HOTween.To(transform,  0.7f, new TweenParms().Prop("position", v).Ease(EaseType.EaseOutBack));
			mainMenu.backBg.mouseInteractive.onClick+=hide;
		}
	}
	
	public void hide (object sender , EventArgs e) {
		// With About open, this call closes only About and leaves options open.
		if (state==1) {
			panelAbout.hide(sender,e);

			return;
		}
		Saves.save();
		mainMenu.btOptions.GetComponent<BtOptions>().spinClose();

		mainMenu.state=MainMenuState.MENU;
		mainMenu.backBg.hideShadow();
		Vector3 v=new Vector3(0,800,transform.position.z);
		HOTween.To(transform,  0.7f, new TweenParms().Prop("position", v));
		mainMenu.backBg.mouseInteractive.onClick-=hide;
	}

	void HandleBtAboutonClick (object sender, EventArgs e){

		// About opens only when not in debug mode.
		if (!Utilites.isDebug) {
			state=1;
			panelAbout.show(this);
		}
	}

	void Update () {
		if (SoundManager.instance!=null &&
		    mainMenu!=null && mainMenu.state==MainMenuState.OPTIONS) {
			if (SoundManager.instance.audioSrcMusic!=null) {
				SoundManager.instance.audioSrcMusic.volume=sliderMusic.val;
			}
			if (SoundManager.instance.audioSrcSounds!=null) {
				SoundManager.instance.audioSrcSounds.volume=sliderSound.val;
			}
		}
		// Runs even while the panel is hidden; the values reach disk through Saves.save in hide.
		if (Saves.curSaves!=null) {
			Saves.curSaves.musicVol=sliderMusic.val;
			Saves.curSaves.soundVol=sliderSound.val;
		}
	}
}
