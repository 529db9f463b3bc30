/*
 * Sets the stats of an air enemy with zero damage of its own; each shot spawns a "capsule" enemy
 * on its side. It hovers at a random y from 170 to 230, stops at 250 to 300 times scaleX, and dies
 * with an air explosion.
 */
using System;
using UnityEngine;

public class Carrier : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.CARRIER;
		this.health = 800f;
		this.minDamage = 0f;
		this.maxDamage = 0f;
		this.armor = 7f;
		this.money = 5000f;
		this.speed = 0.3f;
		this.shootSpeed = 8000f;
		this.isAir = true;
		this.modifers["gunAdd"] = -30f;
		this.modifers["heavyAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 30f, 80f, false));
		this.walk1 = 1;
		this.walk2 = 12;
		this.shoot1 = 12;
		this.shoot2 = 16;
		this.shootFrame = 14;
		base.initialize(level);
		// die2 is read from mcEnemy.totalFrames after base.initialize has run, so the death frames
		// run from 17 to the last frame.
		this.die1 = 17;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(170f, 230f);
		this.stopX = Utilites.randomNumber(250f, 300f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 180f, 16f);
	}

	// does not fire at the tower: drops a capsule each time it reloads
	public override void shoot()
	{
		float x = base.transform.localPosition.x;
		// The capsule starts at the carrier's current x and 30 lower in y; its position is set
		// again after createEnemy so that it starts exactly there.
		float y = this.y - 30f;
		Enemy enemy = this.level.levelManager.createEnemy("capsule", base.side, y, x, true);
		Utilites.setLocalPosXY(enemy.transform, x, y);
	}

	protected override void createDieEffect()
	{
		base.createAirExplode();
	}
}
