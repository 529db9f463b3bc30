/*
 * Builds and runs the waves of one level from its XML description. The constructor parses the
 * level's text asset and keeps its level node. initializeLevel reads money, tower limits, star and
 * point thresholds and ability switches from that node, creates one WaveGroup per group element
 * and initializes only the first. Once startWaves sets gameStarted, Update ticks the active groups
 * and starts the next group when the current one ends or runs out of time, so several groups can
 * run at once. createEnemy builds an enemy by type name and places it.
 */
using UnityEngine;
using System.Collections.Generic;
using System; 

public class LevelManager 
{
	public bool isChallenge;
	public int infoImgLifeTime = 10000;
    public int maxFloorsCount = 2;      
    public int maxCannonsCount = 4; 
	public bool gameStarted;
	public List<WaveGroup> waveGroups;
	private int curWaveGroupIndex;
	private List<WaveGroup> curWaveGroups;
	private XMLNode curLevelXml;
	public Level level;
	public int preStartMoney;
	public int healthStars2, healthStars3;
	public int towerPoints1, towerPoints2, towerPoints3, towerPointsDefeat;
	public bool isSwEyeOn, isSwWaveOn, isSwBombOn;
	public int maxUpgradeIndex1 = 0, maxUpgradeIndex2 = 0;
	
	/// <summary>
	/// Picks the challenge or normal text asset using the static Level.isChallenge and
	/// Level.levelIndex, and keeps the first level element. Both text arrays on the level are
	/// cleared afterwards, so they must be set again before another LevelManager is built from the
	/// same Level.
	/// </summary>
	public LevelManager(Level level) 
	{
		this.level = level;
		TextAsset asset = Level.isChallenge ? level.levelsChallengeText[Level.levelIndex] : level.levelsText[Level.levelIndex];
		XMLParser parser = new XMLParser();
		XMLNode xmlNode = parser.Parse(asset.text); 
		curLevelXml = (xmlNode.GetNodeList("level")[0] as XMLNode);
		level.levelsText = null;
		level.levelsChallengeText = null;
	}
	
	public int getWaveGroupIndex() 
	{
		return curWaveGroupIndex;
	}
	
	public int totalWaveGroups()
	{
		return waveGroups.Count;
	}
	
	public void showFirstIcons()
	{
		waveGroups[0].showFirstWaveIcons();
	}
	
	/// <summary>
	/// Can run again to restart, because groups from an earlier call are disposed first. In
	/// challenge mode it also fills LevelChallengeSettings, sets the tower's floors and health, and
	/// places preset cannons.
	/// </summary>
	public void initializeLevel(int ind) 
	{
		Saves.load();
		isChallenge = Level.isChallenge;
		level.initMoney = int.Parse(curLevelXml.GetValue("@money"));
		preStartMoney = int.Parse(curLevelXml.GetValue("@preStartMoney"));
		maxFloorsCount = int.Parse(curLevelXml.GetValue("@maxTower"));
        maxCannonsCount = maxFloorsCount * 2;
		maxUpgradeIndex1 = int.Parse(curLevelXml.GetValue("@maxUpgrade1"));
		maxUpgradeIndex2 = int.Parse(curLevelXml.GetValue("@maxUpgrade2"));
		// Star thresholds are percentages of the upgraded maximum health, rounded down. With
		// @healthStars2 = 60, maxHealth 1000 and a health upgrade value of 0.5, the result is
		// floor(0.6 * 1500) = 900.
		healthStars2 = Mathf.FloorToInt(int.Parse(curLevelXml.GetValue("@healthStars2"))/100f*(Level.maxHealth+Upgrades.getUpgr("TOWER", "health")*Level.maxHealth));
		healthStars3 =  Mathf.FloorToInt(int.Parse(curLevelXml.GetValue("@healthStars3"))/100f*(Level.maxHealth+Upgrades.getUpgr("TOWER", "health")*Level.maxHealth));
		// Point rewards are scaled by MPCController.towerpointsKOF and rounded, so 100 with a
		// factor of 1.5 gives 150.
		towerPoints1 =  Mathf.RoundToInt(int.Parse(curLevelXml.GetValue("@towerPoints1"))*MPCController.towerpointsKOF);
		towerPoints2 =  Mathf.RoundToInt(int.Parse(curLevelXml.GetValue("@towerPoints2"))*MPCController.towerpointsKOF);
		towerPoints3 =  Mathf.RoundToInt(int.Parse(curLevelXml.GetValue("@towerPoints3"))*MPCController.towerpointsKOF);
		towerPointsDefeat =  Mathf.RoundToInt(int.Parse(curLevelXml.GetValue("@towerPointsDefeat"))*MPCController.towerpointsKOF);	
		// An ability is on when the level XML says "on", or, outside challenges only, when the
		// save has unlocked it.
		isSwEyeOn = (curLevelXml.GetValue("@eye") == "on" || (!isChallenge && Saves.curSaves.isEyeOpen));
		isSwWaveOn = (curLevelXml.GetValue("@wave") == "on" || (!isChallenge && Saves.curSaves.isWaveOpen));
		isSwBombOn = (curLevelXml.GetValue("@airstrike") == "on" || (!isChallenge && Saves.curSaves.isBombOpen));	
        // In normal levels the saved rank replaces @maxTower. Rank index 0–1 gives 3 floors, 2–4
        // gives 4, and 5 or more gives 5. Cannons are twice the floors, so rank 3 gives 8.
        if (!isChallenge) {		
			int rindex =  Saves.curSaves.getRangIndex();
			if (rindex < 2) {
                maxFloorsCount = 3;
            } else if (rindex < 5) {
                maxFloorsCount = 4;
            } else {
                maxFloorsCount = 5;
            }
            maxCannonsCount = maxFloorsCount * 2;
        }
		if (waveGroups != null) {
			for (int i = 0; i < waveGroups.Count; i++) {
				waveGroups[i].dispose();
			}
		}
		// There is one WaveGroup per group element, in document order, so list index i matches
		// group node i. Update relies on this when it initializes a group lazily with the node at
		// the same index.
		waveGroups = new List<WaveGroup>();
		gameStarted = false;
		XMLNodeList groupList = curLevelXml.GetNodeList("group");
		for (int i = 0; i < groupList.Count; i++) {
			WaveGroup wgroup = new WaveGroup(this);
			waveGroups.Add(wgroup);
		}
		
		curWaveGroupIndex = 0;
		if (curWaveGroups != null) {
			for (int i = 0; i < curWaveGroups.Count; i++) {
				curWaveGroups[i].dispose();
			}
		}
		curWaveGroups = new List<WaveGroup>();
		curWaveGroups.Add(waveGroups[0]);
		waveGroups[0].initialize(curLevelXml.GetNodeList("group")[curWaveGroupIndex] as XMLNode);
		
		if (isChallenge) {
			// Challenges award no points on defeat. When there is no settings node,
			// LevelChallengeSettings keeps whatever it held before.
			towerPointsDefeat = 0;
			XMLNode sNode = curLevelXml.GetNodeList("settings")[0] as XMLNode;
			if (sNode != null) {
				LevelChallengeSettings.towerLevel = int.Parse(sNode.GetValue("@towerLevel"));
				LevelChallengeSettings.towerHealth  = int.Parse(sNode.GetValue("@towerHealth"));
				LevelChallengeSettings.globalUpgrades  = int.Parse(sNode.GetValue("@globalUpgrades"));
				LevelChallengeSettings.maxCannons  = int.Parse(sNode.GetValue("@maxCannons"));
				LevelChallengeSettings.machinegun  = sNode.GetValue("@machinegun") == "true";
				LevelChallengeSettings.heavygun  = sNode.GetValue("@heavygun") == "true";
				LevelChallengeSettings.lightning  = sNode.GetValue("@lightning") == "true";
				LevelChallengeSettings.saws  = sNode.GetValue("@saws") == "true";
				LevelChallengeSettings.charges1 = int.Parse(sNode.GetValue("@charges1"));
				LevelChallengeSettings.charges2 = int.Parse(sNode.GetValue("@charges2"));
				LevelChallengeSettings.charges3 = int.Parse(sNode.GetValue("@charges3"));
				LevelChallengeSettings.eye = sNode.GetValue("@eye");
				
				// The challenge's cannon limit replaces the rank-based one. Tower health is scaled
				// by the percentage, so towerHealth 50 turns 1000 health into 500.
				maxCannonsCount = LevelChallengeSettings.maxCannons;
				level.tower.setFloorsCount(LevelChallengeSettings.towerLevel);
				level.health = level.health*LevelChallengeSettings.towerHealth/100f;
				XMLNodeList cannonList = sNode.GetNodeList("cannon");
				if (cannonList != null) {
					for (int i = 0; i < cannonList.Count; i++) {
						XMLNode cNode = cannonList[i] as XMLNode;
						Cannon sCann;
						int row = int.Parse(cNode.GetValue("@row"));
						int col = int.Parse(cNode.GetValue("@col"));
						int upgr = int.Parse(cNode.GetValue("@upgr"));
						string name = cNode.GetValue("@name");
						// Any name other than machinegun, heavygun or lightning produces a saw
						// gun.
						if (name == "machinegun") {
							sCann = level.InstantiateObject(level.tower.instCannon).AddComponent<CannonMachineGun>();
						} else if (name == "heavygun") {
							sCann = level.InstantiateObject(level.tower.instCannon).AddComponent<CannonHeavyGun>();
						} else if (name == "lightning") {
							sCann = level.InstantiateObject(level.tower.instCannon).AddComponent<CannonElectroGun>();
						} else {
							sCann = level.InstantiateObject(level.tower.instCannon).AddComponent<CannonSawGun>();
						}
						sCann.upgradeInd = upgr;
						level.tower.addCannon(row, col, sCann);
						// totalMoney is raised by the upgrade prices the preset level implies.
						// upgr 1 adds price 1, upgr 3 adds prices 1, 2 and 3, and upgr 5 adds
						// prices 1, 4 and 5.
						if (upgr > 0) {
							int money = sCann.totalMoney;
							if (upgr >= 1) {
								money += sCann.getUpgradePrice(1);
							}
							if (upgr == 2 || upgr == 3) {
								money += sCann.getUpgradePrice(2);
								if (upgr == 3) {
									money += sCann.getUpgradePrice(3);
								}
							}
							if (upgr == 4 || upgr == 5) {
								money += sCann.getUpgradePrice(4);
								if (upgr == 5) {
									money += sCann.getUpgradePrice(5);
								}
							}
							sCann.totalMoney = money;
						}
					}
				}
			}
		}
	}
	
	public void startWaves()
	{		
		if (!gameStarted) {
			gameStarted = true;	
			level.onFirstWaveStart();
		}
	}
	
	/// <summary>
	/// This is true only after the start, once the index has passed the last group and every group
	/// left in the active list has ended. Update removes ended groups, so an empty list also counts
	/// as ended.
	/// </summary>
	public bool isEnded()
	{
		if (gameStarted && curWaveGroupIndex >= waveGroups.Count) {
			for (int i = 0; i < curWaveGroups.Count; i++) {
				if (!curWaveGroups[i].isEnded()) {
					return false;
				}
			}
			return true;
		} else {
			return false;
		}
	}
	
	public void Update()
	{
		if (!gameStarted) {
			return;
		}
		if (!isEnded()) {
			bool nextGroup = false;
			// The loop walks backwards so RemoveAt does not skip an element. A group that has only
			// run out of time stays in the list and keeps updating alongside the next group.
			for (int i = curWaveGroups.Count -1; i >= 0; i--) {
				WaveGroup wgroup = curWaveGroups[i];
				wgroup.update ();
				if (wgroup.isEnded()) {
					curWaveGroups.RemoveAt(i);
				}
				if (wgroup.isTimeEnded() || wgroup.isEnded()) {
					// Only the group at the current index can trigger the advance. Once the index
					// moves past it, IndexOf no longer matches, so each group advances the index
					// at most once.
					if (waveGroups.IndexOf(wgroup) == curWaveGroupIndex) {
						nextGroup = true;
					}
				}
			}
			if (nextGroup) {
				curWaveGroupIndex ++;
				if (curWaveGroupIndex < waveGroups.Count) {
					WaveGroup wgroup = waveGroups[curWaveGroupIndex];
					curWaveGroups.Add (wgroup);
					wgroup.initialize(curLevelXml.GetNodeList("group")[curWaveGroupIndex] as XMLNode);
				}
			}	
		}
	}
	
	
	public Enemy createEnemy(string name, string side, float ey, float ex, bool isFactory)
	{
		// Outside the GAME and HELP states no enemy is made: the call logs a warning and returns
		// null, unless it comes from a factory.
		if (level.state != GameState.GAME && level.state != GameState.HELP && !isFactory) {
			Debug.LogWarning("создается враг вне игрового состояния");
			return null;
		}
		GameObject gObj = level.InstantiateObject(level.rastFactory.getInstEnemy(name));
		Enemy enemy = null;
		switch(name) {
		case "airplane":
			enemy = gObj.GetComponent<Airplane>();
			break;
		case "car":
			enemy = gObj.GetComponent<Car>();
			break;
		case "heli":
			enemy = gObj.GetComponent<Helicopter>();
			break;
		case "tank1":	
			enemy = gObj.GetComponent<Tank1>();
			break;
		case "tank2":	
			enemy = gObj.GetComponent<Tank2>();
			break;
		case "tank3":	
			enemy = gObj.GetComponent<Tank3>();
			break;
		case "tank4":	
			enemy = gObj.GetComponent<Tank4>();
			break;
		case "unit1":
			enemy = gObj.GetComponent<Unit1>();
			break;
		case "unit2":
			enemy = gObj.GetComponent<Unit2>();
			break;
		case "wheel":
			enemy = gObj.GetComponent<Wheel>();
			break;
		case "walker1":
			enemy = gObj.GetComponent<Walker1>();
			break;
		case "walker2":
			enemy = gObj.GetComponent<Walker2>();
			break;
		case "aerostat":
			enemy = gObj.GetComponent<Aerostat>();
			break;
		case "airship":
			enemy = gObj.GetComponent<Airship>();
			break;
		case "parashut":
			enemy = gObj.GetComponent<Parashutist>();
			break;
		case "tanket":
			enemy = gObj.GetComponent<Tanket>();
			break;
		case "balloon":
			enemy = gObj.GetComponent<Balloon>();
			break;
		case "mina":
			enemy = gObj.GetComponent<Mina>();
			break;
		case "artillery":
			enemy = gObj.GetComponent<Artillery>();
			break;
		case "teslacar":
			enemy = gObj.GetComponent<TeslaCar>();
			break;
		case "armored bug":
			enemy = gObj.GetComponent<ArmoredBug>();
			break;
		case "factory":
			enemy = gObj.GetComponent<Factory>();
			break;
		case "carrier":
			enemy = gObj.GetComponent<Carrier>();
			break;
		case "capsule":
			enemy = gObj.GetComponent<Capsule>();
			break;
		}
		level.addEnemy(enemy);
		enemy.side = side;
		// Enemies on the left are mirrored by negating the prefab's x. A zero ey or ex keeps the
		// prefab position; otherwise y is replaced and ex is added after mirroring. For example, x
		// 300 on the left with ex 20 ends at -280.
		if (side == "left") {
			enemy.x *= -1;
		}
		level.helps.enemyCreated(enemy.enemyType);
		if (ey != 0) {
			enemy.y = ey;
		}
		if (ex != 0) {
			enemy.x += ex;
		}
		return enemy;
	}

	/// <summary>
	/// This disposes every group in both lists and drops the level reference. initializeLevel must
	/// have run first, because both lists are read without null checks.
	/// </summary>
	public void dispose()
	{
		for (int i = 0; i < waveGroups.Count; i++) {
			waveGroups[i].dispose();
		} 
        waveGroups = null;	
		
		for (int i = 0; i < curWaveGroups.Count; i++) {
			curWaveGroups[i].dispose();
		} 
        curWaveGroups = null;
		level = null;
	}
}
