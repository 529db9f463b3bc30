/*
 * The weakest armed air enemy: health 60, no armor, damage 1–3. It flies at a random height of
 * 40–140, stops at a random 130–180 times scaleX and dies in an air explosion.
 */
using System;
using UnityEngine;

public class Balloon : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.BALLOON;
		this.health = 60f;
		this.minDamage = 1f;
		this.maxDamage = 3f;
		this.armor = 0f;
		this.money = 600f;
		this.speed = 0.5f;
		this.isAir = true;
		this.modifers["sawAdd"] = -30f;
		this.modifers["gunAdd"] = 50f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 20f, 35f, false));
		this.walk1 = 1;
		this.walk2 = 8;
		this.shoot1 = 8;
		// Frame 8 is shared by the end of the walk and the start of the shot.
		this.shoot2 = 12;
		this.shootFrame = 10;
		base.initialize(level);
		this.die1 = 13;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(40f, 140f);
		this.stopX = Utilites.randomNumber(130f, 180f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 70f, 16f);
	}

	protected override void createDieEffect()
	{
		base.createAirExplode();
	}
}
