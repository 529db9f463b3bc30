using UnityEngine;

// Switches the game's language and re-localises every text on screen.
public class Languages
{
	public static Languages Instance = new Languages ();

	public void updateLanguages (string language)
	{
		Localization.language = language;
		foreach (UILocalize l in Object.FindObjectsOfType<UILocalize> ()) {
			l.OnLocalize ();
		}
	}

	public bool isChineseLang ()
	{
		return Localization.language == "Chinese";
	}
}
