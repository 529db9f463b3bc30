/*
 * The toughest air enemy: health 600, armor 7, damage 6–10, speed 0.25. It sits at a random height
 * of 150–230, stops at a random 200–250 times scaleX and dies in an air explosion.
 */
using System;
using UnityEngine;

public class Airship : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.AIRSHIP;
		this.health = 600f;
		this.minDamage = 6f;
		this.maxDamage = 10f;
		this.armor = 7f;
		this.money = 4000f;
		this.speed = 0.25f;
		this.isAir = true;
		this.modifers["sawAdd"] = -30f;
		this.modifers["lightAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 0f, 80f, false));
		this.walk1 = 1;
		this.walk2 = 8;
		this.shoot1 = 8;
		this.shoot2 = 12;
		this.shootFrame = 10;
		base.initialize(level);
		this.die1 = 13;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(150f, 230f);
		this.stopX = Utilites.randomNumber(200f, 250f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 180f, 16f);
	}

	protected override void createDieEffect()
	{
		base.createAirExplode();
	}
}
