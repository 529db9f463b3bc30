/*
 * Holds the display data for one enemy type. initialize copies the numeric stats from a live
 * Enemy, rounding them to integers, and reads the texts and colors from that enemy's XML node.
 * damageToString then formats the stored damage range for display.
 */
using UnityEngine;

public class EnemyInfo
{
    public EnemyType type;
    public string name;
    public string descrition;
    public int health;
    public int armor;
    public int minDamage;
    public int maxDamage;
    public int money;
    public string armorStr;
    public string speedStr;
    public Color colorHealth;
    public Color colorDamage;
    public Color colorArmor;
    public Color colorSpeed;
    /// <summary>
    /// These start empty and stay empty when the XML has no defense or weakness node, because
    /// initialize assigns them only when the node list is non-null.
    /// </summary>
    public string defenseFrom = string.Empty;
    public string weaknessFrom = string.Empty;

    public EnemyInfo()
    {
    }

    public string damageToString()
    {
        // With minDamage 2 and maxDamage 4 this gives "2-4".
        return this.minDamage.ToString() + "-" + this.maxDamage.ToString();
    }

    public void initialize(XMLNode xml, EnemyType et, Enemy en)
    {
        this.type = et;
        this.name = xml.GetValue("@name");
        // Health is floored while the other stats are rounded, so 99.7 health shows as 99, but 1.6
        // armor shows as 2.
        this.health = Mathf.FloorToInt(en.health);
        this.armor = Mathf.RoundToInt(en.armor);
        this.minDamage = Mathf.RoundToInt(en.minDamage);
        this.maxDamage = Mathf.RoundToInt(en.maxDamage);
        this.money = Mathf.RoundToInt(en.money);
        // The descr, armor, speed and colors nodes have no null check, so each is expected in the
        // XML; only the first matching child's _text is used.
        this.descrition = (xml.GetNodeList("descr")[0] as XMLNode)["_text"].ToString();
        this.armorStr = (xml.GetNodeList("armor")[0] as XMLNode)["_text"].ToString();
        this.speedStr = (xml.GetNodeList("speed")[0] as XMLNode)["_text"].ToString();
        XMLNode colors = xml.GetNodeList("colors")[0] as XMLNode;
        this.colorHealth = EnemiesInfo.getColorFromString((colors.GetNodeList("health")[0] as XMLNode)["_text"].ToString());
        this.colorDamage = EnemiesInfo.getColorFromString((colors.GetNodeList("damage")[0] as XMLNode)["_text"].ToString());
        this.colorArmor = EnemiesInfo.getColorFromString((colors.GetNodeList("armor")[0] as XMLNode)["_text"].ToString());
        this.colorSpeed = EnemiesInfo.getColorFromString((colors.GetNodeList("speed")[0] as XMLNode)["_text"].ToString());
        XMLNodeList nodeList = xml.GetNodeList("defense");
        // Defense and weakness are optional sections, unlike the required nodes above.
        if (nodeList != null)
        {
            this.defenseFrom = (nodeList[0] as XMLNode)["_text"].ToString();
        }
        nodeList = xml.GetNodeList("weakness");
        if (nodeList != null)
        {
            this.weaknessFrom = (nodeList[0] as XMLNode)["_text"].ToString();
        }
    }
}
