/*
 * Stats for the basic soldier: health 40, speed 0.8, shootSpeed 1500. Frames, stop and rows come
 * from Infantry.
 */
using System;
using UnityEngine;

public class Unit1 : Infantry
{
	public override void initParams()
	{
		this.enemyType = EnemyType.UGREEN;
		this.health = 40f;
		this.minDamage = 1f;
		this.maxDamage = 2f;
		this.armor = 0f;
		this.money = 300f;
		this.speed = 0.8f;
		this.shootSpeed = 1500f;
		this.modifers["gunAdd"] = 30f;
	}
}
