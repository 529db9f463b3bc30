/*
 * Stats for a tougher soldier: health 70, armor 1, shootSpeed 2000. Frames, stop and rows come
 * from Infantry.
 */
using System;
using UnityEngine;

public class Unit2 : Infantry
{
	public override void initParams()
	{
		this.enemyType = EnemyType.UNIT2;
		this.health = 70f;
		this.minDamage = 2f;
		this.maxDamage = 3f;
		this.armor = 1f;
		this.money = 500f;
		this.speed = 0.7f;
		this.shootSpeed = 2000f;
		this.modifers["gunAdd"] = 30f;
	}
}
