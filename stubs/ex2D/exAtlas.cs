// Stand-in for ex2D 1.x's exAtlas and exBitmapFont assets, written from the game's callers.
using UnityEngine;

public class exAtlas : ScriptableObject {
	public string[] elementNames = new string[0];
	public Texture2D texture;

	// -1 when the atlas has no element of that name
	public int GetIndexByName (string _name) {
		return System.Array.IndexOf(elementNames, _name);
	}
}

public class exBitmapFont : ScriptableObject {
}
