/*
 * A fast ground enemy: health 80, armor 2, speed 1.5. It takes a random row of -290 to -230 and
 * stops at a random 180–200 times scaleX.
 */
using System;
using UnityEngine;

public class Car : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.CAR;
		this.health = 80f;
		this.minDamage = 2f;
		this.maxDamage = 4f;
		this.armor = 2f;
		this.money = 700f;
		this.speed = 1.5f;
		this.modifers["heavyAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 20f, 35f, false));
		this.walk1 = 1;
		this.walk2 = 8;
		this.aim1 = 9;
		this.aim2 = 12;
		this.shoot1 = 12;
		this.shoot2 = 16;
		this.shootFrame = 14;
		base.initialize(level);
		this.die1 = 17;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(-290f, -230f);
		this.stopX = Utilites.randomNumber(180f, 200f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 80f, 16f);
	}
}
