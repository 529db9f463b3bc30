// The player's commands: wait SECONDS, click OBJECTNAME, mouse X Y down|up, touch X Y began|moved|ended, key KEYCODE, screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Commands
{
	/// <summary>
	/// One frame of the simulated clock; thirty steps make one second.
	/// </summary>
	public const float frame = 1f / 30f;

	public static void Run (string line, TextWriter output)
	{
		// The line is split on its first space only: w[0] is the command word and the trimmed rest
		// is its argument, empty when none is given.
		string[] w = line.Split (new[] { ' ' }, 2);
		string arg = w.Length > 1 ? w [1].Trim () : "";
		switch (w [0]) {
		case "wait":
			// The loop steps whole frames until the elapsed time reaches the requested seconds:
			// "wait 0.1" runs about three frames, and "wait 0" runs none.
			for (float t = 0; t < float.Parse (arg, CultureInfo.InvariantCulture); t += frame)
				Host.Step (frame);
			break;
		case "click":
			click (arg);
			break;
		case "mouse":
			string[] m = arg.Split (' ');
			// Any word other than "down" counts as the button being up; z is always 0.
			Host.SetMouse (new Vector3 (float.Parse (m [0], CultureInfo.InvariantCulture), float.Parse (m [1], CultureInfo.InvariantCulture), 0), m [2] == "down");
			Host.Step (frame);
			break;
		case "touch":
			string[] p = arg.Split (' ');
			Vector2 at = new Vector2 (float.Parse (p [0], CultureInfo.InvariantCulture), float.Parse (p [1], CultureInfo.InvariantCulture));
			// The phase is matched case-insensitively, so "began" and "Began" both parse.
			Host.SetTouches (new[] { new Touch { position = at, phase = (TouchPhase)Enum.Parse (typeof(TouchPhase), p [2], true) } });
			Host.Step (frame);
			break;
		case "key":
			// Key names are also matched case-insensitively against KeyCode.
			Host.PressKey ((KeyCode)Enum.Parse (typeof(KeyCode), arg, true));
			Host.Step (frame);
			break;
		case "screen":
			screen (output);
			break;
		default:
			// An unknown command only prints a message; no frame is stepped.
			output.WriteLine ("unknown command: " + line);
			break;
		}
	}

	// presses and releases the mouse over the centre of the named active object's collider
	public static void click (string name)
	{
		GameObject go = GameObject.Find (name);
		if (go == null || !onScreen (go)) {
			// This message goes to the console, not to the output writer.
			Console.WriteLine ("click: no object on screen named " + name);
			return;
		}
		BoxCollider box = go.GetComponent<BoxCollider> ();
		// With a BoxCollider the click aims at the collider's centre in world space; otherwise it
		// aims at the object's pivot.
		Vector3 world = box != null ? go.transform.TransformPoint (box.center) : go.transform.position;
		Vector3 pos = Camera.main.WorldToScreenPoint (world);
		// Pressing for one frame and then releasing for one frame lets the game see the press and
		// the release in separate steps.
		Host.SetMouse (pos, true);
		Host.Step (frame);
		Host.SetMouse (pos, false);
		Host.Step (frame);
	}

	static bool onScreen (GameObject go)
	{
		Vector3 p = Camera.main.WorldToScreenPoint (go.transform.position);
		// Only the pivot is tested against the screen rectangle, so an object whose pivot is
		// off-screen counts as off-screen even if part of it shows.
		return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
	}

	// what a person would see: the shown panels, the active texts that aren't faded out and the fill of the bars (healthBar), one line each
	public static void screen (TextWriter output)
	{
		output.WriteLine ("--- screen: " + Application.loadedLevelName);
		foreach (GameObject go in Host.AllObjects.Where (o => o.activeInHierarchy && onScreen (o))) {
			// An object is listed as a panel when any of its component classes has a name starting
			// with "Panel" or ending with "Menu".
			if (go.GetComponents<MonoBehaviour> ().Any (c => c.GetType ().Name.StartsWith ("Panel") || c.GetType ().Name.EndsWith ("Menu")))
				output.WriteLine ("panel " + go.name);
			exSpriteFont f = go.GetComponent<exSpriteFont> ();
			// Newlines become spaces so each text stays on one output line.
			if (f != null && f.enabled && (f.topColor.a > 0 || f.botColor.a > 0) && !string.IsNullOrEmpty (f.text))
				output.WriteLine ("text " + go.name + ": " + f.text.Replace ("\n", " "));
			exSprite bar = go.GetComponent<exSprite> ();
			if (bar != null && go.name.EndsWith ("Bar"))
				output.WriteLine ("bar " + go.name + ": " + Mathf.RoundToInt (bar.scale.x * 100) + "%");
		}
	}
}
