/*
 * Defines the electro gun turret: its purchase price, its stat tables and shock/chain modifiers
 * for six upgrade tiers, and its shot. On a shot with a current enemy, it creates one of two
 * bullet kinds, chosen by upgrade index. It sets the bullet's chain count from the tier's chain
 * modifier plus the upgrade bonus, then plays a sound for that tier.
 */
using System.Collections;

using UnityEngine;

public class CannonElectroGun : Cannon
{
    private static int _price = 8000;

    public static int price
    {
        // Base price plus the upgrade bonus for "EG 1", cast to int; a bonus of 500 gives 8500.
        get { return _price + (int)Upgrades.getUpgr("EG 1", "price"); }
    }

    public override void initializeData()
    {
        // CannonInfo copies entries 2 (the damage range string) and 4 from each of these tables
        // into its panel data.
        upgr1 = new ArrayList { 100, 8000, "7-12", 1600, 30, 10000, 230, 110 };
        upgr2 = new ArrayList { 100, 13000, "10-20", 1600, 35, 10000, 230, 400 };

        upgr3_1 = new ArrayList { 100, 21000, "25-35", 1500, 45, 10000, 230, 1800 };
        upgr4_1 = new ArrayList { 100, 31000, "40-55", 1400, 50, 10000, 230, 4000 };

        upgr3_2 = new ArrayList { 100, 22000, "25-30", 1600, 40, 10000, 230, 1800 };
        upgr4_2 = new ArrayList { 100, 32000, "35-45", 1400, 45, 10000, 230, 4000};

        modifers1 = new Hashtable { { "shock", 0.07f }, { "chain", 2f } };
        modifers2 = new Hashtable { { "shock", 0.09f }, { "chain", 2f } };

        modifers3_1 = new Hashtable { { "shock", 0.12f }, { "chain", 3f } };
        modifers4_1 = new Hashtable { { "shock", 0.15f }, { "chain", 4f } };

        modifers3_2 = new Hashtable { { "shock", 0.25f }, { "chain", 3f } };
        modifers4_2 = new Hashtable { { "shock", 0.35f }, { "chain", 3f } };
    }

    public override void initialize(Level level)
    {
        // type and xOffsets are assigned before base.initialize, so they are already set when it
        // runs; totalMoney then starts at the current price.
        type = (int)WeaponType.WEPN_ELECTRO_GUN;
        xOffsets = new System.Collections.Generic.List<int>() { 22, 22, 22, 22, 15, 1 };

        base.initialize(level);

        totalMoney = price;
    }

    protected override void shoot()
    {
        if (curEnemy)
        {
            // CannonInfo maps indices 3 and 5 to the 3_2 and 4_2 tables, so that branch fires the
            // second bullet kind.
            if (upgradeInd == 3 || upgradeInd == 5)
            {
                var bullet = new BulletElectroGun2();
                var pos = getBulletPos();
                bullet.initialize(level, curEnemy, this, pos, getDamage(), isCrit);

                // The cast truncates: a chain of 2 plus an upgrade bonus of 0.5 gives (int)2.5 =
                // 2.
                bullet.counter = (int)((float)modifers["chain"] + getUpgrParam("chain"));
            }
            else
            {
                var bullet = new BulletElectroGun1();
                var pos = getBulletPos();
                bullet.initialize(level, curEnemy, this, pos, getDamage(), isCrit);
                bullet.initializeTargets(transform, Vector3.zero);

                bullet.counter = (int)((float)modifers["chain"] + getUpgrParam("chain"));
            }

            playShootSound();
        }
    }

    void playShootSound()
    {
        SoundManager.playElectrogun(upgradeInd);
    }

    public override void Update()
    {
        base.Update();
    }
}
