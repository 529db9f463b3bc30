// Stand-in for the Unity player loop (UnityEngine): the frame, the lifecycle, coroutines, Invoke, destroys and level loads, written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public static class Host {
	public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data");
	public static string PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
		?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tower-game");
	public static int ScreenWidth = 1024, ScreenHeight = 768;
	public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
	// exceptions thrown by game scripts during frames (printed and counted, the frame goes on)
	public static int ExceptionCount;
	public static event Action OnReset;

	public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
	public static void LoadScene(string name) => Engine.LoadLevelNow(name);
	public static IEnumerable<GameObject> AllObjects => Engine.objects.Where(g => !g.destroyed).ToArray();

	public static void SetMouse(Vector3 screenPos, bool buttonDown) => Input.mouseQueue.Enqueue((screenPos, buttonDown));
	public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);
	public static void SetTouches(Touch[] touches) => Input.pendingTouches = touches;

	/// <summary>
	/// Each Step is one frame of exactly deltaTime, 1/30 s unless given, whereas Unity measures the
	/// real time between frames.
	/// </summary>
	public static void Step(float deltaTime = 1f / 30f) => Engine.Step(deltaTime);

	// marks a built object as a prefab asset: out of the scene (no lifecycle, Find, raycasts) while its clones are
	// ordinary objects, active as the prefab's own activeSelf says
	public static void MakePrefab(GameObject go) {
		if (go.activeInHierarchy) Engine.Deactivate(go);
		go.prefab = true;
	}

	public static void Reset() {
		foreach (GameObject go in Engine.objects.ToArray()) if (go.transform.parent == null) Engine.DestroyNow(go);
		Engine.objects.Clear();
		Engine.destroyQueue.Clear();
		Engine.coroutines.Clear();
		Engine.invokes.Clear();
		Engine.scenes.Clear();
		Engine.pendingLoad = null;
		Engine.loadOp = null;
		Engine.frame = 0;
		Engine.levelLoadTime = 0;
		Engine.loadedLevel = "";
		Engine.hovered = Engine.pressed = null;
		Time.Reset();
		Input.Reset();
		PlayerPrefs.Unload();
		RenderTexture.active = null;
		ExceptionCount = 0;
		OnReset?.Invoke();
	}
}

static class Engine {
	internal static readonly List<GameObject> objects = new List<GameObject>();
	internal static GameObject constructingFor;
	internal static readonly List<(Object obj, float due, bool timed)> destroyQueue = new List<(Object, float, bool)>();
	internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
	internal static readonly List<Pending> invokes = new List<Pending>();
	internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	internal static string pendingLoad, loadedLevel = "";
	internal static int pendingLoadFrame, frame;
	internal static AsyncOperation loadOp;
	internal static float levelLoadTime;
	static bool deferActivation, inStep;
	internal static GameObject hovered, pressed;

	internal class Pending { public MonoBehaviour owner; public string method; public float due, rate; }

	// ---- reflection: Unity's messages are found by name, private or public, in the class or a base class
	static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
	static MethodInfo Find(Type type, string name) {
		if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
		for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
				.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
		return methods[(type, name)] = m;
	}

	internal static object Invoke(MonoBehaviour mb, string name, object value) {
		MethodInfo m = Find(mb.GetType(), name);
		if (m == null) return null;
		try {
			return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
		} catch (TargetInvocationException e) {
			Report(e.InnerException);
			return null;
		}
	}

	// calls a message; a method returning IEnumerator runs as a coroutine, as Unity does
	internal static bool Call(MonoBehaviour mb, string name, object value = null) {
		if (Find(mb.GetType(), name) == null) return false;
		if (Invoke(mb, name, value) is IEnumerator e && mb.go != null && !mb.destroyed) StartCoroutine(mb, e);
		return true;
	}

	internal static void Report(Exception e) {
		Host.ExceptionCount++;
		Console.WriteLine("Exception: " + e);
	}

	// ---- activation
	internal static void Activate(GameObject go) {
		if (deferActivation) return;
		foreach (Component c in go.components.ToArray()) {
			if (!go.activeInHierarchy) return;
			if (!c.destroyed) ActivateComponent(c);
		}
		foreach (Transform child in go.transform.children.ToArray())
			if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
	}

	internal static void ActivateComponent(Component c) {
		if (deferActivation) return;
		if (!c.awoken) {
			c.awoken = true;
			if (c is MonoBehaviour m) Call(m, "Awake");
		}
		if (c is Behaviour b && b.enabledValue && !b.enableSent && !c.destroyed && c.go.activeInHierarchy) SendEnable(b);
	}

	internal static void SendEnable(Behaviour b) {
		b.enableSent = true;
		if (b is MonoBehaviour m) Call(m, "OnEnable");
	}
	internal static void SendDisable(Behaviour b) {
		if (!b.enableSent) return;
		b.enableSent = false;
		if (b is MonoBehaviour m) Call(m, "OnDisable");
	}

	internal static void Deactivate(GameObject go) {
		foreach (Component c in go.components.ToArray()) {
			if (c is Behaviour b) SendDisable(b);
			if (c is MonoBehaviour m) StopCoroutines(m, _ => true);
		}
		foreach (Transform child in go.transform.children.ToArray())
			if (child.gameObject.activeSelf) Deactivate(child.gameObject);
	}

	// ---- destroying
	internal static void DestroyNow(Object obj) {
		if (obj == null) return;
		if (obj is GameObject go) {
			if (go.activeInHierarchy) Deactivate(go);
			DestroyTree(go);
			go.transform.AttachTo(null);
		} else if (obj is Transform) {
			Debug.LogError("Destroying the transform component is not allowed.");
		} else if (obj is Component c) {
			DestroyComponent(c);
			c.go.components.Remove(c);
		} else obj.destroyed = true;
	}

	static void DestroyTree(GameObject go) {
		foreach (Component c in go.components.ToArray()) DestroyComponent(c);
		foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
		go.destroyed = true;
		objects.Remove(go);
	}

	static void DestroyComponent(Component c) {
		if (c.destroyed) return;
		if (c is Behaviour b) SendDisable(b);
		if (c is MonoBehaviour m) {
			StopCoroutines(m, _ => true);
			invokes.RemoveAll(p => p.owner == m);
			if (m.awoken) Call(m, "OnDestroy");
		}
		c.destroyed = true;
	}

	// ---- coroutines
	internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method = null) {
		if (routine == null) return null;
		if (owner.go == null || !owner.go.activeInHierarchy) {
			Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
			return null;
		}
		Coroutine c = new Coroutine { owner = owner, root = routine, method = method };
		c.stack.Push(routine);
		coroutines.Add(c);
		Advance(c);
		return c;
	}

	internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
		foreach (Coroutine c in coroutines.ToArray())
			if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
	}

	static void Advance(Coroutine c) {
		c.steppedFrame = frame;
		c.waitingFor = null;
		while (!c.done) {
			IEnumerator top = c.stack.Peek();
			bool more;
			try { more = top.MoveNext(); } catch (Exception e) { Report(e); more = false; c.stack.Clear(); }
			if (c.done) return;
			if (!more) {
				if (c.stack.Count > 0) c.stack.Pop();
				if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
				continue;
			}
			object y = top.Current;
			if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
			c.waitingFor = y;
			if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
			return;
		}
	}

	static bool Ready(Coroutine c) => c.waitingFor switch {
		WaitForSeconds _ => Time.time >= c.resumeAt,
		Coroutine inner => inner.done,
		AsyncOperation op => op.isDone,
		WaitForEndOfFrame _ => false,
		_ => true,
	};

	static void StepCoroutines(bool endOfFrame) {
		foreach (Coroutine c in coroutines.ToArray()) {
			if (c.done) continue;
			if (c.owner.destroyed || c.owner.go == null || !c.owner.go.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
			if (endOfFrame ? c.waitingFor is WaitForEndOfFrame : c.steppedFrame != frame && Ready(c)) Advance(c);
		}
	}

	// ---- the frame
	static bool Live(MonoBehaviour m) => !m.destroyed && m.go != null && !m.go.destroyed;
	// a script whose object a Start of this frame destroyed gets no more updates
	static bool Updating(MonoBehaviour m) => Live(m) && m.started && m.isActiveAndEnabled && !destroyQueue.Any(d => !d.timed && (d.obj == m.go || d.obj == m));

	internal static void Step(float dt) {
		inStep = true;
		try { Frame(dt); } finally { inStep = false; }
	}

	static void Frame(float dt) {
		frame++;
		Time.Advance(dt);
		Input.NextFrame();
		MouseMessages();
		var scripts = objects.ToArray().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
		foreach (MonoBehaviour m in scripts)
			if (Live(m) && !m.started && m.isActiveAndEnabled) { m.started = true; Call(m, "Start"); }
		// FixedUpdate runs once per Step, just before Update, with the frame's own time; Unity
		// instead runs it on a fixed timestep, so zero, one or several times in a frame.
		foreach (MonoBehaviour m in scripts)
			if (Updating(m)) Call(m, "FixedUpdate");
		foreach (MonoBehaviour m in scripts)
			if (Updating(m)) Call(m, "Update");
		StepCoroutines(false);
		foreach (Pending p in invokes.ToArray()) {
			if (!invokes.Contains(p)) continue;
			if (!Live(p.owner)) { invokes.Remove(p); continue; }
			if (p.due > Time.time) continue;
			if (p.rate > 0) p.due += p.rate; else invokes.Remove(p);
			Call(p.owner, p.method);
		}
		foreach (MonoBehaviour m in scripts)
			if (Updating(m)) Call(m, "LateUpdate");
		StepCoroutines(true);
		for (int pass = 0; pass < 10; pass++) {
			var due = destroyQueue.Where(d => !d.timed || d.due <= Time.time).ToList();
			if (due.Count == 0) break;
			destroyQueue.RemoveAll(d => due.Contains(d));
			foreach (var d in due) DestroyNow(d.obj);
		}
		if (pendingLoad != null && frame >= pendingLoadFrame) {
			string name = pendingLoad;
			pendingLoad = null;
			LoadLevelNow(name);
		}
	}

	static void MouseMessages() {
		GameObject hit = null;
		Camera cam = Camera.main;
		if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit info)) hit = info.collider.gameObject;
		if (hit != hovered) {
			if (hovered != null && hovered.activeInHierarchy) Send(hovered, "OnMouseExit");
			hovered = hit;
			if (hit != null) Send(hit, "OnMouseEnter");
		}
		if (hit != null) Send(hit, "OnMouseOver");
		if (Input.GetMouseButtonDown(0)) {
			pressed = hit;
			if (hit != null) Send(hit, "OnMouseDown");
		} else if (Input.GetMouseButton(0) && pressed != null) Send(pressed, "OnMouseDrag");
		if (Input.GetMouseButtonUp(0) && pressed != null) {
			GameObject p = pressed;
			pressed = null;
			Send(p, "OnMouseUp");
			if (p == hit) Send(p, "OnMouseUpAsButton");
		}
		if (pressed == null) pressed = null; // drops destroyed objects
		if (hovered == null) hovered = null;
	}

	static void Send(GameObject go, string message) {
		if (go == null || !go.activeInHierarchy) return;
		foreach (Component c in go.components.ToArray())
			if (c is MonoBehaviour m && !m.destroyed) Call(m, message);
	}

	// ---- levels
	internal static void RequestLoad(string name, bool async) {
		pendingLoad = name;
		// between frames a call belongs to the coming frame
		pendingLoadFrame = (async ? frame + 1 : frame) + (inStep ? 0 : 1);
	}

	internal static void LoadLevelNow(string name) {
		if (!scenes.TryGetValue(name, out Action build)) {
			Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			loadOp = null;
			return;
		}
		foreach (GameObject go in objects.ToArray())
			if (!go.destroyed && go.transform.parent == null && !go.keep) DestroyNow(go);
		destroyQueue.RemoveAll(d => d.obj.destroyed);
		loadedLevel = name;
		levelLoadTime = Time.time;
		// as a scene loads, every object is built (fields set) before the first Awake
		deferActivation = true;
		try { build(); }
		catch (Exception e) { Report(e); }
		finally { deferActivation = false; }
		foreach (GameObject go in objects.ToArray())
			if (!go.destroyed && go.transform.parent == null && go.activeInHierarchy) Activate(go);
		if (loadOp != null) { loadOp.done = true; loadOp = null; }
	}
}

}
