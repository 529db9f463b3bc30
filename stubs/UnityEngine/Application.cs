// Stand-in for Unity's Application, Time, Debug, PlayerPrefs and GUI (UnityEngine), written from the game's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

public enum RuntimePlatform {
	OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
	WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
}

public static class Application {
	public static string dataPath => Host.DataPath;
	public static string persistentDataPath => Host.PersistentDataPath;
	public static RuntimePlatform platform => Host.Platform;
	public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor;
	public static int targetFrameRate { get; set; } = -1;
	public static string loadedLevelName => Engine.loadedLevel;
	public static bool isLoadingLevel => Engine.pendingLoad != null;
	public static bool runInBackground { get; set; }
	/// <summary>
	/// Settable here, and English unless set; in Unity systemLanguage is read-only and reports the
	/// device's language.
	/// </summary>
	public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

	// the level loads at the end of this frame
	public static void LoadLevel(string name) => Engine.RequestLoad(name, false);
	// the level loads at the end of the next frame
	public static AsyncOperation LoadLevelAsync(string levelName) {
		Engine.RequestLoad(levelName, true);
		return Engine.loadOp = new AsyncOperation();
	}
	/// <summary>
	/// Only prints the address; Unity hands it to the system, which opens it in the browser for web
	/// links.
	/// </summary>
	public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
	/// <summary>
	/// Only prints a line and the process keeps running; Unity's Quit shuts the player down.
	/// </summary>
	public static void Quit() => Console.WriteLine("Application.Quit");
}

public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Portuguese = 28, Russian = 30, Spanish = 34, Chinese = 6, Korean = 23, Unknown = 42 }

public static class Time {
	static float time0, delta, unscaledDelta, realtime;
	static int frames;
	public static float timeScale { get; set; } = 1f;
	public static float time => time0;
	public static float deltaTime => delta;
	public static float unscaledDeltaTime => unscaledDelta;
	public static float realtimeSinceStartup => realtime;
	public static float timeSinceLevelLoad => time0 - Engine.levelLoadTime;
	public static float fixedDeltaTime { get; set; } = 0.02f;
	public static int frameCount => frames;

	internal static void Advance(float dt) {
		unscaledDelta = dt;
		delta = dt * timeScale;
		time0 += delta;
		realtime += dt;
		frames++;
	}
	internal static void Reset() { time0 = delta = unscaledDelta = realtime = 0; frames = 0; timeScale = 1f; }
}

public static class Debug {
	public static void Log(object message) => Console.WriteLine(message);
	public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
	public static void LogError(object message) => Console.WriteLine("Error: " + message);
	public static void LogException(Exception e) => Engine.Report(e);
}

// kept in PersistentDataPath/PlayerPrefs.txt, one "key<TAB>type<TAB>value" a line
public static class PlayerPrefs {
	static Dictionary<string, object> values;
	static string File => Path.Combine(Host.PersistentDataPath, "PlayerPrefs.txt");

	static Dictionary<string, object> Values {
		get {
			if (values != null) return values;
			values = new Dictionary<string, object>();
			if (System.IO.File.Exists(File))
				foreach (string line in System.IO.File.ReadAllLines(File)) {
					string[] p = line.Split('\t', 3);
					if (p.Length < 3) continue;
					string v = Uri.UnescapeDataString(p[2]);
					values[Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
						: p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
			return values;
		}
	}
	internal static void Unload() { values = null; }

	public static void Save() {
		Directory.CreateDirectory(Host.PersistentDataPath);
		System.IO.File.WriteAllLines(File, Values.Select(kv => Uri.EscapeDataString(kv.Key) + "\t"
			+ (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
			+ Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
	}
	/// <summary>
	/// Each Set rewrites the whole file at once; Unity holds changes in memory until Save or
	/// application exit.
	/// </summary>
	static void Set(string key, object v) { Values[key] = v; Save(); }
	public static void SetInt(string key, int value) => Set(key, value);
	public static void SetFloat(string key, float value) => Set(key, value);
	public static void SetString(string key, string value) => Set(key, value ?? "");
	public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
	public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
	public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
	public static bool HasKey(string key) => Values.ContainsKey(key);
	public static void DeleteKey(string key) { Values.Remove(key); Save(); }
	public static void DeleteAll() { Values.Clear(); Save(); }
}

// OnGUI is not run by this player; GUI draws nothing
public static class GUI {
	public static bool Button(Rect position, string text) => false;
	public static void Label(Rect position, string text) { }
}

}
