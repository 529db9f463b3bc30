/*
 * The heaviest tank: health 500, armor 8, damage 8–12, speed 0.35. It takes a random row of -290
 * to -230 and stops at a random 170–190 times scaleX; its modifiers are gunIgnore 30, gunAdd -50
 * and lightAdd 30.
 */
using System;
using UnityEngine;

public class Tank4 : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.TANK4;
		this.health = 500f;
		this.minDamage = 8f;
		this.maxDamage = 12f;
		this.armor = 8f;
		this.money = 3500f;
		this.speed = 0.35f;
		this.modifers["gunIgnore"] = 30f;
		this.modifers["gunAdd"] = -50f;
		this.modifers["lightAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 50f, 65f, false));
		this.walk1 = 1;
		this.walk2 = 12;
		// Frame 16 both ends aiming and starts the shot.
		this.aim1 = 13;
		this.aim2 = 16;
		this.shoot1 = 16;
		this.shoot2 = 20;
		this.shootFrame = 18;
		base.initialize(level);
		this.die1 = 21;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(-290f, -230f);
		this.stopX = Utilites.randomNumber(170f, 190f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 140f, 16f);
	}
}
