/*
 * A walking machine: health 400, armor 5, speed 1.0. It takes a random row of -290 to -230 and
 * stops at a random 200–220 times scaleX; its modifiers are gunAdd -30 and sawAdd 30.
 */
using System;
using UnityEngine;

public class Walker1 : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.WALKER1;
		this.health = 400f;
		this.minDamage = 5f;
		this.maxDamage = 8f;
		this.armor = 5f;
		this.money = 3000f;
		this.speed = 1.0f;
		this.modifers["gunAdd"] = -30f;
		this.modifers["sawAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		// Its one collision circle sits 110 above its origin.
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 110f, 45f, false));
		this.walk1 = 1;
		this.walk2 = 16;
		this.aim1 = 17;
		this.aim2 = 20;
		this.shoot1 = 20;
		this.shoot2 = 24;
		this.shootFrame = 22;
		base.initialize(level);
		this.die1 = 25;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(-290f, -230f);
		this.stopX = Utilites.randomNumber(200f, 220f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 90f, 16f);
	}
}
