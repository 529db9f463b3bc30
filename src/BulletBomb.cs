/*
 * Drops a bomb in a straight line from above the map onto a random ground height near the given x.
 * It explodes on reaching that height, or earlier if it touches a living enemy on the way.
 * initialize picks a random velocity, mirrored for the right side, and places the clip back along
 * that line. Update moves it, and onCollision spawns an effect, shakes the screen and deals splash
 * damage before disposing.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using System.Collections.Generic;

public class BulletBomb : Bullet
{
    public string side;
    public Vector2 velocity = new Vector2();
    public float radius = 40;
    public float splashDamage = 150;
    private Vector3 targetPos = new Vector3();
    private bool isAirExplode = false;
    public float minY = 10;

    public override void initialize(Level level, Enemy target, Cannon cannon, Vector3 pos, float damage, bool isCritical = false)
    {
        this.level = level;
        mc = level.InstantiateObject(level.rastFactory.instBomb).GetComponent<MovieClip>();
        mc.initialize();
        mc.transform.parent = level.scaleContainer;
        // Velocity is in units per second and Update never changes it, so the fall is straight: x
        // drifts 50 to 70 while y drops 380 to 400.
        velocity = new Vector2(UnityEngine.Random.Range(50f, 70f), UnityEngine.Random.Range(-400f, -380f));
        if (side == "right")
        {
            velocity.x *= -1;
            mc.scaleX = -1;
        }

        float ar = side == "right" ? -10 : 10;
        mc.transform.Rotate(0, 0, ar);

        // Only the x of the passed position is kept; the landing height is random between -280 and
        // -220.
        pos.y = (UnityEngine.Random.Range(-280f, -220f));

        targetPos = pos;

        // Back-projects from the landing point to where the path crosses mapH. Example:
        // leftBound.y -300 gives mapH 350. With a landing y of -250 and velocity.y -390, ht is
        // about -1.54, so with velocity.x 60 the bomb starts at y 350, about 92 units behind in x,
        // and falls for about 1.54 seconds.
        float mapH = -level.leftBound.y + (50f);
        float ht = (mapH - targetPos.y) / velocity.y;

        pos = new Vector3(targetPos.x + velocity.x * ht, targetPos.y + velocity.y * ht, -20);

        mc.transform.localPosition = pos;
        level.bullets.Add(this);
    }

    public override void Update()
    {
        Vector3 newPos = mc.transform.localPosition;
        newPos.x += velocity.x * Time.deltaTime;
        newPos.y += velocity.y * Time.deltaTime;
        mc.transform.localPosition = newPos;
        if (newPos.y < targetPos.y)
        {
            onCollision();
        }
        else
        {
            // A living enemy within 1 unit of the bomb sets the air-burst flag, which selects the
            // other explosion effect.
            List<Enemy> nearEnemies = level.getEnemiesInRadius(mc.x, mc.y, 1, true);
            for (int i = 0; i < nearEnemies.Count; i++)
            {
                if (nearEnemies[i].alive)
                {
                    isAirExplode = true;
                    onCollision();
                    break;
                }
            }
        }
    }

    public override bool onCollision()
    {
        SoundManager.playHeavyGunExp();
        level.shake(3, 300);
        GameObject exp;
        if (isAirExplode)
            exp = level.InstantiateObject(level.rastFactory.instExplode2);
        else
            exp = level.InstantiateObject(level.rastFactory.instRicoshet3);


        exp.transform.position = mc.transform.position;
        exp.transform.parent = mc.transform.parent;
        exp.AddComponent<AutoRemoveObject>();
        level.addEffect(exp.GetComponent<MovieClip>());

        List<Enemy> nearEnemies = level.getEnemiesInRadius(mc.x, mc.y, this.radius, true);

        for (int i = 0; i < nearEnemies.Count; i++)
        {
            Enemy enemy = nearEnemies[i];
            if (enemy != target)
            {
                float dist = Utilites.DistBetweenPoints(mc.x, mc.y, enemy.x, enemy.y);
                float currSplashDamage = this.splashDamage;
                // Splash grows linearly toward the centre: with splashDamage 150 and radius 40, an
                // enemy 10 away takes 150 + 150 × 0.75 = 262.5; the direct target is skipped.
                if (dist < radius)
                {
                    currSplashDamage += this.splashDamage * (1f - dist / radius);
                }
                if (currSplashDamage < 0)
                    currSplashDamage = 0;

                enemy.hit(currSplashDamage, this, false, false, false, false);
            }
        }

        dispose();
        level.bullets.Remove(this);
        return true;
    }
}
