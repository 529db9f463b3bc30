// The main menu and the map, through the "main menu" scene as the player builds it, reached from the splash.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests
{
	// the splash with these saves (hello and laboratory hints already seen), then on to the menu
	static MainMenu Menu (Action<SavesProfile> setup = null)
	{
		// The splash loads the saves from the file, so the setup is saved before it runs.
		TestHost.Start ("splash");
		Saves.load ();
		Saves.curSaves.helpHelloInMenuShows = Saves.curSaves.helpUpgInMenuShows = true;
		if (setup != null)
			setup (Saves.curSaves);
		Saves.save ();
		TestHost.Run (2.5f);
		Assert.Equal ("main menu", Application.loadedLevelName);
		return Object.FindObjectOfType<MainMenu> ();
	}

	static MainMenu Map (Action<SavesProfile> setup = null)
	{
		MainMenu mm = Menu (setup);
		Click ("btPlay", 3);
		Assert.Equal (MainMenuState.MAP, mm.state);
		return mm;
	}

	// levels won with these stars
	static void Won (SavesProfile s, params int[] stars)
	{
		// stars[i] holds the stars of level i + 1.
		for (int i = 0; i < stars.Length; i++)
			s.stars [i] = stars [i];
	}

	// 1000 tower points from level 1 and the first six ranks' awards (210): 1210 to spend, the next rank not reached
	static void Rich (SavesProfile s)
	{
		Won (s, 3, 3);
		s.towerPoints [0] = 1000;
		for (int i = 0; i < 6; i++)
			s.towerPointsRanks [i] = 10 * (i + 1);
	}

	static void Click (string name, float wait = 1)
	{
		// Fails at the missing name itself, before the click.
		Assert.NotNull (GameObject.Find (name));
		Commands.click (name);
		TestHost.Run (wait);
	}

	static SavesProfile Saved ()
	{
		// Reads the file's copy while keeping the live profile in Saves.curSaves.
		SavesProfile now = Saves.curSaves;
		Saves.load ();
		SavesProfile file = Saves.curSaves;
		Saves.curSaves = now;
		return file;
	}

	static string Sprite (string name)
	{
		exSprite s = GameObject.Find (name).GetComponent<exSprite> ();
		// The name of the atlas element the sprite shows.
		return s.atlas.elementNames [s.index];
	}

	static string Text (string name)
	{
		return GameObject.Find (name).GetComponent<exSpriteFont> ().text;
	}

	static void NoExceptions ()
	{
		// Counts every exception the host caught during the test.
		Assert.Equal (0, Host.ExceptionCount);
	}

	[Fact]
	public void PlayShowsTheMapAndBackReturnsToTheMenu ()
	{
		MainMenu mm = Map ();
		Assert.Equal (Vector3.zero, mm.map.transform.localPosition);
		Assert.False (mm.containerFon.gameObject.activeSelf);
		Assert.True (mm.containerMenu.localPosition.y > 384);

		Click ("btBack", 2);
		Assert.Equal (MainMenuState.MENU, mm.state);
		Assert.True (mm.containerFon.gameObject.activeSelf);
		Assert.Equal (0, mm.containerMenu.localPosition.y, 1);
		NoExceptions ();
	}

	[Fact]
	public void OptionsSlidersSetTheVolumesAndClosingSavesThem ()
	{
		MainMenu mm = Menu ();
		Click ("btOptions");
		Assert.Equal (MainMenuState.OPTIONS, mm.state);
		// Clicks 50 units either side of the slider's centre: music becomes 0.25 and sound 0.75.
		foreach (var drag in new[] { ("sliderMusic", -50f), ("sliderSound", 50f) }) {
			Transform slider = GameObject.Find (drag.Item1).transform;
			Vector3 p = Camera.main.WorldToScreenPoint (slider.TransformPoint (new Vector3 (drag.Item2, 0, 0)));
			Host.SetMouse (p, true);
			Host.Step ();
			Host.SetMouse (p, false);
			// The extra step lets each release be handled before the next slider is used.
			Host.Step ();
		}
		Assert.Equal (0.25f, SoundManager.instance.audioSrcMusic.volume, 2);

		Click ("btOptionsClose");
		Assert.Equal (MainMenuState.MENU, mm.state);
		// Checked to two decimal places.
		Assert.Equal (0.25f, Saved ().musicVol, 2);
		Assert.Equal (0.75f, Saved ().soundVol, 2);
		NoExceptions ();
	}

	[Fact]
	public void ChoosingALanguageChangesTheTextsTheTitleAndTheFlagAndIsSaved ()
	{
		MainMenu mm = Menu ();
		Click ("btLanguage");
		Assert.Equal (MainMenuState.SELECT_LANGUAGE, mm.state);

		Click ("Russian");
		Assert.Equal (MainMenuState.MENU, mm.state);
		Assert.Equal ("Russian", Localization.language);
		// The button's text comes from the chosen language.
		Assert.Equal ("Играть", Text ("txt btPlay"));
		Assert.Equal ("Steampunk_title_russian", Sprite ("spTitle"));
		Assert.Equal ("flag Russian", Sprite ("btLanguage"));
		Assert.Equal ("Russian", Saved ().language);

		Click ("btLanguage");
		Click ("Chinese");
		Assert.Equal ("开始游戏", Text ("txt btPlay"));
		NoExceptions ();
	}

	[Fact]
	public void CreditsScrollUntilBackReturnsToTheMenu ()
	{
		MainMenu mm = Menu ();
		Click ("btCredits", 2.5f);
		Assert.Equal (MainMenuState.CREDITS, mm.state);
		float y = mm.panelCredits.transform.localPosition.y;
		TestHost.Run (1);
		// The credits rise by more than 30 in one unit of run time.
		Assert.True (mm.panelCredits.transform.localPosition.y > y + 30);

		Click ("btCreditsBack", 2.5f);
		Assert.Equal (MainMenuState.MENU, mm.state);
		Assert.False (mm.panelCredits.gameObject.activeSelf);
		Assert.Equal (0, mm.containerMenu.localPosition.y, 1);
		NoExceptions ();
	}

	[Fact]
	public void ALevelTowerShowsItsBriefingWhosePlayLoadsThatLevel ()
	{
		MainMenu mm = Map (s => Won (s, 3, 1));
		Click ("level2");
		Assert.Equal (MainMenuState.BRIEFING, mm.state);
		Assert.Equal ("Level 2", Text ("txtBriefingTitle"));
		// Won (3, 1) gives level 2 a single star.
		Assert.Equal (1, mm.map.panelBriefing.stars.Count (s => s.activeSelf));

		Click ("btBriefingPlay", 4);
		Assert.Equal ("game", Application.loadedLevelName);
		// Index 1 is "Level 2".
		Assert.Equal (1, Level.levelIndex);
		Assert.False (Level.isChallenge);
		NoExceptions ();
	}

	[Fact]
	public void AChallengeTowerOpensItsChallengeAndTheSelectTowerTheOpenOthers ()
	{
		MainMenu mm = Map (s => {
			Won (s, 3, 3);
			// One star in challenge 1 makes its tower show as won.
			s.starsChallenge [0] = 1;
		});
		Assert.Equal ("tw_challenge_win", Sprite ("challenge1"));
		Click ("challenge6", 2);
		Assert.Equal (MainMenuState.CHALLENGE_SELECT, mm.state);
		// The path picks the button in the select panel rather than the one on the map.
		Click ("challengesContainer/challenge8");
		Assert.Equal (MainMenuState.CHALLENGE_SELECT, mm.state);
		// Challenge 8 is still locked, so the click left the panel open.
		Assert.True (GameObject.Find ("challenge8").GetComponent<ChallengeButton> ().lockIcon.activeSelf);
		Assert.False (GameObject.Find ("challenge7").GetComponent<ChallengeButton> ().lockIcon.activeSelf);
		Click ("challenge7");
		Assert.Equal (MainMenuState.CHALLENGE, mm.state);
		Assert.Equal ("Challenge level 7", Text ("txtChallengeTitle"));
		Click ("btChallengeClose");
		// Clicking the dark background closes the select panel back to the map.
		Click ("bgBlack");
		Assert.Equal (MainMenuState.MAP, mm.state);

		Click ("challenge1");
		Assert.Equal (MainMenuState.CHALLENGE, mm.state);
		Assert.Equal ("Challenge level 1", Text ("txtChallengeTitle"));
		Assert.True (mm.map.panelChallenge.iconWon.activeSelf);

		Click ("btChallengePlay", 4);
		Assert.Equal ("game", Application.loadedLevelName);
		Assert.Equal (0, Level.levelIndex);
		Assert.True (Level.isChallenge);
		NoExceptions ();
	}

	[Fact]
	public void TheHelloThenAfterLevel1TheHintsLeadToTheLaboratorysFirstResearch ()
	{
		MainMenu mm = Menu (s => {
			Won (s, 3);
			s.helpHelloInMenuShows = s.helpUpgInMenuShows = false;
		});
		Click ("btPlay", 4);
		exSpriteFont hello = GameObject.Find ("txtHello").GetComponent<exSpriteFont> ();
		// The button sits 30 below the hello text's bottom: y = text y − text height − 30.
		Assert.Equal (hello.transform.localPosition.y - hello.boundingRect.height - 30, GameObject.Find ("btHelloOk").transform.localPosition.y);

		Click ("btHelloOk", 3);
		StringWriter screen = new StringWriter ();
		Commands.screen (screen);
		Assert.DoesNotContain ("txtHello", screen.ToString ());
		UILocalize hint = mm.map.help.txtText.GetComponent<UILocalize> ();
		Assert.Equal ("Hint_18", hint.key);
		// The text differs from its key, so it has been localized.
		Assert.NotEqual ("Hint_18", mm.map.help.txtText.text);

		Click ("btLaboratory", 3);
		Assert.Equal ("Hint_20", hint.key);
		Assert.NotEqual ("Hint_20", mm.map.help.txtText.text);
		NoExceptions ();
	}

	[Fact]
	public void TheLaboratoryBuysAnUpgradeWithTowerPointsAndSavesIt ()
	{
		MainMenu mm = Map (Rich);
		Click ("btLaboratory", 2);
		Assert.Equal (MainMenuState.SHOP, mm.state);
		// The camera moves to the laboratory panel.
		Assert.Equal (mm.upgrPanel.transform.position.y, mm.camera.transform.position.y);
		Assert.Equal ("1210", Text ("txtTowerPoints"));

		Click ("upgr2", 0.5f);
		Click ("btBuyUpgrade", 0.5f);
		// 1210 − 800 = 410, since upgr2 (buttonsUpgr[1]) costs 800.
		Assert.Equal ("410", Text ("txtTowerPoints"));
		Assert.Equal ("bought", mm.upgrPanel.buttonsUpgr [1].state);

		Click ("btDone", 2);
		Assert.Equal (MainMenuState.MAP, mm.state);
		SavesProfile s = Saved ();
		Assert.Contains ("2", s.upgrMachineGunIndex);
		Assert.Equal (800, s.towerPointsSpend);
		NoExceptions ();
	}

	[Fact]
	public void TheShopsPackCreditsItsTowerPointsOnlyWhenPaid ()
	{
		MainMenu mm = Map (Rich);
		Click ("btLaboratory", 2);
		Click ("btShop");
		PanelShop shop = mm.upgrPanel.panelShop;
		Assert.True (shop.isShow && shop.gameObject.activeSelf);
		Assert.Equal ("Buy 2500", Text ("TP1/txtCount"));

		Click ("TP1");
		// An unpaid purchase keeps the shop open and leaves the points unchanged.
		Assert.True (shop.isShow);
		Assert.Equal (1210, Saves.curSaves.currentTowerPoints);
		Assert.False (Saves.curSaves.userHasBoughtSomething);

		IAPStore.purchasesAllowed = true;
		Click ("TP2");
		Assert.False (shop.isShow);
		// 1210 + 5500 = 6710 for the paid TP2 pack.
		Assert.Equal ("6710", Text ("txtTowerPoints"));
		Assert.Equal (6710, Saved ().currentTowerPoints);
		Assert.True (Saved ().userHasBoughtSomething);
		NoExceptions ();
	}

	[Fact]
	public void TheFreePackIsGivenOnce ()
	{
		MainMenu mm = Map (Rich);
		Click ("btLaboratory", 2);
		Click ("btShop");
		Assert.NotNull (GameObject.Find ("TP3/txtFree"));
		Assert.Null (GameObject.Find ("TP1/txtFree"));
		Assert.Null (GameObject.Find ("TP3/txtPrice"));

		Click ("TP3", 1.5f);
		Assert.False (mm.upgrPanel.panelShop.isShow);
		// 1210 + 8000 = 9210 for the free TP3 pack.
		Assert.Equal ("9210", Text ("txtTowerPoints"));
		Assert.True (Saved ().isFreeRashBuyed);
		Assert.Equal (9210, Saved ().currentTowerPoints);

		Click ("btShop");
		Assert.Null (GameObject.Find ("TP3/txtFree"));
		Assert.NotNull (GameObject.Find ("TP3/txtPrice"));
		// The free pack is spent, so TP3 now wants a purchase that is not made.
		Click ("TP3");
		Assert.Equal (9210, Saves.curSaves.currentTowerPoints);
		NoExceptions ();
	}

	[Fact]
	public void TheEncyclopediaShowsTheEnemiesMetAndTheCannonsOpened ()
	{
		MainMenu mm = Map (s => {
			Won (s, 3);
			s.setEnemyIsShow ("CAR", true);
		});
		Click ("btEnc", 2);
		Assert.Equal (MainMenuState.ENCICLOPEDIA, mm.state);
		Assert.Equal (mm.map.panelEnc.transform.position.x, mm.camera.transform.position.x);
		Assert.Equal (Localization.Get (EnemiesInfo.getEnemyInfoByType (EnemyType.CAR).name), Text ("txtTitle"));
		// UGREEN has not been met, so its entry cannot be clicked.
		Assert.False (GameObject.Find ("containerEnemies/list/UGREEN").GetComponent<MouseInteractive> ().enabled);

		Click ("btCannons", 1.5f);
		Assert.True (mm.map.panelEnc.containerCannons.gameObject.activeSelf);
		// Machine-gun cell "m1" is open, and heavy-gun cell "h1" is not.
		Assert.Equal ("cell", Sprite ("m1"));
		Assert.Equal ("cell_nonact", Sprite ("h1"));

		// the help row slides left as far as its last hints
		Click ("btHelp", 1.5f);
		Vector3 p = Camera.main.WorldToScreenPoint (GameObject.Find ("help3").transform.position);
		// Twelve held steps of 100 px to the left, released on the thirteenth.
		for (int i = 0; i <= 12; i++) {
			Host.SetMouse (p - new Vector3 (100 * i, 0, 0), i < 12);
			Host.Step ();
		}
		Click ("help10");
		Assert.Equal (Localization.Get ("Hint_14_Title"), Text ("containerHelp/txtTitle"));

		Click ("btEncBack", 1.5f);
		Assert.Equal (MainMenuState.MAP, mm.state);
		Assert.Equal (0, mm.camera.transform.position.x);
		NoExceptions ();
	}

	[Fact]
	public void ANewRankShowsItsAwardWhichIsSaved ()
	{
		MainMenu mm = Menu (s => {
			Won (s, 3);
			// 30 tower points reach Rank 1, whose award is +10.
			s.towerPoints [0] = 30;
		});
		Click ("btPlay", 3);
		Assert.Equal (MainMenuState.LEVEL_UP, mm.state);
		Assert.Equal ("+10", Text ("textAddTP"));
		Assert.Equal ("New rank: " + Localization.Get ("Rank_1"), Text ("congrText"));

		Click ("btRanksOk", 2);
		Assert.Equal (MainMenuState.MAP, mm.state);
		Assert.Equal (10, Saved ().towerPointsRanks [0]);
		Assert.Equal (Localization.Get ("Rank_1"), Text ("txtRank"));
		NoExceptions ();
	}

	[Fact]
	public void TheRankButtonShowsTheStatistics ()
	{
		MainMenu mm = Map (s => {
			Won (s, 3, 2);
			s.starsChallenge [0] = 1;
			s.towerPoints [0] = 300;
			s.towerPointsRanks [0] = 10;
			s.towerPointsRanks [1] = 20;
			s.towerPointsRanks [2] = 30;
			s.enemiesCount = 123;
		});
		Click ("bgName", 1.5f);
		Assert.Equal (MainMenuState.STATISTIC, mm.state);
		// 300 + 10 + 20 + 30 = 360.
		Assert.Equal ("360", Text ("txtTotalPoints"));
		Assert.Equal ("123", Text ("txtEnemiesKilled"));
		// Two of the 20 basic levels are won.
		Assert.Equal ("2/20", Text ("txtBasicLevels"));
		Assert.Equal ("1/11", Text ("txtChallengeLevels"));
		Assert.EndsWith (" 360/450", Text ("txtNextRank"));

		Click ("btStatisticClose");
		Assert.Equal (MainMenuState.MAP, mm.state);
		NoExceptions ();
	}

	[Fact]
	public void AchievementsListTheEarnedOnes ()
	{
		MainMenu mm = Map (s => s.towerPointsAch = new List<int> { 10, 0, 10 });
		Click ("btAch", 1.5f);
		// Two of the three entries are non-zero, so the count is 2 of 11, and an earned entry is
		// coloured unlike an unearned one.
		Assert.Equal ("2/11", Text ("txtAchievementsCount"));
		Assert.Equal ("Achievement 1", Text ("txtAchievement1"));
		Assert.NotEqual (GameObject.Find ("txtAchievement1").GetComponent<exSpriteFont> ().topColor,
			GameObject.Find ("txtAchievement2").GetComponent<exSpriteFont> ().topColor);

		Click ("btAchievementsClose", 1.5f);
		Assert.Equal (MainMenuState.MAP, mm.state);
		NoExceptions ();
	}

	[Fact]
	public void BackFromALevelWonTheMapGrowsTheNextTowerAndShowsTheLaboratoryHint ()
	{
		// Set before the menu starts, as after a level, so it opens on the map.
		Utilites.showSelectLevel = true;
		MainMenu mm = Menu (s => {
			Won (s, 3, 3, 2);
			s.aniCompleteLevelShow = true;
			s.aniCompleteLevelIndex = 2;
		});
		// Long enough for the completion animation to finish.
		TestHost.Run (5);
		Assert.Equal (MainMenuState.MAP, mm.state);
		Assert.True (GameObject.Find ("level4") != null);
		Assert.True (mm.map.redCircle.gameObject.activeSelf);
		Assert.True (mm.map.hintsCloud.gameObject.activeSelf);
		// Cleared and saved, so the animation plays only once.
		Assert.False (Saved ().aniCompleteLevelShow);
		NoExceptions ();
	}

	[Fact]
	public void BackFromLevel2WonTheChallengeTowerBesideItGrowsWithItsRoad ()
	{
		Utilites.showSelectLevel = true;
		MainMenu mm = Menu (s => {
			Won (s, 3, 3);
			s.aniCompleteLevelShow = true;
			s.aniCompleteLevelIndex = 1;
		});
		// Hidden until the animation grows it.
		Assert.False (mm.map.buttons [1].chaButton.gameObject.activeSelf);
		TestHost.Run (6);
		LevelButton cha = mm.map.buttons [1].chaButton;
		Assert.Equal ("challenge1", cha.name);
		Assert.True (cha.gameObject.activeSelf);
		Assert.True (cha.road.transform.Find ("4").gameObject.activeSelf);
		Assert.Equal (1, cha.aniGrow.GetComponent<exSprite> ().color.a);
		NoExceptions ();
	}

	// ---- the rules the map and the laboratory rest on

	[Fact]
	public void TheMapOpensTheLevelsWonAndTheNextEachTowerShowingItsStars ()
	{
		MainMenu mm = Map (s => Won (s, 1, 2, 3));
		// 1, 2 and 3 stars give bronze, silver and gold, the next level is red, and the one after
		// that is absent.
		Assert.Equal ("tw_bronz", Sprite ("level1"));
		Assert.Equal ("tw_silver", Sprite ("level2"));
		Assert.Equal ("tw_gold", Sprite ("level3"));
		Assert.Equal ("tw_red", Sprite ("level4"));
		Assert.Null (GameObject.Find ("level5"));
		// Only the first challenge appears after two won levels.
		Assert.NotNull (GameObject.Find ("challenge1"));
		Assert.Null (GameObject.Find ("challenge2"));
		Assert.True (mm.map.buttons [4].road.transform.Find ("1").gameObject.activeSelf);
		Assert.False (mm.map.buttons [5].road.transform.Find ("1").gameObject.activeSelf);
	}

	[Fact]
	public void TheRankAndTheTowersMaxStoreysFollowTheTowerPoints ()
	{
		MainMenu mm = Map (s => {
			s.towerPoints [0] = 300;
			s.towerPointsRanks [0] = 10;
			s.towerPointsRanks [1] = 20;
			s.towerPointsRanks [2] = 30;
		});
		// 360 points give rank index 2 ("Rank_3"), the next rank comes at 450, and the rank frame
		// is the index + 1.
		Assert.Equal (2, mm.map.panelRanks.curRangsIndex);
		Assert.Equal (450, mm.map.panelRanks.nextRankTP);
		Assert.Equal (Localization.Get ("Rank_3"), Text ("txtRank"));
		Assert.Equal ("4", mm.map.txtStoreysCount.text);
		Assert.Equal (3, mm.map.panelRanksCurrent.mcCurrentRank.currentFrame);
	}

	[Fact]
	public void UpgradesOpenInOrderAtTheirPricesAndWantEnoughTowerPoints ()
	{
		MainMenu mm = Map (s => {
			Won (s, 3);
			s.towerPoints [0] = 15;
		});
		Click ("btLaboratory", 2);
		UpgrButton[] b = mm.upgrPanel.buttonsUpgr;
		// The first upgrade is already bought with no points spent, and only the next one opens.
		Assert.Equal (new[] { "bought", "unlocked", "locked", "locked", "locked", "locked" }, b.Select (u => u.state));
		Assert.Equal (200, b [0].price);
		Assert.Equal (800, b [1].price);
		Assert.False (mm.upgrPanel.btHG.enabled);

		Click ("upgr2", 0.5f);
		Click ("btBuyUpgrade", 0.5f);
		// 15 points are short of 800, so the buy-more panel opens and nothing is spent or added.
		Assert.True (mm.upgrPanel.panelBuyMoreTp.isShow);
		Assert.Equal (15, Saves.curSaves.currentTowerPoints);
		Assert.DoesNotContain ("2", Saves.curSaves.upgrMachineGunIndex);

		Click ("panelBuyMoreTp ok");
		Assert.True (mm.upgrPanel.panelShop.isShow);
		Click ("btShopClose");
		Click ("btTower", 1);
		// The tower tab's prices take the buttons over.
		Assert.Equal (new[] { 500, 800, 600, 1500, 2000, 4000 }, b.Select (u => u.price));
		Assert.Equal (new[] { "unlocked", "unlocked", "locked", "locked", "locked", "locked" }, b.Select (u => u.state));
		NoExceptions ();
	}
}
