// Stand-in for Unity's Object (UnityEngine): null semantics, Destroy, Instantiate, Find, written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
#pragma warning disable SYSLIB0050 // Unity's serialisation rules, read from the field and type attributes

namespace UnityEngine {

public class Object {
	string objName;
	internal bool destroyed;
	public virtual string name { get => objName; set => objName = value; }

	static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
	public static bool operator ==(Object a, Object b) => Dead(a) && Dead(b) || ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => !Dead(o);
	public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
	public override int GetHashCode() => base.GetHashCode();
	public override string ToString() => (name ?? "") + " (" + GetType().Name + ")";
	/// <summary>
	/// The ID comes from the runtime's identity hash code, which two live objects can share, unlike
	/// Unity's instance IDs, which are unique.
	/// </summary>
	public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

	public static void Destroy(Object obj) => Destroy(obj, 0f);
	public static void Destroy(Object obj, float t) {
		if (Dead(obj)) return;
		Engine.destroyQueue.Add((obj, Time.time + t, t > 0f));
	}
	public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
	public static void DontDestroyOnLoad(Object target) {
		GameObject go = target as GameObject ?? (target as Component)?.gameObject;
		if (go != null) go.transform.root.gameObject.keep = true;
	}

	public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
	public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
	public static Object[] FindObjectsOfType(Type type) {
		var r = new List<Object>();
		foreach (GameObject go in Engine.objects.ToArray()) {
			if (go.destroyed || !go.activeInHierarchy) continue;
			if (type.IsInstanceOfType(go)) r.Add(go);
			foreach (Component c in go.components) if (type.IsInstanceOfType(c)) r.Add(c);
		}
		return r.ToArray();
	}

	public static Object Instantiate(Object original) => Clone(original, null);
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, (position, rotation));

	// Unity's clone: a new hierarchy, new component instances, fields copied with references into the hierarchy remapped
	static Object Clone(Object original, (Vector3 pos, Quaternion rot)? place) {
		if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
		GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
		if (srcRoot == null) {
			// An Object outside any GameObject gets a shallow member-by-member copy here, while
			// Unity copies it through serialisation.
			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}
		var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		GameObject root = CloneTree(srcRoot, null, map);
		root.name = srcRoot.name + "(Clone)";
		root.transform.localPosition = place?.pos ?? srcRoot.transform.position;
		root.transform.localRotation = place?.rot ?? srcRoot.transform.rotation;
		foreach (var pair in map) {
			if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
		}
		if (root.activeInHierarchy) Engine.Activate(root);
		return (Object)map[original];
	}

	static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map) {
		GameObject go = new GameObject(src.name);
		map[src] = go;
		map[src.transform] = go.transform;
		go.tag = src.tag;
		go.layer = src.layer;
		go.activeSelfValue = src.activeSelf;
		Transform t = go.transform, st = src.transform;
		if (parent != null) t.AttachTo(parent);
		t.localPosition = st.localPosition;
		t.localRotation = st.localRotation;
		t.localScale = st.localScale;
		foreach (Component c in src.components) {
			if (c is Transform) continue;
			map[c] = go.Create(c.GetType());
		}
		foreach (Transform child in st.children) CloneTree(child.gameObject, t, map);
		return go;
	}

	static void CopyFields(Component src, Component dst, Dictionary<object, object> map) {
		if (src is Behaviour sb) ((Behaviour)dst).enabledValue = sb.enabledValue;
		for (Type type = src.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType) {
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				Type ft = f.FieldType;
				// Unity does not copy what it cannot serialise (dictionaries, delegates, ...): the clone keeps its own initial value
				if (!ft.IsValueType && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft) && !ft.IsArray && !IsList(ft)
					&& (ft.Attributes & TypeAttributes.Serializable) == 0) continue;
				f.SetValue(dst, Remap(f.GetValue(src), map));
			}
		}
		dst.OnCloned();
	}

	static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

	static object Remap(object v, Dictionary<object, object> map) {
		if (v == null) return null;
		if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
		if (v is Array arr) {
			Type et = arr.GetType().GetElementType();
			if (et.IsPrimitive || et.IsEnum) return arr.Clone();
			Array copy = Array.CreateInstance(et, arr.Length);
			for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
			return copy;
		}
		if (IsList(v.GetType())) {
			IList list = (IList)Activator.CreateInstance(v.GetType());
			foreach (object e in (IList)v) list.Add(Remap(e, map));
			return list;
		}
		return v;
	}
}

[AttributeUsage(AttributeTargets.Field)]
public class HideInInspector : Attribute { }
public class SerializeField : Attribute { }

public class ScriptableObject : Object { }

public class TextAsset : Object {
	readonly string content;
	public TextAsset(string text) { content = text; }
	public string text => content;
	public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(content);
}

public class AsyncOperation : YieldInstruction {
	internal bool done;
	public bool isDone => done;
	/// <summary>
	/// Progress here is only 0 or 1, while Unity reports intermediate values during a load.
	/// </summary>
	public float progress => done ? 1f : 0f;
	public bool allowSceneActivation { get; set; } = true;
}

public static class Resources {
	// TextAsset from Host.DataPath/<path>.xml|.txt|.bytes, as a Resources folder would give it
	public static Object Load(string path) {
		foreach (string ext in new[] { "", ".xml", ".txt", ".bytes" }) {
			string file = System.IO.Path.Combine(Host.DataPath, path + ext);
			if (System.IO.File.Exists(file)) return new TextAsset(System.IO.File.ReadAllText(file)) { name = System.IO.Path.GetFileName(path) };
		}
		return null;
	}
	public static T Load<T>(string path) where T : Object => Load(path) as T;
	/// <summary>
	/// Nothing is unloaded, and the operation is already done when returned, unlike Unity, which
	/// frees unreferenced assets asynchronously.
	/// </summary>
	public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
}

}
