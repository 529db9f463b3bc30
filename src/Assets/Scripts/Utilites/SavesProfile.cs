/*
 * Holds progress as flat lists indexed by level, rank or achievement. Tower points are never
 * stored as a balance: totalTowerPoints sums every earning list, and currentTowerPoints subtracts
 * towerPointsSpend from that sum. Enemy hint flags use two parallel lists, one of names and one of
 * bools, looked up by name.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

// The player's progress and settings; Saves writes its public fields to disk.
public class SavesProfile
{
	public string saveVersion = "2";
	public string language = "English";
	public float musicVol = 0.5f;
	public float soundVol = 0.5f;

	// campaign
	public int levelIndex;
	/// <summary>
	/// One zeroed slot per level on a new profile; a star count above zero marks that level as
	/// completed for basicLevelsCompleted and calcLevelIndex.
	/// </summary>
	public List<int> stars = zeros (Utilites.TOTAL_LEVELS_ALL);
	public List<int> starsChallenge = zeros (Utilites.TOTAL_LEVELS_CHALLENGE);
	public List<int> towerPoints = zeros (Utilites.TOTAL_LEVELS_ALL);
	public List<int> towerPointsChallenge = zeros (Utilites.TOTAL_LEVELS_CHALLENGE);
	public List<int> towerPointsRanks = zeros (Utilites.TOTAL_RANKS);
	public List<int> towerPointsAch = new List<int> ();
	public int towerPointsSpend;
	public int aniCompleteLevelIndex;
	public bool aniCompleteLevelIsChallenge;
	public int aniCompleteLevelPrevStars;
	public bool aniCompleteLevelShow;

	// upgrades
	public List<string> openedUpgrades = new List<string> ();
	public List<string> newUpgradesClicked = new List<string> ();
	public List<string> upgrTowerIndex = new List<string> ();
	/// <summary>
	/// The machine gun's first level starts opened, and resetUpgrades puts it back.
	/// </summary>
	public List<string> upgrMachineGunIndex = new List<string> { "1" };
	public List<string> upgrHeavyGunIndex = new List<string> ();
	public List<string> upgrSawsIndex = new List<string> ();
	public List<string> upgrLightningIndex = new List<string> ();

	// super weapons and shop
	public bool isEyeOpen;
	public bool isWaveOpen;
	public bool isBombOpen;
	public int rashCount1;
	public int rashCount2;
	public int rashCount3;
	public bool isFreeRashBuyed;
	public bool userHasBoughtSomething;

	// statistics
	public int enemiesCount;
	public int enemiesCountBirds;
	public int enemiesCountChain;
	public int enemiesCountCrit;
	public int enemiesCountSplash;
	public int towerDamage;
	public int eyeCount;
	public int waveCount;
	public int airstrikeCount;
	public int goldTowersCountCompaign;
	public int goldTowersCountChallenge;

	// hints seen
	public List<string> enemyIsShowNames = new List<string> (Enum.GetNames (typeof(EnemyType)));
	/// <summary>
	/// Runs parallel to enemyIsShowNames: both start with one entry per EnemyType name, every flag
	/// false, and index i of one belongs to index i of the other.
	/// </summary>
	public List<bool> enemyIsShow = new List<bool> (new bool[Enum.GetNames (typeof(EnemyType)).Length]);
	public bool helpHelloInMenuShows;
	public bool helpUpgInMenuShows;
	public bool helpUpgShows;
	public bool helpReloadShows;
	public bool helpShowNewCannons3;
	public bool helpShowNewCannons6;
	public bool helpShowNewCannons9;

	/// <summary>
	/// Worked out on each read, so it is kept out of the JSON and always matches the lists it sums.
	/// </summary>
	[JsonIgnore]
	public int currentTowerPoints { get { return totalTowerPoints () - towerPointsSpend; } }

	private static List<int> zeros (int count)
	{
		// new int[count] is filled with zeros, so each slot starts at 0.
		return new List<int> (new int[count]);
	}

	private static int sum (List<int> list)
	{
		int s = 0;
		foreach (int v in list) {
			s += v;
		}
		return s;
	}

	private static int completed (List<int> list)
	{
		return list.FindAll (s => s > 0).Count;
	}

	public int totalTowerPoints ()
	{
		return sum (towerPoints) + sum (towerPointsChallenge) + sum (towerPointsRanks) + totalTowerPointsAch ();
	}

	public int totalTowerPointsAch ()
	{
		return sum (towerPointsAch);
	}

	public int basicLevelsCompleted ()
	{
		return completed (stars);
	}

	public int challengeLevelsCompleted ()
	{
		return completed (starsChallenge);
	}

	// the first campaign level without stars
	public int calcLevelIndex ()
	{
		// Example: stars [3,2,0,1] gives 2. If no slot is 0, as in [3,3], it gives Count 2, one
		// past the last level. The result is also stored in levelIndex.
		int i = stars.FindIndex (s => s == 0);
		levelIndex = i == -1 ? stars.Count : i;
		return levelIndex;
	}

	// the last rank reached, -1 before the first
	public int getRangIndex ()
	{
		// Example: ranks [5,5,0,0] gives 1; all zeros give -1.
		return towerPointsRanks.FindLastIndex (tp => tp > 0);
	}

	public void addBuyedUpgrade (string prefix, string index)
	{
		// An id that is already opened is not added a second time.
		if (openedUpgrades.IndexOf (prefix + index) == -1) {
			openedUpgrades.Add (prefix + index);
		}
	}

	// gives back what the upgrades cost; the cannons' first level is opened by the campaign, not bought
	public void resetUpgrades ()
	{
		Upgrades.initialize ();
		string[] prefixes = { "b", "m", "h", "s", "l" };
		// prefixes and lists are paired by position, so the order of one must match the other.
		List<string>[] lists = { upgrTowerIndex, upgrMachineGunIndex, upgrHeavyGunIndex, upgrSawsIndex, upgrLightningIndex };
		for (int i = 0; i < lists.Length; i++) {
			foreach (string index in lists[i]) {
				// Index 0 is the tower list, and every entry there is refunded. The cannon lists
				// skip level "1"; for example, machine gun ["1","2"] refunds only the price of
				// "2".
				if (i == 0 || index != "1") {
					towerPointsSpend -= Upgrades.getUpgrade (prefixes[i], index).price;
				}
			}
			lists[i].Clear ();
		}
		// The loop cleared this list as well, so the starting level is added back.
		upgrMachineGunIndex.Add ("1");
		openedUpgrades.Clear ();
	}

	public bool getEnemyIsShow (string enemyName)
	{
		int i = enemyIsShowNames.IndexOf (enemyName);
		// An unknown name reads as not shown.
		return i > -1 && enemyIsShow[i];
	}

	public void setEnemyIsShow (string enemyName, bool value)
	{
		int i = enemyIsShowNames.IndexOf (enemyName);
		// A new name is added to both lists together so they stay parallel.
		if (i == -1) {
			enemyIsShowNames.Add (enemyName);
			enemyIsShow.Add (value);
		} else {
			enemyIsShow[i] = value;
		}
	}
}
