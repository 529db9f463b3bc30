/*
 * Saw blade bullet in two types that differ in sprite and collision radius. Update either homes on
 * a fixed ground point and snaps onto it, or flies straight and tests every live enemy, while the
 * clip loops its flight frames. onCollision stops the blade, adds one ricochet effect and splash
 * damage, then lets the clip play out; reaching the clip's last frame disposes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BulletSawGun1 : Bullet {
    protected float speed = 30;
    protected Vector3 targetPoint = new Vector3();
    public Vector3 velocity;
    /// <summary>
    /// type must be set before initialize, which picks radius and clip from it: 1 gives radius 13,
    /// any other value gives 20.
    /// </summary>
    public int type = 1;
    float radius;
    float prevDist = float.MaxValue;

    bool isCollided;
    bool nextCollision;
    bool isRecAdded;

    public override void initialize(Level level, Enemy target, Cannon cannon, Vector3 pos, float damage, bool isCritical) {
        base.initialize(level, target, cannon, pos, damage, isCritical);

        // Air targets, and a missing target, start in free-fly mode and are found by the enemy
        // scan rather than by homing.
        isFreeFly = target == null || target.isAir;

        if(target != null && target.isAir) {
            target.preHealth += damage;
        }

        if(!isFreeFly && target != null) {
            targetPoint.x = target.levelX;
            targetPoint.y = target.levelY;
        }

        if(type == 1) {
            radius = 13;
            mc = level.InstantiateObject(level.rastFactory.instBulletSaw1).GetComponent<MovieClip>();
        }
        else {
            radius = 20;
            mc = level.InstantiateObject(level.rastFactory.instBulletSaw2).GetComponent<MovieClip>();
        }
        mc.transform.parent = level.scaleContainer;
        mc.loop = false;
        mc.transform.position = pos;

        velocity.Normalize();

        velocity.x *= speed;
        velocity.y *= speed;

        mc.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(velocity.y, velocity.x) / Utilites.RAD_TO_DEG + 90);
    }

    public override void Update() {
        
        if(!isMiss && !isFreeFly && !isCollided) {
            if(nextCollision || (target != null && target.collisionToRadius(mc.x, mc.y, 0, false))) {
                onCollision();
                return;
            }
            else if(!nextCollision) {
                float d = Utilites.DistBetweenPoints(mc.x, mc.y, targetPoint.x, targetPoint.y);
                // Snaps onto the point when it is within one step, or when the distance starts
                // growing after an overshoot. Example at 60 fps with a step of 30: d 45 stores
                // prevDist 45, then d 15 snaps; or d 40 then 42 snaps because 40 < 42.
                if(d < speed * Time.deltaTime * 60 || prevDist < d) {
                    nextCollision = true;
                    Vector3 v = new Vector3(velocity.x, velocity.y);
                    v.Normalize();
                    v.x *= d;
                    v.y *= d;

                    mc.x += v.x;
                    mc.y += v.y;                    

                    return;
                }
                else {
                    prevDist = d;
                }
            }
        }

        mc.x += velocity.x * Time.deltaTime * 60;
        mc.y += velocity.y * Time.deltaTime * 60;

        // Reaching the last frame disposes the blade in every mode; while flying, type 1 loops
        // back at frame 3 and type 2 at frame 4, and after a hit the clip plays on to its end.
        if(mc.currentFrame == mc.totalFrames) {
            dispose();
            return;
        }
        else {
            if(!isCollided) {
                if(type == 1 && mc.currentFrame == 3 || type == 2 && mc.currentFrame == 4)
                    mc.gotoAndPlay(1);
            }
            else {
                mc.play();
            }
        } 

        if(isCollided)
            return;

        // The margin here is 100 units past the mirrored leftBound edges; leaving adds damage back
        // to the target's preHealth.
        if(level != null) {
            if(mc.x > -level.leftBound.x + 100 || mc.x < level.leftBound.x - 100 ||
                mc.y > -level.leftBound.y + 100 || mc.y < level.leftBound.y - 100) {
                if(target != null)
                    target.preHealth += damage;
                dispose();
                return;
            }
        }

        if(isMiss) return;

        if(!isFreeFly) {
        }
        else {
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
        if(isCollided)
            return false;

        if(base.onCollision()) {
            mc.loop = false;
            isCollided = true;

            // Reverses the preHealth added in initialize for an air target.
            if(target.isAir) {
                target.preHealth -= damage;
            }

            // Called before velocity is zeroed, because addRicoshet places the effect along the
            // flight direction.
            addRicoshet();

            velocity.x = 0;
            velocity.y = 0;

            float splashRadius = (float)cannon.modifers["splashRadius"] + cannon.getUpgrParam("splashRadius");
            if(splashRadius > 0) {
                List <Enemy> l = cannon.level.getEnemiesInRadius(mc.x, mc.y, splashRadius);
                for(int i = 0; i < l.Count; i++) {
                    Enemy enemy = l[i];

                    if(enemy != target) {
                        float dist = Utilites.DistBetweenPoints(mc.x, mc.y, enemy.x, enemy.y);
                        float dmg = (float)cannon.modifers["splashDamage"] + cannon.getUpgrParam("splashDamage");
                        // Falls linearly to 0 at splashRadius; e.g. splash damage 40, splashRadius
                        // 80 and dist 20 give 40*0.75 = 30. Only positive values are applied.
                        dmg *= 1 - dist / splashRadius;
                        if(dmg > 0) {
                            enemy.hit(dmg, this, false, false, false);
                        }
                    }
                }
            }
            else {
                // With no splash the clip jumps to its last frame, so the next Update disposes it.
                mc.gotoAndStop(mc.totalFrames);
            }

            return true;
        }

        // A live target that was not hit makes the blade a miss that flies on, hitting nothing, to
        // the edge; otherwise the blade goes free-fly and may hit another enemy.
        if(target && target.alive) {
            isMiss = true;
        }
        else {
            isFreeFly = true;
        }

        return false;
    }

    void addRicoshet() {        
        // Adds at most one effect per bullet, and none for a dead Unit1 or Unit2.
        if(isRecAdded || ((target is Unit1 || target is Unit2) && !target.alive))
            return;
        isRecAdded = true;

        GameObject g;

        if(target is Unit1 || target is Unit2) {
            g = level.InstantiateObject(level.rastFactory.instRicoshetSaw2);
        }
        else {
            g = level.InstantiateObject(level.rastFactory.instRicoshetSaw1);
        }
        
        g.transform.parent = mc.transform.parent;

        Vector3 p = mc.transform.localPosition;

        if(target)
            p.z = target.transform.localPosition.z - 0.05f;
        
        velocity.Normalize();

        // The effect sits 20 units ahead along the flight direction and 0.05 in front of the
        // target in z; for Unit2 its x stays within 5 units of the target.
        p.x += velocity.x * 20;
        p.y += velocity.y * 20;

        if(target && target is Unit2) p.x = Utilites.clamp(p.x, target.transform.localPosition.x - 5, target.transform.localPosition.x + 5);

        g.transform.localPosition = p;

        g.AddComponent<AutoRemoveObject>();
        cannon.level.addEffect(g.GetComponent<MovieClip>());

        if(!(target is Unit1) && !(target is Unit2))
            g.transform.Rotate(0, 0, mc.transform.localRotation.eulerAngles.z);
    }
}
