/*
 * The toughest ground walker: health 700, armor 7, speed 0.35. It takes a random row of -290 to
 * -230 and stops at a random 170–190 times scaleX; its modifiers are gunAdd -30 and sawAdd 30.
 */
using System;
using UnityEngine;

public class Walker2 : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.WALKER2;
		this.health = 700f;
		this.minDamage = 8f;
		this.maxDamage = 12f;
		this.armor = 7f;
		this.money = 5000f;
		this.speed = 0.35f;
		this.modifers["gunAdd"] = -30f;
		this.modifers["sawAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		// Its one collision circle sits 150 above its origin.
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 150f, 55f, false));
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
		this.stopX = Utilites.randomNumber(170f, 190f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 110f, 16f);
	}
}
