/*
 * Slides the achievements panel down onto the map and back up, using MainMenu.state as a lock.
 * show runs only from MAP and sets ANIMATION, which stays in place while the panel is up; onHide
 * restores MAP. An item is gold when its towerPointsAch slot is above zero and grey otherwise. The
 * backdrop's click-to-close handler is attached only after the slide-in ends and is removed in
 * hide.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

// The achievements over the map: every achievement's name, lit once earned, and how many are earned.
public class PanelAchievements : MonoBehaviour {
	public exSpriteFont txtCount;
	public exSpriteFont[] txtItems;
	public exButtonText btClose;
	private MainMenu mainMenu;

	public void initialize(MainMenu mainMenu){
		this.mainMenu = mainMenu;
		btClose.onClick += hide;
	}

	public void show(){
		if(mainMenu.state != MainMenuState.MAP)
			return;

		mainMenu.state = MainMenuState.ANIMATION;
		SoundManager.playWindow();

		List<int> opened = Saves.curSaves.towerPointsAch;
		for(int i = 0; i < txtItems.Length; i++){
			txtItems[i].GetComponent<UILocalize>().SetKey("Achievement" + (i + 1));
			// i < opened.Count covers a saved list that is shorter than the number of items.
			bool isOpened = i < opened.Count && opened[i] > 0;
			Utilites.setColor(txtItems[i], isOpened ? new Color(251f/255f, 217f/255f, 76f/255f) : new Color(0.5f, 0.5f, 0.5f));
		}
		txtCount.text = Achivements.totalOpened() + "/" + Achivements.TOTAL_ACHIEVEMENTS;

		// Resets x before the tween so the panel slides straight down to the centre.
		Utilites.setPosX(transform, 0);
		mainMenu.backBgForPanels.showShadow();

		Vector3 pos = new Vector3(0, 0, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutBack).OnComplete(onShow));
	}

	private void onShow(){
		mainMenu.backBgForPanels.mouseInteractive.onClick += hide;
	}

	public void hide(object sender, EventArgs e){
		SoundManager.playWindow();
		mainMenu.backBgForPanels.hideShadow();
		mainMenu.backBgForPanels.mouseInteractive.onClick -= hide;

		Vector3 pos = new Vector3(0, 900f, transform.position.z);
		HOTween.To(transform, 0.7f, new TweenParms().Prop("position", pos).OnComplete(onHide));
	}

	private void onHide(){
		mainMenu.state = MainMenuState.MAP;
	}
}
