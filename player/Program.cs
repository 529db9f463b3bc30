// The start: does the Unity player's part. It registers a builder for each scene the game loads, starts at "splash"
// (or at the scene named by the second argument), runs frames and feeds input from a command file or standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void RegisterScenes ()
	{
		Host.RegisterScene ("splash", SplashScene.Build);
		Host.RegisterScene ("main menu", MenuScene.Build);
		Host.RegisterScene ("game", GameScene.Build);
		Host.RegisterScene ("fon1", GameScene.BuildFon1);
		Host.RegisterScene ("game to main menu", GameScene.BuildGameToMainMenu);
		Host.RegisterScene ("congratulations", GameScene.BuildCongratulations);
	}

	public static int Main (string[] args)
	{
		RegisterScenes ();
		Host.LoadScene (args.Length > 1 ? args [1] : "splash");
		TextReader input = args.Length > 0 && args [0] != "-" ? File.OpenText (args [0]) : Console.In;
		string line;
		while ((line = input.ReadLine ()) != null) {
			line = line.Trim ();
			if (line.Length > 0 && !line.StartsWith ("#"))
				Commands.Run (line, Console.Out);
		}
		Console.WriteLine ("exceptions: " + Host.ExceptionCount);
		return Host.ExceptionCount == 0 ? 0 : 1;
	}
}
