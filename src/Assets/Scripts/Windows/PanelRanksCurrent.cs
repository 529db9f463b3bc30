/*
 * Slides the current-rank panel in to the main menu's left bound and back out to x = -1300 with
 * HOTween, and opens the statistics panel when the name background or the rank clip is clicked.
 * Both clickables share the same handlers, which tint the rank text while pressed and restore it
 * on mouse-out or release. Whenever the rank text or the max-storeys text is re-laid out by its
 * autosize component, setPositions resizes the name background and recenters the rank text. show
 * stores the MainMenu that the click, onShow and onHideComplete later rely on.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class PanelRanksCurrent : MonoBehaviour {
	public exSpriteFont txtRank;
	public MovieClip mcCurrentRank;
	public Transform bgName;
	private MainMenu mainMenu;
	public PanelStatistic panelStatistic;
	public PanelMaxStoreys panelMaxStoreys;
	private Action onHideFunc;
	// Use this for initialization
	void Start () {

		bgName.GetComponent<MouseInteractive>().onClick += HandleonClick;
		mcCurrentRank.GetComponent<MouseInteractive>().onClick += HandleonClick;
		
		bgName.GetComponent<MouseInteractive>().onMouseDown += HandleonMouseDown;
		mcCurrentRank.GetComponent<MouseInteractive>().onMouseDown += HandleonMouseDown;

		bgName.GetComponent<MouseInteractive>().onMouseOut += HandleonMouseOut;
		mcCurrentRank.GetComponent<MouseInteractive>().onMouseOut += HandleonMouseOut;

		// Release goes to the mouse-out handler as well, so letting go of a press restores the
		// same tint as leaving the control.
		bgName.GetComponent<MouseInteractive>().onMouseUp += HandleonMouseOut;
		mcCurrentRank.GetComponent<MouseInteractive>().onMouseUp += HandleonMouseOut;

		// These callbacks are assigned with = rather than added with +=, so any callback already
		// set on these autosize components is replaced.
		txtRank.GetComponent<exSpriteFontAutoSize>().OnAfterProcessText = onRankNameChange;
		panelMaxStoreys.txtMaxStoreys.GetComponent<exSpriteFontAutoSize>().OnAfterProcessText = onRankNameChange;

	
	}

	void onRankNameChange(){
		setPositions();

	}

	/// <summary>
	/// Turning off both MouseInteractive components stops clicks and tint changes until
	/// enableButton runs.
	/// </summary>
	public void disableButton(){
		bgName.GetComponent<MouseInteractive>().enabled = false;	
		mcCurrentRank.GetComponent<MouseInteractive>().enabled = false;	
	}

	public void enableButton(){
		bgName.GetComponent<MouseInteractive>().enabled = true;	
		mcCurrentRank.GetComponent<MouseInteractive>().enabled = true;	
	}

	void HandleonMouseOut (object sender, EventArgs e)
	{
		Utilites.setColor(txtRank, new Color(251f/255f,217f/255f,76f/255f));
	}
	
	void HandleonMouseDown (object sender, EventArgs e)
	{
		Utilites.setColor(txtRank, new Color(255f/255f,177f/255f,0f/255f));
	}

	void HandleonClick (object sender, EventArgs e)
	{
		// Clicks are ignored while the map is animating; before show has run, mainMenu is null and
		// the click goes through.
		if(mainMenu != null && mainMenu.map.isAnimation)
			return;

		panelStatistic.show(mainMenu);
		SoundManager.playClick();
	}

	
	/// <summary>
	/// A rank index of -1 makes show do nothing; otherwise the menu stays in ANIMATION until onShow
	/// sets it back to MAP after the 0.5 s delay plus 0.5 s slide.
	/// </summary>
	public void show(MainMenu mainMenu){
		if(Saves.curSaves.getRangIndex() == -1)
			return;
		
		this.mainMenu = mainMenu;
		this.mainMenu.state = MainMenuState.ANIMATION;

		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(mainMenu.leftBound.x);

		HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", pos).Delay(0.5f).OnComplete(onShow));

		// Layout runs at once rather than on tween completion, so the widths are already right
		// while the panel slides in.
		setPositions();
		
	}


	void setPositions(){
		panelMaxStoreys.SetPositions();
		// The panel is the rank text width plus 10, but never narrower than the storeys background
		// minus 15: with text 100 and background 150, the width is max(110, 135) = 135, bgName
		// goes to 135 - 180 = -45, and the text goes to round(170 + 35/2) = 188.
		float panelWidth = txtRank.boundingRect.width + 10f;
		float maxStoreyWidth = panelMaxStoreys.bgWidth - 15f;

		if(panelWidth < maxStoreyWidth)
			panelWidth = maxStoreyWidth;

		float shiftBgName = panelWidth - 1f*180f;
		Utilites.setLocalPosX(bgName, shiftBgName);
		
		float rankWidth = txtRank.boundingRect.width;
		float rankTextStartPos = Mathf.RoundToInt(1f*170f + (panelWidth - rankWidth)/2);

		Utilites.setLocalPosX(txtRank.transform, rankTextStartPos);
	}

	
	private void onShow(){
		mainMenu.map.onRankPanelHide();
		mainMenu.state = MainMenuState.MAP;
	}


	public void hide(Action onc){
		onHideFunc = onc;

		Vector3 pos = transform.localPosition;
		pos.x =  -1300;

		// Killing tweens first stops a show tween that is still running from completing and
		// calling onShow after the hide has started.
		HOTween.Kill(transform);
		HOTween.To(transform, 0.5f, new TweenParms().Prop("localPosition", pos).OnComplete(onHideComplete));

		HandleonMouseOut(null, null);

	}	
	
	/// <summary>
	/// The stored callback runs first; the state is reset to MAP only if show has ever supplied a
	/// MainMenu.
	/// </summary>
	private void onHideComplete(){
		if(onHideFunc != null)
			onHideFunc();

		if(mainMenu != null)
			mainMenu.state = MainMenuState.MAP;
	}




}
