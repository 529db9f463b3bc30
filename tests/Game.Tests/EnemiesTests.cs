// The enemies' own behaviours in the game scene: the mine that blows up at the tower, the carrier's capsules,
// the parachutist who lands as a soldier.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemiesTests
{
	static Level startGame ()
	{
		Level.levelIndex = 0;
		Level.isChallenge = false;
		TestHost.Start ("game");
		Saves.load ();
		foreach (string t in Enum.GetNames (typeof(EnemyType)))
			Saves.curSaves.setEnemyIsShow (t, true);
		Saves.curSaves.helpReloadShows = Saves.curSaves.helpUpgShows = true;
		Saves.save ();
		TestHost.Run (3);
		return UnityEngine.Object.FindObjectOfType<Level> ();
	}

	[Fact]
	public void MinaBlowsUpAtTheTowerAndPaysNothing ()
	{
		Level level = startGame ();
		float health = level.health;
		int money = level.money;
		Enemy mina = level.levelManager.createEnemy ("mina", "left", 0, 0, true);
		mina.x = mina.stopX - 20;
		TestHost.Run (3);
		Assert.False (mina.alive);
		Assert.InRange (health - level.health, 10, 15);
		Assert.Equal (money, level.money);
	}

	[Fact]
	public void CarrierDropsCapsuleThatLandsAndFires ()
	{
		Level level = startGame ();
		float health = level.health;
		Enemy carrier = level.levelManager.createEnemy ("carrier", "right", 0, 0, true);
		carrier.x = carrier.stopX + 5;
		TestHost.Run (4);
		Capsule capsule = level.enemies.OfType<Capsule> ().Single ();
		Assert.Equal (carrier.x, capsule.x, 1);
		Assert.InRange (capsule.y, -300, -230);
		TestHost.Run (3);
		Assert.True (level.health < health);
		Assert.Single (level.enemies.OfType<Capsule> ());
	}

	[Fact]
	public void ParashutistLandsAsSoldier ()
	{
		Level level = startGame ();
		Enemy para = level.levelManager.createEnemy ("parashut", "right", 0, 0, true);
		float x = para.x;
		TestHost.Run (15);
		Assert.Empty (level.enemies.OfType<Parashutist> ());
		Unit1 unit = level.enemies.OfType<Unit1> ().Single ();
		Assert.True (unit.alive);
		Assert.InRange (unit.x, 0, x);
		Assert.InRange (unit.y, -300, -230);
	}
}
