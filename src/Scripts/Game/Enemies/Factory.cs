/*
 * Defines a slow, armored enemy that keeps spawning mines. initParams sets its stats and
 * per-weapon modifiers. initialize sets the walk and shoot frames before base.initialize and the
 * die frames after it. Each animation update steps a separate looping body clip, which drops a
 * mine once per loop. Dying destroys that body, plays a scaled explosion and shakes the level.
 */
using System;
using UnityEngine;

public class Factory : Enemy
{
    public exSprite shadow;

    public MovieClip body;

    public override void initParams()
    {
        this.enemyType = EnemyType.FACTORY;
        this.health = 500f;
        this.minDamage = 2f;
        this.maxDamage = 4f;
        this.armor = 2f;
        this.money = 5000f;
        this.speed = 0.3f;
        this.modifers["gunAdd"] = -20f;
        this.modifers["sawAdd"] = 50f;
        this.modifers["heavyAdd"] = 20f;
    }

    public override void initialize(Level level)
    {
        this.collideRadiuses.Add(new CollideRadius(this, 30f, 30f, 40f, false));
        this.collideRadiuses.Add(new CollideRadius(this, 60f, 45f, 80f, false));
        // Walking uses frames 1–28; shooting is pinned to the single frame 28.
        this.walk1 = 1;
        this.walk2 = 28;
        this.shoot1 = 28;
        this.shoot2 = 28;
        base.initialize(level);
        // die2 is read from mcEnemy only after base.initialize has run, so the death range is
        // frame 29 through the clip's last frame.
        this.die1 = 29;
        this.die2 = this.mcEnemy.totalFrames;
        // Multiplied by scaleX, so the stop point follows the sign and size of the enemy's
        // horizontal scale.
        this.stopX = Utilites.randomNumber(180f, 200f) * base.scaleX;
        this.y = Utilites.randomNumber(-290f, -230f);
        this.line = 1;
        this.selectRct = new Rect(57f, 0f, 170f, 16f);
    }

    protected override void updateAnimation()
    {
        base.updateAnimation();
        if (this.alive && this.body != null)
        {
            // Rewinding before nextFrame makes the body loop: at the last frame it goes to frame
            // 1, then advances to frame 2. Frame 20 is therefore hit once per loop, giving one
            // mine per cycle.
            if (this.body.currentFrame == this.body.totalFrames)
            {
                this.body.gotoAndStop(1);
            }
            if (this.body.currentFrame == 20)
            {
                this.createMine();
            }
            this.body.nextFrame();
        }
        if (this.state == 2 && this.currentFrame >= this.shoot1)
        {
            base.gotoAndStop(this.shoot1);
        }
        // The shadow fades with dieAlpha only once the death animation has reached its last frame,
        // or when die2 is -1.
        if (this.state == 4 && (this.mcEnemy.currentFrame == this.die2 || this.die2 == -1))
        {
            this.shadow.color = new Color(1f, 1f, 1f, this.dieAlpha);
        }
    }

    public void createMine()
    {
        // The x offset of 43 is scaled by scaleX, so the mine spawns on the mirrored side when the
        // factory is flipped.
        float x = 43f * base.scaleX + base.transform.localPosition.x;
        float y = this.y + 103f;
        Enemy enemy = this.level.levelManager.createEnemy("mina", base.side, y, x, true);
        Utilites.setLocalPosXY(enemy.transform, x, y);
        // Spawned mines carry no money, and the flag below marks them as factory-made.
        enemy.money = 0f;
        (enemy as Mina).isFromFactory = true;
    }

    protected override void createDieEffect()
    {
        GameObject obj = this.level.InstantiateObject(this.level.rastFactory.instExplode);
        obj.transform.parent = this.mcEnemy.transform.parent;
        // The z is set 0.01 lower than the factory's own z.
        obj.transform.localPosition = new Vector3(base.levelX + this.selectRct.x, base.levelY + 50f, base.transform.localPosition.z - 0.01f);
        obj.AddComponent<AutoRemoveObject>();
        this.level.addEffect(obj.GetComponent<MovieClip>());
        obj.GetComponent<exSprite>().scale = new Vector2(1.5f, 1.5f);
    }

    protected override void die(Bullet bullet)
    {
        // The alive guard means repeated die calls do nothing, so the body is destroyed and the
        // shake runs only once.
        if (this.alive)
        {
            base.die(bullet);
            UnityEngine.Object.Destroy(this.body.gameObject);
            this.level.shake(2f, 500f);
        }
    }
}
