/*
 * A fast suicide ground enemy (damage 15–20, speed 2). It rolls to a random 50–70 times scaleX and
 * blows itself up there.
 */
using System;
using UnityEngine;

public class Wheel : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.WHEEL;
		this.health = 120f;
		this.minDamage = 15f;
		this.maxDamage = 20f;
		this.armor = 2f;
		this.money = 1000f;
		this.speed = 2f;
		this.modifers["sawAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 35f, 35f, false));
		this.walk1 = 1;
		this.walk2 = 8;
		this.shoot1 = 8;
		// Shoot starts and ends on frame 8, the last walk frame.
		this.shoot2 = 8;
		base.initialize(level);
		this.die1 = 9;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(-290f, -230f);
		this.stopX = Utilites.randomNumber(50f, 70f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 70f, 16f);
	}

	// rolls into the tower and blows up there
	protected override void updateMove()
	{
		base.updateMove();
		// Once the base movement leaves state 1 and it is still alive, it shoots once and then
		// dies with money zeroed; alive blocks a second blast.
		if (this.state == 1 && this.alive)
		{
			this.shoot();
			this.money = 0f;
			this.die(null);
		}
	}
}
