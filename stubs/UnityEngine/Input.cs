// Stand-in for Unity's Input, Touch and KeyCode (UnityEngine): the state the host sets each frame, written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public enum KeyCode {
	None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
	Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
	UpArrow = 273, DownArrow, RightArrow, LeftArrow,
	RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, Menu = 319,
	Mouse0 = 323, Mouse1, Mouse2,
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch {
	public int fingerId { get; set; }
	public Vector2 position { get; set; }
	public Vector2 deltaPosition { get; set; }
	public TouchPhase phase { get; set; }
	public int tapCount { get; set; }
}

public static class Input {
	internal static readonly Queue<(Vector3 pos, bool down)> mouseQueue = new Queue<(Vector3, bool)>();
	internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
	internal static Touch[] pendingTouches;
	static bool button, prevButton;
	static Vector3 mouse;
	static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
	static Touch[] current = new Touch[0];

	// each frame takes the next queued mouse state; a pressed key is down one frame and up the next
	internal static void NextFrame() {
		prevButton = button;
		if (mouseQueue.Count > 0) (mouse, button) = mouseQueue.Dequeue();
		up = down;
		down = new HashSet<KeyCode>(pendingKeys);
		pendingKeys.Clear();
		current = pendingTouches ?? new Touch[0];
		pendingTouches = null;
	}
	internal static void Reset() {
		mouseQueue.Clear(); pendingKeys.Clear(); pendingTouches = null;
		button = prevButton = false; mouse = Vector3.zero;
		down = new HashSet<KeyCode>(); up = new HashSet<KeyCode>(); current = new Touch[0];
	}

	public static Vector3 mousePosition => mouse;
	/// <summary>
	/// Only button 0 is tracked, so buttons 1 and 2 always read false, unlike Unity.
	/// </summary>
	public static bool GetMouseButton(int b) => b == 0 && button;
	public static bool GetMouseButtonDown(int b) => b == 0 && button && !prevButton;
	public static bool GetMouseButtonUp(int b) => b == 0 && !button && prevButton;

	/// <summary>
	/// A key counts as held only in the frame it was pressed, so GetKey equals GetKeyDown here;
	/// Unity's GetKey stays true for as long as the key is held.
	/// </summary>
	public static bool GetKey(KeyCode k) => down.Contains(k);
	public static bool GetKeyDown(KeyCode k) => down.Contains(k);
	public static bool GetKeyUp(KeyCode k) => up.Contains(k) && !down.Contains(k);
	public static bool GetKey(string name) => GetKey(Parse(name));
	public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
	public static bool GetKeyUp(string name) => GetKeyUp(Parse(name));
	// Unity's key names: "a", "1", "[1]", "left ctrl", "space", ...
	static KeyCode Parse(string name) {
		string n = name.ToLowerInvariant();
		if (n.Length == 1 && char.IsDigit(n[0])) return KeyCode.Alpha0 + (n[0] - '0');
		if (n.Length == 3 && n[0] == '[' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
		string compact = n.Replace(" ", "").Replace("ctrl", "control");
		foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
			if (k.ToString().ToLowerInvariant() == compact || k.ToString().ToLowerInvariant() == compact + "arrow") return k;
		// An unknown name gives None here; Unity throws an ArgumentException.
		return KeyCode.None;
	}

	public static int touchCount => current.Length;
	public static Touch[] touches => current.ToArray();
	public static Touch GetTouch(int index) => current[index];
	public static bool multiTouchEnabled { get; set; }
}

}
