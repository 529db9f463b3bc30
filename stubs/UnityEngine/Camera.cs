// Stand-in for Unity's Camera and Screen (UnityEngine): an orthographic camera, written from the game's callers.
using System.Linq;

namespace UnityEngine {

public static class Screen {
	public static int width => Host.ScreenWidth;
	public static int height => Host.ScreenHeight;
	public static int sleepTimeout { get; set; }
	public static float dpi => 96f;
}

public class Camera : Behaviour {
	public float orthographicSize { get; set; } = 5f;
	public bool orthographic { get; set; } = true;
	public float nearClipPlane { get; set; } = 0.3f;
	public float farClipPlane { get; set; } = 1000f;
	public float depth { get; set; }
	public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
	public RenderTexture targetTexture { get; set; }
	public int pixelWidth => targetTexture?.width ?? Screen.width;
	public int pixelHeight => targetTexture?.height ?? Screen.height;
	public float aspect => (float)pixelWidth / pixelHeight;

	// the first enabled camera tagged MainCamera, else the first enabled camera
	public static Camera main {
		get {
			Camera first = null;
			foreach (GameObject go in Engine.objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is Camera cam && cam.enabled && !cam.destroyed) {
						if (go.tag == "MainCamera") return cam;
						// When no enabled camera is tagged MainCamera, this returns the first
						// enabled camera; Unity returns null in that case.
						first ??= cam;
					}
			}
			return first;
		}
	}
	public static Camera[] allCameras => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled).ToArray();

	public Vector3 ScreenToWorldPoint(Vector3 p) {
		// The mapping is orthographic even when orthographic is false; Unity uses the perspective
		// frustum for a perspective camera.
		float halfH = orthographicSize, halfW = halfH * aspect;
		Vector3 local = new Vector3((p.x / pixelWidth * 2f - 1f) * halfW, (p.y / pixelHeight * 2f - 1f) * halfH, p.z);
		return transform.position + transform.rotation * local;
	}
	public Vector3 WorldToScreenPoint(Vector3 w) {
		Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
		float halfH = orthographicSize, halfW = halfH * aspect;
		return new Vector3((local.x / halfW + 1f) / 2f * pixelWidth, (local.y / halfH + 1f) / 2f * pixelHeight, local.z);
	}
	public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
	public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z));
	public Vector3 WorldToViewportPoint(Vector3 w) { Vector3 s = WorldToScreenPoint(w); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
	public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward);

	// nothing is drawn: a target texture gets the background colour
	public void Render() { targetTexture?.Fill(backgroundColor); }
}

}
