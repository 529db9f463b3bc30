/*
 * Holds a fixed catalog of upgrades for the tower and four weapon kinds in five static
 * dictionaries, whose keys give each entry's place in a tree, such as "3-1-2" under "3-1".
 * initialize fills the dictionaries once and must run before any lookup, because until then they
 * are empty. getUpgrByPref and getUpgrade choose a dictionary by a one-letter code. getUpgr maps a
 * two-letter name prefix to a dictionary and to the matching list of bought keys in
 * Saves.curSaves, then reads one named modifier from the bought entries. All state is static and
 * shared by every caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Upgrades {
	
	/// <summary>
	/// Tower upgrades. getUpgrade selects this dictionary with "b", getUpgrByPref with any code
	/// other than "m", "h", "s" or "l", and getUpgr with the name "TOWER" or with any unrecognized
	/// two-letter prefix. Unlike the weapon dictionaries, every tower entry carries a modifier
	/// table.
	/// </summary>
	private static Dictionary<string, Upgrade> upgrTower = new Dictionary<string, Upgrade>();
	/// <summary>
	/// Selected by "m" in getUpgrByPref and getUpgrade, and by the prefix "MG" in getUpgr, which
	/// pairs it with Saves.curSaves.upgrMachineGunIndex.
	/// </summary>
	private static Dictionary<string, Upgrade> upgrMachineGun = new Dictionary<string, Upgrade>();
	/// <summary>
	/// Selected by "h" in getUpgrByPref and getUpgrade, and by the prefix "HG" in getUpgr, which
	/// pairs it with Saves.curSaves.upgrHeavyGunIndex.
	/// </summary>
	private static Dictionary<string, Upgrade> upgrHeavyGun = new Dictionary<string, Upgrade>();
	/// <summary>
	/// Selected by "s" in getUpgrByPref and getUpgrade, and by the prefix "SG" in getUpgr, which
	/// pairs it with Saves.curSaves.upgrSawsIndex.
	/// </summary>
	private static Dictionary<string, Upgrade> upgrSaws = new Dictionary<string, Upgrade>();
	/// <summary>
	/// Selected by "l" in getUpgrByPref and by "EG" in getUpgr, which pairs it with
	/// Saves.curSaves.upgrLightningIndex. getUpgrade also falls back to this dictionary for any
	/// type code it does not recognize.
	/// </summary>
	private static Dictionary<string, Upgrade> upgrLightning = new Dictionary<string, Upgrade>();
	
	/// <summary>
	/// initialize sets this before adding entries, so a second call returns at once. Without that,
	/// Add would run again with the same keys and throw ArgumentException.
	/// </summary>
	public static bool initialized = false;
	
	/// <summary>
	/// Returns the shared dictionary itself, so a caller that changes it changes the catalog seen
	/// by getUpgr and getUpgrade. Comparison is exact: null, "M" or any other code falls through to
	/// the tower dictionary.
	/// </summary>
	public static Dictionary <string, Upgrade> getUpgrByPref(string pref){
		if(pref == "m") return upgrMachineGun;
		if(pref == "h") return upgrHeavyGun;
		if(pref == "s") return upgrSaws;
		if(pref == "l") return upgrLightning;
		return upgrTower;
	}
	
	
	/// <summary>
	/// Returns the value of one named modifier among the upgrades the current save has bought, or 0
	/// when none is found. The name is either "TOWER" or a two-letter prefix, one more character,
	/// then a tree key. For "MG_3-1", "MG" chooses the machine gun dictionary and its bought list,
	/// and the characters from position 3 give "3-1". Any name other than "TOWER" that is shorter
	/// than three characters makes Substring throw ArgumentOutOfRangeException.
	/// </summary>
	public static float getUpgr(string upgrName, string modiferName){
		// Challenge levels get no upgrade bonuses: every modifier reads as 0, whatever the save
		// has bought.
		if(Level.isChallenge) return 0.0f;
		Dictionary <string,Upgrade> upgrBase = upgrTower;
		// indexBase is the list of bought keys read from the current save, so Saves.curSaves must
		// be set before this is called.
		List <string> indexBase = Saves.curSaves.upgrTowerIndex;
		string upgrIndex = string.Empty;
		if(upgrName != "TOWER"){
			// The character at position 2 is skipped without being checked, so "MG_3-1" and
			// "MG-3-1" give the same result.
			string upgrPref = upgrName.Substring(0,2);
			upgrIndex = upgrName.Substring(3,upgrName.Length-3);
			// An unrecognized prefix leaves the tower dictionary and tower list selected, but the
			// extracted index still filters the keys.
			if(upgrPref == "MG"){
				upgrBase = upgrMachineGun;
				indexBase = Saves.curSaves.upgrMachineGunIndex;
			}else if(upgrPref == "HG"){
				upgrBase = upgrHeavyGun;
				indexBase = Saves.curSaves.upgrHeavyGunIndex;
			}else if(upgrPref == "SG"){
				upgrBase = upgrSaws;
				indexBase = Saves.curSaves.upgrSawsIndex;
			}else if(upgrPref == "EG"){
				upgrBase = upgrLightning;
				indexBase = Saves.curSaves.upgrLightningIndex;
			}
		}
		float upgrValue = 0.0f;
		// For a weapon, a key is kept when it starts with the index. So "3-1" keeps "3-1",
		// "3-1-1", "3-1-2" and "3-1-3" but not "3-2", while "3" would keep both tier-3 branches.
		// "TOWER" keeps every tower entry.
		foreach(KeyValuePair<string,Upgrade> upgrEntry in upgrBase){
			if(upgrName == "TOWER" || upgrEntry.Key.IndexOf(upgrIndex) == 0){
				// indexBase.IndexOf compares whole keys, so a bought "3-1" does not make "3-1-1"
				// count as bought.
				if(indexBase.IndexOf(upgrEntry.Key) > -1 || Level.isChallenge &&upgrName != "TOWER" ){
					// Values overwrite rather than add: when several bought entries carry the same
					// modifier, only the one the enumeration reaches last counts. For "EG_4-1"
					// with "chain", buying "4-1-1" (1) and "4-1-2" (2) yields one of those values,
					// not 3. The (float) cast unboxes, so each stored value must be a boxed float;
					// an int or double would throw InvalidCastException. Entries with a null
					// table, such as branch nodes, are skipped.
					if(upgrEntry.Value.modifer != null && upgrEntry.Value.modifer.ContainsKey(modiferName)) upgrValue = (float)upgrEntry.Value.modifer[modiferName];
				}
			}
		}
		
		// Still 0 when the branch has no bought entry, or when no bought entry defines the
		// requested name.
		return upgrValue;
	}
	
	/// <summary>
	/// Looks up one entry by type code and exact key, such as ("m", "3-1-2"). The codes match
	/// getUpgrByPref, except that "b" selects the tower and any other unrecognized code selects the
	/// lightning dictionary. The indexer throws KeyNotFoundException for an absent key, which
	/// includes every key before initialize has run.
	/// </summary>
	public static Upgrade getUpgrade(string uType, string uIndex){
		Dictionary <string,Upgrade> upgrBase;
		if(uType == "b") upgrBase = upgrTower;
		else if(uType == "m") upgrBase = upgrMachineGun;
		else if(uType == "h") upgrBase = upgrHeavyGun;
		else if(uType == "s") upgrBase = upgrSaws;
		else upgrBase = upgrLightning;
		return upgrBase[uIndex];
	}
	
	
	/// <summary>
	/// Each weapon tree has a node "1" with 0 as its first argument, a node "2", then two branches
	/// per higher tier: "3-1"/"3-2" and "4-1"/"4-2". Each node has a null table and sits above
	/// child entries that carry one modifier each. getUpgr matches by prefix, so every child key
	/// must start with its node's key.
	/// </summary>
	public static void initialize(){
		if(initialized) return;
		// Set before any Add runs, so if an Add below throws, later calls return early and leave
		// the dictionaries partly filled.
		initialized = true;
		// Tower entries carry their modifiers directly and have no null-table nodes.
		// getUpgr("TOWER", name) scans all six entries and keeps whichever bought ones define that
		// name.
		upgrTower.Add ("1", new Upgrade (500, new Hashtable { { "speed", 0.20f } }, "b3-2", "b3-2", "Support of new group of rebels, funding insurgency campaigns all over the world.","b3-2Desc"));
		upgrTower.Add ("2", new Upgrade (800, new Hashtable { { "moneyStart", 1000f } }, "b1", "b1", "Improvement of the tower’s steam engines.  Some money is saved due to less consumption of coal.", "b1Desc"));
		upgrTower.Add ("3-1", new Upgrade (600, new Hashtable { { "reloadSuperWeapon", 0.30f } }, "b3-1", "b3-1", "Recruitment of new commanders and mercenaries for training private staff of the tower.", "b3-1Desc"));
		upgrTower.Add ("3-2", new Upgrade (1500, new Hashtable { { "moneyWave", 0.30f } }, "b2", "b2", "Increase the ammunition’s feeding system, and the tower’s bands and conveyors by means of a new type of implementation.", "b2Desc"));
		upgrTower.Add ("4-1", new Upgrade (2000, new Hashtable { { "health", 0.20f } }, "b4-1", "b4-1", "Support of new group of rebels, funding insurgency campaigns all over the world.", "b4-1Desc"));
		upgrTower.Add ("4-2", new Upgrade (4000, new Hashtable { { "moneyEnemy", 0.20f } }, "b4-2", "b4-2", "Support of new group of rebels, funding insurgency campaigns all over the world.", "b4-2Desc"));
		
		//machine gun
		upgrMachineGun.Add ("1", new Upgrade (0, null, "m1", string.Empty, string.Empty, string.Empty));
		
		// getUpgr returns the stored number as it is, with no scaling, so the 20 here reaches its
		// caller unchanged.
		upgrMachineGun.Add ( "1-1", new Upgrade( 200, new Hashtable{{"dist",20.0f}}, "m1-1", "New bullets",string.Empty, "m1-1Desc"));
		upgrMachineGun.Add ( "1-2", new Upgrade( 300, new Hashtable{{"damage", 0.1f}}, "m2-1", "New bullets",string.Empty, "m2-1Desc"));
		
		//machine gun-lvl2
		upgrMachineGun.Add ("2",new Upgrade(800,null,"m2", string.Empty, string.Empty, string.Empty));
		
		// This repeats the modifier and value of "1-2" (damage 0.1) in another branch. getUpgr
		// with "MG_2" sees only this entry, because "1-2" does not start with "2".
		upgrMachineGun.Add("2-1", new Upgrade(200, new Hashtable { { "damage", 0.1f } }, "m2-1", "New bullets",string.Empty, "m2-1Desc"));
		upgrMachineGun.Add("2-2", new Upgrade(250, new Hashtable { { "reload", 3f } }, "auto_reload", "New bullets", "Increase of caliber of bullets for all modifications of large-caliber Machine Guns.","m2-2Desc"));
		upgrMachineGun.Add("2-3", new Upgrade(300, new Hashtable { { "fireUp", 0.1f } }, "machinegun_3", "New bullets", "Increase of caliber of bullets for all modifications of large-caliber Machine Guns.","m2-3Desc"));
		
		//machine gun-lvl3
		//1
		upgrMachineGun.Add("3-1",new Upgrade(1500,null, "m3-1", string.Empty, string.Empty, string.Empty));
		
		upgrMachineGun.Add("3-1-1", new Upgrade(250, new Hashtable { { "critical", 0.05f } }, "m3-1-1", "Steel heart","Armor-piercing bullets with steel heat-treated core in lead shell.", "m3-1-1Desc"));
		upgrMachineGun.Add("3-1-2", new Upgrade(300, new Hashtable { { "bullets", 20.0f } }, "m3-1-2", "name", "Armor-piercing bullets with steel heat-treated core in lead shell.", "m3-1-2Desc"));
		// Several speed modifiers are negative, such as -0.2 here, and getUpgr passes the sign
		// through unchanged.
		upgrMachineGun.Add("3-1-3", new Upgrade(400, new Hashtable { { "speed", -0.2f } }, "m3-2-1", "name","Armor-piercing bullets with steel heat-treated core in lead shell.", "m3-1-3Desc"));

		//2
		upgrMachineGun.Add("3-2",new Upgrade(1800, null, "m3-2", string.Empty, string.Empty, string.Empty));
		
        upgrMachineGun.Add("3-2-1", new Upgrade(300,new Hashtable{{"critical",0.05f}}, "m3-1-1", "Max. firing speed","Improvement of breech mechanism and ammunition feeding system.", "m3-2-1Desc"));
        upgrMachineGun.Add("3-2-2", new Upgrade(400,new Hashtable{{"reload",3f}}, "auto_reload", "Max. firing speed", "Improvement of breech mechanism and ammunition feeding system.", "m3-2-2Desc"));
		upgrMachineGun.Add("3-2-3", new Upgrade(500,new Hashtable{{"fireUp",0.1f}}, "machinegun_3", "Max. firing speed", "Improvement of breech mechanism and ammunition feeding system.", "m3-2-3Desc"));
    
		//machine gun-lvl4
		//1
		upgrMachineGun.Add("4-1", new Upgrade(2200, null, "m4-1", string.Empty, string.Empty, string.Empty));
		
		upgrMachineGun.Add("4-1-1", new Upgrade(350,new Hashtable{{"damage",0.2f}}, "m4-1-1", "New bullets","Increase of caliber of bullets for all modifications of large-caliber Machine Guns.", "m4-1-1Desc"));
        upgrMachineGun.Add("4-1-2", new Upgrade(450,new Hashtable{{"dist",20.0f}}, "m4-1-2", "Ballistics", "Change the bullet’s shape.  The new, more streamlined bullet hits at long distances without losing momentum.", "m4-1-2Desc"));
        upgrMachineGun.Add("4-1-3", new Upgrade(600,new Hashtable{{"bullets",30f}}, "m3-1-2", "Ballistics","Change the bullet’s shape.  The new, more streamlined bullet hits at long distances without losing momentum.", "m4-1-3Desc"));

		//2
		upgrMachineGun.Add("4-2", new Upgrade(2500, null, "m4-2", string.Empty, string.Empty, string.Empty));
		
        upgrMachineGun.Add("4-2-1", new Upgrade(400,new Hashtable{{"speed",-0.2f}}, "m3-2-1", "Fire heart", "Armor-piercing incendiary bullets contain extra charge of phosphorus for ignition of light-armored targets.", "m4-2-1Desc"));
        upgrMachineGun.Add("4-2-2", new Upgrade(500,new Hashtable{{"reload",3f}}, "auto_reload", "Fire heart", "Armor-piercing incendiary bullets contain extra charge of phosphorus for ignition of light-armored targets.", "m4-2-2Desc"));
		upgrMachineGun.Add("4-2-3", new Upgrade(650,new Hashtable{{"fireUp",0.2f}}, "machinegun_3", "Fire heart", "Armor-piercing incendiary bullets contain extra charge of phosphorus for ignition of light-armored targets.", "m4-2-3Desc"));
		
		
		// Like the other weapon trees, the heavy gun's node "1" has 0 as its first argument and no
		// modifier table.
		upgrHeavyGun.Add ("1",new Upgrade(0, null, "h1", string.Empty, string.Empty, string.Empty));
		
		// Negative "price" values are returned by getUpgr as they are. The heavy gun uses -1000,
		// -2000 and -3000 at tiers 1, 3 and 4.
		upgrHeavyGun.Add ("1-1",new Upgrade(300, new Hashtable{{"price",-1000f}}, "canon_money65", "New bullets","Increase of caliber of bullets for all modifications of large-caliber machineguns.", "h1-1Desc"));
		upgrHeavyGun.Add ("1-2",new Upgrade(300, new Hashtable{{"speed",-0.1f}}, "h1-1", "New bullets","Increase of caliber of bullets for all modifications of large-caliber machineguns.", "h1-2Desc"));

		//heavyGun-2
		//1
		upgrHeavyGun.Add("2",new Upgrade(1300, null, "h2", string.Empty, string.Empty, string.Empty));
		
		upgrHeavyGun.Add ("2-1",new Upgrade(200,new Hashtable{{"bullets",5f}}, "h2-1", "Capacity","Increase of capacity for shells and improvement of ammunition feeding system.", "h2-1Desc"));
		upgrHeavyGun.Add ("2-2",new Upgrade(300,new Hashtable{{"dist",20f}}, "h3-2-1", "Shrapnel","Adding shrapnel to standard high-explosive incendiary shell.", "h2-2Desc"));
		upgrHeavyGun.Add ("2-3",new Upgrade(400,new Hashtable{{"speed",-0.15f}}, "h1-1", "Shrapnel","Adding shrapnel to standard high-explosive incendiary shell.", "h2-3Desc"));

		// As in the other trees, tier 3 has no plain "3" key, only the branch nodes "3-1" and
		// "3-2".
		upgrHeavyGun.Add("3-1", new Upgrade(2200, null, "h3-1", string.Empty, string.Empty, string.Empty));
		
		upgrHeavyGun.Add ("3-1-1",new Upgrade(300,new Hashtable{{"fireUp",0.1f}}, "h3-1-1", "Thermite","Exchange the phosphoric composition of the thermite for a more powerful incendiary mixture with a burning temperature.", "h3-1-1Desc"));
		// "armor" appears twice in this tree, -0.3 here and -0.5 at "4-1-2". Because getUpgr
		// filters by branch, "HG_3-1" sees only this one.
		upgrHeavyGun.Add ("3-1-2",new Upgrade(400,new Hashtable{{"armor",-0.3f}}, "ignore_armor", "Thermite","Exchange the phosphoric composition of the thermite for a more powerful incendiary mixture with a burning temperature.", "h3-1-2Desc"));
		upgrHeavyGun.Add ("3-1-3",new Upgrade(500,new Hashtable{{"bullets",10f}}, "h2-1", "Thermite","Exchange the phosphoric composition of the thermite for a more powerful incendiary mixture with a burning temperature.", "h3-1-3Desc"));

		upgrHeavyGun.Add("3-2", new Upgrade(2400, null, "h3-2", string.Empty, string.Empty, string.Empty));
		
		upgrHeavyGun.Add ("3-2-1",new Upgrade(300,new Hashtable{{"price",-2000f}}, "canon_money65", "New shape","Change the shell’s shape. The new, more streamlined shell hits at long distances without losing momentum.", "h3-2-1Desc"));
		upgrHeavyGun.Add ("3-2-2",new Upgrade(400,new Hashtable{{"dist",20f}}, "h3-2-1", "New shape","Change the shell’s shape. The new, more streamlined shell hits at long distances without losing momentum.", "h3-2-2Desc"));
		upgrHeavyGun.Add ("3-2-3",new Upgrade(550,new Hashtable{{"splash",0.2f}}, "h2-2", "New shape","Change the shell’s shape. The new, more streamlined shell hits at long distances without losing momentum.", "h3-2-3Desc"));
        
		//heavyGun-4
		upgrHeavyGun.Add("4-1", new Upgrade(2800, null, "h4-1", string.Empty, string.Empty, string.Empty));
		
		upgrHeavyGun.Add ("4-1-1",new Upgrade(400,new Hashtable{{"speed",-0.15f}}, "h1-1", "Trotyl","Increase of quantity of trotyl in blast charge.", "h4-1-1Desc"));
		upgrHeavyGun.Add ("4-1-2",new Upgrade(500,new Hashtable{{"armor",-0.5f}}, "ignore_armor", "Trotyl","Increase of quantity of trotyl in blast charge.", "h4-1-2Desc"));
		upgrHeavyGun.Add ("4-1-3",new Upgrade(600,new Hashtable{{"damage",0.2f}}, "h4-1-1", "Trotyl","Increase of quantity of trotyl in blast charge.", "h4-1-3Desc"));

		upgrHeavyGun.Add("4-2", new Upgrade(3200, null, "h4-2", string.Empty, string.Empty, string.Empty));
		
		upgrHeavyGun.Add ("4-2-1",new Upgrade(400,new Hashtable{{"price",-3000f}}, "canon_money65", "Thermite","Exchange the phosphoric composition of the thermite for a more powerful incendiary mixture with a burning temperature.", "h4-2-1Desc"));
		upgrHeavyGun.Add ("4-2-2",new Upgrade(500,new Hashtable{{"fireUp",0.2f}}, "h4-2-1", "Shrapnel","Adding shrapnel to standard high-explosive incendiary shell.", "h4-2-2Desc"));
		upgrHeavyGun.Add ("4-2-3",new Upgrade(650,new Hashtable{{"splash",0.3f}}, "h4-2-2", "Shrapnel","Adding shrapnel to standard high-explosive incendiary shell.", "h4-2-3Desc"));

		//sawes-0
		upgrSaws.Add ("1",new Upgrade(0, null, "s1", string.Empty, string.Empty, string.Empty));
		
		upgrSaws.Add ("1-1",new Upgrade(300,new Hashtable{{"price",-1000f}}, "s1-1", "New bullets","Increase of caliber of bullets for all modifications of large-caliber machineguns.", "s1-1Desc"));
		upgrSaws.Add ("1-2",new Upgrade(300,new Hashtable{{"bullets",10f}}, "s2-2", "New bullets","Increase of caliber of bullets for all modifications of large-caliber machineguns.", "s1-2Desc"));
		
		//sawes-2
		upgrSaws.Add ("2",new Upgrade(1800, null, "s2", string.Empty, string.Empty, string.Empty));
		
		upgrSaws.Add ("2-1",new Upgrade(200,new Hashtable{{"bullets",10f}}, "s2-2", "New saw","Using new saw shape and new material – harder and heat-treated.", "s2-1Desc"));
		upgrSaws.Add ("2-2",new Upgrade(300,new Hashtable{{"speed",-0.2f}}, "s3-2-2", "More saws","Improve the saw’s feeding mechanism by decreasing the saw’s thickness.", "s2-2Desc"));
		upgrSaws.Add ("2-3",new Upgrade(400,new Hashtable{{"critical",0.05f}}, "m3-1-1", "More saws","Improve the saw’s feeding mechanism by decreasing the saw’s thickness.", "s2-3Desc"));

		//sawes-3
		//1
		upgrSaws.Add ("3-1",new Upgrade(2500, null, "s3-1", string.Empty, string.Empty, string.Empty));
		
		upgrSaws.Add ("3-1-1",new Upgrade(300,new Hashtable{{"dist",15f}}, "s3-1-1", "Ballistics","Change the bullet’s shape.  The new, more streamlined bullet hits at long distances without losing momentum.", "s3-1-1Desc"));
		upgrSaws.Add ("3-1-2",new Upgrade(400,new Hashtable{{"splash",0.2f}}, "s4-1-1", "Shrapnel","Adding shrapnel to standard high-explosive incendiary shell.", "s3-1-2Desc"));
		upgrSaws.Add ("3-1-3",new Upgrade(500,new Hashtable{{"armor",-0.3f}}, "ignore_armor", "Shrapnel","Adding shrapnel to standard high-explosive incendiary shell.", "s3-1-3Desc"));

		//2
		upgrSaws.Add ("3-2",new Upgrade(3000, null, "s3-2", string.Empty, string.Empty, string.Empty));
		
		upgrSaws.Add ("3-2-1",new Upgrade(300, new Hashtable{{"bullets",10f}}, "s3-2-1", "More saws","Improve the saw’s feeding mechanism by decreasing the saw’s thickness.", "s3-2-1Desc"));
		upgrSaws.Add ("3-2-2",new Upgrade(450,new Hashtable{{"speed",-0.2f}}, "s3-2-2", "New mechanisms","Improvement of system of steam feeding to starting mechanism and providing bigger critical mass of steam for saw launch.", "s3-2-2Desc"));
		upgrSaws.Add ("3-2-3",new Upgrade(550,new Hashtable{{"armor",-0.5f}}, "ignore_armor", "New mechanisms","Improvement of system of steam feeding to starting mechanism and providing bigger critical mass of steam for saw launch.", "s3-2-3Desc"));

		//sawe-4
		//1
		upgrSaws.Add ("4-1",new Upgrade(3600, null, "s4-1", string.Empty, string.Empty, string.Empty));
		upgrSaws.Add ("4-1-1",new Upgrade(400,new Hashtable{{"reload",4f}}, "auto_reload", "New saw", "Using new saw shape and new material – harder and heat-treated.", "s4-1-1Desc"));
		upgrSaws.Add ("4-1-2",new Upgrade(500,new Hashtable{{"splash",0.2f}}, "s3-1-2", "New saw","Using new saw shape and new material – harder and heat-treated.", "s4-1-2Desc"));
		// "splashDamage" is a separate name from "splash" at "4-1-2". getUpgr matches names
		// exactly, so each must be requested by its own name.
		upgrSaws.Add ("4-1-3",new Upgrade(700,new Hashtable{{"splashDamage",0.2f}}, "s2-1", "New saw","Using new saw shape and new material – harder and heat-treated.", "s4-1-3Desc"));

		//2
		upgrSaws.Add ("4-2",new Upgrade(4000, null, "s4-2", string.Empty, string.Empty, string.Empty));
		
		// Two entries in this branch both define "critical" (0.05 here, 0.1 at "4-2-2").
		// getUpgr("SG_4-2", "critical") returns one of them, not 0.15.
		upgrSaws.Add ("4-2-1",new Upgrade(400,new Hashtable{{"critical",0.05f}}, "m3-1-1", "New saw", "Using new saw shape and new material – harder and heat-treated.", "s4-2-1Desc"));
		upgrSaws.Add ("4-2-2",new Upgrade(500,new Hashtable{{"critical",0.1f}}, "m3-1-1", "New saw", "Using new saw shape and new material – harder and heat-treated.", "s4-2-2Desc"));
		upgrSaws.Add ("4-2-3",new Upgrade(700,new Hashtable{{"damage",0.2f}}, "s4-2-1", "New saw","Using new saw shape and new material – harder and heat-treated.", "s4-2-3Desc"));

		//Lightning-0
		upgrLightning.Add("1",new Upgrade(0,null, "l1", string.Empty, string.Empty, string.Empty));
		
		upgrLightning.Add ("1-1",new Upgrade(250,new Hashtable{{"damage",0.1f}}, "l1-1", "New bullets","Increase of caliber of bullets for all modifications of large-caliber machineguns.", "e1-1Desc"));
		upgrLightning.Add ("1-2",new Upgrade(300,new Hashtable{{"speed",-0.1f}}, "l2-1", "New bullets","Increase of caliber of bullets for all modifications of large-caliber machineguns.", "e1-2Desc"));
		
		//Lightning-2
		upgrLightning.Add ("2",new Upgrade(1500, null, "l2", string.Empty, string.Empty, string.Empty));
		
		upgrLightning.Add ("2-1",new Upgrade(250,new Hashtable{{"speed",-0.1f}}, "l2-1", "Calibration","Improvement of cooling system of the gun and decrease of the time of generator reloading.", "e2-1Desc"));
		upgrLightning.Add ("2-2",new Upgrade(350,new Hashtable{{"shock",0.1f}}, "l3-1-1", "More saws","Improve the saw’s feeding mechanism by decreasing the saw’s thickness.", "e2-2Desc"));
		// "chain" holds whole numbers written as float literals, so they are boxed as float and
		// pass getUpgr's cast.
		upgrLightning.Add ("2-3",new Upgrade(450,new Hashtable{{"chain",1f}}, "l3-2-1", "More saws","Improve the saw’s feeding mechanism by decreasing the saw’s thickness.", "e2-3Desc"));

		//Lightning-3
		//1
		upgrLightning.Add ("3-1",new Upgrade(2600, null, "l3-1", string.Empty, string.Empty, string.Empty));
		
		upgrLightning.Add ("3-1-1",new Upgrade(500,new Hashtable{{"chain",1f}}, "l3-2-1", "Electric shock","Increase of energy and current intensity of discharge of electric gun. ", "e3-1-1Desc"));
		upgrLightning.Add ("3-1-2",new Upgrade(500,new Hashtable{{"dist",20f}}, "l3-2-2", "Electric shock","Increase of energy and current intensity of discharge of electric gun. ", "e3-1-2Desc"));
		upgrLightning.Add ("3-1-3",new Upgrade(500,new Hashtable{{"bullets",10f}}, "l2-2", "Electric shock","Increase of energy and current intensity of discharge of electric gun. ", "e3-1-3Desc"));

		//2
		upgrLightning.Add ("3-2",new Upgrade(3000, null, "l3-2", string.Empty, string.Empty, string.Empty));
		
		upgrLightning.Add ("3-2-1",new Upgrade(400,new Hashtable{{"shock",0.1f}}, "l3-1-1", "Death to many","Strengthening of chain lightnings by creating new kinds of generators. ", "e3-2-1Desc"));
		upgrLightning.Add ("3-2-2",new Upgrade(500,new Hashtable{{"dist",10f}}, "l3-2-2", "Ballistics","Change the bullet’s shape.  The new, more streamlined bullet hits at long distances without losing momentum.", "e3-2-2Desc"));
		upgrLightning.Add ("3-2-3",new Upgrade(600,new Hashtable{{"speed",-0.2f}}, "l4-2-1", "Ballistics","Change the bullet’s shape.  The new, more streamlined bullet hits at long distances without losing momentum.", "e3-2-3Desc"));

		//Lightning-4
		//1
		upgrLightning.Add ("4-1",new Upgrade(3500, null, "l4-1", string.Empty, string.Empty, string.Empty));
		
		upgrLightning.Add ("4-1-1",new Upgrade(500,new Hashtable{{"chain",1f}}, "l3-2-1", "Death to all","Improvement of chain lightning generator by consumption of energy from the main generator of the tower.", "e4-1-1Desc"));
		// Within branch "4-1", "chain" appears at both "4-1-1" (1) and here (2), which is the case
		// traced at getUpgr.
		upgrLightning.Add ("4-1-2",new Upgrade(600,new Hashtable{{"chain",2f}}, "l4-1-1", "Current intensity","Improvement of generator prototype for creating bigger current intensity.", "e4-1-2Desc"));
		upgrLightning.Add ("4-1-3",new Upgrade(700,new Hashtable{{"damage",0.2f}}, "l4-1-2", "Current intensity","Improvement of generator prototype for creating bigger current intensity.", "e4-1-3Desc"));

		//2
		upgrLightning.Add ("4-2",new Upgrade(3800, null, "l4-2", string.Empty, string.Empty, string.Empty));
		
		// Like "chain" above it in this tree, "shock" appears in more than one branch (0.1 at
		// "2-2" and "3-2-1", 0.2 here). Each branch is read separately by its own prefix.
		upgrLightning.Add ("4-2-1",new Upgrade(500,new Hashtable{{"shock",0.2f}}, "l3-1-1", "Calibration","Improvement of cooling system of the gun and decrease of the time of generator reloading.", "e4-2-1Desc"));
		upgrLightning.Add ("4-2-2",new Upgrade(600,new Hashtable{{"chain",1f}}, "l4-1-1", "Calibration","Improvement of cooling system of the gun and decrease of the time of generator reloading.", "e4-2-2Desc"));
		upgrLightning.Add ("4-2-3",new Upgrade(700,new Hashtable{{"damage",0.2f}}, "l4-1-2", "Calibration","Improvement of cooling system of the gun and decrease of the time of generator reloading.", "e4-2-3Desc"));
	}
}
