/*
 * A ground enemy with speed 0. It starts above the screen (-leftBound.y + 40) at a random x of
 * 200–350 times scaleX, drops to a random ground row and then stays there.
 */
using System;
using UnityEngine;

public class Capsule : Enemy
{
	/// <summary>
	/// The random landing row (-290 to -230); y only approaches it, never passes it.
	/// </summary>
	private float groundY;

	public override void initParams()
	{
		this.enemyType = EnemyType.CAPSULE;
		this.health = 200f;
		this.minDamage = 3f;
		this.maxDamage = 5f;
		this.armor = 4f;
		this.money = 1500f;
		this.speed = 0f;
		this.modifers["heavyAdd"] = 30f;
	}

	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 30f, 30f, false));
		this.walk1 = 1;
		this.walk2 = 4;
		this.aim1 = 5;
		this.aim2 = 10;
		this.shoot1 = 10;
		this.shoot2 = 14;
		this.shootFrame = 12;
		base.initialize(level);
		this.die1 = 15;
		this.die2 = this.mcEnemy.totalFrames;
		this.groundY = Utilites.randomNumber(-290f, -230f);
		this.x = Utilites.randomNumber(200f, 350f) * base.scaleX;
		this.y = -level.leftBound.y + 40f;
		this.selectRct = new Rect(0f, 0f, 60f, 16f);
	}

	// falls from the sky (or from a carrier), lands and opens fire from where it stands
	protected override void updateMove()
	{
		// Only state 0 falls. Landing sets state 1, so the shake and the sound happen once, and
		// the base movement is never called.
		if (this.state != 0)
		{
			return;
		}
		// Falls 250 units a second and is clamped at groundY. Example: from y 400 to groundY -250
		// takes 2.6 s.
		this.y = Mathf.Max(this.groundY, this.y - 250f * Time.deltaTime);
		if (this.y <= this.groundY)
		{
			this.state = 1;
			this.level.shake(2f, 200f);
			SoundManager.playCapsuleLanding();
		}
	}
}
