using System;
using System.Collections.Generic;
using System.IO;

// The strings of the current language, read from Data/Localization/<language>.txt ("key=value" lines, "\n" for a line break);
// a key the language lacks falls back to English, then to the key itself.
public static class Localization
{
	private static string current = "English";
	private static Dictionary<string, Dictionary<string, string>> tables = new Dictionary<string, Dictionary<string, string>> ();

	public static string language {
		get { return Saves.curSaves != null ? Saves.curSaves.language : current; }
		set {
			current = value;
			if (Saves.curSaves != null) {
				Saves.curSaves.language = value;
			}
		}
	}

	public static string Get (string key)
	{
		string value;
		if (table (language).TryGetValue (key, out value) || table ("English").TryGetValue (key, out value)) {
			return value;
		}
		return key;
	}

	private static Dictionary<string, string> table (string lang)
	{
		Dictionary<string, string> t;
		if (tables.TryGetValue (lang, out t)) {
			return t;
		}
		t = new Dictionary<string, string> ();
		string file = Path.Combine (AppContext.BaseDirectory, "Data", "Localization", lang + ".txt");
		if (File.Exists (file)) {
			foreach (string line in File.ReadAllLines (file)) {
				int eq = line.IndexOf ('=');
				if (eq > 0) {
					t[line.Substring (0, eq)] = line.Substring (eq + 1).Replace ("\\n", "\n");
				}
			}
		}
		tables[lang] = t;
		return t;
	}
}
