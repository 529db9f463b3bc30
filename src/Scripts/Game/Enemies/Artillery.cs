/*
 * A slow, hard-hitting ground enemy: damage 8–12, health 250, speed 0.4. It takes a random row of
 * -290 to -230 and stops farther out than most, at a random 300–340 times scaleX.
 */
using System;
using UnityEngine;

public class Artillery : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.ARTILLERY;
		this.health = 250f;
		this.minDamage = 8f;
		this.maxDamage = 12f;
		this.armor = 6f;
		this.money = 2000f;
		this.speed = 0.4f;
		this.modifers["gunAdd"] = -30f;
		this.modifers["heavyAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 35f, 45f, false));
		this.walk1 = 1;
		this.walk2 = 12;
		this.aim1 = 13;
		this.aim2 = 16;
		this.shoot1 = 16;
		this.shoot2 = 20;
		this.shootFrame = 18;
		base.initialize(level);
		this.die1 = 21;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(-290f, -230f);
		this.stopX = Utilites.randomNumber(300f, 340f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 110f, 16f);
	}
}
