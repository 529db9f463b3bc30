// Starts a scene as the player does, on a clean engine with its own temporary data folders.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public static class TestHost
{
	public static void Start (string scene)
	{
		// Statics outlive a test, so engine state and Splash flags are cleared before each start.
		Host.Reset ();
		Splash.loadGame = false;
		Splash.loadCongrat = false;
		// A new folder per start keeps earlier saves from changing the scene.
		string dir = Path.Combine (Path.GetTempPath (), "tower-tests-" + Guid.NewGuid ().ToString ("N"));
		Host.PersistentDataPath = Path.Combine (dir, "saves");
		Host.DataPath = Path.Combine (dir, "data");
		Directory.CreateDirectory (Host.PersistentDataPath);
		Directory.CreateDirectory (Host.DataPath);
		Program.RegisterScenes ();
		Host.LoadScene (scene);
	}

	// runs frames for that many seconds of game time at the player's frame rate
	public static void Run (float seconds)
	{
		for (float t = 0; t < seconds; t += Commands.frame)
			Host.Step (Commands.frame);
	}
}
