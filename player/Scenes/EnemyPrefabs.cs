// The enemy prefabs of the game scene, one per name the level XML and LevelManager.createEnemy use (RastFactory.getInstEnemy
// looks them up by that name). Each holds the enemy component on a blank sprite and the children Enemy.initialize finds.
using System.Collections.Generic;
using UnityEngine;

public static class EnemyPrefabs
{
	/// <summary>
	/// Each enemy's clip gets 40 frame names, for example "unit1 1" through "unit1 40".
	/// </summary>
	const int frames = 40;

	public static List<GameObject> Build (Transform hiddenRoot)
	{
		List<GameObject> list = new List<GameObject> ();
		// The numbers after the name are width, height and the target's height above the origin.
		list.Add (Prefab<Unit1> (hiddenRoot, "unit1", 30, 50, 25).gameObject);
		list.Add (Prefab<Unit2> (hiddenRoot, "unit2", 30, 50, 25).gameObject);
		list.Add (Prefab<Parashutist> (hiddenRoot, "parashut", 40, 90, 20).gameObject);
		list.Add (Prefab<Car> (hiddenRoot, "car", 80, 45, 20).gameObject);
		list.Add (Prefab<Tanket> (hiddenRoot, "tanket", 70, 40, 18).gameObject);
		list.Add (Prefab<Tank1> (hiddenRoot, "tank1", 90, 55, 25).gameObject);
		list.Add (Prefab<Tank2> (hiddenRoot, "tank2", 100, 60, 28).gameObject);
		list.Add (Prefab<Tank3> (hiddenRoot, "tank3", 120, 85, 40).gameObject);
		list.Add (Prefab<Tank4> (hiddenRoot, "tank4", 140, 100, 50).gameObject);
		list.Add (Prefab<Wheel> (hiddenRoot, "wheel", 70, 70, 35).gameObject);
		list.Add (Prefab<Mina> (hiddenRoot, "mina", 30, 25, 12).gameObject);
		list.Add (Prefab<Walker1> (hiddenRoot, "walker1", 90, 160, 110).gameObject);
		list.Add (Prefab<Walker2> (hiddenRoot, "walker2", 110, 210, 150).gameObject);
		list.Add (Prefab<Artillery> (hiddenRoot, "artillery", 110, 70, 35).gameObject);
		list.Add (Prefab<TeslaCar> (hiddenRoot, "teslacar", 90, 55, 25).gameObject);
		list.Add (Prefab<ArmoredBug> (hiddenRoot, "armored bug", 100, 55, 25).gameObject);
		list.Add (Prefab<Capsule> (hiddenRoot, "capsule", 60, 65, 30).gameObject);
		// For flying enemies the last flag is set; a target height of 0 puts their target at the
		// centre.
		list.Add (Prefab<Helicopter> (hiddenRoot, "heli", 100, 50, 0, true).gameObject);
		list.Add (Prefab<Airplane> (hiddenRoot, "airplane", 90, 40, 0, true).gameObject);
		list.Add (Prefab<Balloon> (hiddenRoot, "balloon", 70, 90, 20, true).gameObject);
		list.Add (Prefab<Aerostat> (hiddenRoot, "aerostat", 110, 90, 20, true).gameObject);
		list.Add (Prefab<Airship> (hiddenRoot, "airship", 180, 90, 0, true).gameObject);
		list.Add (Prefab<Carrier> (hiddenRoot, "carrier", 180, 100, 30, true).gameObject);
		Factory factory = Prefab<Factory> (hiddenRoot, "factory", 170, 150, 45);
		// The factory also gets a "body" clip of 100 frames, 60 square at (60, 100), and a 170 by
		// 20 shadow at its origin.
		factory.body = Clip ("body", factory.transform, 60, 100, 100, 60);
		factory.shadow = Make.Sprite ("shadow", factory.transform, 0, 0, 0, 170, 20);
		list.Add (factory.gameObject);
		return list;
	}

	// ground enemies stand on their bottom edge, flying ones hang on their centre
	static T Prefab<T> (Transform root, string name, float w, float h, float targetY, bool air = false) where T : Enemy
	{
		GameObject go = Make.Obj (name, root);
		exSprite sp = Make.Add<exSprite> (go);
		sp.width = w;
		sp.height = h;
		T e = Make.Add<T> (go);
		if (!air)
			sp.anchor = exPlane.Anchor.BotCenter;
		e.framesNames = Make.Names (name, frames);
		// The "target" child sits targetY above the origin; the fire and electro clips below are
		// placed there too.
		e.target = Make.Obj ("target", go.transform, 0, targetY).transform;
		// The health bar sits 10 above the top edge: unit1 (h 50, ground) gets it at y 60, heli (h
		// 50, air) at y 35.
		float top = air ? h / 2 : h;
		Make.Sprite ("bar health bg", go.transform, -20, top + 10, 0, 40, 5).anchor = exPlane.Anchor.MidLeft;
		Make.Sprite ("bar health line", go.transform, -19, top + 10, 0, 38, 3).anchor = exPlane.Anchor.MidLeft;
		// Both effect clips have 6 frames and are squares half the enemy's width.
		Clip ("enemy  fire", go.transform, 0, targetY, 6, w / 2);
		Clip ("enemy electro", go.transform, 0, targetY, 6, w / 2);
		return e;
	}

	static MovieClip Clip (string name, Transform parent, float x, float y, int count, float size)
	{
		// A size-by-size sprite at (x, y) becomes a MovieClip whose frame names come from its own
		// name.
		return Make.Frames (Make.Sprite (name, parent, x, y, 0, size, size).gameObject, count);
	}
}
