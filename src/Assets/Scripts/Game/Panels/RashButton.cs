using UnityEngine;
using System;

// A super weapon button: charges from 0 to 1 over reloadTime seconds (shorter with the tower's
// "reloadSuperWeapon" upgrade) while the level lets it, and passes its exButton's clicks on.
public class RashButton : MonoBehaviour {
	public event EventHandler onClick;

	public bool isActive;
	public float progress;
	public float reloadTime = 30;
	public exSprite rash;

	void Start () {
		GetComponent<exButton>().onClick += btClick;
	}

	void btClick(object sender, EventArgs e) {
		if (onClick != null) onClick(this, e);
	}

	public void UpdateRash() {
		float time = reloadTime * (1 - Upgrades.getUpgr("TOWER", "reloadSuperWeapon"));
		progress = Mathf.Min(1, progress + Time.deltaTime / time);
		rash.scale = new Vector2(1, 1 - progress);
	}
}
