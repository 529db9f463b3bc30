using UnityEngine;
using System;
using Holoville.HOTween;

// A challenge level's card (state 1 while shown): its number and whether it is won; play loads the challenge
// (the caller has set Level.levelIndex and Level.isChallenge), close goes back to the map or the challenge tower.
public class PanelChallenge : MonoBehaviour
{
	public int state;
	public exSpriteFont txtTitle;
	public GameObject iconWon;
	public exButtonText btPlay;
	public exButton btClose;
	MainMenu mainMenu;
	bool fromMap;

	void Start()
	{
		btPlay.onClick += play;
		btClose.onClick += hide;
	}

	public void show(int levelNumber, MainMenu mainMenu, bool fromMap)
	{
		this.mainMenu = mainMenu;
		this.fromMap = fromMap;
		// state 1 marks the card as open. Both buttons do nothing unless it is 1.
		state = 1;
		mainMenu.state = MainMenuState.CHALLENGE;
		SoundManager.playWindow();

		UILocalize title = txtTitle.GetComponent<UILocalize>();
		title.textRight = levelNumber.ToString();
		title.SetKey("Challenge level");
		// Indexed from 0 for levels numbered from 1. Any star at all counts as won.
		iconWon.SetActive(Saves.curSaves.starsChallenge[levelNumber - 1] > 0);

		Vector3 pos = new Vector3(0, 0, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutBack));
	}

	public void hide(object sender, EventArgs e)
	{
		if(state != 1)
		{
			return;
		}
		state = 0;
		SoundManager.playWindow();
		// Returns to whichever screen opened the card.
		mainMenu.state = fromMap ? MainMenuState.MAP : MainMenuState.CHALLENGE_SELECT;
		Vector3 pos = new Vector3(0, 900, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos));
	}

	void play(object sender, EventArgs e)
	{
		if(state != 1)
		{
			return;
		}
		SoundManager.playClick();
		// Cleared before loading so that repeated clicks can't start a second load.
		state = 0;
		mainMenu.state = MainMenuState.NONE;
		LoadingPanel.instance.loadLevel("fon1");
	}
}
