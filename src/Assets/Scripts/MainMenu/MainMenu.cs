/*
 * Runs the main menu from the camera. Awake sizes the camera and records the screen's left edge
 * and the menu's resting position. Start initializes the upgrades, then the panels, wires the
 * buttons, and enters MENU. The play and credits handlers act only in MENU. hide and showMainMenu
 * slide the menu container 800 units up and back.
 */
using UnityEngine;
using System;
using Prime31;
using Holoville.HOTween;

// The main menu, on the camera: the title and its buttons (play opens the map; options, language, credits),
// the map, the laboratory and the shared shadows and containers the panels use.
public class MainMenu : MonoBehaviour
{
	public MainMenuState			state = MainMenuState.NONE;

	public Map						map;
	public GlobalUpgradeMenu		upgrPanel;
	public CannonImages				cannonImages;
	public PanelOptions				panelOptions;
	public PanelLanguage			panelLanguage;
	public PanelCredits				panelCredits;

	public BackBg					backBg;
	public BackBg					backBgForPanels;

	public Transform				containerMenu;
	public Transform				containerFon;
	public Transform				mainContainerTop;
	public Transform				mainContainerBottom;
	public Transform				bgPodval;
	public Transform				btOptions;

	public exSprite					spTitle;
	public exButtonText				btPlay;
	public exButtonText				btCredits;

	[HideInInspector]
	public Vector3					leftBound;

	private Vector3					menuPos;

	void Awake()
	{
		camera.orthographicSize = Utilites.cameraSize;
		// The world point of the screen's bottom-left corner, flattened to z 0.
		leftBound = camera.ScreenToWorldPoint(Vector3.zero);
		leftBound.z = 0f;
		// Saved before any tween moves the container, so hide and showMainMenu both measure from
		// the same resting place.
		menuPos = containerMenu.localPosition;
	}

	void Start()
	{
		// Upgrades are initialized before the panels that read them.
		Upgrades.initialize();

		upgrPanel.initialize(this);
		map.initialize(this);
		panelOptions.initialize(this);

		btPlay.onClick += HandleBtPlayonClick;
		btCredits.onClick += HandleBtCreditsonClick;
		btOptions.GetComponent<MouseInteractive>().onClick += panelOptions.show;
		panelLanguage.menuLangButton.onClick += panelLanguage.show;

		state = MainMenuState.MENU;

		if (Utilites.showSelectLevel)
		{
			Utilites.showSelectLevel = false;
			// A pending request to show level selection opens the map at once; the flag is cleared
			// so this happens only once.
			HandleBtPlayonClick(this, null);
		}
	}

	void HandleBtPlayonClick(object sender, EventArgs e)
	{
		if (state != MainMenuState.MENU)
			return;

		// ANIMATION blocks a second press while the menu slides away and the map appears.
		state = MainMenuState.ANIMATION;
		hide(0.5f);
		map.show();
	}

	void HandleBtCreditsonClick(object sender, EventArgs e)
	{
		if (state == MainMenuState.MENU)
			panelCredits.show();
	}

	public void hide(float time)
	{
		// Killing the running tween stops a hide and a show from fighting over the same container.
		HOTween.Kill(containerMenu);
		HOTween.To(containerMenu, time, new TweenParms().Prop("localPosition", menuPos + new Vector3(0f, 800f, 0f)));
	}

	public void showMainMenu()
	{
		state = MainMenuState.MENU;
		HOTween.Kill(containerMenu);
		HOTween.To(containerMenu, 0.5f, new TweenParms().Prop("localPosition", menuPos).Ease(EaseType.EaseOutBack));
	}

	public void showHideFon(bool show)
	{
		containerFon.gameObject.SetActive(show);
	}

	public void postFacebook(string text)
	{
		// The post's outcome is only logged either way.
		SocialService.post(text, onPostDone, onPostFailed);
	}

	void onPostDone()
	{
		Debug.Log("posted");
	}

	void onPostFailed(P31Error error)
	{
		Debug.Log("post failed: " + error.message);
	}
}
