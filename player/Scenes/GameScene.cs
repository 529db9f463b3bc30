// The level's scenes: "game" (the Level on the camera, the tower, the menus and panels, the prefabs of RastFactory),
// "fon1" (the kept background, then on to "game"), "game to main menu" and "congratulations" (on to the menu).
using System.Collections.Generic;
using UnityEngine;
using SB = Make;

/// <summary>
/// Builds the level scenes entirely in code. Each builder makes a camera, hangs game components on
/// it, and lays out blank sprites whose fields those components read. Build serves "game"; the
/// three small builders only set up a camera and pass control on through LoadNext.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// Holder for templates that other code clones. Build sets it before RastFactory, BuildTower,
	/// Helps and PathPiece place objects under it, so it must be assigned first. Each Build
	/// replaces the holder from the previous build.
	/// </summary>
	static Transform prefabs;

	/// <summary>
	/// The order matters. The camera components and the prefab holder come first, then the level
	/// data and containers, then the tower. HUD and panels follow, with Helps last, because it
	/// needs both scaleContainer and gui.
	/// </summary>
	public static void Build ()
	{
		Camera cam = SB.Camera ();
		Level level = SB.Add<Level> (cam.gameObject);
		SB.Add<RadioGame> (cam.gameObject);
		SB.Add<SwipeDrag> (cam.gameObject);
		SB.Add<HiResScreenShots> (cam.gameObject);
		// Unlike MenuScene.Sounds, this call does not check SoundManager.instance first.
		SplashScene.Sounds ();

		prefabs = SB.Obj ("prefabs").transform;
		// Deactivating the holder keeps every template under it inactive in the hierarchy. They
		// neither update nor render while they wait to be cloned.
		prefabs.gameObject.SetActive (false);

		// One TextAsset per level, named from 1: index i holds "levels/level" + (i + 1) + ".xml".
		// For example, index 0 loads "levels/level1.xml".
		level.levelsText = new TextAsset[Utilites.TOTAL_LEVELS_ALL];
		for (int i = 0; i < level.levelsText.Length; i++)
			level.levelsText [i] = SB.Data ("levels/level" + (i + 1) + ".xml");
		// Challenge levels follow the same scheme with their own count: index 2 holds
		// "levels/challenge3.xml".
		level.levelsChallengeText = new TextAsset[Utilites.TOTAL_LEVELS_CHALLENGE];
		for (int i = 0; i < level.levelsChallengeText.Length; i++)
			level.levelsChallengeText [i] = SB.Data ("levels/challenge" + (i + 1) + ".xml");

		level.mainContainer = SB.Obj ("mainContainer").transform;
		// Level art goes under scaleContainer, inside mainContainer. Tower, enemy marker and
		// distance markers all share this space, while the HUD goes under a separate gui root.
		level.scaleContainer = SB.Obj ("scaleContainer", level.mainContainer).transform;
		// A full 1024 x 768 sprite at z 5, the same size and depth as the "background" sprite that
		// BuildFon1 keeps.
		SB.Sprite ("background del", level.scaleContainer, 0, 0, 5, 1024, 768);
		level.mcEnemySelect = Clip ("mcEnemySelect", level.scaleContainer, 1, 0, 0, 0, 39, 16);
		// The left and right distance markers start at the same spot: thin 4 x 100 strips at y
		// -250.
		level.cannonDistanceLeft = SB.Sprite ("cannonDistanceLeft", level.scaleContainer, 0, -250, -3, 4, 100);
		level.cannonDistanceRight = SB.Sprite ("cannonDistanceRight", level.scaleContainer, 0, -250, -3, 4, 100);
		// RastFactory is parented to the camera, but every prefab it makes goes under the inactive
		// holder created above.
		level.rastFactory = RastFactory (cam.transform);
		BuildTower (level.scaleContainer);

		Transform gui = SB.Obj ("gui").transform;
		BuildHud (level, gui);
		BuildPanels (level, gui);
		// Helps receives both roots because its arrow lives in level space while its text panel
		// lives in the GUI.
		level.helps = Helps (level.scaleContainer, gui);
	}

	// the tower: its floors and the children Tower finds by name, the eye, the lift, the cannon prefab
	static void BuildTower (Transform parent)
	{
		// The tower sits at (0, -200) in scaleContainer. Every part below is placed relative to
		// it, except the eye ray, target and move hint, which go under parent.
		Tower t = SB.Comp<Tower> ("tower", parent, 0, -200, -2);
		SB.Add<AudioSource> (t.gameObject);
		Transform tr = t.transform;

		// The head holds the clock arrows, gears, tubes and eye. Moving or hiding the head carries
		// all of them.
		t.head = SB.Obj ("head", tr, 0, 0, -1);
		Transform head = t.head.transform;
		t.basement = SB.Sprite ("basement", tr, -45, 0, 0, 90, 63).gameObject;
		t.antenna = SB.Comp<Antenna> ("antenna", head, 0, 250, -1);
		t.arrow_hours = SB.Obj ("arrow_hours", head, 0, 210, -1).transform;
		t.arrow_minute = SB.Obj ("arrow_minute", head, 0, 210, -1).transform;
		t.arrow_second = SB.Obj ("arrow_second", head, 0, 210, -1).transform;
		// The head gear and floor gear are clickable 30 x 30 MouseInteractive buttons, not plain
		// sprites.
		t.headGear = Button<MouseInteractive> ("headGear", head, -60, 200, -1, 30, 30).transform;
		t.floorGear = Button<MouseInteractive> ("floorGear", tr, 60, -30, -1, 30, 30).transform;
		// Five smoke tubes spaced 50 apart: x = -100 + i * 50. For example, i = 4 gives "tb5" at x
		// 100. Each is a button with an AnimHelper. Its one-second "smoke" clip sends "animFinish"
		// through ClipEvents once it has played to the end.
		AnimHelper[] tubes = new AnimHelper[5];
		for (int i = 0; i < 5; i++) {
			tubes [i] = SB.Add<AnimHelper> (Button<MouseInteractive> ("tb" + (i + 1), head, -100 + i * 50, 240, -1, 20, 30).gameObject);
			Anim (tubes [i].gameObject, "smoke", 1, "animFinish");
		}
		t.tube1 = tubes [0];
		t.tube2 = tubes [1];
		t.tube3 = tubes [2];
		t.tube4 = tubes [3];
		t.tube5 = tubes [4];

		// eyeEye is a child of eyeEyeParent, so moving or rotating the parent carries the pupil
		// with it.
		t.eyeEyeParent = SB.Obj ("eyeEyeParent", head, 0, 180, -2).transform;
		t.eyeEye = SB.Sprite ("eyeEye", t.eyeEyeParent, 0, 0, 0, 20, 20).transform;
		t.eyeMG = SB.Sprite ("eyeMG", head, 0, 180, -2, 40, 40).transform;
		t.eyeLensEff = Clip ("eyeLensEff", head, 4, 0, 180, -3, 40, 40);
		t.eyeLensEffMoln = Clip ("eyeLensEffMoln", head, 4, 0, 180, -3, 60, 60);
		SB.Sprite ("moln", t.eyeLensEffMoln.transform, 0, 0, 0, 60, 60);
		// Fills the array Tower already holds; its length decides how many eight-frame segment
		// clips are made, all at the eye's centre (0, 180).
		for (int i = 0; i < t.eyeSegments.Length; i++)
			t.eyeSegments [i] = Clip ("eyeSegment" + (i + 1), head, 8, 0, 180, -1, 10, 10);
		t.eyeProgress = SB.Sprite ("eyeProgress", head, 0, 150, -2, 60, 5);
		// Ray, target and move hint are placed in the level's space rather than under the tower.
		// The target starts at y -250 with the bzz and spark sprites stacked on it.
		t.eyeRay = SB.Sprite ("eyeRay", parent, 0, 0, -20, 145, 8);
		t.eyeTarget = SB.Sprite ("eyeTarget", parent, 0, -250, -20, 30, 30);
		t.eyeBzz = SB.Sprite ("eyeBzz", t.eyeTarget.transform, 0, 0, 0, 30, 30);
		t.eyeIskr = SB.Sprite ("eyeIskr", t.eyeTarget.transform, 0, 0, 0, 30, 30);
		t.eyeLaserMoveHint = SB.Comp<AlphaController> ("eyeLaserMoveHint", parent, 0, -170, -20);

		// The four glows share Glow's rectangle: 270 x 400 at (0, 150, -5), each with a one-second
		// "glow" clip, all starting hidden.
		t.healthGlow = Glow ("healthGlow", tr);
		t.cornerLeftGlow = Glow ("cornerLeftGlow", tr);
		t.cornerRightGlow = Glow ("cornerRightGlow", tr);
		t.podvalLight = Glow ("podvalLight", tr);
		// This uses the same rectangle as the basement sprite (x -45, 90 x 63), one step nearer at
		// z -1.
		t.podvalLightStatic = SB.Sprite ("podvalLightStatic", tr, -45, 0, -1, 90, 63).gameObject;
		t.particlesPodval = SB.Comp<ParticleSystem> ("particlesPodval", tr, 0, -30, -5);
		// The destruction particles are a template under prefabs, not a live child of the tower.
		t.particlesDestr = SB.Comp<ParticleSystem> ("particlesDestr", prefabs);
		// The lift starts at x Tower.X_OFFSET + Cannon.WIDTH and y -150.
		t.lift = SB.Sprite ("lift", tr, Tower.X_OFFSET + Cannon.WIDTH, -150, -3, 90, 10).transform;
		// Because this is an exButton, Button gives its sprite an atlas from SB.Atlas () with
		// index -1.
		t.btArrowUp = Button<exButton> ("btArrowUp", tr, 0, -90, -6, 60, 40);

		// Tower.TOTAL_FLOORS floors, each one Cannon.HEIGHT above the last: "floor1" (a = 0) sits
		// at y Cannon.HEIGHT. Each is stored in t.floors[a], which must have room for that many,
		// and each starts inactive.
		for (int a = 0; a < Tower.TOTAL_FLOORS; a++) {
			Transform f = SB.Obj ("floor" + (a + 1), tr, 0, (a + 1) * Cannon.HEIGHT, 0).transform;
			Clip ("mid", f, 6, 0, 0, 0, 270, 63);
			// Names ending in "left" go to x -150, the others to x 150. So "polka gear left" and
			// "polka left" are on the left.
			foreach (string n in new[] { "polka gear left", "polka gear right", "polka left", "polka right" })
				SB.Sprite (n, f, n.EndsWith ("left") ? -150 : 150, 0, 0, 20, 20);
			// Five destruction marks at x = -120 + d * 40, which gives -80, -40, 0, 40 and 80 for
			// d = 1..5.
			for (int d = 1; d <= 5; d++)
				SB.Sprite ("destr" + d, f, -120 + d * 40, -30, -1, 20, 20);
			t.floors [a] = f;
			f.gameObject.SetActive (false);
		}

		// Route pieces for the tower's path display: a circle sprite under the tower, plus six
		// animated 90 x 10 strips made by PathPiece under prefabs.
		t.instPathCircle = SB.Sprite ("instPathCircle", tr, 0, 0, -3, 20, 20).gameObject;
		t.instPathAng = PathPiece ("instPathAng");
		t.instPathAng2 = PathPiece ("instPathAng2");
		t.instPathHor = PathPiece ("instPathHor");
		t.instPathHorHalf = PathPiece ("instPathHorHalf");
		t.instPathVert = PathPiece ("instPathVert");
		t.instPathVertHalf = PathPiece ("instPathVertHalf");

		// the cannon: Tower and BottomMenu add the cannon component to a clone of it
		GameObject c = SB.Sprite ("cannon", prefabs, 0, 0, 0, 90, 63).gameObject;
		// The box is 90 x 63 with its centre at (45, -31.5), half the width and minus half the
		// height. It therefore covers x 0..90 and y -63..0 from the object's origin.
		SB.Box (c, 90, 63).center = new Vector3 (45, -31.5f, 0);
		SB.Sprite ("reloadArrow", c.transform, 72, -15, -1, 12, 12);
		SB.Sprite ("bar ammo", c.transform, 20, -58, -1, 50, 4);
		SB.Sprite ("bar ammo bg", c.transform, 20, -58, -0.5f, 50, 4);
		// Three upgrade pips stacked down the right side at x 72, y = -20 - i * 10: -30, -40 and
		// -50.
		for (int i = 1; i <= 3; i++)
			SB.Sprite ("exp_upgr" + i, c.transform, 72, -20 - i * 10, -1, 8, 8);
		SB.Sprite ("cannon select", c.transform, 45, -31, -2, 90, 63);
		t.instCannon = c;
	}

	// what the player sees around the tower: money, wave, level, health, super weapons, speed buttons
	static void BuildHud (Level level, Transform gui)
	{
		// The left HUD block is anchored at (-380, 330). Level and wave texts are localized; the
		// money text at x 150 is not.
		level.panelLeft = SB.Obj ("panelLeft", gui, -380, 330, -20).transform;
		level.txtLevel = Text ("txtLevel", level.panelLeft, 0, 0, true);
		level.txtWave = Text ("txtWave", level.panelLeft, 0, -25, true);
		level.txtMoney = Text ("txtMoney", level.panelLeft, 150, -60);
		level.healthBar = SB.Sprite ("healthBar", level.panelLeft, 0, -60, 0, 120, 10);
		level.healthWeb = SB.Sprite ("healthWeb", level.panelLeft, 0, -60, -1, 120, 10);

		// The right column at x 460 holds the three super-weapon buttons and the shop button.
		PanelRight pr = SB.Comp<PanelRight> ("panelRight", gui, 460, 0, -20);
		level.panelRight = pr;
		exSprite[] icons = new exSprite[3];
		exSpriteFont[] counts = new exSpriteFont[3];
		RashButton[] rash = new RashButton[3];
		// Index i ties the button name, the icon "iconRash" + (i + 1) and the count text together,
		// and the loop spaces the buttons 80 apart from y 120. For example, i = 2 gives "btBomb"
		// at y -40 with iconRash3 and txtRashCount3.
		string[] names = { "btEye", "btWave", "btBomb" };
		for (int i = 0; i < 3; i++) {
			exButton b = Button<exButton> (names [i], pr.transform, 0, 120 - i * 80, 0, 60, 60);
			rash [i] = SB.Add<RashButton> (b.gameObject);
			rash [i].rash = SB.Sprite ("rash", b.transform, 0, 0, -1, 60, 60);
			icons [i] = SB.Sprite ("iconRash" + (i + 1), b.transform, 0, 0, -2, 40, 40);
			counts [i] = Text ("txtRashCount" + (i + 1), b.transform, 20, -20);
		}
		// The array order decides the wiring: index 0 is the eye, 1 the wave and 2 the bomb, both
		// on PanelRight and on Level.
		pr.bt1 = rash [0].transform;
		pr.bt2 = rash [1].transform;
		pr.bt3 = rash [2].transform;
		pr.btShop = Button<exButton> ("btShop", pr.transform, 0, -140, 0, 60, 40).transform;
		level.btEye = rash [0];
		level.btWave = rash [1];
		level.btBomb = rash [2];
		level.iconRash1 = icons [0];
		level.iconRash2 = icons [1];
		level.iconRash3 = icons [2];
		level.txtRashCount1 = counts [0];
		level.txtRashCount2 = counts [1];
		level.txtRashCount3 = counts [2];
		level.btPause = Button<exButton> ("btPause", gui, 460, 330, -20, 50, 50);

		// The speed buttons are made here but stored in no field. Their label starts at "1x".
		Button<MouseInteractive> ("btSlow", gui, -470, -340, -20, 40, 30);
		Button<MouseInteractive> ("btFast", gui, -420, -340, -20, 40, 30);
		Text ("txtSpeedGame", gui, -445, -300).text = "1x";

		// Both wave icons start at the same place and hidden; see WaveIcon.
		level.waveIconLeft = WaveIcon ("waveIconLeft", gui);
		level.waveIconRight = WaveIcon ("waveIconRight", gui);

		// The buy menu and the upgrade menu share the position (0, -425, -30). The four buy
		// buttons sit 100 apart, centred on x 0.
		level.bottomMenu = SB.Comp<BottomMenu> ("bottomMenu", gui, 0, -425, -30);
		level.bottomMenu.btMachineGun = BuyButton ("btMachineGun", level.bottomMenu.transform, -150);
		level.bottomMenu.btHeavyGun = BuyButton ("btHeavyGun", level.bottomMenu.transform, -50);
		level.bottomMenu.btLightning = BuyButton ("btLightning", level.bottomMenu.transform, 50);
		level.bottomMenu.btSaws = BuyButton ("btSaws", level.bottomMenu.transform, 150);
		level.bottomMenuUpgr = SB.Comp<BottomUpgradeMenu> ("bottomMenuUpgr", gui, 0, -425, -30);
		// beside the basement cell (x -45..45) that the menu's row crosses
		level.bottomMenuUpgr.btUpgrade1 = BuyButton ("btUpgrade1", level.bottomMenuUpgr.transform, -200);
		// Upgrade 2 and sell sit at x -100 and 100, leaving the centre of the row empty.
		level.bottomMenuUpgr.btUpgrade2 = BuyButton ("btUpgrade2", level.bottomMenuUpgr.transform, -100);
		level.bottomMenuUpgr.btSell = BuyButton ("btSell", level.bottomMenuUpgr.transform, 100);

		// The unit info panel floats at y 250 with a border 90 high. Its four icon sprites sit 20
		// apart from y 30, and each has a text 30 to its right.
		UnitInfoPanel info = SB.Comp<UnitInfoPanel> ("unitInfoPanel", gui, 0, 250, -40);
		SB.Add<AlphaController> (info.gameObject);
		SB.Add<exSpriteBorder> (info.gameObject).height = 90;
		// One seven-icon atlas shared by the four stat sprites. Each starts on index 0, the first
		// name in the list.
		exAtlas icon = SB.Atlas ("atk", "rate_of_fire", "ammo", "fire_range", "armor", "health", "speed");
		info.sp1 = SB.Sprite ("sp1", info.transform, 0, 30, -1, 20, 20);
		info.sp2 = SB.Sprite ("sp2", info.transform, 0, 10, -1, 20, 20);
		info.sp3 = SB.Sprite ("sp3", info.transform, 0, -10, -1, 20, 20);
		info.sp4 = SB.Sprite ("sp4", info.transform, 0, -30, -1, 20, 20);
		foreach (exSprite s in new[] { info.sp1, info.sp2, info.sp3, info.sp4 })
			s.SetSprite (icon, 0);
		// The name and the lower two stat texts get both localization and auto size. txt1, txt2
		// and the description are only localized.
		info.txtName = Text ("txtName", info.transform, 0, 50, true, true);
		info.txt1 = Text ("txt1", info.transform, 30, 30, true);
		info.txt2 = Text ("txt2", info.transform, 30, 10, true);
		info.txt3 = Text ("txt3", info.transform, 30, -10, true, true);
		info.txt4 = Text ("txt4", info.transform, 30, -30, true, true);
		info.txtDescription = Text ("txtDescription", info.transform, 0, -50, true);
		SB.Fill (info);
		level.unitInfoPanel = info;

		// The achievement banner starts at y 500, above the top of the 768-high screen.
		Achivements ach = SB.Comp<Achivements> ("panelAchivement", gui, 0, 500, -50);
		ach.txtName = Text ("txtName", ach.transform, 0, 0, true);
	}

	static void BuildPanels (Level level, Transform gui)
	{
		// A 2048 x 2048 clickable dimmer far back at z -60 with a BackBg, starting hidden. The
		// in-game shop uses the same object as its backBg.
		GameObject bg = Button<MouseInteractive> ("blackBg", gui, 0, 0, -60, 2048, 2048).gameObject;
		level.blackBg = SB.Add<BackBg> (bg);
		bg.SetActive (false);
		level.eyeBarPanel = Clip ("eyeBarPanel", gui, 1, 0, 300, -20, 100, 10);
		// The cannon info panel waits off screen at y 2000.
		level.cannonInfoPanel = Clip ("cannonInfoPanel", gui, 1, 0, 2000, -40, 100, 100);
		level.bigInfoOwner = SB.Obj ("bigInfoOwner", gui).transform;

		// The pause menu waits at y 800, above the screen. Its sliders are 50 apart, and each
		// slider's thumb is a 20 x 30 child sprite.
		GameMenu menu = SB.Comp<GameMenu> ("panelMenu", gui, 0, 800, -70);
		menu.sliderMusic = Button<Slider> ("sliderMusic", menu.transform, 0, 150, -1, 200, 30);
		menu.sliderSound = Button<Slider> ("sliderSound", menu.transform, 0, 100, -1, 200, 30);
		menu.sliderMusic.thumb = SB.Sprite ("thumb", menu.sliderMusic.transform, 0, 0, -1, 20, 30).transform;
		menu.sliderSound.thumb = SB.Sprite ("thumb", menu.sliderSound.transform, 0, 0, -1, 20, 30).transform;
		menu.btResume = Button<exButtonText> ("btResume", menu.transform, 0, 40, -1, 160, 40);
		menu.btRestart = Button<exButtonText> ("btRestart", menu.transform, 0, -20, -1, 160, 40);
		menu.btQuit = Button<exButtonText> ("btQuit", menu.transform, 0, -80, -1, 160, 40);
		level.panelMenu = menu;

		// The shop sits at the same height, in front of the menu at z -75, starts inactive, and is
		// reached through the menu's panelShopGame.
		PanelShopGame shop = SB.Comp<PanelShopGame> ("panelShopGame", gui, 0, 800, -75);
		shop.backBg = level.blackBg;
		shop.btClose = Button<exButtonText> ("btClose", shop.transform, 0, -150, -1, 120, 40);
		shop.btCloseX = Button<exButton> ("btCloseX", shop.transform, 200, 150, -1, 30, 30);
		string[] ether = { "btEtherRed", "btEtherYellow", "btEtherBlue", "btEtherRandom" };
		exButton[] bts = new exButton[8];
		for (int i = 0; i < 8; i++) {
			// Eight buttons, two per colour. The name is ether[i / 2] + (i % 2 + 1), x = -150 + (i
			// / 2) * 100 and y = 60 - (i % 2) * 100. For example, i = 5 gives "btEtherBlue2" at
			// (50, -40).
			bts [i] = Button<exButton> (ether [i / 2] + (i % 2 + 1), shop.transform, -150 + i / 2 * 100, 60 - i % 2 * 100, -1, 80, 80);
			Text ("txtCount", bts [i].transform, 0, -30, true);
		}
		shop.btEtherRed1 = bts [0];
		shop.btEtherRed2 = bts [1];
		shop.btEtherYellow1 = bts [2];
		shop.btEtherYellow2 = bts [3];
		shop.btEtherBlue1 = bts [4];
		shop.btEtherBlue2 = bts [5];
		shop.btEtherRandom1 = bts [6];
		shop.btEtherRandom2 = bts [7];
		SB.Fill (shop);
		shop.gameObject.SetActive (false);
		menu.panelShopGame = shop;

		// The yes/no panel is centred at z -90 and starts inactive.
		PanelYesNo yesNo = SB.Comp<PanelYesNo> ("panelYesNo", gui, 0, 0, -90);
		yesNo.btYes = Button<exButton> ("btYes", yesNo.transform, -60, 0, -1, 80, 40);
		yesNo.btNo = Button<exButton> ("btNo", yesNo.transform, 60, 0, -1, 80, 40);
		yesNo.gameObject.SetActive (false);
		level.panelYesNo = yesNo;

		// The victory and defeat panels both wait at y 800. Victory fills the star array
		// PanelVictory already holds, with three stars 60 apart.
		PanelVictory victory = SB.Comp<PanelVictory> ("panelVictory", gui, 0, 800, -80);
		victory.txtPoints = Text ("txtPoints", victory.transform, 0, 0);
		for (int i = 0; i < 3; i++)
			victory.stars [i] = SB.Sprite ("star" + (i + 1), victory.transform, -60 + i * 60, 60, -1, 50, 50).gameObject;
		victory.btContinue = Button<exButtonText> ("btContinue", victory.transform, -80, -100, -1, 140, 40);
		// The field is btRestart, but the object is named "btPlayAgain", just as defeat's restart
		// is "btTryAgain".
		victory.btRestart = Button<exButtonText> ("btPlayAgain", victory.transform, 80, -100, -1, 140, 40);
		level.panelVictory = victory;

		PanelDefeat defeat = SB.Comp<PanelDefeat> ("panelDefeat", gui, 0, 800, -80);
		defeat.txtPoints = Text ("txtPoints", defeat.transform, 0, 0);
		defeat.btQuit = Button<exButtonText> ("btDefeatQuit", defeat.transform, -80, -100, -1, 140, 40);
		defeat.btRestart = Button<exButtonText> ("btTryAgain", defeat.transform, 80, -100, -1, 140, 40);
		level.panelDefeat = defeat;

		// the new enemy / new cannon cards: the hide clip ends by calling hideComplete and leaving the screen
		PanelNewEnemy ne = SB.Comp<PanelNewEnemy> ("panelNewEnemy", gui, 0, 2000, -85);
		// One atlas whose sprite names are the EnemyType names in lower case, shared by the card's
		// three atlas fields.
		string[] kinds = System.Enum.GetNames (typeof(EnemyType));
		for (int i = 0; i < kinds.Length; i++)
			kinds [i] = kinds [i].ToLower ();
		ne.cardAtlas1 = ne.cardAtlas2 = ne.cardAtlas3 = SB.Atlas (kinds);
		ne.card = SB.Sprite ("card", ne.transform, 0, 40, -1, 200, 200).gameObject;
		ne.iconDef = SB.Sprite ("iconDef", ne.transform, -60, -60, -1, 30, 30);
		ne.iconWeak = SB.Sprite ("iconWeak", ne.transform, 60, -60, -1, 30, 30);
		exAtlas guns = SB.Atlas ("machinegun", "heavygun", "saw", "lightning");
		// Both weapon icons get the four-gun atlas with index -1.
		ne.iconDef.SetSprite (guns, -1);
		ne.iconWeak.SetSprite (guns, -1);
		ne.txtName = Text ("txtName", ne.transform, 0, 150, true);
		ne.txtDescription = Text ("txtDescription", ne.transform, 0, -100, true);
		ne.txtDef = Text ("txtDef", ne.transform, -60, -80, true);
		ne.txtWeak = Text ("txtWeak", ne.transform, 60, -80, true);
		ne.btOk = Button<exButtonText> ("btOkEnemy", ne.transform, 0, -140, -1, 100, 40);
		CardClips (ne.gameObject);
		level.panelNewEnemy = ne;

		PanelNewCannon nc = SB.Comp<PanelNewCannon> ("panelNewCannon", gui, 0, 2000, -85);
		// The cannon card reads its texts from cannons.xml and starts on the first of the four
		// posters.
		nc.xmlInfo = SB.Data ("cannons.xml");
		nc.card = SB.Sprite ("card", nc.transform, 0, 40, -1, 200, 200);
		nc.card.SetSprite (SB.Atlas ("h1_poster", "l1_poster", "s1_poster", "m1_poster"), 0);
		nc.txtName = Text ("txtName", nc.transform, 0, 150, true);
		nc.txtDescription = Text ("txtDescription", nc.transform, 0, -60, true);
		nc.txtFeature1 = Text ("txtFeature1", nc.transform, 0, -90, true);
		nc.txtFeature2 = Text ("txtFeature2", nc.transform, 0, -110, true);
		nc.btOk = Button<exButtonText> ("btOkCannon", nc.transform, 0, -140, -1, 100, 40);
		CardClips (nc.gameObject);
		level.panelNewCannon = nc;
	}

	// the tutorial: the hint frame, its arrow and hand (in the level's space), the cloud, the cannon ghosts
	static HintPanels Helps (Transform scale, Transform gui)
	{
		// The hint panel waits at y 3000 with a 0.4 s show clip and a 0.5 s hide clip. The hide
		// clip sends "onHide" when it has played out.
		HintPanels h = SB.Comp<HintPanels> ("helps", gui, 0, 3000, -45);
		SB.Add<AlphaController> (h.gameObject);
		Anim (h.gameObject, "anim help show", 0.4f);
		Anim (h.gameObject, "anim help hide", 0.5f, "onHide");
		h.xmlHelp = SB.Data ("help.xml");
		h.bg = SB.Add<exSpriteBorder> (h.gameObject);
		h.bg.height = 130;
		h.txtText = Text ("txtText", h.transform, 0, 0, true, true);
		// The arrow and hand go under the level's scale container at z -40, so they point at level
		// objects in level coordinates.
		h.arrow = SB.Obj ("arrow", scale, 0, 3000, -40).transform;
		h.arrowInside = SB.Sprite ("arrowInside", h.arrow, 0, 0, 0, 40, 60);
		h.handInside = SB.Sprite ("handInside", h.arrow, 0, 0, -1, 40, 40).transform;
		Anim (h.handInside.gameObject, "anim hand down", 0.3f);
		Anim (h.handInside.gameObject, "anim hand up", 0.3f);
		// The cloud starts at (2000, 2000) and has a single cloud sprite that fades through its
		// AlphaController.
		h.hintCloud = SB.Comp<HintsCloud> ("hintCloud", gui, 2000, 2000, -40);
		GameObject cloud = SB.Sprite ("buy more cannons", h.hintCloud.transform, 0, 0, 0, 120, 40).gameObject;
		SB.Add<AlphaController> (cloud);
		h.hintCloud.clouds = new[] { cloud };
		// The ghost component lives on the hint panel. Its template is a 90 x 63 sprite under
		// prefabs with a four-ghost atlas, starting on index 0.
		CannonGhost ghost = SB.Add<CannonGhost> (h.gameObject);
		ghost.instGhost = SB.Sprite ("ghost", prefabs, 0, 0, 0, 90, 63).gameObject;
		ghost.instGhost.GetComponent<exSprite> ().SetSprite (SB.Atlas ("ghost_m", "ghost_h", "ghost_s", "ghost_l"), 0);
		return h;
	}

	// prefabs: cannons for every upgrade, bullets, effects, texts, the enemies
	static RastFactory RastFactory (Transform parent)
	{
		RastFactory f = SB.Comp<RastFactory> ("rastFactory", parent);
		// 4 guns x 6 upgrades = 24 cannon prefabs, added gun by gun, so f.cannons index = gun * 6
		// + upgrade. For example, "HG 3-2" is 1 * 6 + 3 = 9.
		foreach (string g in new[] { "M", "H", "S", "E" }) {
			foreach (string u in new[] { "1", "2", "3-1", "3-2", "4-1", "4-2" }) {
				GameObject c = SB.Obj (g + "G " + u, prefabs);
				SB.Sprite ("bg", c.transform, 0, 0, 0, 90, 63);
				SB.Sprite ("floor", c.transform, -17, -20, -0.5f, 34, 20);
				// A six-frame turret clip. Its "bullet pos" child sits at (30, 0) on the turret,
				// so it turns with the turret.
				MovieClip turr = Clip ("turr", c.transform, 6, 0, 0, -1, 60, 30);
				SB.Obj ("bullet pos", turr.transform, 30, 0, 0);
				f.cannons.Add (c);
			}
		}

		// The font component and AutoRemoveText end up on the same "autoRemoveText" object under
		// prefabs.
		AutoRemoveText txt = SB.Add<AutoRemoveText> (SB.Add<exSpriteFont> (SB.Obj ("autoRemoveText", prefabs)).gameObject);
		// Six blank bitmap fonts fill the text's font slots.
		txt.fonts = new exBitmapFont[6];
		for (int i = 0; i < txt.fonts.Length; i++)
			txt.fonts [i] = new exBitmapFont ();
		f.autoRemoveText = txt.gameObject;
		f.instTapHere = Button<MouseInteractive> ("instTapHere", prefabs, 0, 0, 0, 120, 120).gameObject;

		f.instBomb = Clip ("instBomb", prefabs, 4, 0, 0, 0, 20, 40).gameObject;
		f.instBulletMachineGun = Clip ("instBulletMachineGun", prefabs, 1, 0, 0, 0, 20, 4).gameObject;
		// The machine-gun bullet also gets a MeshFilter holding a new empty Mesh.
		SB.Add<MeshFilter> (f.instBulletMachineGun).mesh = new Mesh ();
		f.instBulletHeavyGun = Clip ("instBulletHeavyGun", prefabs, 1, 0, 0, 0, 12, 12).gameObject;
		exSprite shell = f.instBulletHeavyGun.GetComponent<exSprite> ();
		// The heavy-gun shell's sprite uses a three-image atlas, starting on the first.
		shell.SetSprite (SB.Atlas ("bullet", "burpl1", "burpl2"), 0);
		f.instBulletSaw1 = Clip ("instBulletSaw1", prefabs, 6, 0, 0, 0, 26, 26).gameObject;
		f.instBulletSaw2 = Clip ("instBulletSaw2", prefabs, 7, 0, 0, 0, 40, 40).gameObject;
		f.instBulletElectro1 = Clip ("instBulletElectro1", prefabs, 4, 0, 0, 0, 100, 20).gameObject;
		f.instBulletElectro2 = Clip ("instBulletElectro2", prefabs, 4, 0, 0, 0, 100, 20).gameObject;
		f.instElectroWave = Clip ("instElectroWave", prefabs, 4, 0, 0, 0, 60, 200).gameObject;
		f.instExplode = Clip ("instExplode", prefabs, 6, 0, 0, 0, 60, 60).gameObject;
		f.instExplode2 = Clip ("instExplode2", prefabs, 6, 0, 0, 0, 60, 60).gameObject;
		f.instRicoshet1 = Clip ("instRicoshet1", prefabs, 3, 0, 0, 0, 10, 10).gameObject;
		f.instRicoshet1Small = Clip ("instRicoshet1Small", prefabs, 3, 0, 0, 0, 6, 6).gameObject;
		f.instRicoshet2 = Clip ("instRicoshet2", prefabs, 4, 0, 0, 0, 30, 30).gameObject;
		f.instRicoshet3 = Clip ("instRicoshet3", prefabs, 4, 0, 0, 0, 40, 40).gameObject;
		f.instRicoshet4 = Clip ("instRicoshet4", prefabs, 4, 0, 0, 0, 30, 30).gameObject;
		f.instRicoshet5 = Clip ("instRicoshet5", prefabs, 3, 0, 0, 0, 10, 10).gameObject;
		f.instRicoshet6 = Clip ("instRicoshet6", prefabs, 3, 0, 0, 0, 10, 10).gameObject;
		f.instRicoshetElectro = Clip ("instRicoshetElectro", prefabs, 3, 0, 0, 0, 20, 20).gameObject;
		f.instRicoshetSaw1 = Clip ("instRicoshetSaw1", prefabs, 3, 0, 0, 0, 20, 20).gameObject;
		f.instRicoshetSaw2 = Clip ("instRicoshetSaw2", prefabs, 3, 0, 0, 0, 20, 20).gameObject;

		// The enemy prefabs are built under the same inactive holder.
		f.enemies = EnemyPrefabs.Build (prefabs);
		return f;
	}

	static WaveIcon WaveIcon (string name, Transform gui)
	{
		// The wave icon is a 60 x 60 sprite with a matching box, placed at y -150 and z -25. It
		// has a skull, a progress child and a cloud 50 above, and it starts hidden.
		WaveIcon w = SB.Add<WaveIcon> (SB.Sprite (name, gui, 0, -150, -25, 60, 60).gameObject);
		SB.Box (w.gameObject, 60, 60);
		SB.Add<AlphaController> (w.gameObject);
		w.skull = SB.Sprite ("skull", w.transform, 0, 0, -1, 30, 30);
		w.mcProgress = SB.Comp<PartialProgress> ("mcProgress", w.transform, 0, 0, -1);
		SB.Fill (w.mcProgress);
		w.cloud = SB.Comp<AlphaController> ("cloud", w.transform, 0, 50, -1);
		w.gameObject.SetActive (false);
		return w;
	}

	static BuyButton BuyButton (string name, Transform parent, float x)
	{
		// Every buy or upgrade button is a 90 x 80 clickable sprite with four frames and a
		// BuyButton that keeps a link to its MouseInteractive.
		MouseInteractive mi = Button<MouseInteractive> (name, parent, x, 0, -1, 90, 80);
		SB.Frames (mi.gameObject, 4);
		BuyButton b = SB.Add<BuyButton> (mi.gameObject);
		b.mi = mi;
		return b;
	}

	static GameObject PathPiece (string name)
	{
		// A path piece is a 90 x 10 animated strip kept under prefabs as a template.
		exSprite s = SB.Sprite (name, prefabs, 0, 0, 0, 90, 10);
		SB.Add<exSpriteAnimation> (s.gameObject);
		return s.gameObject;
	}

	static GameObject Glow (string name, Transform parent)
	{
		GameObject g = SB.Sprite (name, parent, 0, 150, -5, 270, 400).gameObject;
		Anim (g, "glow", 1);
		g.SetActive (false);
		return g;
	}

	static void CardClips (GameObject panel)
	{
		Anim (panel, "anim new enemy show", 0.5f);
		// The hide clip ends by moving the panel back to y 2000, at its current z, and sending
		// "hideComplete". The show clip carries no event.
		Anim (panel, "anim new enemy hide", 0.3f, "hideComplete", new Vector3 (0, 2000, panel.transform.localPosition.z));
	}

	// "fon1": the background the game scene takes over (kept across the load), then on to "game"
	public static void BuildFon1 ()
	{
		SB.Camera ();
		// The background is made only if none exists yet. Marked DontDestroyOnLoad, it survives
		// the load of "game", and a second pass through "fon1" reuses it instead of adding
		// another.
		if (GameObject.Find ("background") == null)
			Object.DontDestroyOnLoad (SB.Sprite ("background", null, 0, 0, 5, 1024, 768).gameObject);
		LoadNext ("game");
	}

	public static void BuildGameToMainMenu ()
	{
		// Only a camera is made before moving on to "main menu".
		SB.Camera ();
		LoadNext ("main menu");
	}

	public static void BuildCongratulations ()
	{
		SB.Camera ();
		// The text is created with localize set, so the UILocalize that GetComponent finds here is
		// the one Text has just added.
		Text ("txtCongratulations", null, 0, 0, true).GetComponent<UILocalize> ().SetKey ("Congratulations");
		LoadNext ("main menu");
	}

	static void LoadNext (string scene)
	{
		// A live LoadingPanel handles the switch. Without one, the scene loads directly through
		// Application.LoadLevel.
		if (LoadingPanel.instance != null)
			LoadingPanel.instance.loadLevel (scene);
		else
			Application.LoadLevel (scene);
	}

	// ---- blank art

	static MovieClip Clip (string name, Transform parent, int frames, float x, float y, float z, float w, float h)
	{
		// A sprite of the given rectangle, turned into a clip with the given number of frames.
		return SB.Frames (SB.Sprite (name, parent, x, y, z, w, h).gameObject, frames);
	}

	static exSpriteFont Text (string name, Transform parent, float x, float y, bool localize = false, bool autoSize = false)
	{
		// Every text sits at z -1 in front of its parent. A MeshRenderer is added only when the
		// object has no renderer yet.
		exSpriteFont t = SB.Comp<exSpriteFont> (name, parent, x, y, -1);
		if (t.renderer == null)
			SB.Add<MeshRenderer> (t.gameObject);
		if (localize)
			SB.Add<UILocalize> (t.gameObject);
		if (autoSize)
			SB.Add<exSpriteFontAutoSize> (t.gameObject);
		return t;
	}

	static T Button<T> (string name, Transform parent, float x, float y, float z, float w, float h) where T : Component
	{
		// The sprite and its box collider take the same w x h. For an exButton, the sprite also
		// gets the atlas from SB.Atlas () with index -1 before the component is added.
		GameObject go = SB.Sprite (name, parent, x, y, z, w, h).gameObject;
		SB.Box (go, w, h);
		if (typeof(T) == typeof(exButton))
			go.GetComponent<exSprite> ().SetSprite (SB.Atlas (), -1);
		return SB.Add<T> (go);
	}

	static void Anim (GameObject go, string clip, float length, string onEnd = null, Vector3? endPos = null)
	{
		// Reuses the Animation already on the object, so several Anim calls collect their clips on
		// one component.
		Animation a = go.GetComponent<Animation> () != null ? go.GetComponent<Animation> () : SB.Add<Animation> (go);
		a.AddClip (clip, length);
		// A clip without an end message gets no ClipEvents entry.
		if (onEnd == null)
			return;
		ClipEvents e = go.GetComponent<ClipEvents> () != null ? go.GetComponent<ClipEvents> () : SB.Add<ClipEvents> (go);
		// The three lists are appended together, so index i in each describes the same clip. A
		// missing endPos is stored with NaN in x, meaning "leave the position alone".
		e.clips.Add (clip);
		e.functions.Add (onEnd);
		e.endPositions.Add (endPos ?? new Vector3 (float.NaN, 0, 0));
	}
}

// Stands in for the events and last key of the scene's animation clips (asset data in Unity): when a clip has played to
// its end, the object gets the clip's message and, for clips that move it, its last position.
public class ClipEvents : MonoBehaviour
{
	/// <summary>
	/// Parallel lists filled by GameScene.Anim: clips[i] plays, and at its end the object receives
	/// functions[i] and, unless endPositions[i].x is NaN, moves to endPositions[i].
	/// </summary>
	public List<string> clips = new List<string> ();
	public List<string> functions = new List<string> ();
	public List<Vector3> endPositions = new List<Vector3> ();
	/// <summary>
	/// Only one clip is timed at a time: the last one seen starting.
	/// </summary>
	string playing;
	float started;

	void Update ()
	{
		// Relies on an Animation on the same object, which Anim always adds before it adds
		// ClipEvents.
		Animation a = GetComponent<Animation> ();
		for (int i = 0; i < clips.Count; i++) {
			if (a.IsPlaying (clips [i])) {
				// A clip counts as started on the first frame IsPlaying reports it, and its start
				// time is taken then.
				if (playing != clips [i]) {
					playing = clips [i];
					started = Time.time;
				}
			} else if (playing == clips [i]) {
				// A clip that stopped before its full length (less 0.001 s) was cut short, so no
				// message is sent. For example, a 0.3 s hide clip stopped after 0.2 s is skipped,
				// while one running 0.3 s sends its message.
				playing = null;
				if (Time.time - started < a [clips [i]].length - 0.001f)
					continue;
				if (!float.IsNaN (endPositions [i].x))
					transform.localPosition = endPositions [i];
				SendMessage (functions [i]);
			}
		}
	}
}
