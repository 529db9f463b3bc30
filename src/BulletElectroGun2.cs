/*
 * Electric bolt that homes on an enemy's target point and, on arrival, can spawn a follow-up bolt
 * toward the nearest enemy within radius not yet shocked, forming a chain. Each link is a new
 * instance that shares one shockedEnemies list, has chainInd one higher and does a share of the
 * first link's damage. After the clip lands, the next Update starts the next link if there is a
 * target, applies the hit, then waits for the clip's last frame before disposing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BulletElectroGun2 : Bullet {
    bool makeCollision;
    protected float speed = 10;
    public Vector3 velocity = new Vector3();
    public float counter = 1;
    public float radius = 100;
    public int chainInd = 1;
    public float firstDamage;
    /// <summary>
    /// One list object is handed to every link of a chain, so getNearestEnemy skips every enemy hit
    /// by any earlier link.
    /// </summary>
    public List<Enemy> shockedEnemies = new List<Enemy>();
    bool isRicoshet;
    float dmgChain1 = 0.5f;
    float dmgChain2 = 0.25f;
    float dmgChain3 = 0.1f;
    Vector3 toP = new Vector3();

    public override void initialize(Level level, Enemy target, Cannon cannon, Vector3 pos, float damage, bool isCritical) {
        base.initialize(level, target, cannon, pos, damage, isCritical);
        toP.x = target.levelX + target.target.localPosition.x;
        toP.y = target.levelY + target.target.localPosition.y;
        mc = cannon.level.InstantiateObject(cannon.level.rastFactory.instBulletElectro2).GetComponent<MovieClip>();
        mc.transform.parent = cannon.level.scaleContainer;
        mc.transform.position = new Vector3(pos.x, pos.y, -20);
        mc.loop = false;
        shockedEnemies.Add(target);

        isShockUp = UnityEngine.Random.Range(0f, 1f) < cannon.getUpgrParam("shock") + (float)cannon.modifers["shock"];
    }

    void hitNext() {
        counter--;
        // counter starts at 1, so by default it drops to 0 here and no chain starts; each new link
        // inherits the remaining count.
        if(counter > 0) {
            Enemy nextTarget = cannon.level.getNearestEnemy(target, radius, shockedEnemies);
            if(nextTarget != null) {
                BulletElectroGun2 newBullet = new BulletElectroGun2();
                newBullet.chainInd = this.chainInd + 1;
                newBullet.counter = this.counter;
                newBullet.shockedEnemies = this.shockedEnemies;

                Vector3 pos = target.target.transform.position;
                // The first link passes on its own damage, and later links pass on the stored
                // firstDamage, so every share is taken from the first hit. Example: first damage
                // 37 gives 18.5, ceiled to 19, for link 2 and 9.25, ceiled to 10, for link 3.
                newBullet.firstDamage = chainInd == 1 ? this.damage : firstDamage;
                float dmg = newBullet.firstDamage;
                if(newBullet.chainInd == 2) dmg *= dmgChain1;
                else if(newBullet.chainInd == 3) dmg *= dmgChain2;
                else if(newBullet.chainInd == 4) dmg *= dmgChain3;
                dmg = (float)Math.Ceiling(dmg);

                newBullet.initialize(level, nextTarget, cannon, pos, dmg, false);
            }
        }
    }
    
    public override void Update() {
        base.Update();
        if(isRicoshet) {
            if(mc.currentFrame == mc.totalFrames) dispose();
            return;
        }
        // Set on the frame the clip was snapped onto the point, so the hit lands one frame later.
        if(makeCollision) {
            if(target) hitNext();
            onCollision();

            if(target && target.alive && target is TeslaCar) {
                ((TeslaCar)target).addRicoshet();
            }

            isRicoshet = true;
            return;
        }

        if(mc.currentFrame >= 5) mc.gotoAndPlay(1);
        if(target && target.alive) {           
            toP.x = target.levelX + target.target.localPosition.x;
            toP.y = target.levelY + target.target.localPosition.y;
        }
        velocity.x = toP.x - mc.x;
        velocity.y = toP.y - mc.y;
        float dist = velocity.magnitude;

        // A step is speed per 60 Hz frame scaled by the real frame time; when less distance
        // remains, the step is cut to that distance so the clip lands exactly on the point.
        if(dist < speed * Time.deltaTime * 60) {
            makeCollision = true;                     
            velocity.Normalize();
            velocity.x *= dist;
            velocity.y *= dist;
        }
        else {
            velocity.Normalize();
            velocity.x *= speed * Time.deltaTime * 60;
            velocity.y *= speed * Time.deltaTime * 60;
        }

        mc.x += velocity.x;
        mc.y += velocity.y;
        
    }

    public override bool onCollision() {

        if(target) {
            // shockKof follows the same 1, 0.5, 0.25 and 0.1 scale as the chain damage shares.
            if(chainInd == 1) target.shockKof = 1;
            else if(chainInd == 2) target.shockKof = 0.5f;
            else if (chainInd == 3) target.shockKof = 0.25f;
            else if(chainInd == 4) target.shockKof = 0.1f;
        }

        return base.onCollision();
    }

}
