/*
 * Fast machine-gun bullet. initialize places the clip just in front of the target in z, turns it
 * toward the target and eases its sprite offset in. Update flies it toward a fixed point and tests
 * for a hit, or in free-fly mode tests every live enemy. onCollision either ends with a ricochet
 * effect or turns the bullet into a free-flying miss, and dispose shrinks the sprite before
 * calling the base dispose.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BulletMachineGun : Bullet {
    protected float speed = 70;
    protected Vector3 targetPoint = new Vector3();
    public Vector3 velocity;
    float radius;

    bool isCollided;
    bool nextCollision;

    public override void initialize(Level level, Enemy target, Cannon cannon, Vector3 pos, float damage, bool isCritical) {
        base.initialize(level, target, cannon, pos, damage, isCritical);
        if(!isFreeFly) {
            // targetPoint is fixed here; the bullet does not follow a moving target afterward.
            targetPoint = target.transform.localPosition;
            targetPoint.x += target.target.localPosition.x;
            targetPoint.y += target.target.localPosition.y;
        }

        mc = level.InstantiateObject(level.rastFactory.instBulletMachineGun).GetComponent<MovieClip>();
        mc.initialize();
        mc.transform.parent = level.scaleContainer;
        pos.z = target.transform.position.z - 0.01f;
        mc.transform.position = pos;

        Vector3 p2 = target.target.position;

        float angle = Utilites.AngleBetweenPoints(pos, p2) + 180;
        mc.transform.rotation = Quaternion.Euler(0, 0, angle);

        isFireUp = UnityEngine.Random.Range(0f, 1f) <= cannon.getUpgrParam("fireUp") + (float)cannon.modifers["fireUp"];

        velocity.Normalize();
        velocity.x *= speed;
        velocity.y *= speed;

        mc.getSp().offset = new Vector2(40, 0);
        mc.getSp().ForceUpdateMesh((mc.getSp()).meshFilter.mesh);

        // The sprite offset eases from 40 to 5 over the first 0.1 s of flight.
        HOTween.To(mc.getSp(), 0.1f, new TweenParms().Prop("offset", new Vector2(5, 0)));
    }

    public override void Update() {
        if(isCollided)
            return;

        if(!isMiss && !isFreeFly) {
            if(nextCollision || (target != null && target.collisionToRadius(mc.x, mc.y, 0, false))) {                
                onCollision();
                return;
            }
            else if(!nextCollision) {
                float d = Utilites.DistBetweenPoints(mc.x, mc.y, targetPoint.x, targetPoint.y);
                // When the point is closer than one step, the bullet is moved exactly onto it, and
                // nextCollision makes the next frame count as a hit even without overlap.
                if(d < speed * Time.deltaTime * 60) {                    
                    nextCollision = true;
                    Vector3 v = new Vector3(velocity.x, velocity.y);
                    v.Normalize();
                    v.x *= d;
                    v.y *= d;

                    Utilites.addLocalPosXY(mc.transform, v.x, v.y);

                    return;
                }
            }
        }

        Utilites.addLocalPosXY(mc.transform, velocity.x * Time.deltaTime * 60, velocity.y * Time.deltaTime * 60);

        // Leaving the field by more than 20 units past the mirrored leftBound edges ends the
        // bullet and adds damage back to the target's preHealth.
        if(mc.x > -level.leftBound.x + 20 || mc.x < level.leftBound.x - 20 ||
           mc.y > -level.leftBound.y + 20 || mc.y < level.leftBound.y - 20) {
            if(target != null)
                target.preHealth += damage;
            dispose();
            return;
        }
        if(isMiss) return;

        if(!isFreeFly) {
        }
        else {
            // Enemies are scanned from the end of the list, and the first live one touched becomes
            // the target; Airplane enemies use the radius field as a collision margin, all others
            // 0.
            for(int i = cannon.level.enemies.Count - 1; i >= 0; i--) {
                Enemy e = cannon.level.enemies[i];
                if(e.alive) {
                    float r = (e is Airplane) ? radius : 0;
                    if(e.collisionToRadius(mc.x, mc.y, r, false)) {
                        target = e;
                        onCollision();
                        break;
                    }
                }
            }            
        }
    }

    public override bool onCollision() {

        if(base.onCollision()) {
            addRicoshet();
            dispose();
            return true;
        }

        // A failed base hit sets free-fly; for ground targets other than Unit1 and Unit2 it is
        // also a miss, which only flies on to the edge.
        isFreeFly = true;
        
        if(target != null && !target.isAir && !(target is Unit1) && !(target is Unit2)) {
            isMiss = true;
            addRicoshet();
            
            mc.transform.rotation = Quaternion.identity;
            
            float len = mc.GetComponent<exSprite>().width;
            // After the reset the quaternion z is 0, so a is 30 to 70 degrees, plus 90 if the
            // target is mirrored; e.g. a roll of -50 gives 50, or 140 for a mirrored target. The
            // bullet is then moved one sprite width along that heading.
            float a = mc.transform.rotation.z - Utilites.randomNumber(-70, -30);
            if(target.scaleX == -1) 
                a += 90;
            mc.transform.rotation = Quaternion.Euler(0, 0, a);

            velocity = Utilites.directionFromAngle(a);
            velocity.Normalize();
            velocity.x *= len;
            velocity.y *= len;

            Utilites.addLocalPosXY(mc.transform, velocity.x, velocity.y);

            SoundManager.playRicoshet();
        }
        
        // Whether deflected or not, the velocity is rescaled to speed and keeps its direction.
        velocity.Normalize();

        velocity.x *= speed;
        velocity.y *= speed;

        return false;
    }

    public override void dispose() {
        
		// base.dispose runs only when the 0.1 s shrink of the sprite's x scale completes, and
		// isCollided freezes Update until then.
		HOTween.To(mc.getSp(), 0.1f, new TweenParms().Prop("scale", new Vector2(0, 1)).OnComplete(base.dispose));
		isCollided = true;
	}

    void addRicoshet() {
        GameObject g;

        bool isFreeHit = false;

        if(target is Parashutist && target.collideRadiuses[0].overlap2(mc.x, mc.y, radius)) {
            isFreeHit = true;
        }

        // Hits on Unit1, Unit2, or a Parashutist overlapping its first collide radius, get one of
        // two effects at random; misses on ground targets get the small effect.
        if(target is Unit1 || target is Unit2 || isFreeHit) {
            if(Utilites.randBool()) {
                g = level.InstantiateObject(level.rastFactory.instRicoshet5);
            }
            else {
                g = level.InstantiateObject(level.rastFactory.instRicoshet6);
            }
        }
        else {
            if(isMiss && !target.isAir) {
                g = level.InstantiateObject(level.rastFactory.instRicoshet1Small);
            }
            else {
                g = level.InstantiateObject(level.rastFactory.instRicoshet1);
            }
        }

        Vector3 p = mc.transform.position;
        p.z -= 0.02f;
        g.transform.position = p;

        MovieClip m = g.GetComponent<MovieClip>();
        m.initialize();
        target.addEffect(m);

        p = m.transform.eulerAngles;
        p.z = Utilites.randomInt(0, 360);
        m.transform.eulerAngles = p;
    }
}
