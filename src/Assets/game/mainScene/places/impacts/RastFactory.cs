/*
 * Holds prefab references set in the scene, plus lists of cannon and enemy prefabs that are looked
 * up by GameObject name.
 */
using System.Collections.Generic;
using UnityEngine;

// The level's prefabs: bullets, effects, floating texts, and the cannons and enemies looked up by name.
public class RastFactory : MonoBehaviour
{
	public GameObject autoRemoveText;
	public GameObject instTapHere;

	public GameObject instBomb;
	public GameObject instBulletMachineGun;
	public GameObject instBulletHeavyGun;
	public GameObject instBulletSaw1;
	public GameObject instBulletSaw2;
	public GameObject instBulletElectro1;
	public GameObject instBulletElectro2;
	public GameObject instElectroWave;

	public GameObject instExplode;
	public GameObject instExplode2;
	public GameObject instRicoshet1;
	public GameObject instRicoshet1Small;
	public GameObject instRicoshet2;
	public GameObject instRicoshet3;
	public GameObject instRicoshet4;
	public GameObject instRicoshet5;
	public GameObject instRicoshet6;
	public GameObject instRicoshetElectro;
	public GameObject instRicoshetSaw1;
	public GameObject instRicoshetSaw2;

	/// <summary>
	/// Entries are matched by their GameObject name against the strings passed to getInstCannon and
	/// getInstEnemy; order matters only when two share a name.
	/// </summary>
	public List<GameObject> cannons = new List<GameObject>();
	public List<GameObject> enemies = new List<GameObject>();

	public GameObject getInstCannon(string name)
	{
		return find(cannons, name);
	}

	public GameObject getInstEnemy(string name)
	{
		return find(enemies, name);
	}

	/// <summary>
	/// A linear scan returns the first prefab whose name matches exactly, so a later prefab with
	/// the same name is never found. With no match it logs a warning and returns null, so callers
	/// must check the result before they instantiate it.
	/// </summary>
	GameObject find(List<GameObject> list, string name)
	{
		for (int i = 0; i < list.Count; i++) {
			if (list[i].name == name) return list[i];
		}
		Debug.LogWarning("no prefab " + name);
		return null;
	}
}
