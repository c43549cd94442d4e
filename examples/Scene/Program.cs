using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene, loads it, then runs one command a line from standard input and prints
/// what the screen shows after each. "--screenshot" ticks Game.screenshot.
/// </summary>
class Program {
	static void Main(string[] args) {
		var scene = Scene.Build(Array.IndexOf(args, "--screenshot") >= 0);
		scene.Load();
		Host.Frame();
		Console.WriteLine(scene.Describe());
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null) {
			if (line.Trim() == "") continue;
			Console.WriteLine("> " + line);
			try {
				scene.Run(line);
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException) {
				Console.WriteLine("? " + e.Message);
				continue;
			}
			Console.WriteLine(scene.Describe());
		}
		PlayerPrefs.Save();
	}
}
