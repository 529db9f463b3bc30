/*
 * An air enemy that drops from above the screen at a random x of 200–400 times scaleX. On reaching
 * a random row of -300 to -230 it is swapped for a "unit1" soldier on the same side.
 */
using System;
using UnityEngine;

public class Parashutist : Enemy
{
	public Wave wave;

	private float groundY;

	public override void initParams()
	{
		this.enemyType = EnemyType.PARASHUT;
		this.health = 30f;
		this.minDamage = 0f;
		this.maxDamage = 0f;
		this.armor = 0f;
		this.money = 250f;
		this.speed = 0f;
		this.isAir = true;
		this.modifers["gunAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 20f, 15f, false));
		// Two collision circles, at heights 20 and 65 above its origin.
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 65f, 30f, false));
		this.walk1 = 1;
		this.walk2 = 10;
		base.initialize(level);
		this.die1 = 11;
		this.die2 = this.mcEnemy.totalFrames;
		this.groundY = Utilites.randomNumber(-300f, -230f);
		this.x = Utilites.randomNumber(200f, 400f) * base.scaleX;
		this.y = -level.leftBound.y + 40f;
		this.selectRct = new Rect(0f, 0f, 40f, 16f);
	}

	// comes down on the parachute; on the ground a soldier takes its place
	protected override void updateMove()
	{
		if (!this.alive)
		{
			return;
		}
		// Descends 60 a second, slower while shocked. Example: from y 400 to groundY -250 takes
		// about 10.8 s.
		this.y -= 60f * Time.deltaTime * (this.isShock ? this.shockSlow : 1f);
		if (this.y <= this.groundY)
		{
			this.land();
		}
	}

	private void land()
	{
		float lx = base.transform.localPosition.x;
		// The soldier takes the parachutist's current local x and the landing row, and is placed
		// there at once.
		Enemy unit = this.level.levelManager.createEnemy("unit1", base.side, this.groundY, lx, true);
		Utilites.setLocalPosXY(unit.transform, lx, this.groundY);
		// Without a wave, the soldier is created but not put in any wave's place.
		if (this.wave != null)
		{
			this.wave.replaceEnemy(this, unit);
		}
		// alive is cleared before dispose, so a later updateMove call returns straight away.
		this.alive = false;
		this.dispose();
	}
}
