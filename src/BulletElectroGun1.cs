/*
 * Draws one lightning bolt as a sprite stretched from a source point to a target, and chains
 * further bolts to nearby enemies. Each bolt hits once, when its clip passes frame 1: it first
 * spawns the next bolt through hitNext, then damages its own target. On the last frame it adds a
 * spark effect and disposes itself. Bolts of one chain share a single shockedEnemies list, and
 * counter is passed along and decremented per hop to limit the chain.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using System.Collections.Generic;

public class BulletElectroGun1 : Bullet
{
    protected exSprite sp;
    private Transform fromMc;

    private float dmgChain1 = 0.5f;
    private float dmgChain2 = 0.5f;
    private float dmgChain3 = 0.5f;

    /// <summary>
    /// Total bolts in the chain, this one included: with 3, bolts leave 2, 1, then 0 and the chain
    /// stops; the default 1 gives no chain.
    /// </summary>
    public float counter = 1;
    public float radius = 100;
    public int chainInd = 1;
    /// <summary>
    /// One list instance goes to every bolt of a chain, each adding its target in initialize, so
    /// later searches can skip struck enemies.
    /// </summary>
    public List<Enemy> shockedEnemies = new List<Enemy>();

    private Vector3 fromP = new Vector3();
    private Vector3 toP = new Vector3();

    public override void initialize(Level level, Enemy target, Cannon cannon, Vector3 pos, float damage, bool isCritical)
    {
        base.initialize(level, target, cannon, pos, damage, isCritical);
        mc = cannon.level.InstantiateObject(cannon.level.rastFactory.instBulletElectro1).GetComponent<MovieClip>();
        mc.loop = false;
        sp = mc.gameObject.GetComponent<exSprite>();
        mc.transform.parent = cannon.level.scaleContainer;


        Vector3 p2 = pos;
        Vector3 p1 = target.target.position;

        fromP = p2;
        toP = p1;


        float t = Utilites.DistBetweenPoints(p2.x, p2.y, p1.x, p1.y);
        // The x scale makes the sprite span the distance; y scale is held at no less than 0.5 for
        // short bolts.
        float t2 = t / sp.width;
        float s = (t2 > 0.5f ? t2 : 0.5f);

        sp.scale = new Vector2(t2, s);
        float ang2 = Utilites.AngleBetweenPoints(p2, p1);
        mc.transform.rotation = Quaternion.Euler(0, 0, ang2 + 180);

        Vector3 p0 = p2;
        mc.x = p0.x;
        mc.y = p0.y;

        shockedEnemies.Add(target);

        // A random draw below the cannon's shock upgrade plus its shock modifier sets isShockUp.
        isShockUp = UnityEngine.Random.Range(0f, 1f) < cannon.getUpgrParam("shock") + (float)cannon.modifers["shock"];
    }

    /// <summary>
    /// Sets the transform Update follows for the start point; hitNext passes the previous target
    /// and the previous bolt's end point.
    /// </summary>
    public void initializeTargets(Transform fromM, Vector3 fromPoint)
    {
        fromMc = fromM;
        fromP = fromPoint;
    }


    void hitNext()
    {
        counter--;
        if (counter > 0)
        {
            Enemy nextTarget = cannon.level.getNearestEnemy(target, radius, this.shockedEnemies);

            if (nextTarget != null)
            {
                if (target != null)
                {
                    if (nextTarget == target)
                    {
                        Debug.LogError("!!!!!!!!!!!!!!ВНИМАНИЕ!!!!!!!!!!!!!! Двойной удар молниии по одному врагу!!!!!!!!");
                    }
                }

                BulletElectroGun1 newBullet = new BulletElectroGun1();
                newBullet.chainInd = this.chainInd + 1;
                newBullet.counter = this.counter;
                newBullet.shockedEnemies = this.shockedEnemies;

                Vector3 currPos = this.mc.transform.position;

                // Damage halves per hop from the previous bolt and is rounded up: 100 gives 50,
                // 25, then 13; from the fifth bolt on the previous damage carries over.
                float currDamage = this.damage;
                if ( newBullet.chainInd == 2)
                {
                    currDamage *= dmgChain1;
                }else
                if ( newBullet.chainInd == 3)
                {
                    currDamage *= dmgChain2;
                }else
                if ( newBullet.chainInd == 4)
                {
                    currDamage *= dmgChain3;
                }
                currDamage = Mathf.Ceil(currDamage);

                newBullet.initialize(level, nextTarget, cannon, currPos, currDamage, false);

				Transform sourceM = null;
				if ( target != null )
				{
					sourceM = target.transform;
				}
                // The new bolt starts where this one ended, then follows this target while it
                // lives.
                newBullet.initializeTargets(sourceM, new Vector3(this.toP.x, this.toP.y, this.toP.z));
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if (fromMc != null)
        {
            // The source is either a cannon, read through getBulletPos, or an enemy, followed only
            // while alive so a dead source leaves the last point.
            Cannon tCannon = fromMc.transform.GetComponent<Cannon>();
            Enemy tEnemy = fromMc.transform.GetComponent<Enemy>();

            if (tCannon != null)
            {
                fromP = tCannon.getBulletPos();
            }
            else if (tEnemy != null)
            {
                if (tEnemy.alive)
                {
                    fromP = tEnemy.target.position;
                }
            }
        }

        if (this.target && target.alive)
        {
            toP = target.target.position;
        }

        mc.transform.rotation = Quaternion.identity;

        float t = Utilites.DistBetweenPoints(fromP.x, fromP.y, toP.x, toP.y);
        sp.scale = new Vector2(t / sp.width, t / sp.width);

        float ang2 = Utilites.AngleBetweenPoints(fromP, toP);
        mc.transform.rotation = Quaternion.Euler(0, 0, ang2 + 180);


        fromP.z = -20;
        mc.transform.position = fromP;

        // isHit makes this run once while the clip stays past frame 1; chaining before onCollision
        // means a killing hit cannot stop the next bolt.
        if (mc.currentFrame >= 1 && !isHit)
        {
            isHit = true;
            if (target && target.alive)
            {
                hitNext();
            }

            onCollision();
            if (this.target && this.target is TeslaCar)
            {
                (this.target as TeslaCar).addRicoshet();
            }
        }
        if (mc.currentFrame == mc.totalFrames)
        {
            if (this.target && target.alive && !(this.target is TeslaCar))
            {
                MovieClip ma = cannon.level.InstantiateObject(cannon.level.rastFactory.instRicoshetElectro).GetComponent<MovieClip>();
                ma.initialize();
                target.addEffect(ma);
                Vector3 lp = target.target.localPosition;
                lp.z -= 0.02f;
                ma.transform.localPosition = lp;
            }

            this.dispose();
        }
    }

    bool isHit = false;

    public override bool onCollision()
    {
        if (target)
        {
            // shockKof falls with chain position: 1, 0.5, 0.25, 0.1 for bolts 1 to 4; later bolts
            // leave the target's value unchanged.
            if (chainInd == 1)
            {
                target.shockKof = 1;
            }
            else if (chainInd == 2)
            {
                target.shockKof = 0.5f;
            }
            else if (chainInd == 3)
            {
                target.shockKof = 0.25f;
            }
            else if (chainInd == 4)
            {
                target.shockKof = 0.1f;
            }
        }

        return base.onCollision();
    }
}
