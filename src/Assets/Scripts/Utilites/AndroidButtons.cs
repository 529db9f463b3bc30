using UnityEngine;

// The Android device keys: Back arrives as Escape, Menu as the "menu" key.
public static class AndroidButtons
{
	public static bool isBackDown ()
	{
		return Input.GetKeyDown (KeyCode.Escape);
	}

	public static bool isMenuDown ()
	{
		return Input.GetKeyDown ("menu");
	}
}
