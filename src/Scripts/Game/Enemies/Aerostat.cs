/*
 * A slow air enemy: health 200, armor 2, speed 0.4. It hovers at a random height of 60–160, stops
 * at a random 150–200 times scaleX and dies in an air explosion.
 */
using System;
using UnityEngine;

public class Aerostat : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.AEROSTAT;
		this.health = 200f;
		this.minDamage = 3f;
		this.maxDamage = 5f;
		this.armor = 2f;
		this.money = 1500f;
		this.speed = 0.4f;
		this.isAir = true;
		this.modifers["sawAdd"] = -30f;
		this.modifers["gunAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 20f, 50f, false));
		this.walk1 = 1;
		this.walk2 = 8;
		// Frame 8 ends the walk and begins the shot; the shot fires on frame 10.
		this.shoot1 = 8;
		this.shoot2 = 12;
		this.shootFrame = 10;
		base.initialize(level);
		this.die1 = 13;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(60f, 160f);
		this.stopX = Utilites.randomNumber(150f, 200f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 110f, 16f);
	}

	protected override void createDieEffect()
	{
		base.createAirExplode();
	}
}
