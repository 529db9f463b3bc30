/*
 * Sets up a machine-gun cannon. Its price is base 5000 plus the "MG 1" price upgrade. initialize
 * sets type and offsets before the base setup and the price after it. Each shot spawns a
 * BulletMachineGun aimed at the current enemy's target.
 */
using UnityEngine;
using System.Collections;

public class CannonMachineGun : Cannon
{
	private static int _price = 5000;

	public static int price
	{
		// The upgrade value is cast to int, truncating toward zero: an upgrade value of -500.0
		// gives 4500, and 250.7 adds 250.
		get { return _price + (int)Upgrades.getUpgr("MG 1", "price"); }
	}

	public override void initializeData()
	{
		upgr1 = new ArrayList { 100, 5000, "4-7", 500, 20, 7000, 300, 110 };
		upgr2 = new ArrayList { 100, 9000, "7-11", 450, 25, 7000, 310, 400 };

		upgr3_1 = new ArrayList { 100, 16000, "11-17", 400, 30, 7000, 320, 1800 };
		upgr4_1 = new ArrayList { 100, 26000, "16-24", 350, 40, 7000, 340, 4000 };

		upgr3_2 = new ArrayList { 100, 17000, "9-14", 300, 35, 6000, 320, 1800 };
		upgr4_2 = new ArrayList { 100, 27000, "13-19", 250, 45, 6000, 330, 4000 };

		modifers1 = new Hashtable { { "fireUp", 0f } };
		modifers2 = new Hashtable { { "fireUp", 0f } };

		// The first branch adds critical 0.05 and then 0.10 with no fireUp. The second branch
		// below instead raises fireUp to 0.05 and then 0.10.
		modifers3_1 = new Hashtable { { "fireUp", 0f }, { "critical", 0.05f } };
		modifers4_1 = new Hashtable { { "fireUp", 0f }, { "critical", 0.10f } };

		modifers3_2 = new Hashtable { { "fireUp", 0.05f } };
		modifers4_2 = new Hashtable { { "fireUp", 0.10f } };
	}

	public override void initialize(Level level)
	{
		type = (int)WeaponType.WEPN_MACHINE_GUN;
		xOffsets = new System.Collections.Generic.List<int>() { 22, 22, 22, 22, 15, 1 };

		base.initialize(level);

		// Set after base.initialize, so totalMoney holds price whatever the base call left there.
		totalMoney = price;
	}

	protected override void shoot()
	{
		// When there is no enemy or it has been destroyed, there is no bullet and no sound.
		if (curEnemy)
		{
			Vector3 pos = getBulletPos();
			Vector3 to = curEnemy.target.position;

			var bullet = new BulletMachineGun();
			// The velocity is the raw offset to the target with z dropped, not normalised: a
			// muzzle at (100, 50) and a target at (400, 90) give (300, 40).
			bullet.velocity = new Vector3(to.x - pos.x, to.y - pos.y, 0);
			bullet.initialize(level, curEnemy, this, pos, getDamage(), isCrit);

			SoundManager.playMachinegun(upgradeInd);
		}
	}
}
