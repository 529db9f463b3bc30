using System;
using UnityEngine;

// The foot soldiers (Unit1, Unit2): their frames, their stop before the tower and their rows.
public class Infantry : Enemy
{
	public override void initialize(Level level)
	{
		this.collideRadiuses.Add(new CollideRadius(this, 0f, 25f, 15f, false));
		this.walk1 = 1;
		this.walk2 = 10;
		this.aim1 = 11;
		this.aim2 = 13;
		this.shoot1 = 13;
		this.shoot2 = 17;
		this.shootFrame = 15;
		base.initialize(level);
		this.stopX = Utilites.randomNumber(180f, 200f) * base.scaleX;
		this.die1 = 18;
		this.die2 = this.mcEnemy.totalFrames;
		this.selectRct = new Rect(0f, 0f, 40f, 16f);
	}

	// infantry keeps to the rows of its side
	public override string side
	{
		get { return base.side; }
		set
		{
			base.side = value;
			this.y = this.level.getUnitY(value);
		}
	}
}
