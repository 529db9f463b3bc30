// The "main menu" scene: MainMenu on the camera (with HiResScreenShotsMainMenu, which renders that camera) and the
// title with its buttons; the map (level towers "level1".., challenge towers, roads, zeppelin, hints); the
// laboratory, the encyclopedia and every panel they open. Blank art, plain numbers: the screen is 1024 x 768 world
// units around the camera; popups wait above it and slide down.
using System;
using System.Collections.Generic;
using UnityEngine;
using SB = Make;

/// <summary>
/// Builds the "main menu" scene in code, filling the fields of MainMenu, the map, the laboratory
/// and the encyclopedia with blank sprites at fixed coordinates.
/// </summary>
public static class MenuScene
{
	/// <summary>
	/// 24 cannon names in groups of six per gun (m, h, s, l), each running 1, 2, 3-1, 3-2, 4-1,
	/// 4-2. The encyclopedia's six-wide grid therefore gives one gun per row.
	/// </summary>
	static readonly string[] cannons = { "m1", "m2", "m3-1", "m3-2", "m4-1", "m4-2", "h1", "h2", "h3-1", "h3-2", "h4-1", "h4-2",
		"s1", "s2", "s3-1", "s3-2", "s4-1", "s4-2", "l1", "l2", "l3-1", "l3-2", "l4-1", "l4-2" };
	// the levels (from 0) with a challenge tower beside them, challenge1.. in order (scene data, lost); the select tower
	// after them opens the other challenges
	static readonly int[] challengeLevels = { 1, 4, 7, 10, 13 };
	/// <summary>
	/// Index i of this array is also the flag's index in the flags atlas and the index of the
	/// language button.
	/// </summary>
	static readonly string[] languages = { "English", "Russian", "Polish", "Chinese" };

	/// <summary>
	/// State shared by the helpers. Build sets art, flags and prefabs before any helper uses them,
	/// and mm before Menu, Language and the map read it.
	/// </summary>
	static exAtlas art, flags;
	static Transform prefabs;
	static MainMenu mm;

	public static void Build ()
	{
		// A snapshot of the objects that exist before the build, so that Dress only touches what
		// this build creates.
		HashSet<GameObject> before = new HashSet<GameObject> (Host.AllObjects);
		art = SB.Atlas ("tw_bronz", "tw_silver", "tw_gold", "tw_red", "tw_challenge", "tw_challenge_win",
			"Steampunk_title_english", "Steampunk_title_russian", "Steampunk_title_polish", "long_button", "long_buttonOver",
			"lock", "help", "cell", "cell_nonact", "empty poster", "life", "base_0_def", "ungrade_tow_fr_lock", "ungrade_fr_lock",
			"ungrade_tow_fr_n", "ungrade_fr_n", "ungrade_tow_fr_sel", "ungrade_fr_sel");
		// The flag sprites are named "flag " + language, for example "flag Polish".
		flags = SB.Atlas (Array.ConvertAll (languages, l => "flag " + l));
		prefabs = SB.Obj ("menu prefabs").transform;
		prefabs.gameObject.SetActive (false);

		Camera cam = SB.Camera ();
		mm = SB.Add<MainMenu> (cam.gameObject);
		SB.Add<HiResScreenShotsMainMenu> (cam.gameObject);
		// Two full-size transparent clickable shadows on the camera, at z 50 and z 60; see Shadow.
		mm.backBg = Shadow ("backBg", cam.transform, 50);
		mm.backBgForPanels = Shadow ("backBgForPanels", cam.transform, 60);
		Sounds ();

		// Menu must run before Language, which puts its button into mm.containerMenu.
		Menu ();
		// The edge containers sit at y 384 and -384, half of the 768-unit screen height: the top
		// and bottom edges.
		Transform top = Container ("mainContainerTop", 384);
		Transform bottom = Container ("mainContainerBottom", -384);
		mm.mainContainerTop = top;
		mm.mainContainerBottom = bottom;
		mm.btOptions = Btn<MouseInteractive> ("btOptions", SB.Obj ("optionsHolder", top, 460, -50).transform, 0, 0, 70, 70).transform;
		SB.Add<BtOptions> (mm.btOptions.gameObject);
		SB.Add<AlphaController> (mm.btOptions.gameObject);
		// The radio control is a plain sprite, not a button, inside a holder 80 to the left of the
		// options holder.
		Transform btRadio = SB.Sprite ("btRadio", SB.Obj ("radioHolder", top, 380, -50).transform, 0, 0, 0, 70, 70).transform;
		SB.Add<AlphaController> (btRadio.gameObject);

		mm.panelOptions = Options ();
		mm.panelLanguage = Language ();
		mm.panelCredits = Credits (bottom, btRadio);
		mm.cannonImages = CannonImages ();
		// The basement backdrop waits at y 3000.
		mm.bgPodval = SB.Sprite ("bgPodval", null, 0, 3000, 5, 1024, 768).transform;

		// the challenge panel before the map: its buttons are named on from the select tower ("challenge6")
		PanelChallengeSelect select = ChallengeSelect ();
		mm.map = Map (top, bottom, btRadio, select);
		// The laboratory is built after the map and then handed to it as the map's upgrade panel.
		mm.upgrPanel = Laboratory ();
		mm.map.panelUpgrade = mm.upgrPanel;

		// Dress runs last so it reaches every object created above.
		Dress (before);
	}

	// ---- the main menu

	static void Menu ()
	{
		// The backdrop sits far back at z 20. The menu container is in front at z -5 and holds the
		// title, the Play and Credits buttons and later the language button.
		mm.containerFon = SB.Sprite ("containerFon", null, 0, 0, 20, 1024, 768).transform;
		Transform menu = SB.Obj ("containerMenu", null, 0, 0, -5).transform;
		mm.containerMenu = menu;
		mm.spTitle = SB.Sprite ("spTitle", menu, 0, 220, 0, 600, 150);
		// The title starts on the English title sprite, looked up in the shared art atlas by name.
		mm.spTitle.SetSprite (art, art.GetIndexByName ("Steampunk_title_english"));
		mm.btPlay = TextBtn ("btPlay", menu, 0, 20, "Play");
		mm.btCredits = TextBtn ("btCredits", menu, 0, -80, "Credits");
	}

	static PanelOptions Options ()
	{
		// The options popup waits at y 800. Its About panel waits off to the right at x 1100 and
		// is a clickable 500 x 400 sprite with its own box.
		PanelOptions p = Popup<PanelOptions> ("panelOptions", 800);
		p.btClose = Btn<exButton> ("btOptionsClose", p.transform, 220, 170, 50, 50);
		p.btAbout = Btn<exButton> ("btAbout", p.transform, 0, -150, 160, 50);
		p.sliderMusic = Slider ("sliderMusic", p.transform, 60);
		p.sliderSound = Slider ("sliderSound", p.transform, -20);
		p.btAchSignOut = Btn<MouseInteractive> ("btAchSignOut", p.transform, -100, -80, 100, 40);
		p.btFbSignOut = Btn<MouseInteractive> ("btFbSignOut", p.transform, 100, -80, 100, 40);
		p.panelAbout = SB.Sprite ("panelAbout", p.transform, 1100, 0, -5, 500, 400).gameObject.AddComponent<PanelAbout> ();
		SB.Box (p.panelAbout.gameObject, 500, 400);
		SB.Add<MouseInteractive> (p.panelAbout.gameObject);
		Key (Text ("txtAbout", p.panelAbout.transform, 0, 0, "Steampunk Tower"), "Steampunk Tower");
		return p;
	}

	/// <summary>
	/// A 200 x 30 slider at the given height, with a 20 x 30 thumb child.
	/// </summary>
	static Slider Slider (string name, Transform parent, float y)
	{
		Slider s = Btn<Slider> (name, parent, 0, y, 200, 30);
		s.thumb = SB.Sprite ("thumb", s.transform, 0, 0, -1, 20, 30).transform;
		return s;
	}

	static PanelLanguage Language ()
	{
		PanelLanguage p = Popup<PanelLanguage> ("panelLanguage", 800);
		p.mainMenu = mm;
		p.btClose = Btn<exButton> ("btLanguageClose", p.transform, 220, 170, 50, 50);
		// The title gets auto size from SB.Add and a UILocalize keyed "Select language". Its text
		// itself stays null.
		p.txtTitle = SB.Add<exSpriteFontAutoSize> (Text ("txtLanguageTitle", p.transform, 0, 130, null).gameObject);
		p.txtTitle.gameObject.AddComponent<UILocalize> ().key = "Select language";
		Transform container = SB.Obj ("container", p.transform).transform;
		p.buttons = new exButton[languages.Length];
		for (int i = 0; i < languages.Length; i++) {
			// Buttons 120 apart from x -180: English at -180, Russian at -60, Polish at 60 and
			// Chinese at 180. Each carries its flag by the same index.
			p.buttons [i] = Btn<exButton> (languages [i], container, -180 + 120 * i, 20, 110, 50);
			SB.Sprite ("flag", p.buttons [i].transform, 0, 0, -1, 40, 30).SetSprite (flags, i);
		}
		p.menuLangButton = Btn<exButton> ("btLanguage", mm.containerMenu, 0, -180, 90, 60);
		return p;
	}

	static PanelCredits Credits (Transform bottom, Transform btRadio)
	{
		// The credits panel starts at y -434, 50 below the bottom edge at -384, and starts
		// inactive.
		PanelCredits p = SB.Comp<PanelCredits> ("panelCredits", null, 0, -434, -10);
		p.mainMenu = mm;
		SB.Add<SlidePanel> (p.gameObject);
		SB.Add<AlphaController> (p.gameObject);
		string[] lines = { "Steampunk Tower", "Game design", "Programming", "Art", "Music and sound", "Thanks for playing" };
		// Six credit lines, 80 apart going down. Each line's text is also its localization key.
		for (int i = 0; i < lines.Length; i++)
			Key (Text ("txtCredits" + (i + 1), p.transform, 0, -80 * i, lines [i]), lines [i]);
		// The back holder sits at x -712 on the bottom container, with the button at (100, 50)
		// inside it. The map's own back button uses the same layout.
		p.btBackBg = SB.Obj ("creditsBackBg", bottom, -712, 0).transform;
		p.btBack = TextBtn ("btCreditsBack", p.btBackBg, 100, 50, "Back");
		p.btOptions = mm.btOptions;
		p.btRadio = btRadio;
		p.gameObject.SetActive (false);
		return p;
	}

	// ---- the map

	static Map Map (Transform top, Transform bottom, Transform btRadio, PanelChallengeSelect select)
	{
		// The map is placed at (1300, 1000). Its clickable 1400 x 1100 background sits behind it
		// at z 2.
		Map map = SB.Comp<Map> ("map", null, 1300, 1000, 0);
		map.mainMenu = mm;
		map.cameraTarget = SB.Obj ("cameraTarget", map.transform).transform;
		map.bg = Btn<MouseInteractive> ("mapBg", map.transform, 0, 0, 1400, 1100, 2);
		map.roadsAnimator = SB.Comp<MapRoadsAnimator> ("roads", map.transform, 0, 0, 0.5f);
		map.redCircle = Circle ("redCircle", map.transform);
		map.yellowCircle = Circle ("yellowCircle", map.transform);

		int levels = Utilites.TOTAL_LEVELS_ALL;
		// Slots: levels first, then one per challenge tower, then the select tower last.
		map.buttons = new LevelButton[levels + challengeLevels.Length + 1];
		Vector3 prev = new Vector3 (-480, -320, 0);
		for (int i = 0; i < levels; i++) {
			// The rows snake: even rows run left to right and odd rows right to left, five per
			// row, 180 apart across and 160 up. For example, i = 4 is (360, -240) and i = 5 is
			// (360, -80), directly above it.
			int row = i / 5, col = row % 2 == 0 ? i % 5 : 4 - i % 5;
			Vector3 pos = new Vector3 (-360 + 180 * col, -240 + 160 * row, 0);
			map.buttons [i] = Tower ("level" + (i + 1), map.transform, pos);
			// Each road runs from the previous tower. The first one starts at (-480, -320), off
			// the grid's lower left.
			map.buttons [i].road = Road ("road" + (i + 1), map.roadsAnimator.transform, prev, pos);
			prev = pos;
		}
		for (int c = 0; c < challengeLevels.Length; c++) {
			LevelButton beside = map.buttons [challengeLevels [c]];
			// Each challenge tower sits 90 right and 80 up from its level. For example, c = 0 is
			// beside index 1, at (-180, -240), so "challenge1" is at (-90, -160). It is stored
			// both in the slot list and as that level's chaButton.
			Vector3 from = beside.transform.localPosition, pos = from + new Vector3 (90, 80, 0);
			beside.chaButton = map.buttons [levels + c] = Tower ("challenge" + (c + 1), map.transform, pos);
			beside.chaButton.road = Road ("roadChallenge" + (c + 1), map.roadsAnimator.transform, from, pos);
		}
		// The select tower fills the last slot at (-470, 0) and is named from the count of fixed
		// challenge towers ("challenge6").
		map.btChallengeSelect = map.buttons [map.buttons.Length - 1] = Tower ("challenge" + (challengeLevels.Length + 1), map.transform, new Vector3 (-470, 0, 0));
		map.panelChallengeSelect = select;
		// The map and the select panel point to each other.
		select.map = map;

		map.hello = SB.Sprite ("hello", map.transform, 34, 9, -30, 420, 260).gameObject;
		SB.Add<AlphaController> (map.hello);
		Anim (map.hello, "anim help show", "anim help hide");
		// FirstHintHelper lays the hello out: the OK button, labelled on itself, under the text as long as it wraps
		FirstHintHelper layout = SB.Add<FirstHintHelper> (map.hello);
		// The background's top-left corner is at (-210, 130) and it is 420 x 260, so it spans x
		// -210..210 and y 130..-130, centred on the hello sprite.
		layout.bg = SB.Comp<exSpriteBorder> ("helloBg", map.hello.transform, -210, 130, 0.1f);
		layout.bg.width = 420;
		layout.bg.height = 260;
		layout.bg.anchor = exPlane.Anchor.TopLeft;
		// The bounds sprite is 335 wide, the same as the text's maxWidth below.
		layout.txtBounds = SB.Sprite ("txtBounds", map.hello.transform, 0, 100, 0.05f, 335, 150);
		layout.txt = Key (Text ("txtHello", map.hello.transform, 0, 100, null), "Map_Hello");
		layout.txt.anchor = exPlane.Anchor.TopCenter;
		layout.txt.useMultiline = true;
		SB.Add<exSpriteFontAutoSize> (layout.txt.gameObject).maxWidth = 335;
		map.btHelloOk = Btn<exButtonText> ("btHelloOk", map.hello.transform, 0, -80, 160, 50);
		// The OK label is a font component on the button object itself, keyed "OK".
		Key (SB.Add<exSpriteFont> (map.btHelloOk.gameObject), "OK");
		layout.button = map.btHelloOk.gameObject;
		map.hello.SetActive (false);
		Transform arrows = SB.Obj ("arrowsAttack", map.transform, 0, 0, -2).transform;
		map.arrowsAttack = new GameObject[3];
		// Three attack arrows, 300 apart at y 330. Their parent starts hidden.
		for (int i = 0; i < 3; i++) {
			map.arrowsAttack [i] = SB.Sprite ("arrowAttack" + (i + 1), arrows, -300 + 300 * i, 330, 0, 60, 40).gameObject;
			SB.Add<AlphaController> (map.arrowsAttack [i]);
		}
		arrows.gameObject.SetActive (false);
		map.help = Help (map.transform);
		Zippelin (map.transform);

		// the map's own buttons, along the screen's edges
		map.btOptions = mm.btOptions;
		map.btRadio = btRadio;
		// Each holder sits 100 above the top container and its button 50 below the holder, so the
		// button ends up 50 above mainContainerTop's origin.
		map.btAch = Btn<exButton> ("btAch", SB.Obj ("achHolder", top, -120, 100).transform, 0, -50, 70, 70);
		map.btEnc = Btn<exButton> ("btEnc", SB.Obj ("encHolder", top, -40, 100).transform, 0, -50, 70, 70);
		map.btFreeEther = Btn<exButton> ("btFreeEther", SB.Obj ("freeEtherHolder", top, 40, 100).transform, 0, -50, 70, 70);
		// The bottom-right group sits at x 912 on the bottom container and holds the Laboratory
		// button, the new-count text and the hint cloud.
		map.bottomButtons = SB.Obj ("bottomButtons", bottom, 912, 0).transform;
		map.btLaboratory = TextBtn ("btLaboratory", SB.Obj ("labHolder", map.bottomButtons, -110, 50).transform, 0, 0, "Laboratory");
		map.txtCountNew = Text ("txtCountNew", SB.Obj ("countNew", map.bottomButtons, -30, 85).transform, 0, 0, "0");
		map.hintsCloud = Clouds ("mapHintsCloud", map.bottomButtons, -110, 130, "new cannons");
		map.btBackBg = SB.Obj ("btBackBg", bottom, -712, 0).transform;
		map.btBack = TextBtn ("btBack", map.btBackBg, 100, 50, "Back");

		map.panelRanksCurrent = RanksCurrent (top);
		// This is the same font object that RanksCurrent made for the max storeys number.
		map.txtStoreysCount = map.panelRanksCurrent.panelMaxStoreys.txtMaxStoreysNumber;
		map.panelRanks = Ranks ();
		map.panelAchievements = Achievements ();
		map.panelBriefing = Briefing ();
		map.panelChallenge = Challenge ();
		map.panelEnc = Encyclopedia ();
		// The congratulations popup is a plain Info panel.
		map.panelCongrat = Info ("panelCongrat");
		return map;
	}

	static LevelButton Tower (string name, Transform map, Vector3 pos)
	{
		LevelButton b = Btn<LevelButton> (name, map, pos.x, pos.y, 80, 90);
		// Prefab makes "smallParts" on the first tower. Later towers find it by name, so all
		// towers share one template.
		b.smallPartsInst = Prefab<ParticleSystem> ("smallParts").gameObject;
		b.circle = SB.Sprite ("circle", b.transform, 0, -40, 0.1f, 90, 30);
		b.shadow = SB.Sprite ("shadow", b.transform, 10, -40, 0.2f, 90, 30);
		exSprite grow = SB.Sprite ("aniGrow", b.transform, 0, 0, -0.1f, 80, 90);
		// The grow sprite starts fully transparent.
		grow.color = new Color (1, 1, 1, 0);
		b.aniGrow = SB.Add<exSpriteAnimation> (grow.gameObject);
		// GrowAnimEnd reads the exSpriteAnimation when it wakes, so the animation must be added
		// first.
		SB.Add<GrowAnimEnd> (grow.gameObject);
		return b;
	}

	static MapRoad Road (string name, Transform roads, Vector3 from, Vector3 to)
	{
		MapRoad r = SB.Comp<MapRoad> (name, roads);
		for (int k = 1; k <= 4; k++) {
			// Four dots at 1/5..4/5 of the way along. From (-480, -320) to (-360, -240), dot "1"
			// is at (-456, -304).
			Vector3 p = Vector3.Lerp (from, to, k / 5f);
			SB.Sprite (k.ToString (), r.transform, p.x, p.y, 0, 16, 16);
		}
		return r;
	}

	static Transform Circle (string name, Transform map)
	{
		GameObject c = SB.Sprite (name, map, 0, 0, -0.5f, 100, 40).gameObject;
		SB.Add<AlphaController> (c);
		// The clip name follows the sprite: "anim redCircle" or "anim yellowCircle".
		Anim (c, "anim " + name);
		c.SetActive (false);
		return c.transform;
	}

	static HintPanels Help (Transform map)
	{
		// The map's hint panel waits at y 3000. Its arrow goes directly under the map at z -46,
		// not under the panel.
		HintPanels h = SB.Comp<HintPanels> ("help", map, 0, 3000, -45);
		SB.Add<AlphaController> (h.gameObject);
		Anim (h.gameObject, "anim help show", "anim help hide");
		h.xmlHelp = SB.Data ("help.xml");
		h.bg = SB.Add<exSpriteBorder> (h.gameObject);
		h.txtText = Text ("txtHelp", h.transform, 0, 0, null);
		h.arrow = SB.Obj ("helpArrow", map, 0, 3000, -46).transform;
		h.arrowInside = SB.Sprite ("arrowInside", h.arrow, 0, 0, 0, 40, 60);
		h.handInside = SB.Sprite ("handInside", h.arrow, 0, 0, -1, 40, 40).transform;
		return h;
	}

	static void Zippelin (Transform map)
	{
		Zippelin z = SB.Comp<Zippelin> ("zippelin", map, 0, 0, -3);
		z.mainMenu = mm;
		// The zeppelin moves at speed 40 along a single path.
		z.speed = 40;
		z.zippShadow = SB.Sprite ("zippShadow", z.transform, 0, -40, 0.5f, 80, 20).gameObject;
		z.zippBody = SB.Frames (SB.Sprite ("zippBody", z.transform, 0, 0, 0, 120, 60).gameObject, 4).gameObject;
		GameObject path = SB.Obj ("zippPath", map).gameObject;
		float[] xs = { -420, -150, 150, 420 };
		for (int i = 0; i < xs.Length; i++)
			SB.Obj ("p" + i, path.transform, xs [i], 300).tag = i == 2 ? "zone" : "Untagged";
		z.paths = new List<GameObject> { path };
	}

	static PanelChallengeSelect ChallengeSelect ()
	{
		PanelChallengeSelect p = SB.Comp<PanelChallengeSelect> ("panelChallengeSelect", null, 0, 0, -50);
		// The field name bgBalck is as PanelChallengeSelect declares it. It holds the 2048 x 1536
		// clickable dimmer's sprite at z 1.
		p.bgBalck = Btn<MouseInteractive> ("bgBlack", p.transform, 0, 0, 2048, 1536, 1).GetComponent<exSprite> ();
		p.buttonsContainer = SB.Obj ("challengesContainer", p.transform).transform;
		// One button for each challenge that has no tower of its own on the map.
		p.buttons = new MouseInteractive[Utilites.TOTAL_LEVELS_CHALLENGE - challengeLevels.Length];
		for (int i = 0; i < p.buttons.Length; i++) {
			// A three-wide grid, 100 across and 90 down. For example, i = 4 gives "challenge10" at
			// (100, -30). Each button's lock starts hidden and is given to its ChallengeButton.
			MouseInteractive b = Btn<MouseInteractive> ("challenge" + (challengeLevels.Length + 1 + i), p.buttonsContainer, 100 * (i % 3), 60 - 90 * (i / 3), 80, 80);
			SB.Add<AlphaController> (b.gameObject);
			SB.Sprite ("tower", b.transform, 0, 0, -0.1f, 60, 70);
			GameObject lockIcon = SB.Sprite ("lock", b.transform, 0, 0, -0.2f, 30, 30).gameObject;
			lockIcon.SetActive (false);
			SB.Add<ChallengeButton> (b.gameObject).lockIcon = lockIcon;
			p.buttons [i] = b;
		}
		p.gameObject.SetActive (false);
		return p;
	}

	static PanelRanksCurrent RanksCurrent (Transform top)
	{
		// The rank panel is placed at x -1300 on the top container.
		PanelRanksCurrent p = SB.Comp<PanelRanksCurrent> ("panelRanksCurrent", top, -1300, -50);
		// The rank badge clip has one frame per rank.
		p.mcCurrentRank = SB.Frames (Btn<MouseInteractive> ("mcCurrentRank", p.transform, 40, 0, 60, 60).gameObject, Utilites.TOTAL_RANKS);
		p.bgName = Btn<MouseInteractive> ("bgName", p.transform, 180, 0, 200, 40).transform;
		p.txtRank = Text ("txtRank", p.transform, 170, 0, null);
		PanelMaxStoreys s = SB.Comp<PanelMaxStoreys> ("panelMaxStoreys", p.transform, 0, -55);
		s.bg = SB.Sprite ("bgMaxStoreys", s.transform, 0, 0, 0.1f, 200, 40);
		s.txtMaxStoreys = Key (Text ("txtMaxStoreys", s.transform, 0, 0, "Max storeys:"), "Max storeys:");
		// The storeys number starts as the text "3".
		s.txtMaxStoreysNumber = Text ("txtMaxStoreysNumber", s.transform, 150, 0, "3");
		p.panelMaxStoreys = s;
		p.panelStatistic = Statistic ();
		return p;
	}

	static PanelRanks Ranks ()
	{
		PanelRanks p = Popup<PanelRanks> ("panelRanks", 900);
		// The ranks popup reads ranks.xml and has a rank image with one frame per rank.
		p.xml = SB.Data ("ranks.xml");
		p.spImg = SB.Frames (SB.Sprite ("spImg", p.transform, 0, 60, -1, 120, 120).gameObject, Utilites.TOTAL_RANKS);
		p.congrText = Key (Text ("congrText", p.transform, 0, 150, null), "New rank: XXX");
		p.textAddTP = Text ("textAddTP", p.transform, 0, -40, null);
		p.textAddStorey = Key (Text ("textAddStorey", p.transform, 0, -80, "+1 storey"), "+1 storey");
		p.btFacebook = Btn<exButtonScale> ("btRanksFacebook", p.transform, -100, -150, 120, 50);
		p.btOk = TextBtn ("btRanksOk", p.transform, 100, -150, "OK");
		return p;
	}

	static PanelStatistic Statistic ()
	{
		PanelStatistic p = Popup<PanelStatistic> ("panelStatistic", 900);
		p.card = SB.Frames (SB.Sprite ("card", p.transform, -250, 50, -1, 150, 200).gameObject, Utilites.TOTAL_RANKS);
		p.btFacebook = Btn<exButtonScale> ("btStatisticFacebook", p.transform, -150, -200, 120, 50);
		p.btClose = TextBtn ("btStatisticClose", p.transform, 100, -200, "OK");
		p.btCloseX = Btn<exButton> ("btStatisticCloseX", p.transform, 260, 200, 50, 50);
		string[] names = { "txtTotalPoints", "txtEnemiesKilled", "txtTotalDamage", "txtAchievements", "txtGoldTowers", "txtBasicLevels", "txtChallengeLevels" };
		foreach (string n in names)
			typeof(PanelStatistic).GetField (n).SetValue (p, Text (n, p.transform, 100, 160 - 40 * Array.IndexOf (names, n), null));
		p.textRank = Key (Text ("textRank", p.transform, -250, -90, "Rank:"), "Rank:");
		p.txtRank = Text ("txtStatisticRank", p.transform, -150, -90, null);
		p.txtNextRank = Key (Text ("txtNextRank", p.transform, -200, -130, null), "Next rank:");
		p.iconTP = SB.Sprite ("iconTP", p.transform, 200, 160, -1, 30, 30);
		return p;
	}

	static PanelAchievements Achievements ()
	{
		PanelAchievements p = Popup<PanelAchievements> ("panelAchievements", 900);
		p.txtCount = Text ("txtAchievementsCount", p.transform, 0, 200, null);
		// One text per achievement, 30 apart from y 160.
		p.txtItems = new exSpriteFont[Achivements.TOTAL_ACHIEVEMENTS];
		for (int i = 0; i < p.txtItems.Length; i++)
			p.txtItems [i] = Text ("txtAchievement" + (i + 1), p.transform, 0, 160 - 30 * i, null);
		p.btClose = TextBtn ("btAchievementsClose", p.transform, 0, -230, "OK");
		return p;
	}

	static PanelBriefing Briefing ()
	{
		PanelBriefing p = Popup<PanelBriefing> ("panelBriefing", 900);
		p.txtTitle = Text ("txtBriefingTitle", p.transform, 0, 120, null);
		p.stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
			p.stars [i] = SB.Sprite ("star" + (i + 1), p.transform, -60 + 60 * i, 40, -1, 50, 50).gameObject;
		p.btPlay = TextBtn ("btBriefingPlay", p.transform, 0, -100, "Play");
		p.btClose = Btn<exButton> ("btBriefingClose", p.transform, 220, 170, 50, 50);
		return p;
	}

	static PanelChallenge Challenge ()
	{
		// This popup sits at z -70, in front of the other -60 popups.
		PanelChallenge p = Popup<PanelChallenge> ("panelChallenge", 900, -70);
		p.txtTitle = Text ("txtChallengeTitle", p.transform, 0, 120, null);
		p.iconWon = SB.Sprite ("iconWon", p.transform, 0, 40, -1, 60, 60).gameObject;
		p.btPlay = TextBtn ("btChallengePlay", p.transform, 0, -100, "Play");
		p.btClose = Btn<exButton> ("btChallengeClose", p.transform, 220, 170, 50, 50);
		return p;
	}

	static PanelInfo Info (string name)
	{
		// The info popup waits at y 900 with z -94. Its full-size collider background, dimmed to
		// 60% black, lies behind the 500 x 300 panel at z 1.
		PanelInfo p = SB.Comp<PanelInfo> (name, null, 0, 900, -94);
		p.bg = Btn<BoxCollider> (name + " bg", p.transform, 0, 0, 2048, 1536, 1).GetComponent<exSprite> ();
		p.bg.color = new Color (0, 0, 0, 0.6f);
		p.panel = SB.Sprite (name + " panel", p.transform, 0, 0, 0, 500, 300);
		SB.Add<AlphaController> (p.panel.gameObject);
		p.txtName = Text (name + " text", p.panel.transform, 0, 60, null);
		p.btOk = Btn<MouseInteractive> (name + " ok", p.panel.transform, 0, -100, 160, 50);
		Key (Text ("txt " + name + " ok", p.btOk.transform, 0, 0, "OK"), "OK");
		return p;
	}

	// ---- the laboratory

	static GlobalUpgradeMenu Laboratory ()
	{
		// The laboratory waits at y -3000, below the menu.
		GlobalUpgradeMenu g = SB.Comp<GlobalUpgradeMenu> ("laboratory", null, 0, -3000, 0);
		g.mainMenu = mm;
		// Five tabs down the left edge at x -420, 80 apart from y 200.
		g.btTower = Tab ("btTower", g.transform, 200);
		g.btMG = Tab ("btMG", g.transform, 120);
		g.btHG = Tab ("btHG", g.transform, 40);
		g.btEG = Tab ("btEG", g.transform, -40);
		g.btSG = Tab ("btSG", g.transform, -120);
		g.iconHG = SB.Sprite ("iconHG", g.btHG.transform, 0, 0, -1, 60, 50);
		g.iconEG = SB.Sprite ("iconEG", g.btEG.transform, 0, 0, -1, 60, 50);
		g.iconSG = SB.Sprite ("iconSG", g.btSG.transform, 0, 0, -1, 60, 50);
		string[] upgrs = { "1", "2", "3-1", "3-2", "4-1", "4-2" };
		// The upgrade tree: 1 and 2 in a row at y 0, then each branch splits above and below (3-1
		// and 3-2 at x 50, 4-1 and 4-2 at x 200). Positions follow upgrs by index.
		float[,] pos = { { -250, 0 }, { -100, 0 }, { 50, 110 }, { 50, -110 }, { 200, 110 }, { 200, -110 } };
		g.buttonsUpgr = new UpgrButton[upgrs.Length];
		for (int i = 0; i < upgrs.Length; i++)
			g.buttonsUpgr [i] = UpgrButton ("upgr" + upgrs [i], g.transform, pos [i, 0], pos [i, 1]);
		g.btBuyUpgrade = Btn<btBuy> ("btBuyUpgrade", g.transform, 300, -250, 160, 50);
		g.btBuyUpgrade.txtPrice = Text ("txtBuyPrice", g.btBuyUpgrade.transform, 0, -10, null);
		SB.Fill (g.btBuyUpgrade, "sp");
		g.btDone = TextBtn ("btDone", g.transform, 420, -320, "Done");
		g.btUndo = TextBtn ("btUndo", g.transform, 250, -320, "Undo");
		g.btReset = TextBtn ("btReset", g.transform, 80, -320, "Reset");
		// The Reset button also gets a font component on its own object, beside its label child.
		SB.Add<exSpriteFont> (g.btReset.gameObject);
		g.btShop = Btn<exButton> ("btShop", g.transform, 420, 320, 120, 50);
		// Each feature text carries two empty children, "borderLeft" and "borderRight".
		g.txtFeature1 = Borders (Text ("txtFeature1", g.transform, 250, 250, null));
		g.txtFeature2 = Borders (Text ("txtFeature2", g.transform, 250, 220, null));
		g.txtTowerPoints = Text ("txtTowerPoints", g.transform, 250, 320, null);
		// Three upgrade icons at y -200, 100 apart from x 100.
		g.upgr1Icon = UpgrIcon ("upgr1Icon", g.transform, 100);
		g.upgr2Icon = UpgrIcon ("upgr2Icon", g.transform, 200);
		g.upgr3Icon = UpgrIcon ("upgr3Icon", g.transform, 300);
		g.panelShop = Shop ();
		g.panelResetTp = Info ("panelResetTp");
		g.panelBuyMoreTp = Info ("panelBuyMoreTp");
		g.panelYesNo = YesNo ();
		g.hintsCloud = Clouds ("labHintsCloud", g.transform, 2000, 2000, "well done");
		// The particle templates are shared through Prefab by name. "smallPartsLab" is separate
		// from the map towers' "smallParts".
		g.partsBigInst = Prefab<ParticleSystem> ("partsBig").gameObject;
		g.smallPartsInst = Prefab<ParticleSystem> ("smallPartsLab").gameObject;
		// The two gears sit near opposite corners of the 1024 x 768 screen, at (-480, 330) and
		// (480, -330).
		g.ipadGear1 = Gear (g.transform, -480, 330);
		g.ipadGear2 = Gear (g.transform, 480, -330);
		SB.Fill (g, "btCurSelected");
		return g;
	}

	static Transform Gear (Transform parent, float x, float y)
	{
		return SB.Comp<GearsRotator> ("ipadGear", parent, x, y).transform;
	}

	static exCheckbox Tab (string name, Transform lab, float y)
	{
		exCheckbox c = Btn<exCheckbox> (name, lab, -420, y, 80, 70);
		SB.Sprite ("locked icon", c.transform, 30, 25, -1, 20, 20);
		return c;
	}

	static UpgrButton UpgrButton (string name, Transform lab, float x, float y)
	{
		// The upgrade button is made at z -5, and its UpgrButton is added beside the
		// MouseInteractive.
		UpgrButton b = Btn<MouseInteractive> (name, lab, x, y, 110, 110, -5).gameObject.AddComponent<UpgrButton> ();
		// The connecting line sits behind the button at z 1.
		b.line = SB.Sprite ("line", b.transform, 0, 0, 1, 10, 4).transform;
		b.txtPrice = Text ("txtPrice", b.transform, 0, -45, null);
		b.matNormal = new Material ();
		b.matGray = new Material ();
		SB.Fill (b, "prevButton");
		return b;
	}

	static UpgrIcon UpgrIcon (string name, Transform lab, float x)
	{
		UpgrIcon u = SB.Comp<UpgrIcon> (name, lab, x, -200);
		u.icon = SB.Sprite ("icon", u.transform, 0, 0, 0, 60, 60);
		u.title = Text ("title", u.transform, 0, 40, null);
		u.descr = Text ("descr", u.transform, 0, -40, null);
		return u;
	}

	static exSpriteFont Borders (exSpriteFont f)
	{
		SB.Obj ("borderLeft", f.transform);
		SB.Obj ("borderRight", f.transform);
		return f;
	}

	static PanelShop Shop ()
	{
		PanelShop p = Popup<PanelShop> ("panelShop", 800);
		p.btSelector = SB.Sprite ("shopSelector", p.transform, 0, 0, 0.5f, 210, 260).transform;
		p.btClose = TextBtn ("btShopClose", p.transform, 0, -250, "Close");
		p.btCloseX = Btn<exButton> ("btShopCloseX", p.transform, 330, 230, 50, 50);
		p.btTps = new List<exButton> ();
		for (int i = 0; i < 4; i++) {
			// Four TP offers, 220 apart: x -330, -110, 110 and 330. Each has a count text and a
			// price text, "$".
			exButton b = Btn<exButton> ("TP" + (i + 1), p.transform, -330 + 220 * i, 0, 200, 250);
			Text ("txtCount", b.transform, 0, 60, null);
			Text ("txtPrice", b.transform, 0, -80, "$");
			p.btTps.Add (b);
		}
		// The third offer (index 2) gets an extra "Free" text at the same spot as its price.
		Key (Text ("txtFree", p.btTps [2].transform, 0, -80, "Free"), "Free");
		p.gameObject.SetActive (false);
		return p;
	}

	static PanelYesNo YesNo ()
	{
		// The laboratory's yes/no popup is centred at y 0 and starts inactive.
		PanelYesNo p = Popup<PanelYesNo> ("panelYesNo", 0);
		p.btYes = Btn<exButton> ("btYes", p.transform, -100, -100, 120, 50);
		p.btNo = Btn<exButton> ("btNo", p.transform, 100, -100, 120, 50);
		p.gameObject.SetActive (false);
		return p;
	}

	static CannonImages CannonImages ()
	{
		// One 80 x 60 sprite per cannon name, all under the inactive menu prefab holder.
		CannonImages c = SB.Comp<CannonImages> ("cannonImages", prefabs);
		foreach (string n in cannons)
			SB.Sprite (n, c.transform, 0, 0, 0, 80, 60);
		return c;
	}

	// ---- the encyclopedia

	static PanelEnc Encyclopedia ()
	{
		// The encyclopedia waits at (3000, -3000). Its three tab buttons sit 200 apart along y
		// 320.
		PanelEnc p = SB.Comp<PanelEnc> ("encyclopedia", null, 3000, -3000, 0);
		p.btBack = TextBtn ("btEncBack", p.transform, 420, -320, "Back");
		p.btCannons = Btn<exButton> ("btCannons", p.transform, -300, 320, 160, 50);
		p.btEnemies = Btn<exButton> ("btEnemies", p.transform, -100, 320, 160, 50);
		p.btHelp = Btn<exButton> ("btHelp", p.transform, 100, 320, 160, 50);
		p.ipadGear1 = Gear (p.transform, -480, 330);
		p.ipadGear2 = Gear (p.transform, 480, -330);

		PanelEncContainerEnemies e = Container<PanelEncContainerEnemies> ("containerEnemies", p.transform);
		SB.Add<exClipping> (e.gameObject);
		e.atlasLocked = SB.Atlas ("empty poster");
		e.lockedMaterial = new Material ();
		// The enemy buttons take the EnemyType names as they are, without lowercasing, in enum
		// order.
		e.buttons = List (e.transform, Enum.GetNames (typeof(EnemyType)));
		foreach (string n in new[] { "spHealth", "spWeakness", "spDefeat" })
			typeof(PanelEncContainerEnemies).GetField (n).SetValue (e, SB.Sprite (n, e.transform, 0, 0, 0, 30, 30));
		SB.Fill (e);
		p.containerEnemies = e.transform;

		PanelEncContainerCannons c = Container<PanelEncContainerCannons> ("containerCannons", p.transform);
		c.buttons = new exButton[cannons.Length];
		// Six per row, 90 apart. For example, i = 7 is "h2" at column 1, row 1: (-360, 110).
		for (int i = 0; i < cannons.Length; i++)
			c.buttons [i] = Btn<exButton> (cannons [i], c.transform, -450 + 90 * (i % 6), 200 - 90 * (i / 6), 80, 80);
		// Poster names are the cannon names with "_poster" added, for example "m3-1_poster".
		string[] posters = Array.ConvertAll (cannons, n => n + "_poster");
		c.atlasPosters1 = SB.Atlas (posters);
		c.atlasPosters2 = SB.Atlas ();
		SB.Fill (c);
		p.containerCannons = c.transform;

		PanelEncContainerHelp h = Container<PanelEncContainerHelp> ("containerHelp", p.transform);
		h.xmlHelp = SB.Data ("help.xml");
		// The number of item nodes under "help>0>item" in help.xml sets the number of help
		// buttons, named help1..helpN.
		string[] helps = new string[new XMLParser ().Parse (h.xmlHelp.text).GetNodeList ("help>0>item").Count];
		for (int i = 0; i < helps.Length; i++)
			helps [i] = "help" + (i + 1);
		h.buttons = List (h.transform, helps);
		// The list is at x -400 and buttons are 205 apart, so with N = 10 minX = -400 - 2050 + 800
		// = -1650. The file must list at least one item, since buttons[0] is read.
		h.minX = h.buttons [0].transform.parent.localPosition.x - 205 * helps.Length + 800; // as the enemies' row sets its own
		SB.Fill (h);
		p.containerHelp = h.transform;

		// Runs after the three containers are made and stored on the panel.
		SB.Fill (p, "btCurSelected", "containerCurrent");
		return p;
	}

	static T Container<T> (string name, Transform enc) where T : Component
	{
		// Each encyclopedia container fades through an AlphaController.
		T c = SB.Comp<T> (name, enc);
		SB.Add<AlphaController> (c.gameObject);
		return c;
	}

	// a sliding row of buttons under "list"
	static MouseInteractive[] List (Transform container, string[] names)
	{
		// Buttons are 180 x 120, 205 apart, starting at the list's origin (-400, 150). The third
		// one is at x 410.
		Transform list = SB.Obj ("list", container, -400, 150, -1).transform;
		MouseInteractive[] b = new MouseInteractive[names.Length];
		for (int i = 0; i < names.Length; i++)
			b [i] = Btn<MouseInteractive> (names [i], list, 205 * i, 0, 180, 120);
		return b;
	}

	// ---- blank art

	static Transform Container (string name, float y)
	{
		// A root object at the given height and z -20, carrying an exViewportPosition.
		Transform t = SB.Obj (name, null, 0, y, -20).transform;
		SB.Add<exViewportPosition> (t.gameObject);
		return t;
	}

	static T Popup<T> (string name, float y, float z = -60) where T : Component
	{
		T p = SB.Comp<T> (name, null, 0, y, z);
		// Every popup gets a 600 x 450 collider background one step behind its content, at z 1.
		Btn<BoxCollider> (name + " bg", p.transform, 0, 0, 600, 450, 1);
		return p;
	}

	static BackBg Shadow (string name, Transform cam, float z)
	{
		// A 2048 x 1536 clickable sprite with alpha 0, starting hidden. Its BackBg keeps a link to
		// the MouseInteractive.
		exSprite s = Btn<MouseInteractive> (name, cam, 0, 0, 2048, 1536, z).GetComponent<exSprite> ();
		s.color = new Color (0, 0, 0, 0);
		BackBg b = SB.Add<BackBg> (s.gameObject);
		b.mouseInteractive = s.GetComponent<MouseInteractive> ();
		s.gameObject.SetActive (false);
		return b;
	}

	static HintsCloud Clouds (string name, Transform parent, float x, float y, string cloud)
	{
		// A hint cloud at z -10 with one 160 x 60 cloud sprite. Its text is both the sprite name
		// and the localization key.
		HintsCloud h = SB.Comp<HintsCloud> (name, parent, x, y, -10);
		GameObject c = SB.Sprite (cloud, h.transform, 0, 0, 0, 160, 60).gameObject;
		SB.Add<AlphaController> (c);
		Key (Text ("txt " + cloud, c.transform, 0, 0, cloud), cloud);
		h.clouds = new[] { c };
		return h;
	}

	static void Sounds ()
	{
		// SplashScene.Sounds runs only when SoundManager.instance is null.
		if (SoundManager.instance == null)
			SplashScene.Sounds ();
	}

	static T Prefab<T> (string name) where T : Component
	{
		// Looks only at the holder's direct children by name. A found template is reused;
		// otherwise a new one is made under the holder.
		Transform t = prefabs.Find (name);
		return t != null ? t.GetComponent<T> () : SB.Comp<T> (name, prefabs);
	}

	static exSpriteFont Text (string name, Transform parent, float x, float y, string text)
	{
		exSpriteFont t = SB.Comp<exSpriteFont> (name, parent, x, y, -1);
		// The text may be null. Dress still gives every text a UILocalize and an auto size.
		t.text = text;
		return t;
	}

	static exSpriteFont Key (exSpriteFont t, string key)
	{
		// Because this UILocalize now exists, Dress leaves the key alone and adds no second one.
		SB.Add<UILocalize> (t.gameObject).key = key;
		return t;
	}

	static T Btn<T> (string name, Transform parent, float x, float y, float w, float h, float z = -1) where T : Component
	{
		GameObject go = SB.Sprite (name, parent, x, y, z, w, h).gameObject;
		SB.Box (go, w, h);
		// A T already on the object is reused instead of adding a second one.
		return go.GetComponent<T> () != null ? go.GetComponent<T> () : SB.Add<T> (go);
	}

	static exButtonText TextBtn (string name, Transform parent, float x, float y, string text)
	{
		// Text buttons are 160 x 50. The label is a child named "txt " + name whose text is also
		// its key.
		exButtonText b = Btn<exButtonText> (name, parent, x, y, 160, 50);
		Key (Text ("txt " + name, b.transform, 0, 0, text), text);
		return b;
	}

	static void Anim (GameObject go, params string[] clips)
	{
		// The Animation is always added here, unlike GameScene.Anim, and each clip is 0.5 s long.
		Animation a = SB.Add<Animation> (go);
		foreach (string c in clips)
			a.AddClip (c, 0.5f);
	}

	// every new object gets a renderer, every sprite the art atlas, every text a UILocalize and an auto size
	static void Dress (HashSet<GameObject> before)
	{
		foreach (GameObject go in Host.AllObjects) {
			// Objects from before the build are skipped, so repeated builds don't dress old
			// objects twice.
			if (before.Contains (go))
				continue;
			if (go.GetComponent<Renderer> () == null)
				SB.Add<MeshRenderer> (go);
			exSprite sp = go.GetComponent<exSprite> ();
			// Only sprites still without an atlas get the shared art atlas, with index -1. Sprites
			// given an atlas above keep theirs.
			if (sp != null && sp.atlas == null)
				sp.SetSprite (art, -1);
			if (go.GetComponent<exSpriteFont> () != null) {
				// Texts made without Key get a UILocalize with no key. Texts that already have one
				// are left alone.
				if (go.GetComponent<UILocalize> () == null)
					SB.Add<UILocalize> (go);
				if (go.GetComponent<exSpriteFontAutoSize> () == null)
					SB.Add<exSpriteFontAutoSize> (go);
			}
		}
	}
}

// Stands in for the event at the end of a level tower's "grow" sprite animation (asset data in Unity): half a second
// after the animation starts, the tower gets onCompleteGrowAni.
public class GrowAnimEnd : MonoBehaviour
{
	/// <summary>
	/// The state seen last frame. Only a change in the state object returned starts or stops the
	/// timer.
	/// </summary>
	exSpriteAnimation anim;
	exSpriteAnimState seen;
	/// <summary>
	/// -1 means no timer is running.
	/// </summary>
	float started = -1;

	void Awake ()
	{
		anim = GetComponent<exSpriteAnimation> ();
		// The state current at wake-up counts as already seen, so it does not trigger the message.
		seen = anim.GetCurrentAnimation ();
	}

	void Update ()
	{
		exSpriteAnimState cur = anim.GetCurrentAnimation ();
		if (cur != seen) {
			seen = cur;
			// A change to a new state starts the timer; a change to none stops it.
			started = cur != null ? Time.time : -1;
		}
		// One message per start, 0.5 s later. For example, a start noticed at 2.0 s sends on the
		// first frame at 2.5 s or later. The message goes to the parent, the LevelButton that owns
		// the grow sprite.
		if (started >= 0 && Time.time - started >= 0.5f) {
			started = -1;
			transform.parent.SendMessage ("onCompleteGrowAni");
		}
	}
}
