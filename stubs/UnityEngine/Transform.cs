// Stand-in for Unity's Transform (UnityEngine), written from the game's callers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public class Transform : Component, IEnumerable {
	Transform parentT;
	internal readonly List<Transform> children = new List<Transform>();
	public Vector3 localPosition { get; set; }
	public Quaternion localRotation { get; set; } = Quaternion.identity;
	public Vector3 localScale { get; set; } = Vector3.one;

	// Unity 4's parent setter keeps the world position, rotation and scale
	public Transform parent {
		get => parentT;
		set => SetParent(value, true);
	}
	public void SetParent(Transform p, bool worldPositionStays = true) {
		if (p == parentT) return;
		Vector3 pos = position, scale = lossyScale;
		Quaternion rot = rotation;
		bool wasActive = go.activeInHierarchy;
		AttachTo(p);
		if (worldPositionStays) {
			position = pos;
			rotation = rot;
			Vector3 ps = p != null ? p.lossyScale : Vector3.one;
			localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
		}
		bool nowActive = go.activeInHierarchy;
		if (nowActive && !wasActive) Engine.Activate(go);
		else if (wasActive && !nowActive) Engine.Deactivate(go);
	}
	static float Div(float a, float b) => b == 0 ? a : a / b;

	internal void AttachTo(Transform p) {
		parentT?.children.Remove(this);
		parentT = p;
		p?.children.Add(this);
	}

	public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
	public int childCount => children.Count;
	/// <summary>
	/// An index outside 0..childCount-1 throws the list's ArgumentOutOfRangeException here, while
	/// Unity throws a UnityException.
	/// </summary>
	public Transform GetChild(int index) => children[index];
	/// <summary>
	/// The enumerator walks a copy of the children taken at the call, so reparenting children
	/// inside a foreach skips none of them, unlike Unity's live enumerator, which indexes the
	/// current child list.
	/// </summary>
	public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
	public void DetachChildren() { foreach (Transform c in children.ToArray()) c.parent = null; }

	// a direct child by name, or a path "a/b/c"
	public Transform Find(string name) {
		Transform t = this;
		foreach (string part in name.Split('/')) {
			if (part.Length == 0) continue;
			t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
			if (t == null) return null;
		}
		return t;
	}
	public Transform FindChild(string name) => Find(name);

	public Vector3 position {
		get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
		set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
	}
	public Quaternion rotation {
		get => parentT == null ? localRotation : parentT.rotation * localRotation;
		set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
	}
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
	public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
	public Vector3 right => rotation * Vector3.right;
	public Vector3 up => rotation * Vector3.up;
	public Vector3 forward => rotation * Vector3.forward;

	public Vector3 TransformPoint(Vector3 p) {
		Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
		return parentT == null ? v : parentT.TransformPoint(v);
	}
	public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
	public Vector3 InverseTransformPoint(Vector3 p) {
		if (parentT != null) p = parentT.InverseTransformPoint(p);
		Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
		return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
	}
	public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
	public Vector3 TransformDirection(Vector3 d) => rotation * d;
	public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

	public void Translate(Vector3 translation) => position += rotation * translation;
	public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
	public void Rotate(Vector3 eulerAngles) => localRotation = localRotation * Quaternion.Euler(eulerAngles);
	public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

	internal T GetComponentInChildren<T>() where T : Component {
		if (!go.activeInHierarchy) return null;
		T c = go.GetComponent<T>();
		if (c != null) return c;
		foreach (Transform ch in children) {
			c = ch.GetComponentInChildren<T>();
			if (c != null) return c;
		}
		return null;
	}
	internal T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component {
		var list = new List<T>();
		Collect(list, includeInactive);
		return list.ToArray();
	}
	void Collect<T>(List<T> list, bool includeInactive) where T : Component {
		if (!includeInactive && !go.activeInHierarchy) return;
		list.AddRange(go.GetComponents<T>());
		foreach (Transform ch in children) ch.Collect(list, includeInactive);
	}
}

}
