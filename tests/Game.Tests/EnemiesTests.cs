// The enemies' own behaviours in the game scene: the mine that blows up at the tower, the carrier's capsules,
// the parachutist who lands as a soldier.
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemiesTests
{
	[Fact]
	public void MinaBlowsUpAtTheTowerAndPaysNothing ()
	{
		Level level = LevelTests.Play (0);
		float health = level.health;
		int money = level.money;
		Enemy mina = level.levelManager.createEnemy ("mina", "left", 0, 0, true);
		// The mine starts 20 units from its stopX, so it reaches its stop within the short run
		// that follows.
		mina.x = mina.stopX - 20;
		TestHost.Run (3);
		Assert.False (mina.alive);
		// A range rather than one exact loss is accepted for the blast.
		Assert.InRange (health - level.health, 10, 15);
		// The mine dies in the blast but its death adds nothing to the money.
		Assert.Equal (money, level.money);
	}

	[Fact]
	public void CarrierDropsCapsuleThatLandsAndFires ()
	{
		Level level = LevelTests.Play (0);
		float health = level.health;
		Enemy carrier = level.levelManager.createEnemy ("carrier", "right", 0, 0, true);
		carrier.x = carrier.stopX + 5;
		TestHost.Run (4);
		Capsule capsule = level.enemies.OfType<Capsule> ().Single ();
		// With a precision of 1, both values are rounded to one decimal place before comparing, so
		// the capsule falls below the carrier.
		Assert.Equal (carrier.x, capsule.x, 1);
		// The same y range as in the parachutist test is taken as standing on the ground.
		Assert.InRange (capsule.y, -300, -230);
		TestHost.Run (3);
		Assert.True (level.health < health);
		// The further run still leaves exactly one capsule, so the carrier dropped no second one.
		Assert.Single (level.enemies.OfType<Capsule> ());
	}

	[Fact]
	public void AWavesParashutistLandsAsASoldierWhoStaysInItsWave ()
	{
		Level level = LevelTests.Play (6);
		// The wave is read before the click, so its dead count can be checked after the
		// parachutist is gone.
		Wave wave = level.levelManager.waveGroups [0].waves [0];
		Commands.click ("waveIconLeft");
		TestHost.Run (8);
		Parashutist para = level.enemies.OfType<Parashutist> ().Single ();
		TestHost.Run (12);
		Assert.False (para.alive);
		Unit1 unit = level.enemies.OfType<Unit1> ().Single ();
		Assert.True (unit.alive);
		Assert.InRange (unit.y, -300, -230);
		// Zero dead: the parachutist ending on landing is not counted as a death in its wave, and
		// its soldier is still alive.
		Assert.Equal (0, wave.deadEnemiesCount);
	}
}
