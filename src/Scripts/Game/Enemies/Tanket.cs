/*
 * A light, fast ground enemy: health 100, armor 3, speed 1.2. It stops at a random 180–200 times
 * scaleX and takes a random row of -290 to -230; its modifiers are gunAdd -30 and heavyAdd 30.
 */
using System;
using UnityEngine;

public class Tanket : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.TANKET;
		this.health = 100f;
		this.minDamage = 2f;
		this.maxDamage = 3f;
		this.armor = 3f;
		this.money = 800f;
		this.speed = 1.2f;
		this.modifers["gunAdd"] = -30f;
		this.modifers["heavyAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 18f, 30f, false));
		this.walk1 = 1;
		this.walk2 = 8;
		this.aim1 = 9;
		this.aim2 = 12;
		// Frame 12 both ends aiming and starts the shot, which fires on frame 14.
		this.shoot1 = 12;
		this.shoot2 = 16;
		this.shootFrame = 14;
		base.initialize(level);
		this.stopX = Utilites.randomNumber(180f, 200f) * base.scaleX;
		this.die1 = 17;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(-290f, -230f);
		this.selectRct = new Rect(0f, 0f, 70f, 16f);
	}
}
