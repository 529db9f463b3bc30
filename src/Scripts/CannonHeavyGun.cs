/*
 * Defines the heavy gun turret, which fires one splash bullet per shot. The bullet has a fixed
 * 50-unit radius and splash damage scaled from the tier's modifier. When aiming, the gun targets a
 * point offset by an angle around the turret, not the enemy itself. It drops its target when the
 * enemy is missing, when it is dead outside pre-attack, or when the aim angle leaves the allowed
 * range. A cannon in column 1 always turns back to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CannonHeavyGun : Cannon
{
    private static int _price = 10000;

    public static int price
    {
        get { return _price + (int)Upgrades.getUpgr("HG 1", "price"); }
    }

    /// <summary>
    /// Default aim offset in degrees; updateRotation rotates the enemy's target position by this
    /// much around the turret.
    /// </summary>
    private float dtAng = 30f;
    private float radius = 50f;

    public int getSplashDamage()
    {
        // The upgrade value is a fraction of the base splash: splash 5 with 0.2 gives 5 + 1 = 6,
        // truncated to int.
        return (int)((float)modifers["splash"] + (float)modifers["splash"] * getUpgrParam("splash"));
    }

    public override void initializeData()
    {
        upgr1 = new ArrayList { 100, 10000, "8-16", 2500, 30, 12000, 235, 110 };
        upgr2 = new ArrayList { 100, 14000, "20-35", 2500, 35, 12000, 235, 400 };

        upgr3_1 = new ArrayList { 100, 23000, "45-80", 2200, 40, 12000, 250, 2000 };
        upgr4_1 = new ArrayList { 100, 33000, "70-100", 2000, 50, 12000, 270, 4000 };

        upgr3_2 = new ArrayList { 100, 25000, "30-55", 2200, 40, 12000, 250, 2000 };
        upgr4_2 = new ArrayList { 100, 35000, "50-75", 2000, 50, 12000, 260, 4000 };


        modifers1 = new Hashtable { { "splash", 5f }, { "fireUp", 0.02f } };
        modifers2 = new Hashtable { { "splash", 7f }, { "fireUp", 0.03f } };

        modifers3_1 = new Hashtable { { "splash", 10f }, { "fireUp", 0.05f } };
        modifers4_1 = new Hashtable { { "splash", 15f }, { "fireUp", 0.05f } };

        modifers3_2 = new Hashtable { { "splash", 30f }, { "fireUp", 0.10f } };
        modifers4_2 = new Hashtable { { "splash", 35f }, { "fireUp", 0.20f } };
    }

    public override void initialize(Level level)
    {
        type = (int)WeaponType.WEPN_HEAVY_GUN;
        xOffsets = new System.Collections.Generic.List<int>() { 22, 22, 22, 22, 15, 1 };

        base.initialize(level);

        totalMoney = price;
    }

    protected override void updateRotation()
    {
        if (cell.col == 1)
        {
            rotateToZero();
        }
        else
        {
            // A dead enemy is dropped only outside the pre-attack state.
            if (!curEnemy || (!curEnemy.alive && state != (int)WeaponState.WEPN_PRE_ATTACK))
            {
                curEnemy = null;
                findEnemy();
            }

            if (curEnemy != null)
            {
                // Walkers use 10 degrees, and a Walker2 with |levelX| under 250 uses -5.
                // Multiplying by twr.scaleX scales the offset, and a negative scale reverses it.
                float relAng = dtAng;

                if(curEnemy is Walker1 || curEnemy is Walker2)
                {
                    relAng = 10f;
                }

                if(curEnemy is Walker2 && Mathf.Abs(curEnemy.levelX) < 250f)
                {
                    relAng = -5;
                }

                var point = RotateAroundPoint(curEnemy.target.position, twr.transform.position, Quaternion.Euler(0, 0, relAng * twr.scaleX));

                rotateToPoint(point.x, point.y, rotationSpeed);

                // Checked after rotating, so the next call looks for a new enemy when this one
                // lies outside the allowed arc.
                if (targetAngle < minAng || targetAngle > maxAng)
                {
                    curEnemy = null;
                }
            }
            else
            {
                rotateToZero();
            }
        }
    }

    /// <summary>
    /// Only the offset from pivot is rotated, so the result keeps its distance from pivot.
    /// </summary>
    Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot, Quaternion angle)
    {
        var dir = point - pivot; // get point direction relative to pivot
        dir = angle * dir; // rotate it
        dir = dir + pivot; // calculate rotated point

        return dir;
    }

    protected override void shoot()
    {
        if (curEnemy)
        {
            var bullet = new BulletHeavyGun();
            var pos = getBulletPos();
            bullet.initialize(level, curEnemy, this, pos, getDamage(), isCrit);
            // Each bullet gets the fixed radius and the splash damage for the current tier.
            bullet.radius = radius;
            bullet.splashDamage = getSplashDamage();

            playShootSound();
        }
    }

    void playShootSound()
    {
        SoundManager.playHeavygun(upgradeInd);
    }
}
