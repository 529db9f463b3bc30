/*
 * Base projectile state: initialize records the level, target, cannon, damage and critical flag
 * and registers the bullet in the level's bullet list. Subclasses create the clip and move it in
 * Update. onCollision passes damage and the fire, shock, critical and dummy flags to the target's
 * hit, and dispose unregisters the bullet and destroys the clip.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using System.Collections.Generic;

public class Bullet
{
    public bool isMiss;
    public bool isFreeFly;
    public bool isDummy;

    public float damage;
    public Enemy _target;

    public Enemy target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
        }
    }

    public Cannon cannon;

    protected MovieClip effect;

    public bool isCritical;
    protected bool isFireUp;
    protected bool isShockUp;

    public MovieClip mc;
    protected Level level;
    public virtual void initialize(Level level, Enemy target, Cannon cannon, Vector3 pos, float damage, bool isCritical)
    {
        this.level = level;
        this.target = target;
        this.cannon = cannon;
        this.damage = damage;
        this.isCritical = isCritical;
        cannon.level.bullets.Add(this);
    }

    public virtual void Update()
    {
    }

    public virtual bool onCollision()
    {
        if (target == null)
            return false;
        return target.hit(damage, this, isFireUp, isShockUp, isCritical, isDummy);
    }
    public virtual void dispose()
    {
        level.bullets.Remove(this);
        // mc must have been assigned by a subclass before dispose runs, since its GameObject is
        // destroyed here.
        level.DestroyObject(mc.gameObject);
    }
}
