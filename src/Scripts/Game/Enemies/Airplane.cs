/*
 * A fast air enemy (health 80, speed 3) at a random height of 150–250. It replaces the base
 * movement with endless passes and dies in an air explosion.
 */
using System;
using UnityEngine;

public class Airplane : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.AIRPLANE;
		this.health = 80f;
		this.minDamage = 2f;
		this.maxDamage = 3f;
		this.armor = 1f;
		this.money = 1000f;
		this.speed = 3f;
		this.shootSpeed = 1000f;
		this.isAir = true;
		this.modifers["sawAdd"] = -30f;
		this.modifers["gunAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 0f, 40f, false));
		this.walk1 = 1;
		this.walk2 = 6;
		base.initialize(level);
		this.die1 = 7;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(150f, 250f);
		this.selectRct = new Rect(0f, 0f, 90f, 16f);
	}

	// never stops: fires in bursts while it passes over the tower, turns round beyond the screen and comes back
	protected override void updateMove()
	{
		if (!this.alive)
		{
			return;
		}
		// Moves by speed × deltaTime × 1000/24. Example: speed 3 at deltaTime 0.02 gives 2.5
		// units, scaled down by shockSlow while shocked.
		this.x += this.speed * Time.deltaTime * 1000f / 24f * (this.isShock ? this.shockSlow : 1f);
		// Fires only within 300 of the centre, and only once reloadCounter has run down; the
		// counter is then reset to shootSpeed (1000).
		if (this.reloadCounter <= 0 && Mathf.Abs(this.x) < 300f)
		{
			this.shoot();
			this.reloadCounter = (int)this.shootSpeed;
		}
		// Example: leftBound.x = -400 gives bound 550, so side flips once x passes -550 (side
		// right) or 550 (side left).
		float bound = -this.level.leftBound.x + 150f;
		if ((base.side == "right" && this.x < -bound) || (base.side == "left" && this.x > bound))
		{
			base.side = base.side == "right" ? "left" : "right";
		}
	}

	protected override void createDieEffect()
	{
		base.createAirExplode();
	}
}
