/*
 * A mid-weight air enemy: health 120, armor 3, speed 1.2. It flies at a random height of 20–140,
 * stops at a random 150–200 times scaleX and dies in an air explosion.
 */
using System;
using UnityEngine;

public class Helicopter : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.HELI;
		this.health = 120f;
		this.minDamage = 2f;
		this.maxDamage = 4f;
		this.armor = 3f;
		this.money = 1200f;
		this.speed = 1.2f;
		this.isAir = true;
		this.modifers["sawAdd"] = -30f;
		this.modifers["lightAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 0f, 40f, false));
		this.walk1 = 1;
		this.walk2 = 8;
		this.shoot1 = 8;
		this.shoot2 = 12;
		this.shootFrame = 10;
		base.initialize(level);
		this.die1 = 13;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(20f, 140f);
		this.stopX = Utilites.randomNumber(150f, 200f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 100f, 16f);
	}

	protected override void createDieEffect()
	{
		base.createAirExplode();
	}
}
