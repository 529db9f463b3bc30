/*
 * A heavy tank: health 350, armor 7, damage 6–9. It takes a random row of -290 to -230 and stops
 * at a random 210–230 times scaleX; its modifiers are gunIgnore 20, gunAdd -50 and lightAdd 30.
 */
using System;
using UnityEngine;

public class Tank3 : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.TANK3;
		this.health = 350f;
		this.minDamage = 6f;
		this.maxDamage = 9f;
		this.armor = 7f;
		this.money = 2500f;
		this.speed = 0.4f;
		this.modifers["gunIgnore"] = 20f;
		this.modifers["gunAdd"] = -50f;
		this.modifers["lightAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 40f, 55f, false));
		this.walk1 = 1;
		this.walk2 = 12;
		this.aim1 = 13;
		// Frame 16 both ends aiming and starts the shot, which fires on frame 18.
		this.aim2 = 16;
		this.shoot1 = 16;
		this.shoot2 = 20;
		this.shootFrame = 18;
		base.initialize(level);
		this.die1 = 21;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(-290f, -230f);
		this.stopX = Utilites.randomNumber(210f, 230f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 120f, 16f);
	}
}
