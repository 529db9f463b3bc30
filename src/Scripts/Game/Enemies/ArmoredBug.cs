/*
 * A heavily armoured ground enemy: armor 10, health 300, speed 1.0. It takes a random row of -290
 * to -230 and stops at a random 180–200 times scaleX; its modifiers are heavyIgnore 30 and
 * lightAdd 50.
 */
using System;
using UnityEngine;

public class ArmoredBug : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.ARMORED_BUG;
		this.health = 300f;
		this.minDamage = 3f;
		this.maxDamage = 5f;
		this.armor = 10f;
		this.money = 2500f;
		this.speed = 1.0f;
		this.modifers["heavyIgnore"] = 30f;
		this.modifers["lightAdd"] = 50f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 25f, 45f, false));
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
		this.stopX = Utilites.randomNumber(180f, 200f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 100f, 16f);
	}
}
