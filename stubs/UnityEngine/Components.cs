// Stand-in for Unity's built-in components (renderers, colliders, physics, sound, animation, particles) (UnityEngine), written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public class Material : Object {
	public Color color { get; set; } = Color.white;
	public Texture mainTexture { get; set; }
	public Material() { name = "Default-Material"; }
	public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
}

public class Renderer : Component {
	Material shared;
	bool instanced;
	public bool enabled { get; set; } = true;
	public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }
	// as Unity, reading material gives this renderer its own copy
	public Material material {
		get {
			if (!instanced) { shared = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material(); instanced = true; }
			return shared;
		}
		set { shared = value; instanced = true; }
	}
	/// <summary>
	/// There is no camera or bounds test, so this is true for any enabled renderer on an active
	/// object; Unity's isVisible needs some camera to see the renderer.
	/// </summary>
	public bool isVisible => enabled && go.activeInHierarchy;
	internal override void OnCloned() { instanced = false; }
}

public class MeshRenderer : Renderer { }

public class Mesh : Object {
	public Vector3[] vertices { get; set; } = new Vector3[0];
	public int[] triangles { get; set; } = new int[0];
	public Vector2[] uv { get; set; } = new Vector2[0];
	public Color[] colors { get; set; } = new Color[0];
	/// <summary>
	/// Bounds keeps its last assigned value; Unity recalculates it when triangles are assigned.
	/// </summary>
	public Bounds bounds { get; set; }
	public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
}

public struct Bounds {
	public Vector3 center, size;
	public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	public Vector3 extents => size / 2f;
	public Vector3 min => center - extents;
	public Vector3 max => center + extents;
	public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
}

public class MeshFilter : Component {
	public Mesh mesh { get; set; }
	public Mesh sharedMesh { get => mesh; set => mesh = value; }
}

public class Collider : Component {
	public bool enabled { get; set; } = true;
	// the hit distance along the ray, or -1
	internal virtual float Hit(Ray ray, float maxDistance) => -1f;
}

public class BoxCollider : Collider {
	public Vector3 center { get; set; }
	public Vector3 size { get; set; } = Vector3.one;

	// slab test in the collider's local space (covers position, scale and rotation)
	internal override float Hit(Ray ray, float maxDistance) {
		Transform t = transform;
		Vector3 o = t.InverseTransformPoint(ray.origin);
		Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
		Vector3 min = center - size / 2f, max = center + size / 2f;
		double near = double.NegativeInfinity, far = double.PositiveInfinity;
		for (int i = 0; i < 3; i++) {
			double oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
			double lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
			if (Math.Abs(di) < 1e-9) { if (oi < lo - 1e-6 || oi > hi + 1e-6) return -1f; continue; }
			double a = (lo - oi) / di, b = (hi - oi) / di;
			if (a > b) (a, b) = (b, a);
			near = Math.Max(near, a);
			far = Math.Min(far, b);
		}
		if (near > far + 1e-6 || far < 0) return -1f;
		// A ray that starts inside the box hits at distance 0 here; Unity's raycasts skip
		// colliders that contain the ray origin.
		float dist = (float)Math.Max(near, 0);
		return dist <= maxDistance ? dist : -1f;
	}
}

public struct RaycastHit {
	public Collider collider { get; internal set; }
	public Transform transform => collider?.transform;
	public Vector3 point { get; internal set; }
	public float distance { get; internal set; }
}

public static class Physics {
	public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
		RaycastHit[] all = RaycastAll(ray, distance);
		hitInfo = all.FirstOrDefault();
		return all.Length > 0;
	}
	public static bool Raycast(Ray ray, float distance = float.PositiveInfinity) => RaycastAll(ray, distance).Length > 0;
	// nearest first
	public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity) {
		var hits = new List<RaycastHit>();
		foreach (GameObject go in Engine.objects.ToArray()) {
			if (go.destroyed || !go.activeInHierarchy) continue;
			foreach (Component c in go.components)
				if (c is Collider col && col.enabled && !col.destroyed) {
					float d = col.Hit(ray, distance);
					if (d >= 0) hits.Add(new RaycastHit { collider = col, point = ray.GetPoint(d), distance = d });
				}
		}
		return hits.OrderBy(h => h.distance).ToArray();
	}
}

public class AudioClip : Object {
	public float length { get; }
	public AudioClip(string name, float length) { this.name = name; this.length = length; }
}

public class AudioSource : Behaviour {
	float playStart = float.NegativeInfinity;
	public AudioClip clip { get; set; }
	public float volume { get; set; } = 1f;
	public float pitch { get; set; } = 1f;
	public bool loop { get; set; }
	public bool mute { get; set; }
	public bool playOnAwake { get; set; } = true;
	// sound is real time: it plays on through timeScale 0
	public bool isPlaying => clip != null && go.activeInHierarchy && enabled
		&& Time.realtimeSinceStartup >= playStart && (loop || Time.realtimeSinceStartup < playStart + clip.length / Math.Max(pitch, 0.01f));
	public float time => isPlaying ? (Time.realtimeSinceStartup - playStart) % Math.Max(clip.length, 1e-3f) : 0f;
	public void Play() { playStart = Time.realtimeSinceStartup; }
	public void Play(ulong delay) { playStart = Time.realtimeSinceStartup + delay / 44100f; }
	public void Stop() { playStart = float.NegativeInfinity; }
	/// <summary>
	/// Pausing resets the position, so a later Play starts over; Unity's Pause keeps the playback
	/// position to resume from.
	/// </summary>
	public void Pause() => Stop();
	/// <summary>
	/// The body is empty, so no clip plays, unlike Unity's PlayOneShot.
	/// </summary>
	public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
}

public class AnimationState {
	public string name { get; internal set; }
	public float length { get; set; }
	public float speed { get; set; } = 1f;
	public float time { get; set; }
}

// clips are names with lengths (AddClip, the first is the default); Play marks the clip playing until its length has passed
public class Animation : Behaviour, IEnumerable {
	List<AnimationState> states = new List<AnimationState>();
	AnimationState current;
	float startTime;
	public bool playAutomatically { get; set; } = true;
	string defaultClip;

	public void AddClip(string name, float length) {
		states.RemoveAll(s => s.name == name);
		states.Add(new AnimationState { name = name, length = length });
		defaultClip ??= name;
	}
	public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
	public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

	public bool isPlaying => current != null && enabled && go.activeInHierarchy
		&& Time.time - startTime < current.length / Math.Max(current.speed, 1e-3f);
	public bool IsPlaying(string name) => isPlaying && current.name == name;
	public bool Play() => Play(defaultClip);
	public bool Play(string animation) {
		AnimationState s = animation == null ? null : this[animation];
		if (s == null) { current = null; return false; }
		current = s;
		startTime = Time.time;
		return true;
	}
	public void Stop() { current = null; }
	public void Stop(string name) { if (current?.name == name) current = null; }
	public void Rewind() { startTime = Time.time; }
	public void Sample() { }
	internal override void OnCloned() { for (int i = 0; i < states.Count; i++) states[i] = new AnimationState { name = states[i].name, length = states[i].length, speed = states[i].speed }; current = null; }
}

public class ParticleSystem : Component {
	float started = float.NegativeInfinity;
	public float duration { get; set; } = 1f;
	public bool loop { get; set; }
	public bool playOnAwake { get; set; }
	public bool isPlaying => go.activeInHierarchy && Time.time >= started && (loop || Time.time < started + duration);
	public bool isStopped => !isPlaying;
	public void Play() { started = Time.time; }
	public void Play(bool withChildren) => Play();
	public void Stop() { started = float.NegativeInfinity; }
	public void Clear() { }
	public void Simulate(float t) { }
	/// <summary>
	/// A playing system reports one particle, not Unity's real count; Clear and Simulate do
	/// nothing.
	/// </summary>
	public int particleCount => isPlaying ? 1 : 0;
}

}
