/*
 * Language picker popup. Start wires every language button and the close button, parks the panel
 * at y 800, and runs SetButtonByLanguage after the title text is processed. show works only from
 * MENU state: it dims the menu, slides the panel to y -1 and lets a backdrop click close it. hide
 * saves, restores MENU, slides the panel back and unhooks the backdrop. Picking another language
 * updates Languages and Localization, restyles the buttons and closes.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class PanelLanguage : MonoBehaviour {
	public exButton btClose;
	public MainMenu mainMenu;
	public exButton[] buttons;
	public exSpriteFontAutoSize txtTitle;
	public exButton menuLangButton;
	// Use this for initialization
	void Start () {
		for (int i=0; i<buttons.Length; i++) {
			buttons[i].onClick+=onLangClick;
		}

		btClose.onClick+=hide;

		transform.position=new Vector3(0,800,transform.position.z);
		txtTitle.OnAfterProcessText=SetButtonByLanguage;
	}

	/// <summary>
	/// Resets every button, then finds the child of "container" named after the current language.
	/// It swaps that button's textures and disables it, and copies its flag sprite onto the menu's
	/// language button.
	/// </summary>
	void SetButtonByLanguage () {
		for (int i=0; i<buttons.Length; i++) {
			exButton b=buttons[i];
			b.normalTexture="long_button";
			b.overTexture="long_buttonOver";
			b.enabled =true;
		}
		exButton button = transform.FindChild("container").FindChild(Localization.language).GetComponent<exButton>();
		button.overTexture="long_button";
		button.normalTexture="long_buttonOver";
		button.enabled=false;

		exSprite spr = button.transform.FindChild("flag").GetComponent<exSprite>();
		menuLangButton.GetComponent<exSprite>().SetSprite(spr.atlas,spr.index,false);

		//Change title

		String title = "Steampunk_title_english";
		if (Localization.language == "Russian") {
			title = "Steampunk_title_russian";
		} else if (Localization.language == "Polish") {
			title = "Steampunk_title_polish";
		}
		mainMenu.spTitle.SetSprite(mainMenu.spTitle.atlas , mainMenu.spTitle.atlas.GetIndexByName(title),false);
	}

	void onLangClick(object sender ,EventArgs e) {
		String language=(sender as exButton).name;
		// Picking the current language does nothing, and the panel stays open.
		if (language!=Localization.language) {
			Languages.Instance.updateLanguages(language);
			Localization.language=language;

			SetButtonByLanguage();
			hide(sender,e);
		}
	}
	
	public void show (object sender ,EventArgs e) {
		if (mainMenu.state==MainMenuState.MENU) {
			SoundManager.playWindow();
			mainMenu.state=MainMenuState.SELECT_LANGUAGE;
			mainMenu.backBg.showShadow();
			Vector3 v=new Vector3(0,-1,transform.position.z);
			HOTween.To(transform,  0.7f, new TweenParms().Prop("position", v).Ease(EaseType.EaseOutBack));
			mainMenu.backBg.mouseInteractive.onClick+=hide;
		}
	}
	
	public void  hide (object sender ,EventArgs e) {
		Saves.save();

		mainMenu.state=MainMenuState.MENU;
		mainMenu.backBg.hideShadow();
		Vector3 v=new Vector3(0,800,transform.position.z);
		HOTween.To(transform,  0.7f, new TweenParms().Prop("position", v));
		mainMenu.backBg.mouseInteractive.onClick-=hide;
	}
}
