// A level, played through the "game" scene as the player builds it (reached as the game does: game, splash, fon1, game).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelTests
{
	// starts level index (0 = "Level 1") with every enemy already met and the reload/upgrade hints seen
	public static Level Play (int index, bool challenge = false, Action<SavesProfile> setup = null)
	{
		// The index and challenge flag are statics set ahead of TestHost.Start, so they are
		// already in place when the game scene loads.
		Level.levelIndex = index;
		Level.isChallenge = challenge;
		// TestHost.Start resets the host and gives each call a fresh temporary saves folder and
		// data folder, so the profile loaded next starts out empty for every test.
		TestHost.Start ("game");
		Saves.load ();
		// Marking every EnemyType name as shown keeps the new-enemy card, which turns the level
		// state to HELP, from stopping the other tests.
		foreach (string n in Enum.GetNames (typeof(EnemyType)))
			Saves.curSaves.setEnemyIsShow (n, true);
		Saves.curSaves.helpReloadShows = Saves.curSaves.helpUpgShows = true;
		// Setup runs after these defaults, so it can undo one of them; ANewEnemyShowsItsCardOnce
		// does this by hiding UNIT2 again.
		if (setup != null)
			setup (Saves.curSaves);
		// The edited profile is written before any frame runs, so the scene sees it from its first
		// frame.
		Saves.save ();
		TestHost.Run (3);
		Splash.loadGame = false; // set by the game scene's first Level to come back through the splash; no other test wants it
		// This is the Level alive after those three seconds, the one left in place once the scene
		// has gone round through the splash.
		return Object.FindObjectOfType<Level> ();
	}

	static void Click (string name, float wait = 1)
	{
		// The click goes by object name; the wait that follows lets menus and moves finish before
		// the caller asserts.
		Commands.click (name);
		TestHost.Run (wait);
	}

	static Vector3 CellOnScreen (Level level, int row, int col)
	{
		// This is the middle of a cell in the tower's local space. For row 1, col 0 it is
		// (X_OFFSET + 0.5 * WIDTH, 0.5 * HEIGHT), and row 0 lies half a cell below the tower's
		// origin.
		Vector3 p = new Vector3 (Tower.X_OFFSET + (col + 0.5f) * Cannon.WIDTH, (row - 0.5f) * Cannon.HEIGHT, 0);
		// The point goes through the tower's transform to world space, then through the main
		// camera to the screen pixels the mouse uses.
		return Camera.main.WorldToScreenPoint (level.tower.transform.TransformPoint (p));
	}

	static void Drag (Level level, int r1, int c1, int r2, int c2)
	{
		Host.SetMouse (CellOnScreen (level, r1, c1), true);
		Host.Step ();
		Host.SetMouse (CellOnScreen (level, r2, c2), true);
		Host.Step ();
		Host.SetMouse (CellOnScreen (level, r2, c2), false);
		// The three seconds give a dragged cannon time to reach its new cell.
		TestHost.Run (3);
	}

	static Cannon BuyMachineGun (Level level)
	{
		// The arrow opens the buy menu, and the machine gun button in it buys the gun.
		Click ("btArrowUp");
		Click ("btMachineGun", 1.5f);
		// The bought cannon is taken as the last entry of tower.cannons.
		return level.tower.cannons.Last ();
	}

	static Enemy Spawn (Level level, string name, string side)
	{
		// Enemies made here are added to the level directly; no wave is needed.
		return level.levelManager.createEnemy (name, side, 0, 0, false);
	}

	[Fact]
	public void StartingALevelReadsItsXmlBuildsTheTowerAndPlaysTheRadioUntilTheFirstWave ()
	{
		Level level = Play (4);

		Assert.Equal (GameState.GAME, level.state);
		Assert.Equal (18000, level.money);
		// Eleven wave groups is the "/11" of the wave label checked in the next test.
		Assert.Equal (11, level.levelManager.totalWaveGroups ());
		Assert.True (level.levelManager.isSwEyeOn);
		Assert.Equal (2, level.tower.floorsCount);
		Assert.True (level.tower.floors [1].gameObject.activeSelf);
		Assert.False (level.tower.floors [2].gameObject.activeSelf);
		// The radio track plays only until a wave icon is pressed. After that the game music takes
		// over.
		Assert.StartsWith ("snd_radio", SoundManager.instance.audioSrcMusic.clip.name);

		Click ("waveIconLeft", 2);
		Assert.True (level.levelManager.gameStarted);
		Assert.Equal ("snd_game1", SoundManager.instance.audioSrcMusic.clip.name);
	}

	[Fact]
	public void WavesComeFromTheirSideWalkAndShootTheTower ()
	{
		Level level = Play (4);
		Assert.Equal ("Wave 1/11", level.txtWave.text);

		Click ("waveIconLeft", 0.5f);
		// Half a second after level 4's first wave starts, three enemies are out, all from the
		// left.
		Assert.Equal (3, level.enemies.Count);
		Assert.All (level.enemies, e => Assert.Equal ("left", e.side));
		Enemy first = level.enemies [0];
		float x = first.x;
		// Enemies from the left walk toward larger x.
		TestHost.Run (2);
		Assert.True (first.x > x);

		// Forty more seconds bring a wave from the right and let shots hurt the tower.
		TestHost.Run (40);
		Assert.Contains (level.enemies, e => e.side == "right");
		Assert.True (level.health < Level.maxHealth);
		Assert.NotEqual ("Wave 1/11", level.txtWave.text);
	}

	[Fact]
	public void ABoughtCannonRisesFromTheBasementMovesToItsCellAndFires ()
	{
		Level level = Play (4);
		Cannon c = BuyMachineGun (level);

		Assert.IsType<CannonMachineGun> (c);
		// The price comes off the 18000 the level starts with.
		Assert.Equal (18000 - CannonMachineGun.price, level.money);
		Assert.Equal (0f, c.transform.localPosition.y);
		// A new cannon waits at local y 0 in the basement cell (0, 1).
		Assert.True (c.isPodval);

		// Dragging it to row 1, col 0 makes that cell busy and frees the basement cell.
		Drag (level, 0, 1, 1, 0);
		Assert.Equal (1, c.row);
		Assert.Equal (0, c.col);
		Assert.Equal (Cell.STATE_BUSY, level.tower.cells [1] [0].state);
		Assert.Equal (Cell.STATE_FREE, level.tower.cells [0] [1].state);

		Click ("waveIconLeft", 10);
		// Ten seconds of the first wave are enough for the placed gun to hit an enemy.
		Assert.Contains (level.enemies, e => e.health < e.maxHealth);
	}

	// as the player's touch command does it
	static void Swipe (float y1, float y2)
	{
		// The x position stays at 512, so only y changes between began, moved and ended.
		Commands.Run ("touch 512 " + y1 + " began", null);
		Commands.Run ("touch 512 " + y2 + " moved", null);
		Commands.Run ("touch 512 " + y2 + " ended", null);
		TestHost.Run (1);
	}

	[Fact]
	public void ASwipeUpAtTheTowersFootShowsTheBuyMenuAndASwipeDownHidesIt ()
	{
		Level level = Play (4);
		// Moving up from 150 to 200 opens the buy menu (state 2); the reverse swipe closes it
		// (state 0).
		Swipe (150, 200);
		Assert.Equal (2, level.bottomMenu.state);
		Swipe (200, 150);
		Assert.Equal (0, level.bottomMenu.state);
	}

	[Fact]
	public void TheBasementMenuUpgradesTheCannonOnlyAlongTheLaboratorysBranches ()
	{
		// The laboratory owns upgrades "2" and "3-2" only. The money is raised so the price never
		// blocks an upgrade.
		Level level = Play (4, false, s => s.upgrMachineGunIndex.AddRange (new[] { "2", "3-2" }));
		level.money = 100000;
		Cannon c = BuyMachineGun (level);
		BottomUpgradeMenu menu = level.bottomMenuUpgr;
		Assert.Equal (2, menu.state);
		// A new cannon offers one upgrade, so the second button is hidden.
		Assert.False (menu.btUpgrade2.visible);
		Assert.Equal (c.getUpgradePrice (1), menu.btUpgrade1.price);

		int money = level.money;
		Click ("btUpgrade1", 2);
		Assert.Equal (1, c.upgradeInd);
		Assert.Equal (money - c.getUpgradePrice (1), level.money);

		// after the second level: 3-1 is not bought in the laboratory, 3-2 is
		Assert.Equal (BottomItemState.INACTIVE, menu.btUpgrade1.state);
		Click ("btUpgrade1", 2);
		Assert.Equal (1, c.upgradeInd);
		Drag (level, 0, 1, 0, 1); // a tap on the cannon presses no upgrade button beside it
		Assert.Equal (1, c.upgradeInd);
		Click ("btUpgrade2", 2);
		// Button 2 buys branch 3-2, which sets upgradeInd to 3 and swaps the model for the MG 3-2
		// prefab.
		Assert.Equal (3, c.upgradeInd);
		Assert.Equal ("MG 3-2(Clone)", c.mcCannon.name);

		// The buy arrow is hidden while the cannon is there; selling it brings the arrow back.
		Assert.False (level.tower.btArrowUp.gameObject.activeSelf);
		Click ("btSell", 2);
		Assert.Empty (level.tower.cannons);
		Assert.True (level.tower.btArrowUp.gameObject.activeSelf);
	}

	[Fact]
	public void TheElectroWaveNeedsACharge_ACooledDownButton_AndHitsTheEnemies ()
	{
		// The electro wave is opened with two charges.
		Level level = Play (4, false, s => { s.isWaveOpen = true; s.rashCount2 = 2; });
		Click ("waveIconLeft", 1);
		Assert.True (level.btWave.isActive);
		Click ("btWave", 0.1f);
		// Pressing before the button has charged spends no charge.
		Assert.Equal (2, level.rashCount2);

		TestHost.Run (30);
		// Thirty seconds fill the charge to 1.
		Assert.Equal (1f, level.btWave.progress);
		// Each enemy's health is taken before the press, so the loss can be checked per enemy.
		var health = level.enemies.ToDictionary (e => e, e => e.health);
		Click ("btWave", 3);
		Assert.Equal (1, level.rashCount2);
		// A press that works spends one charge, drops progress below 0.2 and makes the wave
		// active.
		Assert.True (level.btWave.progress < 0.2f);
		Assert.True (level.isWaveActive);
		Assert.Contains (health.Keys, e => e.health < health [e]);
	}

	[Fact]
	public void TappingAnEnemyShowsItsInfo ()
	{
		Level level = Play (4);
		Click ("waveIconLeft", 3);
		Enemy e = level.enemies [0];
		// The tap lands on the enemy's target point, turned into screen pixels.
		Vector3 p = Camera.main.WorldToScreenPoint (e.target.position);
		Host.SetMouse (p, true);
		Host.Step ();
		Host.SetMouse (p, false);
		TestHost.Run (0.5f);

		Assert.True (level.mcEnemySelect.gameObject.activeSelf);
		Assert.True (level.unitInfoPanel.gameObject.activeSelf);
		// The info shows health rounded up, over max health, e.g. 37.2 of 50 reads "38/50".
		Assert.Equal (Mathf.Ceil (e.health) + "/" + e.maxHealth, level.unitInfoPanel.txt1.text);
		// The name label must stay within the screen's width.
		Assert.InRange (Camera.main.WorldToScreenPoint (level.unitInfoPanel.txtName.transform.position).x, 0, Screen.width);
	}

	[Fact]
	public void ANewEnemyShowsItsCardOnce ()
	{
		Level level = Play (4, false, s => s.setEnemyIsShow ("UNIT2", false));
		Click ("waveIconLeft", 0.5f);
		// The card for UNIT2 shows because setup hid it, and the level waits in HELP.
		Assert.Equal (1, level.panelNewEnemy.state);
		Assert.Equal (GameState.HELP, level.state);

		Click ("btOkEnemy");
		Assert.Equal (GameState.GAME, level.state);
		// OK records the enemy as shown, so its card will not come back.
		Assert.True (Saves.curSaves.getEnemyIsShow ("UNIT2"));
		Assert.Equal (0, level.panelNewEnemy.state);
	}

	[Fact]
	public void TheFirstLevelsHintsLeadThePlayerWithGhostCannons ()
	{
		Level level = Play (0);
		// Level index 0 starts on hint 1 and moves on with each step the player takes.
		Assert.Equal (1, level.helps.currentHint);
		Assert.Equal ("Hint_1", level.helps.txtText.GetComponent<UILocalize> ().key);

		BuyMachineGun (level);
		Assert.Equal (2, level.helps.currentHint);
		// After the buy, a ghost cannon shows where to place it. The drag to (1, 2) removes the
		// ghost and brings up the right wave icon.
		Assert.NotNull (GameObject.Find ("ghost(Clone)"));

		Drag (level, 0, 1, 1, 2);
		Assert.Equal (3, level.helps.currentHint);
		Assert.Null (GameObject.Find ("ghost(Clone)"));
		Assert.True (level.waveIconRight.gameObject.activeSelf);
	}

	[Fact]
	public void ThePauseMenuSetsTheVolumesAndQuitsToTheMap ()
	{
		Level level = Play (4);
		Click ("btPause");
		Assert.Equal (GameState.MENU, level.state);

		Slider music = level.panelMenu.sliderMusic;
		// This point is one local unit inside the slider's left end, so a tap there sets the value
		// close to 0.
		Vector3 left = Camera.main.WorldToScreenPoint (music.transform.TransformPoint (new Vector3 (-music.width / 2 + 1, 0, 0)));
		Host.SetMouse (left, true);
		Host.Step ();
		Host.SetMouse (left, false);
		TestHost.Run (0.2f);
		Assert.True (music.val < 0.05f);
		Assert.Equal (music.val, SoundManager.instance.audioSrcMusic.volume);

		Click ("btResume");
		Assert.Equal (GameState.GAME, level.state);
		// The profile is reloaded to show that resuming wrote the volume to disk.
		Saves.load ();
		Assert.Equal (music.val, Saves.curSaves.musicVol);

		Click ("btPause");
		Click ("btQuit");
		// Quitting asks first, and only Yes leads to the main menu.
		Assert.True (level.panelYesNo.isShow);
		Click ("btYes", 4);
		Assert.Equal ("main menu", Application.loadedLevelName);
	}

	[Fact]
	public void TheShopsEtherPackAddsItsChargesToItsWeaponOnlyWhenPaid ()
	{
		Level level = Play (4);
		Click ("btShop");
		Assert.Equal (GameState.MENU, level.state);
		Assert.True (level.panelMenu.panelShopGame.gameObject.activeSelf);

		Click ("btEtherRed1");
		// While purchases are not allowed, the pack changes neither the level's charges nor the
		// saved ones.
		Assert.Equal (0, level.rashCount1);
		Saves.load ();
		Assert.Equal (0, Saves.curSaves.rashCount1);

		IAPStore.purchasesAllowed = true;
		Click ("btEtherRed2");
		// A paid pack adds 12 charges to rashCount1 only and records that the user has bought
		// something.
		Assert.Equal (12, level.rashCount1);
		Assert.Equal (0, level.rashCount3);
		Saves.load ();
		Assert.Equal (12, Saves.curSaves.rashCount1);
		Assert.True (Saves.curSaves.userHasBoughtSomething);

		Click ("btClose");
		Assert.Equal (GameState.GAME, level.state);
	}

	// the cheats file lets C complete the level, as in the game's own builds
	static Level PlayWithCheats (int index, bool challenge = false)
	{
		// The setup callback does not touch the profile. It only writes an empty cheats file after
		// the scene starts and before the first frames run.
		return Play (index, challenge, s => File.WriteAllText (Path.Combine (Application.dataPath, "cheats_on.txt"), ""));
	}

	[Fact]
	public void VictoryGivesStarsFromTheTowersHealthAndSavesThemForTheMap ()
	{
		Level level = PlayWithCheats (4);
		// With 60% of max health left, victory gives two stars: the second star shows and the
		// third does not.
		level.health = Level.maxHealth * 0.6f; // between the XML's 50% (2 stars) and 80% (3 stars)
		Host.PressKey (KeyCode.C);
		TestHost.Run (2.5f);

		Assert.Equal (GameState.LEVEL_COMPLETE, level.state);
		Assert.True (level.panelVictory.stars [1].activeSelf);
		Assert.False (level.panelVictory.stars [2].activeSelf);
		Saves.load ();
		// The stars, the tower points and the map's completion animation are all saved for level
		// index 4.
		Assert.Equal (2, Saves.curSaves.stars [4]);
		Assert.Equal (88, Saves.curSaves.towerPoints [4]);
		Assert.True (Saves.curSaves.aniCompleteLevelShow);
		Assert.Equal (4, Saves.curSaves.aniCompleteLevelIndex);

		Click ("btContinue", 4);
		Assert.Equal ("main menu", Application.loadedLevelName);
	}

	[Fact]
	public void AChallengeWinKeepsTheTowerPointsItShows ()
	{
		Level level = PlayWithCheats (8, true);
		Host.PressKey (KeyCode.C);
		TestHost.Run (2.5f);

		Assert.Equal (GameState.LEVEL_COMPLETE, level.state);
		Saves.load ();
		Assert.True (Saves.curSaves.towerPointsChallenge [8] > 0);
		// The victory label shows "+" and the saved total of tower points.
		Assert.Equal ("+" + Saves.curSaves.totalTowerPoints (), level.panelVictory.txtPoints.text);
	}

	[Fact]
	public void WinningTheLastLevelCompletesTheGame ()
	{
		// TOTAL_LEVELS_ALL - 1 is the last level's index, and winning it gives GAME_COMPLETE
		// instead of LEVEL_COMPLETE.
		Level level = PlayWithCheats (Utilites.TOTAL_LEVELS_ALL - 1);
		Host.PressKey (KeyCode.C);
		TestHost.Run (0.5f);

		Assert.Equal (GameState.GAME_COMPLETE, level.state);
		Assert.True (Utilites.showGameComplete);
		Assert.Equal (3, Saves.curSaves.stars [Utilites.TOTAL_LEVELS_ALL - 1]);
	}

	[Fact]
	public void DefeatComesWhenTheTowerFallsAndRestartsTheLevel ()
	{
		Level level = Play (4);
		// With 3 health, the first wave brings the tower down within 40 seconds.
		level.health = 3;
		Click ("waveIconLeft", 40);

		Assert.Equal (GameState.GAME_OVER, level.state);
		Assert.True (level.health <= 0);
		// Tower points are saved even on defeat.
		Assert.Equal (11, Saves.curSaves.towerPoints [4]);

		Click ("btTryAgain", 2);
		// Try Again builds a new Level, with state GAME and full health.
		Level again = Object.FindObjectOfType<Level> ();
		Assert.NotSame (level, again);
		Assert.Equal (GameState.GAME, again.state);
		Assert.Equal (Level.maxHealth, again.health);
	}

	[Fact]
	public void AChallengeLevelAppliesItsSettings ()
	{
		// Challenge settings override the normal ones: three floors, at most six cannons, one
		// charge, and no shop button.
		Level level = Play (0, true);

		Assert.Equal (3, level.tower.floorsCount);
		Assert.Equal (6, level.levelManager.maxCannonsCount);
		Assert.Equal (1, level.rashCount1);
		Assert.False (level.panelRight.btShop.gameObject.activeSelf);
		Click ("btArrowUp");
		Assert.Equal (4, level.bottomMenu.btHeavyGun.state);
		Assert.Equal (1, level.bottomMenu.btMachineGun.state);
	}

	// ---- the rules the jobs rest on

	[Fact]
	public void DamageLosesTheEnemysArmourAndGainsItsWeaknessModifier ()
	{
		Level level = Play (4);
		Cannon c = BuyMachineGun (level);
		Drag (level, 0, 1, 1, 0);
		Enemy e = Spawn (level, "unit2", "left");
		// Armour of 1000 keeps the placed gun from hurting this enemy in three seconds of fire.
		e.armor = 1000;
		e.x = -300;
		TestHost.Run (3);
		Assert.Equal (e.maxHealth, e.health);

		e.health = e.maxHealth = 1000;
		e.modifers ["gunAdd"] = 50f;
		// The same enemy, armour still 1000, takes 15 from a direct hit of 10 with gunAdd 50: 10
		// plus 50 percent.
		e.hit (10, new BulletMachineGun { cannon = c }, false, false, false);
		Assert.Equal (1000 - 15, e.health);
	}

	[Fact]
	public void AnElectroChainHitsEachLinkWithItsShareOfTheFirstDamage ()
	{
		Level level = Play (4);
		// This electro cannon is built from the tower's prefab and placed in basement cell (0, 1)
		// without going through the shop.
		Cannon c = (Object.Instantiate (level.tower.instCannon) as GameObject).AddComponent<CannonElectroGun> ();
		level.tower.addCannon (0, 1, c);
		c.modifers ["shock"] = 0f;
		Enemy[] chain = new Enemy[4];
		for (int i = 0; i < chain.Length; i++) {
			chain [i] = Spawn (level, "unit2", "left");
			// The four enemies stand 10 apart from x -300, each with 1000 health.
			chain [i].x = -300 + i * 10;
			chain [i].health = chain [i].maxHealth = 1000;
			chain [i].modifers ["lightAdd"] = chain [i].modifers ["lightIgnore"] = 0f;
		}
		BulletElectroGun2 b = new BulletElectroGun2 ();
		b.initialize (level, chain [0], c, chain [0].target.position, 100, false);
		b.counter = 4;
		TestHost.Run (1);

		// The healths are sorted, so the losses 100, 50, 25 and 10 are checked whatever order the
		// chain takes.
		Assert.Equal (new float[] { 900, 950, 975, 990 }, chain.Select (e => e.health).OrderBy (h => h));
	}

	[Fact]
	public void FireBurnsForFiveSecondsAndShockSlowsTheWalk ()
	{
		Level level = Play (4);
		Enemy burning = Spawn (level, "unit2", "left");
		Enemy shocked = Spawn (level, "unit2", "left");
		Enemy plain = Spawn (level, "unit2", "left");
		burning.health = burning.maxHealth = 1000;
		burning.fireUp ();
		shocked.shockUp (false);
		float xs = shocked.x, xp = plain.x;
		TestHost.Run (6);

		// After six seconds the burning enemy with 1000 health is at 950.
		Assert.Equal (950, burning.health);
		// In the same six seconds, the shocked enemy covers less than half the plain one's
		// distance.
		Assert.True (shocked.x - xs < (plain.x - xp) / 2);
	}

	[Fact]
	public void ACannonTargetsOnlyEnemiesWithinItsRange ()
	{
		Level level = Play (4);
		Cannon c = BuyMachineGun (level);
		Drag (level, 0, 1, 1, 0);
		Enemy e = Spawn (level, "unit2", "left");
		// The aim limit lies the cannon's distance plus one and a half cell widths left of the
		// tower, e.g. distance 200 and WIDTH 40 give -260.
		Assert.Equal (-c.distance - Cannon.WIDTH * 1.5f, c.minEnemyX);

		// For up to 300 steps, until the cannon picks a target, the enemy must still be left of
		// that limit (with 5 units of slack).
		for (int i = 0; i < 300 && c.curEnemy == null; i++) {
			Assert.True (e.x < c.minEnemyX + 5);
			Host.Step ();
		}
		Assert.Same (e, c.curEnemy);

		// a soldier stopped at the tower's foot is still within the floor cannon's aim
		e.hit (10000, new Bullet (), false, false, false);
		Enemy soldier = Spawn (level, "unit1", "left");
		// Placed at its stopX, the soldier stands at the tower's foot.
		soldier.x = soldier.stopX;
		TestHost.Run (15);
		Assert.False (soldier.alive);
	}

	[Fact]
	public void AKillPaysTheEnemysMoneyPlusTheTowersUpgrade ()
	{
		// Upgrades are set up before the level starts, so tower upgrade "4-2" counts.
		Upgrades.initialize ();
		Level level = Play (4, false, s => s.upgrTowerIndex.Add ("4-2"));
		Enemy e = Spawn (level, "unit2", "left");
		e.money = 100;
		level.money = 0;
		e.hit (10000, new Bullet (), false, false, false);

		Assert.False (e.alive);
		// A kill worth 100 pays 120 with that upgrade.
		Assert.Equal (120, level.money);
	}

	[Fact]
	public void CannonsTakeThePathThroughTheMiddleAndEveryTwoMoreGrowAFloor ()
	{
		Level level = Play (4);
		level.money = 100000;
		Cannon a = BuyMachineGun (level);
		// The cannon goes from the basement straight to (2, 2), and the buy arrow shows again.
		Drag (level, 0, 1, 2, 2);
		Assert.Equal (2, a.row);
		Assert.Equal (2, a.col);
		Assert.True (level.tower.btArrowUp.gameObject.activeSelf);

		Drag (level, 2, 2, 1, 0);
		Assert.Equal (1, a.row);
		Assert.Equal (0, a.col);
		// Moving on to (1, 0) frees (2, 2).
		Assert.Equal (Cell.STATE_FREE, level.tower.cells [2] [2].state);

		Drag (level, 1, 0, 0, 0); // the basement's sides are no cells: it stays
		Assert.Equal (1, a.row);

		Cannon b = BuyMachineGun (level);
		Drag (level, 0, 1, 1, 2);
		Cannon c = BuyMachineGun (level);
		Drag (level, 0, 1, 2, 0);
		// Three cannons still fit in two floors; the fourth adds a third.
		Assert.Equal (2, level.tower.floorsCount);
		Cannon d = BuyMachineGun (level);
		Assert.Equal (3, level.tower.floorsCount);
		// One second gives the new floor time to appear before a cannon is dragged onto row 3.
		TestHost.Run (1);
		Drag (level, 0, 1, 3, 1); // up to the new top floor
		Assert.Equal (3, d.row);

		// set back to two floors: the third is hidden and its damage undone
		level.tower.floors [2].FindChild ("mid").GetComponent<MovieClip> ().gotoAndStop (3);
		level.tower.setFloorsCount (2);
		Assert.False (level.tower.floors [2].gameObject.activeSelf);
		Assert.Equal (1, level.tower.floors [2].FindChild ("mid").GetComponent<MovieClip> ().currentFrame);
	}
}
