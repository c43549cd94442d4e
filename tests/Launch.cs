using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A launch of the game as the start makes it: the scene unloaded, the preferences file chosen, the
/// scene built and loaded, one frame run.
/// </summary>
static class Launch {
	public static string NewPrefs() {
		return Path.Combine(Directory.CreateTempSubdirectory("cups").FullName, "prefs.json");
	}

	public static string Prefs(string json) {
		string path = NewPrefs();
		File.WriteAllText(path, json);
		return path;
	}

	// A tap on the cup holding the ball, or on the next one.
	public static void Pick(Scene scene, bool right) {
		scene.Tap(right ? BallCup(scene) : BallCup(scene) % scene.game.nAlive + 1);
	}

	public static Scene Start(string prefs = null, bool screenshot = false) {
		Host.Reset();
		PlayerPrefs.path = prefs ?? NewPrefs();
		var scene = Scene.Build(screenshot);
		scene.Load();
		Host.Frame();
		return scene;
	}

	// Frames until the condition holds, for at most the given seconds of game time.
	public static void Until(Func<bool> condition, float seconds = 30) {
		for (float t = 0; !condition(); t += Host.step) {
			Assert.True(t < seconds, "timed out");
			Host.Frame();
		}
	}

	// A launch, then a new game from Home.
	public static Scene Play(string prefs = null) {
		var scene = Start(prefs);
		scene.Run("wait 1");
		NewGame(scene);
		return scene;
	}

	// From Home through Play and "no" to Facebook, to the end of the first shuffle.
	public static void NewGame(Scene scene) {
		scene.Run("GameFlow.OnPlay");
		scene.Run("wait 1");
		scene.Run("facebookUI.onNo");
		Shuffled(scene);
	}

	// A saved game continued from the Continue screen, to the end of its first shuffle.
	public static Scene Continued(string prefs) {
		var scene = Start(prefs);
		scene.Run("wait 1");
		scene.Run("GameFlow.onContinue");
		Shuffled(scene);
		return scene;
	}

	public static void Shuffled(Scene scene) {
		Until(() => scene.game.started && !scene.game.locked && Gobelet.hasBall != null);
	}

	public static int BallCup(Scene scene) {
		return scene.CupsFromLeft().IndexOf(Gobelet.hasBall) + 1;
	}

	// What the stand-ins print while the action runs.
	public static string Printed(Action action) {
		var printed = new StringWriter();
		var stdout = Console.Out;
		Console.SetOut(printed);
		try {
			action();
		} finally {
			Console.SetOut(stdout);
		}
		return printed.ToString();
	}
}
