/*
 * A medium tank: health 220, armor 6, speed 0.5. It takes a random row of -290 to -230 and stops
 * at a random 190–210 times scaleX; its modifiers are gunAdd -50 and heavyAdd 30.
 */
using System;
using UnityEngine;

public class Tank2 : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.TANK2;
		this.health = 220f;
		this.minDamage = 4f;
		this.maxDamage = 6f;
		this.armor = 6f;
		this.money = 1600f;
		this.speed = 0.5f;
		this.modifers["gunAdd"] = -50f;
		this.modifers["heavyAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 28f, 45f, false));
		this.walk1 = 1;
		this.walk2 = 12;
		this.aim1 = 13;
		this.aim2 = 16;
		// Frame 16 both ends aiming and starts the shot, which fires on frame 18.
		this.shoot1 = 16;
		this.shoot2 = 20;
		this.shootFrame = 18;
		base.initialize(level);
		this.die1 = 21;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(-290f, -230f);
		this.stopX = Utilites.randomNumber(190f, 210f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 100f, 16f);
	}
}
