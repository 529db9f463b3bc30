// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour (UnityEngine), written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

public sealed class GameObject : Object {
	internal readonly List<Component> components = new List<Component>();
	internal bool activeSelfValue = true;
	internal bool keep, prefab;
	public string tag { get; set; } = "Untagged";
	/// <summary>
	/// Any int is kept; Unity accepts only layers 0 to 31 and logs an error otherwise.
	/// </summary>
	public int layer { get; set; }
	public Transform transform { get; }

	public GameObject() : this("New Game Object") { }
	public GameObject(string name) {
		this.name = name;
		transform = (Transform)Create(typeof(Transform));
		Engine.objects.Add(this);
	}
	public GameObject(string name, params Type[] components) : this(name) {
		foreach (Type t in components) AddComponent(t);
	}

	public GameObject gameObject => this;
	public bool activeSelf => activeSelfValue;
	public bool activeInHierarchy => activeSelfValue && !destroyed && !prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	public bool active { get => activeInHierarchy; set => SetActive(value); }

	public void SetActive(bool value) {
		if (activeSelfValue == value) return;
		bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
		activeSelfValue = value;
		if (!parentActive || destroyed) return;
		if (value) Engine.Activate(this); else Engine.Deactivate(this);
	}

	internal Component Create(Type type) {
		GameObject prev = Engine.constructingFor;
		Engine.constructingFor = this;
		try {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		} finally { Engine.constructingFor = prev; }
	}

	public Component AddComponent(Type type) {
		Component c = Create(type);
		if (activeInHierarchy) Engine.ActivateComponent(c);
		return c;
	}
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	public Component GetComponent(Type type) {
		foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
		return null;
	}
	public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
	public T[] GetComponents<T>() where T : Component => components.Where(c => !c.destroyed).OfType<T>().ToArray();
	public T GetComponentInChildren<T>() where T : Component => transform.GetComponentInChildren<T>();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => transform.GetComponentsInChildren<T>(includeInactive);

	public Renderer renderer => GetComponent<Renderer>();
	public Camera camera => GetComponent<Camera>();
	public AudioSource audio => GetComponent<AudioSource>();
	public Animation animation => GetComponent<Animation>();
	public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
	public Collider collider => GetComponent<Collider>();

	public bool CompareTag(string t) => tag == t;

	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		bool received = false;
		foreach (Component c in components.ToArray())
			if (c is MonoBehaviour mb && !c.destroyed) received |= Engine.Call(mb, methodName, value);
		if (!received && options == SendMessageOptions.RequireReceiver)
			Debug.LogError("SendMessage " + methodName + " has no receiver!");
	}
	public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
	public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
		// options is passed on but never checked, so nothing is logged when no object receives the
		// message; Unity logs an error under RequireReceiver.
		SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		foreach (Transform child in transform.children.ToArray())
			if (child.gameObject.activeInHierarchy) child.gameObject.BroadcastMessage(methodName, value, options);
	}

	public static GameObject Find(string name) {
		if (name.Contains('/')) {
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/', 2);
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && go.name == parts[0] && (!rootOnly || go.transform.parent == null)) {
					Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			return null;
		}
		foreach (GameObject go in Engine.objects)
			if (go.name == name && go.activeInHierarchy) return go;
		return null;
	}
	/// <summary>
	/// A tag that is not defined gives null here, and FindGameObjectsWithTag gives an empty array;
	/// Unity throws for an undefined tag.
	/// </summary>
	public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
}

public class Component : Object {
	internal GameObject go;
	internal bool awoken;
	public Component() { go = Engine.constructingFor; }

	public GameObject gameObject => go;
	public Transform transform => go?.transform;
	public override string name { get => go?.name; set { if (go != null) go.name = value; } }
	public string tag { get => go.tag; set => go.tag = value; }

	public Component GetComponent(Type type) => go.GetComponent(type);
	public T GetComponent<T>() where T : Component => go.GetComponent<T>();
	public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
	public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);
	public bool CompareTag(string t) => go.tag == t;

	public Renderer renderer => go.renderer;
	public Camera camera => go.camera;
	public AudioSource audio => go.audio;
	public Animation animation => go.animation;
	public ParticleSystem particleSystem => go.particleSystem;
	public Collider collider => go.collider;

	public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
	public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, value, options);

	internal virtual void OnCloned() { }
}

public class Behaviour : Component {
	internal bool enabledValue = true;
	internal bool enableSent;
	public bool enabled {
		get => enabledValue;
		set {
			if (enabledValue == value) return;
			enabledValue = value;
			if (go != null && !destroyed && go.activeInHierarchy && awoken) {
				if (value) Engine.SendEnable(this); else Engine.SendDisable(this);
			}
		}
	}
	public bool isActiveAndEnabled => enabledValue && go != null && go.activeInHierarchy;
}

public class MonoBehaviour : Behaviour {
	internal bool started;

	public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	public Coroutine StartCoroutine(string methodName, object value = null) {
		IEnumerator e = Engine.Invoke(this, methodName, value) as IEnumerator;
		return e == null ? null : Engine.StartCoroutine(this, e, methodName);
	}
	public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.root == routine);
	public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
	public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.method == methodName);
	public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

	public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time, rate = -1 });
	public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
	public void CancelInvoke() => Engine.invokes.RemoveAll(p => p.owner == this);
	public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(p => p.owner == this && p.method == methodName);
	public bool IsInvoking() => Engine.invokes.Any(p => p.owner == this);
	public bool IsInvoking(string methodName) => Engine.invokes.Any(p => p.owner == this && p.method == methodName);

	public static void print(object message) => Debug.Log(message);
}

public class YieldInstruction { }

public sealed class WaitForSeconds : YieldInstruction {
	internal readonly float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public sealed class WaitForEndOfFrame : YieldInstruction { }

public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner;
	internal IEnumerator root;
	internal string method;
	internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
	internal object waitingFor;
	internal float resumeAt;
	internal int steppedFrame;
	internal bool done;
}

}
