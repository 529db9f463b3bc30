using UnityEngine;

// How many seconds the screen stays lit without input.
public static class ScreenSleepTimeout
{
	/// <summary>
	/// Seconds go to Screen.sleepTimeout unchanged, with no range check.
	/// </summary>
	public static void setSleepTimeout (int seconds, bool flag = false)
	{
		Screen.sleepTimeout = seconds;
	}
}
