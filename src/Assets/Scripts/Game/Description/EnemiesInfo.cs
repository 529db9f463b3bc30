/*
 * Reads the enemies XML once through initialize and keeps one EnemyInfo per EnemyType, which the
 * lookups by type or by name then serve. To get the numbers, each listed class is added to a
 * temporary inactive object, its initParams runs, and the object is destroyed at the end.
 * writeUnitInfo joins such an info with a live enemy's health to fill a UnitInfoPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The enemies' descriptions: the XML gives each EnemyType its texts, colours and class; the numbers come from the class.
public static class EnemiesInfo
{
	private static Dictionary<EnemyType, EnemyInfo> infos = new Dictionary<EnemyType, EnemyInfo> ();

	public static void initialize (TextAsset xml)
	{
		// Clearing first means a second initialize replaces the table instead of merging into it;
		// a type listed twice in the XML keeps its last entry.
		infos.Clear ();
		XMLNodeList list = new XMLParser ().Parse (xml.text).GetNodeList ("enemies>0>enemy");
		GameObject g = new GameObject ("enemies info");
		// The holder is inactive so the enemy components added to it don't wake up and run as live
		// enemies.
		g.SetActive (false);
		foreach (XMLNode node in list) {
			EnemyType type = (EnemyType)Enum.Parse (typeof(EnemyType), node.GetValue ("@type"));
			// The @class value is resolved with Type.GetType and initParams fills the class's
			// numbers before EnemyInfo reads them.
			Enemy enemy = g.AddComponent (Type.GetType (node.GetValue ("@class"))) as Enemy;
			enemy.initParams ();
			EnemyInfo info = new EnemyInfo ();
			info.initialize (node, type, enemy);
			infos[type] = info;
		}
		UnityEngine.Object.DestroyImmediate (g);
	}

	public static EnemyInfo getEnemyInfoByType (EnemyType type)
	{
		EnemyInfo info;
		// An unknown type leaves info null, so callers get null rather than an exception.
		infos.TryGetValue (type, out info);
		return info;
	}

	public static EnemyInfo getEnemyInfoByName (string name)
	{
		// Names outside EnemyType (the match is case-sensitive) give null instead of letting
		// Enum.Parse throw.
		if (!Enum.IsDefined (typeof(EnemyType), name)) {
			return null;
		}
		return getEnemyInfoByType ((EnemyType)Enum.Parse (typeof(EnemyType), name));
	}

	// "RRGGBB"
	public static Color getColorFromString (string s)
	{
		// Tolerates spaces, a leading '#' and lower case: " #ff8800" becomes "FF8800".
		return Utilites.HexToRGB (s.Trim ().TrimStart ('#').ToUpper ());
	}

	public static void writeUnitInfo (EnemyType type, Enemy enemy, UnitInfoPanel panel, bool isEnc)
	{
		EnemyInfo ei = getEnemyInfoByType (type);
		setIcon (panel.sp1, "life");
		setIcon (panel.sp2, "atk");
		setIcon (panel.sp3, "armor");
		setIcon (panel.sp4, "speed");

		Utilites.setColor (panel.txt1, ei.colorHealth);
		Utilites.setColor (panel.txt2, ei.colorDamage);
		Utilites.setColor (panel.txt3, ei.colorArmor);
		Utilites.setColor (panel.txt4, ei.colorSpeed);

		// Health is rounded up for display: 12.1 shows as "13".
		panel.txt1.text = Mathf.CeilToInt (enemy.health).ToString ();
		panel.txt2.text = ei.damageToString ();
		// Armour, speed and name are localization keys, so UILocalize turns them into text.
		panel.txt3.GetComponent<UILocalize> ().SetKey (ei.armorStr);
		panel.txt4.GetComponent<UILocalize> ().SetKey (ei.speedStr);
		panel.txtName.GetComponent<UILocalize> ().SetKey (ei.name);
	}

	private static void setIcon (exSprite sp, string name)
	{
		sp.SetSprite (sp.atlas, sp.atlas.GetIndexByName (name), false);
	}
}
