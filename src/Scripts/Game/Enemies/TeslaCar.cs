/*
 * A ground enemy with lightIgnore 100 (health 180, speed 1.5). It stops at a random 190–210 times
 * scaleX. addRicoshet puts a spark effect on its target point.
 */
using System;
using UnityEngine;

public class TeslaCar : Enemy
{
	public override void initParams()
	{
		this.enemyType = EnemyType.TESLACAR;
		this.health = 180f;
		this.minDamage = 4f;
		this.maxDamage = 6f;
		this.armor = 3f;
		this.money = 1500f;
		this.speed = 1.5f;
		this.modifers["lightIgnore"] = 100f;
		this.modifers["heavyAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 25f, 40f, false));
		this.walk1 = 1;
		this.walk2 = 12;
		this.aim1 = 13;
		this.aim2 = 16;
		this.shoot1 = 16;
		this.shoot2 = 20;
		this.shootFrame = 18;
		base.initialize(level);
		this.die1 = 21;
		this.die2 = this.mcEnemy.totalFrames;
		this.y = Utilites.randomNumber(-290f, -230f);
		this.stopX = Utilites.randomNumber(190f, 210f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 90f, 16f);
	}

	// lightning does not harm it: the sparks run off its coil
	public void addRicoshet()
	{
		// A new electro ricochet clip is made from the level's rastFactory and initialised before
		// the effect list gets it.
		MovieClip mc = this.level.InstantiateObject(this.level.rastFactory.instRicoshetElectro).GetComponent<MovieClip>();
		mc.initialize();
		base.addEffect(mc);
		Vector3 lp = this.target.localPosition;
		// Placed at the target's local position with z 0.02 lower, so it sits just off the
		// target's depth.
		lp.z -= 0.02f;
		mc.transform.localPosition = lp;
	}
}
