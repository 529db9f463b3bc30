// The hi-res screenshot key (K) in the menu and in the level writes real images of the sizes the code names.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ScreenshotTests : IDisposable
{
	readonly string cwd = Directory.GetCurrentDirectory ();
	readonly string dir = Path.Combine (Path.GetTempPath (), "shots-" + Guid.NewGuid ().ToString ("N"));

	public ScreenshotTests ()
	{
		Directory.CreateDirectory (dir);
		// Relative file writes land in this test's own folder.
		Directory.SetCurrentDirectory (dir);
	}

	public void Dispose ()
	{
		// The working directory is process-wide, so restore it for later tests.
		Directory.SetCurrentDirectory (cwd);
	}

	// width and height from a PNG's IHDR or a JPEG's start-of-frame
	static (int, int) Size (string file)
	{
		byte[] b = File.ReadAllBytes (file);
		// PNG: IHDR stores big-endian width at byte 16, height at byte 20.
		if (b [0] == 0x89)
			return ((b [16] << 24) | (b [17] << 16) | (b [18] << 8) | b [19], (b [20] << 24) | (b [21] << 16) | (b [22] << 8) | b [23]);
		int i = 2;
		// JPEG: skip segments, whose lengths include their own two bytes, until a baseline (C0) or
		// progressive (C2) frame, which stores height before width.
		while (b [i + 1] != 0xC0 && b [i + 1] != 0xC2)
			i += 2 + ((b [i + 2] << 8) | b [i + 3]);
		return ((b [i + 7] << 8) | b [i + 8], (b [i + 5] << 8) | b [i + 6]);
	}

	static void PressK ()
	{
		Host.PressKey (KeyCode.K);
		TestHost.Run (0.5f);
	}

	[Fact]
	public void TheMenuKeyWritesAScreenSizedPng ()
	{
		TestHost.Start ("splash");
		TestHost.Run (4);
		Assert.Equal ("main menu", Application.loadedLevelName);
		PressK ();
		Assert.Equal ((Screen.width, Screen.height), Size ("c:/Screenshots/SteampunkTower_Android_1.png"));
	}

	[Fact]
	public void TheLevelKeyWritesTwoJpgsWithAndWithoutTheGui ()
	{
		TestHost.Start ("game");
		TestHost.Run (4);
		Assert.Equal ("game", Application.loadedLevelName);
		PressK ();
		Assert.Equal ((1600, 900), Size ("c:/Screenshots/SteampunkTower_PC_1600x900_1.jpg"));
		Assert.Equal ((1600, 900), Size ("c:/Screenshots/SteampunkTower_PC_1600x900_No_GUI_1.jpg"));
		Assert.NotNull (GameObject.Find ("btSlow")); // the speed buttons hidden for the shots are back
		Assert.Equal (0, Host.ExceptionCount);
	}
}
