/*
 * A harmless air enemy (damage 0, health 10) at a random height of 100–250. It only crosses the
 * screen and is removed once it has left.
 */
using System;
using UnityEngine;

public class Bird : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.BIRD;
		this.health = 10f;
		this.minDamage = 0f;
		this.maxDamage = 0f;
		this.armor = 0f;
		this.money = 100f;
		this.speed = 2f;
		this.isAir = true;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 0f, 15f, false));
		this.walk1 = 1;
		this.walk2 = 6;
		base.initialize(level);
		this.die1 = 7;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(100f, 250f);
		this.selectRct = new Rect(0f, 0f, 30f, 16f);
	}

	// flies across the screen and away, harmless
	protected override void updateMove()
	{
		if (!this.alive)
		{
			return;
		}
		this.x += this.speed * Time.deltaTime * 1000f / 24f;
		// An enemy is removed only when it is past the edge and moving outward, meaning x and
		// speed have the same sign. Example: with leftBound.x = -400 the limit is 550; at x = -560
		// it is removed with speed -2 but kept with speed 2.
		if (Mathf.Abs(this.x) > -this.level.leftBound.x + 150f && this.x * this.speed > 0f)
		{
			this.alive = false;
			this.dispose();
		}
	}
}
