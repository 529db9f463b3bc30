using UnityEngine;

// How many seconds the screen stays lit without input (the flag was the Android plugin's own; nothing else reads it).
public static class ScreenSleepTimeout
{
	public static void setSleepTimeout (int seconds, bool flag = false)
	{
		Screen.sleepTimeout = seconds;
	}
}
