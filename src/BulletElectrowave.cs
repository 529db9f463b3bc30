/*
 * Horizontal shock wave sent to one side. It spawns at a height set by the tower's floor count,
 * moves 400 units per second while its scale grows 3 per second, shocks every enemy it sweeps past
 * and damages each one once, then is disposed once it passes the level edge.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BulletElectrowave : Bullet {
    public string side;
    public Vector2 velocity;
    Vector2 velocityScale;
    exSprite sp;
    Transform transform;
    List<Enemy> hitEnemies = new List<Enemy>();

    public override void initialize(Level level, Enemy target, Cannon cannon, Vector3 pos, float damage, bool isCritical) {
        this.level = level;

        transform = level.InstantiateObject(level.rastFactory.instElectroWave).transform;
        transform.parent = level.scaleContainer;
        sp = transform.GetComponent<exSprite>();

        velocity = new Vector2(400, 0);
        velocityScale = new Vector2(3, 3);

        if(side == "left") {
            velocity.x *= -1;
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        }

        // Example: with 5 floors the wave sits two Cannon.HEIGHT steps above 0; with 3 floors it
        // sits at 0.
        float h = 0 + (level.tower.floorsCount - 3) * Cannon.HEIGHT;
        transform.localPosition = new Vector3(pos.x, h, -20);

        level.bullets.Add(this);

        level.shake(1.5f, 300);
    }

    public override void Update() {

        Vector3 p = transform.localPosition;
        p.x += velocity.x * Time.deltaTime;
        p.y += velocity.y * Time.deltaTime;
        transform.localPosition = p;

        Vector2 s = sp.scale;
        s.x += velocityScale.x * Time.deltaTime;
        s.y += velocityScale.y * Time.deltaTime;
        sp.scale = s;

        for(int i = 0; i < level.enemies.Count; i++) {
            Enemy enemy = level.enemies[i];
            // An enemy counts as swept while the wave front is less than 50 units past it in the
            // travel direction, so shockUp is called on every frame of that window.
            if(side == "right" && (enemy.x < p.x && enemy.x + 50 > p.x) || side == "left" && (enemy.x > p.x && enemy.x - 50 < p.x)) {
                enemy.shockUp(true);

                float dmg = Upgrades.getUpgr("TOWER", "waveDamage"); 
                // hitEnemies limits damage to one hit per enemy per wave; a zero upgrade value
                // gives shock only.
                if (dmg > 0 && hitEnemies.IndexOf(enemy) < 0) {
                    hitEnemies.Add(enemy);
                    enemy.hit(dmg, this, false, false, false);
                }
            }
        }

        // The right edge is the mirror of leftBound.x, and both sides allow 100 units beyond the
        // edge.
        if(side == "right" && p.x > -level.leftBound.x + 100) {
            dispose();
            level.bullets.Remove(this);
        }
        else if(side == "left" && p.x < level.leftBound.x - 100) { 
            dispose();
            level.bullets.Remove(this);
        }
    }

    public override void dispose() {
        if(cannon && cannon.level && cannon.level.bullets != null) cannon.level.bullets.Remove(this);
        level.DestroyObject(transform.gameObject);
    }
}
