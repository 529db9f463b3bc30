// The start up to the main menu, and the rules the shared classes rest on: XML paths, saves, localisation, MovieClip.
using System.IO;
using UnityEngine;
using Xunit;

public class BaseTests
{
	// the plain start: no level asked for by an earlier run
	static void startSplash ()
	{
		Splash.loadGame = Splash.loadCongrat = false;
		TestHost.Start ("splash");
		Host.RegisterScene ("main menu", () => new GameObject ("menu"));
	}

	[Fact]
	public void SplashLoadsSavesAndEnemiesThenMainMenu ()
	{
		startSplash ();
		TestHost.Run (3);
		Assert.Equal ("main menu", Application.loadedLevelName);
		Assert.Equal ("2", Saves.curSaves.saveVersion);
		Assert.Equal (500, EnemiesInfo.getEnemyInfoByType (EnemyType.FACTORY).health);
		Assert.NotNull (GameObject.Find ("menu"));
	}

	[Fact]
	public void SplashUpdatesVersion1Save ()
	{
		startSplash ();
		File.WriteAllText (Path.Combine (Host.PersistentDataPath, "saves.json"),
			"{\"saveVersion\":\"1\",\"stars\":[3,2],\"towerPoints\":[100],\"enemyIsShowNames\":[\"UGREEN\"],\"enemyIsShow\":[true]}");
		Host.Step ();
		SavesProfile s = Saves.curSaves;
		Assert.Equal ("2", s.saveVersion);
		Assert.Equal (new[] { 3, 2 }, s.stars.GetRange (0, 2));
		Assert.Equal (Utilites.TOTAL_LEVELS_ALL, s.stars.Count);
		Assert.Equal (Utilites.TOTAL_LEVELS_ALL, s.towerPoints.Count);
		Assert.True (s.getEnemyIsShow ("UGREEN"));
		Assert.Equal (new[] { "UGREEN", "FACTORY", "CARRIER", "CAPSULE" }, s.enemyIsShowNames);
		Assert.Equal (4, s.enemyIsShow.Count);
		Saves.load ();
		Assert.Equal ("2", Saves.curSaves.saveVersion);
	}

	[Fact]
	public void SavesSurviveSaveAndLoad ()
	{
		TestHost.Start ("splash");
		Saves.load ();
		Saves.curSaves.stars[0] = 3;
		Saves.curSaves.towerPointsRanks[1] = 200;
		Saves.curSaves.musicVol = 0.25f;
		Saves.curSaves.addBuyedUpgrade ("h", "1");
		Saves.curSaves.setEnemyIsShow ("TANK1", true);
		Saves.save ();
		Saves.curSaves = null;
		Saves.load ();
		SavesProfile s = Saves.curSaves;
		Assert.Equal (1, s.basicLevelsCompleted ());
		Assert.Equal (1, s.calcLevelIndex ());
		Assert.Equal (1, s.getRangIndex ());
		Assert.Equal (200, s.totalTowerPoints ());
		Assert.Equal (0.25f, s.musicVol);
		Assert.Contains ("h1", s.openedUpgrades);
		Assert.True (s.getEnemyIsShow ("TANK1"));
		Assert.False (s.getEnemyIsShow ("TANK2"));
	}

	[Fact]
	public void XmlParserFollowsPathsAndAttributes ()
	{
		XMLNode doc = new XMLParser ().Parse ("<?xml version=\"1.0\"?><level money=\"300\"><group pause=\"5\"><wave>a</wave></group>" +
			"<group><wave side=\"left\"> b &amp; c </wave><wave/></group></level>");
		XMLNode level = doc.GetNodeList ("level")[0] as XMLNode;
		Assert.Equal ("300", level.GetValue ("@money"));
		Assert.Equal (2, level.GetNodeList ("group").Count);
		Assert.Equal ("5", doc.GetValue ("level>0>group>0>@pause"));
		Assert.Null (doc.GetValue ("level>0>group>1>@pause"));
		Assert.Equal (2, doc.GetNodeList ("level>0>group>1>wave").Count);
		XMLNode wave = doc.GetNodeList ("level>0>group>1>wave")[0] as XMLNode;
		Assert.Equal ("b & c", wave["_text"].ToString ());
		Assert.Equal ("left", wave["@side"]);
		Assert.Null (level.GetNodeList ("settings"));
	}

	[Fact]
	public void UILocalizeWritesKeyWithReplacements ()
	{
		Host.Reset ();
		Saves.curSaves = null;
		GameObject go = new GameObject ("txt");
		exSpriteFont font = go.AddComponent<exSpriteFont> ();
		UILocalize l = go.AddComponent<UILocalize> ();
		l.replaceForXXX = "7";
		l.SetKey ("Level");
		Assert.Equal ("Level 7", font.text);
		l.replaceForXXXKey = "Enemy_TANK1";
		l.textRight = "!";
		l.OnLocalize ();
		Assert.Equal ("Level Light tank!", font.text);
		Languages.Instance.updateLanguages ("Polish");
		l.SetKey ("no such key");
		Assert.Equal ("no such key!", font.text);
		l.SetKey ("Wave");
		Assert.Equal ("Wave!", font.text);
		Localization.language = "English";
	}

	[Fact]
	public void MovieClipStepsAndLoops ()
	{
		Host.Reset ();
		GameObject go = new GameObject ("mc");
		exSprite sp = go.AddComponent<exSprite> ();
		sp.SetSprite (Make.Atlas ("x", "f1", "f2", "f3"), 0);
		MovieClip mc = go.AddComponent<MovieClip> ();
		mc.framesNames = new[] { "f1", "f2", "f3" };
		mc.fps = 10;
		int entered = 0;
		mc.onEnterFrame += (s, e) => entered++;
		Host.Step (0.1f);
		Assert.Equal (3, mc.totalFrames);
		Assert.Equal (2, mc.currentFrame);
		Assert.Equal (2, sp.index);
		Host.Step (0.1f);
		Host.Step (0.1f);
		Assert.Equal (1, mc.currentFrame);
		mc.loop = false;
		mc.gotoAndPlay (2);
		Host.Step (0.1f);
		Host.Step (0.1f);
		Assert.Equal (3, mc.currentFrame);
		Assert.True (mc.paused);
		Host.Step (0.1f);
		Assert.Equal (3, mc.currentFrame);
		Assert.Equal (6, entered);
		mc.gotoAndStop (1);
		mc.nextFrame ();
		Assert.Equal (2, mc.currentFrame);
		Assert.Equal (2, sp.index);
	}
}
