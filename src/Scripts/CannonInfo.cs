/*
 * Holds the display data for each cannon type and upgrade tier, and writes it into a
 * UnitInfoPanel. Each tier list starts with nine fixed items: colors, localization keys for speed
 * and range, and name, feature and description keys. initialize runs once and calls addInfo.
 * addInfo builds cannon components on a temporary GameObject, reads each tier's stat table, and
 * appends two stat entries as items 9 and 10. initialize then registers every list under a short
 * key such as "h3-1". writeCannonInfo reads items 9 and 10, so initialize must have run before it
 * is called.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class CannonInfo
{
    /// <summary>
    /// Rating colors for the panel text, running from green (color1) through yellow and orange to
    /// red (color5).
    /// </summary>
    private static Color color1 = new Color(66f / 255f, 153f / 255f, 0f / 255f);
    private static Color color2 = new Color(255f / 255f, 255f / 255f, 66f / 255f);
    private static Color color3 = new Color(255f / 255f, 153f / 255f, 0f / 255f);
    private static Color color4 = new Color(255f / 255f, 66f / 255f, 0f / 255f);
    private static Color color5 = new Color(255f / 255f, 0f / 255f, 0f / 255f);

    /// <summary>
    /// Items are: 0 color of the attack text, 1 fire-rate key, 2 its color, 3 color of the ammo
    /// text, 4 range key, 5 its color, 6 name key, 7 feature key (empty for the first two tiers), 8
    /// description key. These static lists are shared and changed by addInfo.
    /// </summary>
    private static ArrayList machineGun1 = new ArrayList { color1, "Fast", color5, color5, "Long", color5, "Mg_1_Name", string.Empty, "Mg_1_Desc" };
    private static ArrayList machineGun2 = new ArrayList { color1, "Fast", color5, color5, "Long", color5, "Mg_2_Name", string.Empty, "Mg_2_Desc" };
    private static ArrayList machineGun3_1 = new ArrayList { color1, "Fast", color5, color5, "Long", color5, "Mg_31_Name", "Mg_31_Feature", "Mg_31_Desc" };
    private static ArrayList machineGun4_1 = new ArrayList { color2, "Fast", color5, color5, "Long", color5, "Mg_41_Name", "Mg_41_Feature", "Mg_41_Desc" };
    private static ArrayList machineGun3_2 = new ArrayList { color2, "Fast", color5, color5, "Long", color5, "Mg_32_Name", "Mg_32_Feature", "Mg_32_Desc" };
    private static ArrayList machineGun4_2 = new ArrayList { color2, "Fast", color5, color5, "Long", color5, "Mg_42_Name", "Mg_42_Feature", "Mg_42_Desc" };

    private static ArrayList heavyGun1 = new ArrayList { color2, "Slow", color3, color1, "Short", color3, "Hg_1_Name", string.Empty, "Hg_1_Desc" };
    private static ArrayList heavyGun2 = new ArrayList { color3, "Slow", color3, color2, "Short", color3, "Hg_2_Name", string.Empty, "Hg_2_Desc" };
    private static ArrayList heavyGun3_1 = new ArrayList { color4, "Slow", color3, color3, "Average_FR", color4, "Hg_31_Name", "Hg_31_Feature", "Hg_31_Desc" };
    private static ArrayList heavyGun4_1 = new ArrayList { color5, "Average_FS", color4, color4, "Long", color5, "Hg_41_Name", "Hg_41_Feature", "Hg_41_Desc" };
    private static ArrayList heavyGun3_2 = new ArrayList { color4, "Slow", color3, color3, "Average_FR", color4, "Hg_32_Name", "Hg_32_Feature", "Hg_32_Desc" };
    private static ArrayList heavyGun4_2 = new ArrayList { color4, "Average_FS", color4, color4, "Long", color5, "Hg_42_Name", "Hg_42_Feature", "Hg_42_Desc" };

    private static ArrayList sawGun1 = new ArrayList { color2, "Slow", color3, color1, "Average_FR", color4, "Sg_1_Name", string.Empty, "Sg_1_Desc" };
    private static ArrayList sawGun2 = new ArrayList { color3, "Slow", color3, color1, "Long", color5, "Sg_2_Name", string.Empty, "Sg_2_Desc" };
    private static ArrayList sawGun3_1 = new ArrayList { color4, "Slow", color3, color3, "Long", color5, "Sg_31_Name", "Sg_31_Feature", "Sg_31_Desc" };
    private static ArrayList sawGun4_1 = new ArrayList { color5, "Average_FS", color4, color3, "Long", color5, "Sg_41_Name", "Sg_41_Feature", "Sg_41_Desc" };
    private static ArrayList sawGun3_2 = new ArrayList { color5, "Slow", color3, color3, "Long", color5, "Sg_32_Name", "Sg_32_Feature", "Sg_32_Desc" };
    private static ArrayList sawGun4_2 = new ArrayList { color5, "Slow", color3, color3, "Long", color5, "Sg_42_Name", "Sg_42_Feature", "Sg_42_Desc" };

    private static ArrayList electroGun1 = new ArrayList { color1, "Average_FS", color4, color1, "Short", color3, "Eg_1_Name", string.Empty, "Eg_1_Desc" };
    private static ArrayList electroGun2 = new ArrayList { color2, "Average_FS", color4, color2, "Short", color3, "Eg_2_Name", string.Empty, "Eg_2_Desc" };
    private static ArrayList electroGun3_1 = new ArrayList { color3, "Average_FS", color4, color3, "Short", color3, "Eg_31_Name", "Eg_31_Feature", "Eg_31_Desc" };
    private static ArrayList electroGun4_1 = new ArrayList { color4, "Average_FS", color4, color4, "Short", color3, "Eg_41_Name", "Eg_41_Feature", "Eg_41_Desc" };
    private static ArrayList electroGun3_2 = new ArrayList { color3, "Average_FS", color4, color3, "Short", color3, "Eg_32_Name", "Eg_32_Feature", "Eg_32_Desc" };
    private static ArrayList electroGun4_2 = new ArrayList { color4, "Average_FS", color4, color3, "Short", color3, "Eg_42_Name", "Eg_42_Feature", "Eg_42_Desc" };


    /// <summary>
    /// Filled once by initialize; the letters m, h, s and l select the cannon, and the suffix
    /// selects the tier.
    /// </summary>
    private static Dictionary<string, ArrayList> allArrs = new Dictionary<string, ArrayList>();
    private static bool initialized = false;

    public static ArrayList getArr(string n)
    {
        // The lookup starts initialization lazily, so callers of getArr need no earlier setup.
        if (!initialized)
            initialize();
        return allArrs[n];
    }

    public static void initialize()
    {
        if (initialized)
            return;

        // Set before addInfo and the Add calls, so a repeated call returns early instead of
        // calling Dictionary.Add a second time with the same key, which would throw.
        initialized = true;

        addInfo();

        allArrs.Add("m1", machineGun1);
        allArrs.Add("m2", machineGun2);
        allArrs.Add("m3-1", machineGun3_1);
        allArrs.Add("m3-2", machineGun3_2);
        allArrs.Add("m4-1", machineGun4_1);
        allArrs.Add("m4-2", machineGun4_2);

        allArrs.Add("h1", heavyGun1);
        allArrs.Add("h2", heavyGun2);
        allArrs.Add("h3-1", heavyGun3_1);
        allArrs.Add("h3-2", heavyGun3_2);
        allArrs.Add("h4-1", heavyGun4_1);
        allArrs.Add("h4-2", heavyGun4_2);

        allArrs.Add("s1", sawGun1);
        allArrs.Add("s2", sawGun2);
        allArrs.Add("s3-1", sawGun3_1);
        allArrs.Add("s3-2", sawGun3_2);
        allArrs.Add("s4-1", sawGun4_1);
        allArrs.Add("s4-2", sawGun4_2);

        allArrs.Add("l1", electroGun1);
        allArrs.Add("l2", electroGun2);
        allArrs.Add("l3-1", electroGun3_1);
        allArrs.Add("l3-2", electroGun3_2);
        allArrs.Add("l4-1", electroGun4_1);
        allArrs.Add("l4-2", electroGun4_2);
    }

    public static ArrayList getCannonInfo(string cannonStr)
    {
        // Unlike getArr, this does not initialize first, so it throws KeyNotFoundException if
        // called before initialize.
        return allArrs[cannonStr];
    }

    public static void writeCannonInfo(int cannonType, int upgradeInd, UnitInfoPanel unitInfoPanel, bool isEnc)
    {
        // Icons for the four stat rows are set by sprite name: attack, rate of fire, ammo and
        // range.
        unitInfoPanel.sp1.SetSprite(unitInfoPanel.sp1.atlas, unitInfoPanel.sp1.atlas.GetIndexByName("atk"), false);
        unitInfoPanel.sp2.SetSprite(unitInfoPanel.sp2.atlas, unitInfoPanel.sp2.atlas.GetIndexByName("rate_of_fire"), false);
        unitInfoPanel.sp3.SetSprite(unitInfoPanel.sp3.atlas, unitInfoPanel.sp3.atlas.GetIndexByName("ammo"), false);
        unitInfoPanel.sp4.SetSprite(unitInfoPanel.sp4.atlas, unitInfoPanel.sp4.atlas.GetIndexByName("fire_range"), false);

        ArrayList arr = null;

        // Index mapping: 0 and 1 are the first two tiers, 2 and 3 the two third-tier branches, and
        // 4 and 5 the two fourth-tier branches. An unknown type or index leaves arr null, and the
        // indexing below throws.
        if (cannonType == (int)WeaponType.WEPN_MACHINE_GUN)
        {
            if (upgradeInd == 0)
                arr = machineGun1;
            else if (upgradeInd == 1)
                arr = machineGun2;
            else if (upgradeInd == 2)
                arr = machineGun3_1;
            else if (upgradeInd == 3)
                arr = machineGun3_2;
            else if (upgradeInd == 4)
                arr = machineGun4_1;
            else if (upgradeInd == 5)
                arr = machineGun4_2;
        }
        else if (cannonType == (int)WeaponType.WEPN_HEAVY_GUN)
        {
            if (upgradeInd == 0)
                arr = heavyGun1;
            else if (upgradeInd == 1)
                arr = heavyGun2;
            else if (upgradeInd == 2)
                arr = heavyGun3_1;
            else if (upgradeInd == 3)
                arr = heavyGun3_2;
            else if (upgradeInd == 4)
                arr = heavyGun4_1;
            else if (upgradeInd == 5)
                arr = heavyGun4_2;
        }
        else if (cannonType == (int)WeaponType.WEPN_SAW)
        {
            if (upgradeInd == 0)
                arr = sawGun1;
            else if (upgradeInd == 1)
                arr = sawGun2;
            else if (upgradeInd == 2)
                arr = sawGun3_1;
            else if (upgradeInd == 3)
                arr = sawGun3_2;
            else if (upgradeInd == 4)
                arr = sawGun4_1;
            else if (upgradeInd == 5)
                arr = sawGun4_2;
        }
        else if (cannonType == (int)WeaponType.WEPN_ELECTRO_GUN)
        {
            if (upgradeInd == 0)
                arr = electroGun1;
            else if (upgradeInd == 1)
                arr = electroGun2;
            else if (upgradeInd == 2)
                arr = electroGun3_1;
            else if (upgradeInd == 3)
                arr = electroGun3_2;
            else if (upgradeInd == 4)
                arr = electroGun4_1;
            else if (upgradeInd == 5)
                arr = electroGun4_2;
        }

        // Items 9 and 10 exist only after addInfo has run, which happens through initialize; this
        // method does not call initialize itself.
        Utilites.setColor(unitInfoPanel.txt1, (Color)arr[0]);
        Utilites.setColor(unitInfoPanel.txt2, (Color)arr[2]);
        Utilites.setColor(unitInfoPanel.txt3, (Color)arr[3]);
        Utilites.setColor(unitInfoPanel.txt4, (Color)arr[5]);

        // txt1 gets the damage range text directly, while the other rows get localization keys.
        // Item 10 is entry 4 of the stat table, converted to a string.
        unitInfoPanel.txt1.text = arr[9].ToString();
        unitInfoPanel.txt2.GetComponent<UILocalize>().SetKey(arr[1].ToString());
        unitInfoPanel.txt3.GetComponent<UILocalize>().SetKey(arr[10].ToString());
        unitInfoPanel.txt4.GetComponent<UILocalize>().SetKey(arr[4].ToString());

        // Items 7 and 8, the feature and description keys, are not read here.
        unitInfoPanel.txtName.GetComponent<UILocalize>().SetKey(arr[6].ToString());
    }

    /// <summary>
    /// Each call appends two more items to every list. A second call outside initialize would leave
    /// items 9 and 10 holding the first pair.
    /// </summary>
    public static void addInfo()
    {
        ArrayList arr;

        // Temporary host for one component of each cannon type; only initializeData is called on
        // them, never initialize(level).
        GameObject g = new GameObject("test");

        Cannon cannon = g.AddComponent<CannonMachineGun>();
        cannon.initializeData();
        // Entries 2 and 4 of each tier's table become items 9 and 10 of the matching list. The
        // index order matches writeCannonInfo, so index 3 goes to the 3_2 list.
        arr = cannon.getUpgradeParams(0);
        machineGun1.Add(arr[2]);
        machineGun1.Add(arr[4]);

        arr = cannon.getUpgradeParams(1);
        machineGun2.Add(arr[2]);
        machineGun2.Add(arr[4]);

        arr = cannon.getUpgradeParams(2);
        machineGun3_1.Add(arr[2]);
        machineGun3_1.Add(arr[4]);

        arr = cannon.getUpgradeParams(3);
        machineGun3_2.Add(arr[2]);
        machineGun3_2.Add(arr[4]);

        arr = cannon.getUpgradeParams(4);
        machineGun4_1.Add(arr[2]);
        machineGun4_1.Add(arr[4]);

        arr = cannon.getUpgradeParams(5);
        machineGun4_2.Add(arr[2]);
        machineGun4_2.Add(arr[4]);

        // The new component is added to the same GameObject, and cannon is reassigned to it before
        // its tables are read.
        cannon = g.AddComponent<CannonHeavyGun>();
        cannon.initializeData();
        arr = cannon.getUpgradeParams(0);
        heavyGun1.Add(arr[2]);
        heavyGun1.Add(arr[4]);

        arr = cannon.getUpgradeParams(1);
        heavyGun2.Add(arr[2]);
        heavyGun2.Add(arr[4]);

        arr = cannon.getUpgradeParams(2);
        heavyGun3_1.Add(arr[2]);
        heavyGun3_1.Add(arr[4]);

        arr = cannon.getUpgradeParams(3);
        heavyGun3_2.Add(arr[2]);
        heavyGun3_2.Add(arr[4]);

        arr = cannon.getUpgradeParams(4);
        heavyGun4_1.Add(arr[2]);
        heavyGun4_1.Add(arr[4]);

        arr = cannon.getUpgradeParams(5);
        heavyGun4_2.Add(arr[2]);
        heavyGun4_2.Add(arr[4]);

        cannon = g.AddComponent<CannonSawGun>();
        cannon.initializeData();
        arr = cannon.getUpgradeParams(0);
        sawGun1.Add(arr[2]);
        sawGun1.Add(arr[4]);

        arr = cannon.getUpgradeParams(1);
        sawGun2.Add(arr[2]);
        sawGun2.Add(arr[4]);

        arr = cannon.getUpgradeParams(2);
        sawGun3_1.Add(arr[2]);
        sawGun3_1.Add(arr[4]);

        arr = cannon.getUpgradeParams(3);
        sawGun3_2.Add(arr[2]);
        sawGun3_2.Add(arr[4]);

        arr = cannon.getUpgradeParams(4);
        sawGun4_1.Add(arr[2]);
        sawGun4_1.Add(arr[4]);

        arr = cannon.getUpgradeParams(5);
        sawGun4_2.Add(arr[2]);
        sawGun4_2.Add(arr[4]);

        cannon = g.AddComponent<CannonElectroGun>();
        cannon.initializeData();
        arr = cannon.getUpgradeParams(0);
        electroGun1.Add(arr[2]);
        electroGun1.Add(arr[4]);

        arr = cannon.getUpgradeParams(1);
        electroGun2.Add(arr[2]);
        electroGun2.Add(arr[4]);

        arr = cannon.getUpgradeParams(2);
        electroGun3_1.Add(arr[2]);
        electroGun3_1.Add(arr[4]);

        arr = cannon.getUpgradeParams(3);
        electroGun3_2.Add(arr[2]);
        electroGun3_2.Add(arr[4]);

        arr = cannon.getUpgradeParams(4);
        electroGun4_1.Add(arr[2]);
        electroGun4_1.Add(arr[4]);

        arr = cannon.getUpgradeParams(5);
        electroGun4_2.Add(arr[2]);
        electroGun4_2.Add(arr[4]);
        
        // The object is deactivated, not destroyed, once all four cannons' tables have been read.
        g.SetActive(false);
    }
}
