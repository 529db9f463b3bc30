/*
 * A suicide ground enemy (damage 10–15, health 40). It rolls to a random 50–70 times scaleX and
 * blows itself up there; a mine with isFromFactory set first falls to its row.
 */
using System;
using UnityEngine;

public class Mina : Enemy
{
	public bool isFromFactory;

	private float groundY;

	public override void initParams()
	{
		this.enemyType = EnemyType.MINA;
		this.health = 40f;
		this.minDamage = 10f;
		this.maxDamage = 15f;
		this.armor = 0f;
		this.money = 300f;
		this.speed = 1.5f;
		this.modifers["gunAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 12f, 15f, false));
		this.walk1 = 1;
		this.walk2 = 8;
		// Shoot starts and ends on frame 8, the last walk frame.
		this.shoot1 = 8;
		this.shoot2 = 8;
		base.initialize(level);
		this.die1 = 9;
		this.die2 = this.mcEnemy.totalFrames;
		this.groundY = Utilites.randomNumber(-290f, -230f);
		// y starts on the row, so the fall in updateMove only runs if y is raised later.
		this.y = this.groundY;
		this.stopX = Utilites.randomNumber(50f, 70f) * base.scaleX;
		this.selectRct = new Rect(0f, 0f, 30f, 16f);
	}

	// a mine of the factory drops to the ground first; every mine rolls into the tower and blows up there
	protected override void updateMove()
	{
		// While it is still above its row, a factory mine falls at 200 a second and skips the base
		// movement entirely.
		if (this.isFromFactory && this.y > this.groundY)
		{
			this.y = Mathf.Max(this.groundY, this.y - 200f * Time.deltaTime);
			return;
		}
		base.updateMove();
		// Once state is 1 and it is alive, it shoots once, zeroes money and dies. alive then
		// blocks any second blast.
		if (this.state == 1 && this.alive)
		{
			this.shoot();
			this.money = 0f;
			this.die(null);
		}
	}
}
