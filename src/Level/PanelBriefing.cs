/*
 * Brings a level's briefing in by tweening the panel to the origin with the shadow behind it, and
 * sends it back up to y 900 on hide. mainMenu.state BRIEFING, which show sets, is the guard: hide
 * and play return early in any other state.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

// A campaign level's briefing over the map: its number and the stars won so far; play loads the level
// (Map has set Level.levelIndex), close goes back to the map.
public class PanelBriefing : MonoBehaviour
{
	public exSpriteFont txtTitle;
	public GameObject[] stars;
	public exButtonText btPlay;
	public exButton btClose;
	MainMenu mainMenu;

	void Start()
	{
		btPlay.onClick += play;
		btClose.onClick += hide;
	}

	public void show(int levelNumber, MainMenu mainMenu)
	{
		this.mainMenu = mainMenu;
		mainMenu.state = MainMenuState.BRIEFING;
		SoundManager.playWindow();

		UILocalize title = txtTitle.GetComponent<UILocalize>();
		// The number must be set before SetKey, because SetKey relocalises at once; in the other
		// order the title would keep the previous number.
		title.replaceForXXX = levelNumber.ToString();
		title.SetKey("Level");

		// levelNumber is 1-based: level 3 reads stars[2], and with a count of 2 only star objects
		// 0 and 1 are shown.
		int count = Saves.curSaves.stars[levelNumber - 1];
		for(int i = 0; i < stars.Length; i++)
		{
			stars[i].SetActive(i < count);
		}

		mainMenu.backBgForPanels.showShadow();
		// This is paired with the -= in hide, so a click on the shadow closes the briefing like
		// the close button.
		mainMenu.backBgForPanels.mouseInteractive.onClick += hide;
		Vector3 pos = new Vector3(0, 0, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutBack));
	}

	public void hide(object sender, EventArgs e)
	{
		if(mainMenu.state != MainMenuState.BRIEFING)
		{
			return;
		}
		SoundManager.playWindow();
		mainMenu.state = MainMenuState.MAP;
		mainMenu.backBgForPanels.hideShadow();
		mainMenu.backBgForPanels.mouseInteractive.onClick -= hide;
		Vector3 pos = new Vector3(0, 900, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos));
	}

	void play(object sender, EventArgs e)
	{
		if(mainMenu.state != MainMenuState.BRIEFING)
		{
			return;
		}
		SoundManager.playClick();
		// NONE before loading makes hide and any repeated play click return early while the scene
		// loads.
		mainMenu.state = MainMenuState.NONE;
		LoadingPanel.instance.loadLevel("fon1");
	}
}
