/*
 * Sets up a saw cannon priced at 9000 plus the "SG 1" price upgrade. Each shot throws a
 * BulletSawGun1 whose size follows the upgrade index. The two late branches differ: one adds
 * critical chance, the other adds splash.
 */
using UnityEngine;
using System.Collections;

public class CannonSawGun : Cannon
{
	private static int _price = 9000;

	public static int price
	{
		get { return _price + (int)Upgrades.getUpgr("SG 1", "price"); }
	}

	public override void initializeData()
	{
		upgr1 = new ArrayList { 100, 9000, "18-26", 1800, 12, 9000, 260, 110 };
		upgr2 = new ArrayList { 100, 13000, "26-38", 1800, 14, 9000, 280, 400 };

		upgr3_1 = new ArrayList { 100, 22000, "40-60", 1600, 16, 9000, 290, 1800 };
		upgr4_1 = new ArrayList { 100, 32000, "60-85", 1400, 20, 9000, 300, 4000 };

		upgr3_2 = new ArrayList { 100, 23000, "35-50", 1800, 14, 9000, 290, 1800 };
		upgr4_2 = new ArrayList { 100, 33000, "50-70", 1600, 16, 9000, 300, 4000 };

		// The splash keys stay at zero for every level except 3_2 and 4_2, which give radius 40
		// then 50 and damage 15 then 25.
		modifers1 = new Hashtable { { "splashRadius", 0f }, { "splashDamage", 0f } };
		modifers2 = new Hashtable { { "splashRadius", 0f }, { "splashDamage", 0f } };

		// Critical chance is 0.10 and then 0.20 here, twice the machine gun's first branch.
		modifers3_1 = new Hashtable { { "splashRadius", 0f }, { "splashDamage", 0f }, { "critical", 0.10f } };
		modifers4_1 = new Hashtable { { "splashRadius", 0f }, { "splashDamage", 0f }, { "critical", 0.20f } };

		modifers3_2 = new Hashtable { { "splashRadius", 40f }, { "splashDamage", 15f } };
		modifers4_2 = new Hashtable { { "splashRadius", 50f }, { "splashDamage", 25f } };
	}

	public override void initialize(Level level)
	{
		type = (int)WeaponType.WEPN_SAW;
		xOffsets = new System.Collections.Generic.List<int>() { 22, 22, 22, 22, 15, 1 };

		base.initialize(level);

		// Assigned after base.initialize so that the base call cannot leave another value.
		totalMoney = price;
	}

	protected override void shoot()
	{
		if (curEnemy)
		{
			Vector3 pos = getBulletPos();
			Vector3 to = curEnemy.target.position;

			// the 3-2 and 4-2 upgrades throw the big saw
			var bullet = new BulletSawGun1();
			// upgradeInd 3 or 5 gives type 2; any other index, such as 4, gives type 1.
			bullet.type = upgradeInd == 3 || upgradeInd == 5 ? 2 : 1;
			// The velocity is the unnormalised offset to the target, z dropped, like the machine
			// gun's.
			bullet.velocity = new Vector3(to.x - pos.x, to.y - pos.y, 0);
			bullet.initialize(level, curEnemy, this, pos, getDamage(), isCrit);

			SoundManager.playSawgun(upgradeInd);
		}
	}
}
