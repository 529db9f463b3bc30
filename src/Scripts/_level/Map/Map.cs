/*
 * Drives the level-select map: it wires the tower, laboratory and side-panel buttons, lets the
 * player drag the map with inertia on phones, and plays a slide-in sequence whenever the map is
 * shown. show starts a coroutine that reveals towers and roads from Saves.curSaves. When the back
 * bar's tween ends, onCompleteShow starts a callback chain: optional greeting, camera move to the
 * focus tower, completion animation, upgrade hint, congratulation panel, rank panel and road
 * reveal. Each step either calls the next one or waits for a panel to call back. isAnimation
 * blocks tower clicks and dragging until checkRank clears it, and hide reverses the tweens and
 * hands control back to the main menu.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.Collections.Generic;

public class Map : MonoBehaviour 
{
	public bool						isDebug;
	public Transform 				cameraTarget;
	
	public bool 					isAnimation;
	
	public MapRoadsAnimator 		roadsAnimator;
	
	/// <summary>
	/// Indexed by level. The shown code reads buttons[levelIndex] and buttons[levelIndex + 1],
	/// treats the last element as the final tower, and showRoadsToLevel walks the first
	/// TOTAL_LEVELS_ALL entries.
	/// </summary>
	public LevelButton[] 			buttons = new LevelButton[15]; 
	public LevelButton  			btChallengeSelect;
	public PanelChallengeSelect 	panelChallengeSelect;
	
	public PanelInfo				panelCongrat;
	
	public exSpriteFont 			txtStoreysCount;
	public exSpriteFont 			txtCountNew;
	
	public GameObject 				hello;
	public exButtonText 			btHelloOk;
	public GameObject[]				arrowsAttack;
	
	public MouseInteractive			bg;
	
	public Transform				redCircle;
	public Transform				yellowCircle;
			
	public  Transform				btBackBg;
	public  Transform				bottomButtons;
	public  exButtonText 			btBack;
	public 	Transform				btOptions;
	public 	Transform				btRadio;
	public 	exButtonText			btLaboratory;
	public	exButton				btAch;
	public	exButton				btEnc;
	public 	exButton				btFreeEther;
	
	public  GlobalUpgradeMenu		panelUpgrade;
	public  PanelChallenge			panelChallenge;
	public  PanelBriefing			panelBriefing;
	public	PanelRanks				panelRanks;
	public	PanelRanksCurrent		panelRanksCurrent;
	public	PanelAchievements		panelAchievements;
	public	PanelEnc				panelEnc;
	
	public	MainMenu				mainMenu;
	
	public	HintsCloud				hintsCloud;
	public	HintPanels				help;
	
	/// <summary>
	/// Drag state used by Update: 0 idle, 1 pressed but not yet moved, 2 dragging.
	/// </summary>
	private	int						state;
	/// <summary>
	/// Half-range the map may be scrolled from its origin on each axis; show recomputes both on
	/// phones.
	/// </summary>
	private float 					boundX = 20f;
	private float 					boundY = 90f;
	/// <summary>
	/// Per-frame scroll offset that keeps the map gliding after release; Update applies it and
	/// decays it.
	/// </summary>
	private	Vector3					moveSpeed = new Vector3();
	private Vector3					mouseDownPos = new Vector3();	
	
	/// <summary>
	/// Tower the camera glides to after the show animation, and also the button whose completion
	/// animation is played.
	/// </summary>
	private Transform				focusTower;
	
	/// <summary>
	/// True when the map opens right after finishing the regular level just before the current
	/// levelIndex, so the roads to the new tower and to its challenge tower are animated.
	/// </summary>
	private	bool					previousLevelComplete;
	
	/// <summary>
	/// Set when the rank panel is opened mid-sequence, so onRankPanelHide knows to resume with the
	/// road animation.
	/// </summary>
	private bool					continueAnim;
	
	/// <summary>
	/// Whether to show the new-cannons cloud once the roads are done; checkHintLabs sets it and
	/// opening the laboratory clears it.
	/// </summary>
	private bool					showCloudNewTurrets;

	void btShowAdClick(object sender, EventArgs e)
	{
		// The first callback increments rashCount1, saves and slides the button away; the second
		// only logs.
		AdService.showRewarded(() => {
			Saves.curSaves.rashCount1++;
			Saves.save();
			hideBtFreeEther();
		}, () => Debug.Log("no rewarded ad"));
	}

	/// <summary>
	/// Must run before show. Phone layouts scale the map by 1.4, and each tower's press is also
	/// routed to onMouseDown so a drag can start on a tower.
	/// </summary>
	public void initialize(MainMenu mainMenu)
	{	
		this.mainMenu = mainMenu;

		this.panelRanks.initialize(this);
		this.panelAchievements.initialize(this.mainMenu);
		this.panelEnc.initialize(this.mainMenu);
		this.panelChallengeSelect.map = this;
	
		if (Utilites.isPhone)
			this.transform.setScale(new Vector2(1.4f, 1.4f));
		
		this.btLaboratory.onClick += new EventHandler(HandleBtLaboratoryonClick);
		this.btAch.onClick += new EventHandler(HandleBtAchonClick);
		this.btEnc.onClick += new EventHandler(HandleBtEnconClick);

		// The stored index is refreshed from the save's progress before the buttons are matched
		// against it.
		Saves.curSaves.levelIndex = Saves.curSaves.calcLevelIndex();
		
		bg.onMouseDown += onMouseDown;
		
		foreach (LevelButton btn in this.buttons)
		{					
			btn.initialize(this);	
			if (btn == this.btChallengeSelect)
				btn.onClick += this.showChallengeSelect;
			else
				btn.onClick += this.btTowerOnClick;
			btn.onMouseDown += onMouseDown;
		
			// The red circle marks the tower named after the one-based level number; for example
			// levelIndex 2 matches the object named level3, and the circle sits 18 units above it
			// and 0.5 deeper.
			if (btn.gameObject.name == "level" + (Saves.curSaves.levelIndex + 1).ToString())
			{
				Vector3 pos = btn.transform.localPosition;
				pos.y += 18f;
				pos.z += 0.5f;
				redCircle.localPosition = pos;
				redCircle.gameObject.SetActive(true);
			}
		}

		hintsCloud.gameObject.SetActive(false);
		
		// While the upgrade hint is still pending at levelIndex 1, the second tower and the marker
		// stay hidden.
		if (!Saves.curSaves.helpUpgInMenuShows && Saves.curSaves.levelIndex == 1)
		{
			buttons[1].gameObject.SetActive(false);
			redCircle.gameObject.SetActive(false);
		}
		
		this.help.hideArrow();	
		// Until the greeting has been seen, even the first tower and the marker are hidden.
		if (!Saves.curSaves.helpHelloInMenuShows)
		{
			buttons[0].gameObject.SetActive(false);
			redCircle.gameObject.SetActive(false);
		}
		
		btFreeEther.onClick += btShowAdClick;
	}

	/// <summary>
	/// Ignored during the show sequence. The camera is forced onto the selector tower, and the
	/// travel distance (0 off phones) is handed to the panel.
	/// </summary>
	void showChallengeSelect(object sender, EventArgs e)
	{
		if (this.isAnimation)
			return;
		
		float dist = moveToTower(this.btChallengeSelect.transform, true, null);
		
		this.panelChallengeSelect.show(this.btChallengeSelect.transform, dist, mainMenu);
	}

	void HandleBtAchonClick(object sender, EventArgs e)
	{
		panelAchievements.show();		
	}
	
	void HandleBtEnconClick(object sender, EventArgs e)
	{
		panelEnc.show();		
	}
	
	/// <summary>
	/// Rejected while animating or when another panel owns the menu state. The chosen level goes
	/// into Level's static fields before the panel opens with a one-based number.
	/// </summary>
	void btTowerOnClick(object sender, EventArgs e)
	{
		if (this.isAnimation || mainMenu.state != MainMenuState.MAP)
			return;

		LevelButton btn = ((MouseInteractive)sender).GetComponent<LevelButton>();
		
		Level.levelIndex = btn.index;
		Level.isChallenge = btn.isChallenge;
		
		if (btn.isChallenge)
			panelChallenge.show(btn.index + 1, mainMenu, true);
		else
			panelBriefing.show(btn.index + 1, mainMenu);
	}
	
	/// <summary>
	/// Opening the laboratory from the map hides the hint cloud and marks the new-cannon hint as
	/// seen for the current level 3, 6 or 9, so checkHintLabs does not raise it again.
	/// </summary>
	void HandleBtLaboratoryonClick(object sender, EventArgs e)
	{
		if (mainMenu.state == MainMenuState.MAP)
		{
			hintsCloud.gameObject.SetActive(false);
	
			mainMenu.state = MainMenuState.SHOP;
			panelUpgrade.show();
			
			showCloudNewTurrets = false;
			int ind = Saves.curSaves.levelIndex;
			if (ind == 3)
				Saves.curSaves.helpShowNewCannons3 = true;
			if (ind == 6)
				Saves.curSaves.helpShowNewCannons6 = true;
			if (ind == 9)
				Saves.curSaves.helpShowNewCannons9 = true;
		}
	}
	
	/// <summary>
	/// Shared press handler for the background and every tower; it records where a possible drag
	/// started.
	/// </summary>
	void onMouseDown(object sender, System.EventArgs e)
	{	
		state = 1;
		mouseDownPos.x = MousePos.pos.x;
		mouseDownPos.y = MousePos.pos.y;
	}
	
	/// <summary>
	/// Phone-only dragging. Releasing the button re-enables the towers and ends the drag. In state
	/// 2 the per-frame pointer delta becomes moveSpeed, which is applied within the bounds and then
	/// shrinks toward zero by 7·deltaTime per frame, about 12% per frame at 60 fps, which gives the
	/// glide after release.
	/// </summary>
	void Update()
	{
		if (!Utilites.isPhone || mainMenu == null || isAnimation || 
			(mainMenu.state != MainMenuState.MAP && 
		     mainMenu.state != MainMenuState.BRIEFING &&
		     mainMenu.state != MainMenuState.CHALLENGE))
			return;
		
		if (Input.GetMouseButtonUp(0))
		{
			for (int i = 0; i < buttons.Length; i++)
				buttons[i].enabled = true;
				
			state = 0;
		}
		
		if (state == 2)
		{
			moveSpeed.x = MousePos.pos.x - mouseDownPos.x;
			moveSpeed.y = MousePos.pos.y - mouseDownPos.y;
			
			mouseDownPos.x = MousePos.pos.x;
			mouseDownPos.y = MousePos.pos.y;
		}
		
		if (moveSpeed.x != 0f || moveSpeed.y != 0f)
		{
			Vector3 pos = transform.localPosition;
			pos.x = Utilites.clamp(pos.x + moveSpeed.x, -boundX, boundX);
			pos.y = Utilites.clamp(pos.y + moveSpeed.y, -boundY, boundY);
			transform.localPosition = pos;
			
			this.moveSpeed.x = Mathf.Lerp(moveSpeed.x, 0f, 7f * Time.deltaTime);
			this.moveSpeed.y = Mathf.Lerp(moveSpeed.y, 0f, 7f * Time.deltaTime);
		}
		
		// Gliding continues behind the briefing and challenge panels, but a new drag can only
		// start on the bare map.
		if (mainMenu.state != MainMenuState.MAP)
			return;
		
		// A press turns into a drag once the pointer is more than 20 units away. The towers are
		// disabled at that point, so letting go over one does not open it.
		if (state == 1)
		{
			Vector3 dist = MousePos.pos - mouseDownPos;
			if (dist.magnitude > 20f)
			{
				state = 2;
				mouseDownPos.x = MousePos.pos.x;
				mouseDownPos.y = MousePos.pos.y;
				
				for (int i = 0; i < buttons.Length; i++)
					buttons[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// On phones the scroll bounds follow the screen. For example, with leftBound.y = -384, boundX
	/// = 716.8 - 512 + 20 = 224.8 and boundY = 537.6 - 384 + 25 = 178.6. The back button is
	/// subscribed here and removed in hide, so show and hide must alternate.
	/// </summary>
	public void show()
	{
		if (Utilites.isPhone)
		{		
			Vector3 ext = new Vector3(512f, Mathf.Abs(mainMenu.leftBound.y), 0f);
			boundX = 716.8f - ext.x + 20f;
			boundY = 537.6f - ext.y + 25f;
		}
		
		StartCoroutine(showCourutine());
		btBack.onClick += hide;
		for (int i = 0; i < arrowsAttack.Length; i++)
			arrowsAttack[i].SetActive(false);
		
		SoundManager.playWindow();
	}

	/// <summary>
	/// Picks which towers and roads to reveal and which tower to focus, then slides the map and the
	/// side buttons in.
	/// </summary>
	IEnumerator showCourutine()
	{	
		isAnimation = true;
		
		panelRanksCurrent.disableButton();
		
		checkHintLabs();
		
		yellowCircle.gameObject.SetActive(false);
		
		// ind is the last tower whose road is drawn: -1 before any level, the completed level
		// while its completion is still to be animated, and 0 while the upgrade hint is pending.
		int ind = Saves.curSaves.levelIndex;
		focusTower = this.buttons[ind].transform;
		
		if (Saves.curSaves.levelIndex == 0)
			ind = -1;
		previousLevelComplete = false;
		if (Saves.curSaves.aniCompleteLevelShow)
		{
			previousLevelComplete = !Saves.curSaves.aniCompleteLevelIsChallenge && 
									Saves.curSaves.aniCompleteLevelIndex == (Saves.curSaves.levelIndex - 1);
			if (previousLevelComplete)
				ind = Saves.curSaves.aniCompleteLevelIndex;
		}	
		if (!Saves.curSaves.helpUpgInMenuShows && Saves.curSaves.levelIndex == 1)
			ind = 0;

		this.roadsAnimator.showRoadsToLevel(this, ind);
		
		if (Saves.curSaves.aniCompleteLevelShow)
		{
			if (Saves.curSaves.aniCompleteLevelIsChallenge)
			{
				// Challenge towers follow the TOTAL_LEVELS_ALL regular ones in buttons, and the
				// index is capped at the last button.
				int indC = Utilites.TOTAL_LEVELS_ALL + Saves.curSaves.aniCompleteLevelIndex;
				if (indC > buttons.Length - 1)
					indC = buttons.Length - 1;
					
				focusTower = this.buttons[indC].transform;
			}
			else
			{
				focusTower = this.buttons[Saves.curSaves.aniCompleteLevelIndex].transform;
			}
			focusTower.GetComponent<LevelButton>().prepareLevelComplete();
		}	
		
		// With every level done and nothing left to animate, the last button is focused.
		if (Saves.curSaves.levelIndex == Utilites.TOTAL_LEVELS_ALL && !Saves.curSaves.aniCompleteLevelShow)
			focusTower = this.buttons[buttons.Length - 1].transform;
		
		if (previousLevelComplete || Saves.curSaves.levelIndex == 0 || 
		    Saves.curSaves.levelIndex == Utilites.TOTAL_LEVELS_ALL)
			redCircle.gameObject.SetActive(false);
		
		btBack.enabled = false;
		hello.SetActive(false);
		// The greeting and hint objects are detached so they stay put while the map tweens; hide
		// reattaches them.
		hello.transform.parent = null;
		help.transform.parent = null;
		help.transform.rotation = Quaternion.identity;
		help.arrow.transform.parent = null;
		help.transform.setLocalPosXY(3000, 3000);
		
		Vector3 pos = new Vector3(btOptions.localPosition.x, 160f, btOptions.localPosition.z);
		HOTween.To(btOptions, 0.5f, new TweenParms().Prop("localPosition", pos));
		btOptions.GetComponent<AlphaController>().hide(0.5f);
		
		pos = new Vector3(btRadio.localPosition.x, 160f, btRadio.localPosition.z);
		HOTween.To(btRadio, 0.5f, new TweenParms().Prop("localPosition", pos));
		btRadio.GetComponent<AlphaController>().hide(0.5f);
		
		yield return new WaitForSeconds(0.25f);
		
		// The map starts off screen at (1300, -800), then spins in from 180 degrees while moving
		// to its origin over 0.7 s.
		transform.localPosition = new Vector3(1300f, -800f, transform.localPosition.z);
		transform.localRotation = Quaternion.identity;
		
		HOTween.From(transform, 0.7f, new TweenParms().Prop("localRotation", new Vector3(0f, 0f, 180f)));
		HOTween.To(transform, 0.7f, new TweenParms().Prop("localPosition", new Vector3(0f, 0f, transform.localPosition.z)));
		
		// The laboratory stays hidden until the first level is done.
		if (Saves.curSaves.calcLevelIndex() == 0)
			btLaboratory.transform.parent.gameObject.SetActive(false);
		
		pos = bottomButtons.position;
		pos.x = -mainMenu.leftBound.x + 400f;
		bottomButtons.position = pos;
		
		pos = new Vector3(-mainMenu.leftBound.x, pos.y, pos.z);
		HOTween.To(bottomButtons, 0.5f, new TweenParms().Prop("position", pos).Delay(0.5f));
		
		pos = btAch.transform.parent.localPosition;
		pos.y = 0f;
		
		HOTween.To(btAch.transform.parent, 0.5f, new TweenParms().Prop("localPosition", pos).Delay(0.5f));
	
		pos = btEnc.transform.parent.localPosition;
		pos.y = 0f;
		
		HOTween.To(btEnc.transform.parent, 0.5f, new TweenParms().Prop("localPosition", pos).Delay(0.5f));
	
		pos = btBackBg.position;
		pos.x = mainMenu.leftBound.x - 200f;
		btBackBg.position = pos;
		
		pos = new Vector3(mainMenu.leftBound.x, btBackBg.position.y, btBackBg.position.z);
		// This tween completes 1 s after it starts, and its completion begins the onCompleteShow
		// chain.
		HOTween.To(btBackBg, 0.5f, new TweenParms().Prop("position", pos).Delay(0.5f).OnComplete(onCompleteShow));
		
		panelRanksCurrent.show(mainMenu);
		
		// Tower clicks stay rejected until the menu state is set to MAP here.
		yield return new WaitForSeconds(1f);
		
		mainMenu.state = MainMenuState.MAP;
	}	
	
	void showBtFreeEther()
	{
		// The reward button slides in only on the map, when the player is not under age and
		// isEyeOpen is set.
		if (mainMenu.state == MainMenuState.MAP &&
		    !Utilites.isUserUnderAge &&
		    Saves.curSaves.isEyeOpen)
		{
			Vector3 pos = btFreeEther.transform.parent.localPosition;
			pos.y = 0f;
			HOTween.To(btFreeEther.transform.parent, 0.5f, new TweenParms().Prop("localPosition", pos).Delay(0.5f));
		}
	}
	
	void hideBtFreeEther()
	{
		Vector3 pos = btFreeEther.transform.parent.localPosition;
		pos.y = 100f;
		// Pending tweens on the button are killed first, so a delayed slide-in cannot bring it
		// back after it is moved up to y 100.
		HOTween.Kill(btFreeEther.transform.parent);
		HOTween.To(btFreeEther.transform.parent, 0.5f, new TweenParms().Prop("localPosition", pos));
	}

	void onCompleteShow()
	{
		btBack.enabled = true;
		mainMenu.showHideFon(false);
		
		if (!Saves.curSaves.helpHelloInMenuShows)
			StartCoroutine(showLordHello());
		else
			moveToFocusTower();
	}

	void moveToFocusTower()
	{
		// With every level done and no completion pending, the camera goes to cameraTarget. Either
		// way the chain continues in animLevelComplete when the move ends.
		if (Saves.curSaves.levelIndex == Utilites.TOTAL_LEVELS_ALL && 
		    !Saves.curSaves.aniCompleteLevelShow)
			moveToTower(cameraTarget, true, animLevelComplete);
		else
		 	moveToTower(focusTower, true, animLevelComplete);
	}

	/// <summary>
	/// Plays the completion effect on the focused tower and continues to checkHelpUpgrade when it
	/// ends. At levelIndex 18 or TOTAL_LEVELS_ALL the last button also animates, without a
	/// callback.
	/// </summary>
	void animLevelComplete()
	{
		if (Saves.curSaves.aniCompleteLevelShow)
		{
			focusTower.GetComponent<LevelButton>().animateComplete(checkHelpUpgrade);
			if (Saves.curSaves.levelIndex == 18 || Saves.curSaves.levelIndex == Utilites.TOTAL_LEVELS_ALL)
			{
				buttons[buttons.Length - 1].animateComplete(null);
			}
		}
		else
		{
			checkHelpUpgrade();
		}
	}
	
	void checkHelpUpgrade()
	{
		// The chain pauses on the laboratory hint, and hideHelpUpgrade resumes it.
		if (!Saves.curSaves.helpUpgInMenuShows && 
		    Saves.curSaves.levelIndex == 1)
		{
			showUpgradeHelp();
			return;
		}

		checkGameComplete();
	}

	void checkGameComplete()
	{
		// The congratulation panel is shown once, because the static flag is cleared; its OK
		// button resumes the chain at checkRank.
		if (Utilites.showGameComplete)
		{	
			Utilites.showGameComplete = false;
			panelCongrat.show();
			panelCongrat.btOk.onClick += hideCongrat;
			return;
		}
	
		checkRank();
	}
	
	/// <summary>
	/// Ends the locked phase. isAnimation is cleared and the rank button enabled even while the
	/// rank panel is open; closing that panel calls onRankPanelHide to finish the roads.
	/// </summary>
	void checkRank()
	{
		if (panelRanks.isShow)
		{	
			continueAnim = true;
			panelRanks.show();
		}
		else
			animateRoadToChaTower();

		panelRanksCurrent.enableButton();
		
		isAnimation = false;
	}
	
	public void onRankPanelHide()
	{
		if (continueAnim)
		{
			continueAnim = false;
			
			animateRoadToChaTower();
		}
	}
	
	/// <summary>
	/// After a regular level is completed, the road to that tower's challenge tower starts
	/// animating alongside the level road.
	/// </summary>
	void animateRoadToChaTower ()
	{
		if (previousLevelComplete)
		{
			LevelButton chaButton = focusTower.GetComponent<LevelButton>().chaButton;
			if (chaButton != null)
			{
				chaButton.animateRoad(null, null);
			}
		}
		animateRoadToLevelTower();
	}
	
	/// <summary>
	/// Draws the road to the current tower (always at levelIndex 0) and lets the camera follow it
	/// without forcing. The next tower's fade action is passed along unless the current tower is
	/// the last regular one. Otherwise it goes straight to onRoadAnimated.
	/// </summary>
	void animateRoadToLevelTower()
	{
		if (Saves.curSaves.levelIndex == 0 || 
		    (previousLevelComplete && Saves.curSaves.levelIndex < Utilites.TOTAL_LEVELS_ALL))
		{
			Action fadeAction = null;
			if (Saves.curSaves.levelIndex + 1 < Utilites.TOTAL_LEVELS_ALL)
				fadeAction = buttons[Saves.curSaves.levelIndex + 1].animateRoadFade;
				
			buttons[Saves.curSaves.levelIndex].animateRoad(fadeAction, onRoadAnimated);
			moveToTower(buttons[Saves.curSaves.levelIndex].transform, false, null);
		}
		else
		{
			onRoadAnimated();
		}
	}
	
	/// <summary>
	/// Clears the completion flag. Saving and the new-cannons cloud happen only if the map is still
	/// open and the upgrade panel is closed.
	/// </summary>
	public void onRoadAnimated()
	{
		Saves.curSaves.aniCompleteLevelShow = false;
		
		if (mainMenu.state != MainMenuState.MAP || mainMenu.upgrPanel.isShow)
			return;
		
		Saves.save();

		if (showCloudNewTurrets)
		{
			hintsCloud.gameObject.SetActive(true);
			hintsCloud.show("new cannons", hintsCloud.transform.localPosition);
		}
	}

	/// <summary>
	/// At levels 3, 6 or 9, until that hint is marked seen, the upgrade panel is preset to the
	/// btHG, btEG or btSG tab and the new-cannons cloud is armed.
	/// </summary>
	void checkHintLabs()
	{
		showCloudNewTurrets = false;
		int ind = Saves.curSaves.levelIndex;
		if ((ind == 3 && !Saves.curSaves.helpShowNewCannons3) ||
		    (ind == 6 && !Saves.curSaves.helpShowNewCannons6) ||
		    (ind == 9 && !Saves.curSaves.helpShowNewCannons9))
		{
			showCloudNewTurrets = true;

			if (ind == 3)
				mainMenu.upgrPanel.onTabCheckedChange(mainMenu.upgrPanel.btHG, null);
			else if (ind == 6)
				mainMenu.upgrPanel.onTabCheckedChange(mainMenu.upgrPanel.btEG, null);
			else if (ind == 9)
				mainMenu.upgrPanel.onTabCheckedChange(mainMenu.upgrPanel.btSG, null);
		}
	}
	
	/// <summary>
	/// Skipped while the upgrade panel is open. Otherwise hint 18 is shown, with its arrow placed
	/// 40 units above and 5 left of the laboratory button.
	/// </summary>
	void showUpgradeHelp()
	{
		if (mainMenu.upgrPanel.isShow)
			return;

		help.showHint(18);
		
		Vector3 pos = btLaboratory.transform.position;
		pos.y += 40f;
		pos.x -= 5f;
		
		help.showArrow(18, pos.x, pos.y, 180f, 1.2f);
	}


	/// <summary>
	/// Reverses show. It unsubscribes the back button and reattaches the help objects so they leave
	/// with the map. It kills running map tweens so the exit spin to (1300, 1000) is not fought.
	/// The bottom bar's tween calls mainMenu.showMainMenu when done, tower animations are stopped,
	/// and isAnimation is cleared in case the chain was interrupted.
	/// </summary>
	public void hide(object sender, System.EventArgs e)
	{
		SoundManager.playWindow();
		
		btBack.onClick -= hide;
		help.arrow.transform.parent = transform;
		help.transform.parent = transform;
		
		// The greeting is reattached only if it is still on screen and not yet acknowledged.
		if (!Saves.curSaves.helpHelloInMenuShows && hello.activeSelf)
			hello.transform.parent = transform;
		
		mainMenu.showHideFon(true);
		mainMenu.state = MainMenuState.MENU;
		
		HOTween.Kill(transform);
		HOTween.To(transform, 1f, new TweenParms().Prop("localRotation", new Vector3(0f, 0f, 180f)));
		HOTween.To(transform, 1f, new TweenParms().Prop("localPosition", new Vector3(1300f, 1000f, transform.localPosition.z)));
		
		panelRanksCurrent.hide(null);
		
		Vector3 pos = new Vector3(-mainMenu.leftBound.x + 400f, bottomButtons.position.y, bottomButtons.position.z);
		HOTween.To(bottomButtons, 0.5f, new TweenParms().Prop("position", pos).OnComplete(mainMenu.showMainMenu));

		pos = btAch.transform.parent.localPosition;
		pos.y = 100f;
		HOTween.To(btAch.transform.parent, 0.5f, new TweenParms().Prop("localPosition", pos));
		
		pos = btEnc.transform.parent.localPosition;
		pos.y = 100f;
		HOTween.To(btEnc.transform.parent, 0.5f, new TweenParms().Prop("localPosition", pos));

		hideBtFreeEther();

		pos = btBackBg.position;
		pos.x = mainMenu.leftBound.x - 200f;
		HOTween.To(btBackBg, 0.5f, new TweenParms().Prop("position", pos));
		
		pos = new Vector3(btOptions.localPosition.x, 0f, btOptions.localPosition.z);
		HOTween.To(btOptions, 0.5f, new TweenParms().Prop("localPosition", pos).Delay(0.8f));
		btOptions.GetComponent<AlphaController>().show(1.3f);
	
		pos = new Vector3(btRadio.localPosition.x, 0f, btRadio.localPosition.z);
		HOTween.To(btRadio, 0.5f, new TweenParms().Prop("localPosition", pos).Delay(0.8f));
		btRadio.GetComponent<AlphaController>().show(1.3f);
		
		mainMenu.containerFon.gameObject.SetActive(true);
		
		for (int i = 0; i < buttons.Length; i++)
			this.buttons[i].stopAnimation();
		
		help.hideArrow();
		help.hideHint();

		isAnimation = false;
	}
	
	void hideAll()
	{
		transform.localPosition = new Vector3(1300f, 0f, transform.localPosition.z);
		transform.localRotation = Quaternion.identity;	
	}
	
	/// <summary>
	/// Greeting OK handler: it unsubscribes itself, fades out the greeting and the attack arrows,
	/// saves that the greeting was seen, then resumes the chain with the camera move.
	/// </summary>
	public void hideHello(object sender, EventArgs e)
	{
		btHelloOk.onClick -= hideHello;
		
		hello.animation.Play("anim help hide");
		hello.GetComponent<AlphaController>().hide(0.5f, (Action)null);
		
		for (int i = 0; i < arrowsAttack.Length; i++)
		{
			arrowsAttack[i].SetActive(true);
			arrowsAttack[i].GetComponent<AlphaController>().hide(0.5f);
		}
		
		SoundManager.playWindow();
		Saves.curSaves.helpHelloInMenuShows = true;
		Saves.save();

		moveToFocusTower();
	}
	
	/// <summary>
	/// Fades the attack arrows in and waits 1.3 s, giving up if the menu state has meanwhile become
	/// NONE. Otherwise it shows the greeting and waits for its OK button.
	/// </summary>
	IEnumerator showLordHello()
	{
		arrowsAttack[0].transform.parent.gameObject.SetActive(true);
		for (int i = 0; i < arrowsAttack.Length; i++)
		{
			arrowsAttack[i].SetActive(true);
			arrowsAttack[i].GetComponent<AlphaController>().show(0.7f, null, true);
		}
		
		yield return new WaitForSeconds(1.3f);
		
		if (mainMenu.state == MainMenuState.NONE)
			yield break;
	
		hello.SetActive(true);
		btHelloOk.onClick += hideHello;
		
		hello.transform.localPosition = new Vector3(34f, 9f, hello.transform.localPosition.z);
		hello.transform.localRotation = Quaternion.identity;
		hello.animation.Play("anim help show");
		hello.GetComponent<AlphaController>().show(0.4f, null, true);
		
		SoundManager.playWindow();
	}
	
	/// <summary>
	/// Scrolls the map so tower t is centred and returns how far the map must travel. Off phones
	/// nothing moves, the callback runs at once and 0 is returned. Unless forced, only towers
	/// beyond 200 in x or 180 in y from the map origin trigger a move. For example, a tower at
	/// (300, -50) with boundX 224.8 targets (-224.8, 50). The callback runs when the 1 s tween
	/// ends, or at once when no move is needed.
	/// </summary>
	public float moveToTower(Transform t, bool force, TweenDelegate.TweenCallback onCompleteAnim)
	{
		if (!Utilites.isPhone)
		{
			if (onCompleteAnim != null) 
				onCompleteAnim();
			return 0;
		}
	
		Vector3 pos = transform.localPosition;
		if (force || Mathf.Abs(t.localPosition.x) > 200 || Mathf.Abs(t.localPosition.y) > 180)
		{
			pos.x = Utilites.clamp(-t.localPosition.x, -boundX, boundX);
			pos.y = Utilites.clamp(-t.localPosition.y, -boundY, boundY);
		
			float dist = (this.transform.localPosition - pos).magnitude;
		
			HOTween.To(transform, 1f, new TweenParms().
				Prop("localPosition", pos).OnComplete(onCompleteAnim));
			
			return Mathf.Abs(dist);
		}
		
		if (onCompleteAnim != null) 
			onCompleteAnim();	
		
		return 0;
	}
	
	/// <summary>
	/// The congratulation OK button continues the chain at checkRank.
	/// </summary>
	void hideCongrat(object sender, EventArgs e)
	{	
		checkRank();
	}

	/// <summary>
	/// Called when the laboratory hint closes. Marking the previous level complete makes the road
	/// methods draw the new roads, and checkGameComplete runs 1 s later through Invoke, which finds
	/// the method by its name.
	/// </summary>
	public void hideHelpUpgrade()
	{
		help.hideHint();
		previousLevelComplete = true;
		
		Invoke("checkGameComplete", 1f);
	}
	
	/// <summary>
	/// Restarts the marker's fade-in and replays its default animation from the beginning.
	/// </summary>
	public void showRedCircle()
	{
		redCircle.gameObject.SetActive(true);
		redCircle.GetComponent<AlphaController>().show(1f, null, true);
		
		redCircle.animation.Stop();
		redCircle.animation.Play();
	}
}
