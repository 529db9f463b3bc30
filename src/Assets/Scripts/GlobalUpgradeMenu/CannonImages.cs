using UnityEngine;
using System.Collections.Generic;

// The cannons' pictures, one child per upgrade named as the upgrade's icon ("m1", "h3-2", ...): copies are handed out
// to the laboratory's buttons (and taken back) and to the encyclopedia.
public class CannonImages : MonoBehaviour {
	private Dictionary<string, List<Transform>> free = new Dictionary<string, List<Transform>>();

	public Transform getCannonObj(string name) {
		Transform t = Instantiate(transform.FindChild(name)) as Transform;
		t.name = name;
		t.gameObject.SetActive(true);
		return t;
	}

	public Transform getCannon(string iconName) {
		List<Transform> list;
		if (free.TryGetValue(iconName, out list) && list.Count > 0) {
			Transform t = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			t.gameObject.SetActive(true);
			return t;
		}
		return getCannonObj(iconName);
	}

	public void returnCannon(Transform icon) {
		icon.parent = transform;
		icon.gameObject.SetActive(false);
		if (!free.ContainsKey(icon.name)) {
			free[icon.name] = new List<Transform>();
		}
		free[icon.name].Add(icon);
	}
}
