/*
 * Loads and saves the profile as indented JSON in saves.json. IncludeFields is set because
 * SavesProfile keeps its data in public fields, which System.Text.Json skips by default. load must
 * run before curSaves is read; with no file it starts a fresh profile.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;

// The saved profile: one file under Application.persistentDataPath.
public static class Saves
{
	public static SavesProfile curSaves;

	private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	private static string path { get { return Path.Combine (Application.persistentDataPath, "saves.json"); } }

	public static void load ()
	{
		if (File.Exists (path)) {
			curSaves = JsonSerializer.Deserialize<SavesProfile> (File.ReadAllText (path), options);
		} else {
			curSaves = new SavesProfile ();
		}
	}

	public static void save ()
	{
		// Creates the folder in case it is missing before the first write.
		Directory.CreateDirectory (Application.persistentDataPath);
		File.WriteAllText (path, JsonSerializer.Serialize (curSaves, options));
	}
}
