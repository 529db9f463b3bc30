// Helpers for the scene builders: the player builds in code the scenes and prefabs the game's code looks up.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Make
{
	public static GameObject Obj (string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject (name);
		// The parent is set before localPosition, so x, y, z are relative to the parent, or world
		// coordinates when there is none.
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = new Vector3 (x, y, z);
		return go;
	}

	public static T Add<T> (GameObject go) where T : Component
	{
		return go.AddComponent<T> ();
	}

	public static T Comp<T> (string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component
	{
		return Obj (name, parent, x, y, z).AddComponent<T> ();
	}

	public static BoxCollider Box (GameObject go, float w, float h)
	{
		BoxCollider box = go.AddComponent<BoxCollider> ();
		box.size = new Vector3 (w, h, 1);
		return box;
	}

	public static TextAsset Data (string relativePath)
	{
		// Files are read from a Data folder beside the executable; the asset's name drops the
		// extension, so "enemies.xml" gives "enemies".
		string path = Path.Combine (AppContext.BaseDirectory, "Data", relativePath);
		TextAsset t = new TextAsset (File.ReadAllText (path));
		t.name = Path.GetFileNameWithoutExtension (path);
		return t;
	}

	public static Camera Camera (string name = "Main Camera", float size = 384)
	{
		// z -100 puts the camera in front of objects at z 0, and the MainCamera tag is what lets
		// Camera.main find it.
		GameObject go = Obj (name, null, 0, 0, -100);
		go.tag = "MainCamera";
		Camera cam = go.AddComponent<Camera> ();
		cam.orthographicSize = size;
		return cam;
	}

	// every public Component/GameObject field still unset gets a child object named after the field, but the named
	// fields (the code sets them)
	public static void Fill (Component c, params string[] skip)
	{
		foreach (FieldInfo f in c.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance)) {
			// Named fields, fields already holding an object and HideInInspector fields are left
			// untouched.
			if (Array.IndexOf (skip, f.Name) >= 0 || f.GetValue (c) as UnityEngine.Object != null || f.IsDefined (typeof(HideInInspector), true))
				continue;
			if (f.FieldType == typeof(GameObject))
				f.SetValue (c, Obj (f.Name, c.transform));
			else if (f.FieldType == typeof(Transform))
				f.SetValue (c, Obj (f.Name, c.transform).transform);
			else if (typeof(Component).IsAssignableFrom (f.FieldType) && !f.FieldType.IsAbstract)
				f.SetValue (c, Obj (f.Name, c.transform).AddComponent (f.FieldType));
		}
	}

	public static exSprite Sprite (string name, Transform parent, float x, float y, float z, float w, float h)
	{
		exSprite s = Comp<exSprite> (name, parent, x, y, z);
		s.width = w;
		s.height = h;
		return s;
	}

	// a clip's frame names: "name 1", "name 2", ...
	public static string[] Names (string name, int count)
	{
		string[] names = new string[count];
		// A count of 0 gives an empty array.
		for (int i = 0; i < count; i++)
			names [i] = name + " " + (i + 1);
		return names;
	}

	public static MovieClip Frames (GameObject go, int frames)
	{
		MovieClip mc = go.AddComponent<MovieClip> ();
		mc.framesNames = Names (go.name, frames);
		// The clip is initialized right away, with frame names taken from the object's name at
		// that moment.
		mc.initialize ();
		return mc;
	}

	public static AudioClip Clip (string name, float length = 1)
	{
		return new AudioClip (name, length);
	}

	public static exAtlas Atlas (params string[] names)
	{
		exAtlas atlas = new exAtlas ();
		atlas.elementNames = names;
		return atlas;
	}
}
