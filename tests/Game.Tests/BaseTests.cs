// The start up to the main menu: the saves, their update from an older version, the enemies' info.
using System.IO;
using UnityEngine;
using Xunit;

public class BaseTests
{
	// the plain start: no level asked for by an earlier run
	static void startSplash ()
	{
		// Both flags are static, so they are cleared here in case an earlier test in the same
		// process left one of them set.
		Splash.loadGame = Splash.loadCongrat = false;
		TestHost.Start ("splash");
		// The menu scene is a single object named "menu", which the first test looks up to prove
		// the load got there; without this registration Engine.LoadLevelNow would only log an
		// error and keep the splash.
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
		// The file is written before the first Step, so the splash's load in that Step reads this
		// version-1 save.
		File.WriteAllText (Path.Combine (Host.PersistentDataPath, "saves.json"),
			"{\"saveVersion\":\"1\",\"stars\":[3,2],\"towerPoints\":[100],\"enemyIsShowNames\":[\"UGREEN\"],\"enemyIsShow\":[true]}");
		Host.Step ();
		SavesProfile s = Saves.curSaves;
		Assert.Equal ("2", s.saveVersion);
		Assert.Equal (new[] { 3, 2 }, s.stars.GetRange (0, 2));
		Assert.Equal (Utilites.TOTAL_LEVELS_ALL, s.stars.Count);
		Assert.Equal (Utilites.TOTAL_LEVELS_ALL, s.towerPoints.Count);
		Assert.True (s.getEnemyIsShow ("UGREEN"));
		// UGREEN keeps its true flag, and the three other names come after it, so both lists end
		// with four entries.
		Assert.Equal (new[] { "UGREEN", "FACTORY", "CARRIER", "CAPSULE" }, s.enemyIsShowNames);
		Assert.Equal (4, s.enemyIsShow.Count);
		Saves.load ();
		Assert.Equal ("2", Saves.curSaves.saveVersion);
	}

	[Fact]
	public void AColorGoesToHexAndBack ()
	{
		// 0.5 * 255 = 127.5 must come out as 128, which is 0x80; truncating would give 7F. 1 gives
		// FF and 0 gives 00.
		Assert.Equal ("80FF00", Utilites.RGBToHex (new Color (0.5f, 1, 0)));
		// Back from hex, 0x80 is 128/255, not the 0.5 that went in.
		Assert.Equal (128 / 255f, Utilites.HexToRGB ("80FF00").r);
	}
}
