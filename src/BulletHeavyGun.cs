/*
 * Artillery shell that flies a quadratic Bezier arc from the muzzle to the target, then explodes
 * with splash. initialize builds the three control points, sets the flight time from the straight
 * distance and calls Update once so the clip starts on the curve. Each Update advances the time,
 * evaluates the curve and turns the clip along its motion. onCollision plays an effect, damages
 * nearby enemies, hits the target and disposes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BulletHeavyGun : Bullet {
    protected float counter = 0;
    protected float time = 1000;
    protected Vector3 p0;
    protected Vector3 p1;
    protected Vector3 p2;
    protected Vector3 p1_minus_p0;
    protected Vector3 p2_minus_p1;
    public float radius;
    public float splashDamage;
    public bool isWalker;

    public override void initialize(Level level, Enemy target, Cannon cannon, Vector3 pos, float damage, bool isCritical) {
        base.initialize(level, target, cannon, pos, damage, isCritical);

        // Walker targets are aimed at their target point; others are aimed at a ground point,
        // getBottom() minus 10, under their x.
        isWalker = target is Walker1 || target is Walker2;

        p0 = cannon.level.scaleContainer.InverseTransformPoint(pos);

        if(isWalker) {
            p2 = target.transform.localPosition + target.target.localPosition;
        }
        else {
            p2 = new Vector3(target.x, target.getBottom() - 10);
        }

        p1 = new Vector3();
        float angle = cannon.twr.transform.localRotation.z * 2.5f;
        // The middle control point sits halfway along x and h above the start, where h is
        // tan(angle) times that half run.
        float dist = (p2.x - p0.x) / 2;
        float h = Mathf.Tan(angle) * dist;

        p1.x = p0.x + dist;
        p1.y = p0.y + h;

        p1_minus_p0 = p1 - p0;
        p2_minus_p1 = p2 - p1;

        float d = Utilites.DistBetweenPoints(p0.x, p0.y, p2.x, p2.y);
        // Flight time grows with the straight distance and is counted in Level.deltaTime units: a
        // 300-unit shot lasts 200 + 600 = 800.
        time = 200 + d * 2;

        mc = cannon.level.InstantiateObject(cannon.level.rastFactory.instBulletHeavyGun).GetComponent<MovieClip>();
        mc.transform.parent = cannon.level.scaleContainer;
        mc.transform.localPosition = new Vector3(p0.x, p0.y, target.transform.position.z - 0.03f);

        if(cannon.twr.scaleX == 1) 
            mc.transform.rotation = Quaternion.Euler(0, 0, 180);

        isFireUp = UnityEngine.Random.Range(0f, 1f) <= cannon.getUpgrParam("fireUp");

        exSprite s = mc.GetComponent<exSprite>();

        if(cannon.upgradeInd == 3) {
            s.SetSprite(s.atlas, s.atlas.GetIndexByName("burpl1"));
            mc.framesNames[0] = "burpl1";
        }
        if(cannon.upgradeInd == 5) {
            s.SetSprite(s.atlas, s.atlas.GetIndexByName("burpl2"));
            mc.framesNames[0] = "burpl2";
        }

        Update();
    }

    public override void Update() {
        counter += Level.deltaTime;
        // tt runs from 0 to 1 over the flight; the two lerps and the lerp between them give the
        // Bezier point, e.g. tt 0.5 gives 0.25*p0 + 0.5*p1 + 0.25*p2.
        float tt = counter / time;
        
        float xa = p0.x + p1_minus_p0.x * tt;
        float ya = p0.y + p1_minus_p0.y * tt;
        float xb = p1.x + p2_minus_p1.x * tt;
        float yb = p1.y + p2_minus_p1.y * tt;
        float xc = xa + (xb - xa) * tt;
        float yc = ya + (yb - ya) * tt;
                
        Vector3 pos = mc.transform.localPosition;
        // The angle is taken from the old position to the new one before moving, so the shell
        // faces along its path.
        float angle = Utilites.AngleBetweenPoints3(pos.x, pos.y, xc, yc);
        mc.transform.eulerAngles = new Vector3(0, 0, angle);

        pos.x = xc;
        pos.y = yc;
        mc.transform.localPosition = pos;

        // Explodes within 25 units of the end point or once the flight time has run out.
        if(Utilites.DistBetweenPoints(mc.x, mc.y, p2.x, p2.y) < 25 || counter > time) {
            onCollision();
        }
    }

    public override bool onCollision() {
        SoundManager.playHeavyGunExp();

        cannon.level.shake(0.5f, 200);

        if(!isWalker) {

            GameObject g;
            if(cannon.upgradeInd == 4 || cannon.upgradeInd == 5) {
                g = level.InstantiateObject(level.rastFactory.instRicoshet3);
            }
            else {
                g = level.InstantiateObject(level.rastFactory.instRicoshet2);
            }            
            Vector3 p = mc.transform.position;
            p.z -= 0.02f;
            g.transform.position = p;
            g.transform.parent = mc.transform.parent;
            g.AddComponent<AutoRemoveObject>();
            cannon.level.addEffect(g.GetComponent<MovieClip>());
        }
        else {
            GameObject g = level.InstantiateObject(level.rastFactory.instExplode2);
            Vector3 p = mc.transform.position;
            p.z -= 0.02f;
            g.transform.position = p;            
            g.transform.parent = mc.transform.parent;
            g.AddComponent<AutoRemoveObject>();
            cannon.level.addEffect(g.GetComponent<MovieClip>());
        }

        List<Enemy> l = cannon.level.getEnemiesInRadius(mc.x, mc.y, radius);

        for(int i = 0; i < l.Count; i++) {
            Enemy enemy = l[i];

            // The direct target is skipped here; instead it takes full damage below, with the
            // fire, shock and critical flags.
            if(enemy != target) {
                float dist = Utilites.DistBetweenPoints(mc.x, mc.y, enemy.x, enemy.y);
                float dmg = splashDamage;
                // Damage falls linearly from damage at the centre to splashDamage at distance
                // radius; e.g. damage 100, splashDamage 20, radius 50 and dist 25 give 20 + 80*0.5
                // = 60. Enemies whose centre is beyond radius get less, and the clamp keeps the
                // result from going below zero.
                dmg += Mathf.Abs(damage - splashDamage) * (1 - dist / radius);
                if(dmg < 0) dmg = 0;
                enemy.hit(dmg, this, false, false, false);
            }
        }
        
        if(target != null) {
            target.hit(damage, this, isFireUp, isShockUp, isCritical, false);
        }        
        
        dispose();
        return true;
    }
	
}
