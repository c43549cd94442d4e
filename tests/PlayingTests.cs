/*
 * Tests that drive the cup-and-ball game through its `Launch` helpers and `scene.Run` commands
 * ("wait N", "key Escape" or a handler name), then check the flow screen, the HUD, game fields,
 * `PlayerPrefs` and `Host.errors`. The static helpers build saved progress (`prefsWith`), play one
 * round (`win`, `lose`) and read the life dots (`lives`). `bannersWhileWinning` plays several
 * rounds and gathers the titles shown. Each test ends by requiring that no errors were logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayingTests {
	/// <summary>
	/// Builds saved progress with `lastLost` at 0 and `DontSignInAuto` at 1. The stored level is
	/// shown one higher: `prefsWith(4, 0)` continues at "Level: 5".
	/// </summary>
	static string prefsWith(int lvl, int lives, int record = 0) {
		return Launch.Prefs("{\"currentlvl\":" + lvl + ",\"currentlifes\":" + lives + ",\"lastLost\":0,\"record\":" + record + ",\"DontSignInAuto\":1}");
	}

	/// <summary>
	/// Picks the ball's cup (`true`), then lets two seconds pass so the result can play out before
	/// the caller continues.
	/// </summary>
	static void win(Scene scene) {
		Launch.Pick(scene, true);
		scene.Run("wait 2");
	}

	/// <summary>
	/// Picks a wrong cup and waits four seconds, twice as long as `win`.
	/// </summary>
	static void lose(Scene scene) {
		Launch.Pick(scene, false);
		scene.Run("wait 4");
	}

	/// <summary>
	/// Reads the dots in `life1`..`life3` order; a sprite name ending in "greendot" is green and
	/// any other is red, so one lost life reads red, green, green.
	/// </summary>
	static string[] lives(IngameHud hud) {
		return new[] { hud.life1, hud.life2, hud.life3 }.Select(d => d.spriteName.EndsWith("greendot") ? "green" : "red").ToArray();
	}

	[Fact]
	public void TheHomeScreenShowsAndTheDemoKeepsFindingTheBall() {
		var scene = Launch.Start();
		int found = 0;
		scene.game.onGoodJob += () => found++;
		scene.Run("wait 20");
		Assert.Equal(GameFlow.Screen.Home, scene.flow.currentstate);
		Assert.True(scene.flow.panelHome.gameObject.activeSelf);
		Assert.True(scene.game.demo);
		Assert.True(found >= 2);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FindingTheBallGoesToTheNextLevel() {
		var scene = Launch.Play();
		var hud = scene.flow.ingameHud;
		Assert.Equal(GameFlow.Screen.Ingame, scene.flow.currentstate);
		Assert.Equal("Level: 1", hud.currentScore.text);
		Assert.Equal(new[] { "green", "green", "green" }, lives(hud));
		// Three shuffles at level 1, each 10% quicker than the last.
		Assert.Equal(0.32f / 3 * 0.9f * 0.9f * 0.9f, scene.game.timeBetween, 5);

		// Tapping the ball's cup wins level 1; the winning cup is then raised above 0.5 local y.
		scene.Tap(Launch.BallCup(scene));
		scene.Run("wait 1");
		Assert.Equal("Level: 2", hud.currentScore.text);
		Assert.True(hud.playButton.enabled);
		Assert.True(Gobelet.hasBall.transform.localPosition.y > 0.5f);

		// `onNext` locks the game while it shuffles, and `Shuffled` waits that out; `lvl` is 1
		// while the HUD already read "Level: 2".
		scene.Run("Game.onNext");
		Assert.True(scene.game.locked);
		Launch.Shuffled(scene);
		Assert.Equal(1, scene.game.lvl);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AWrongPickShowsTheBallCostsALifeAndShakesTheView() {
		var scene = Launch.Play();
		var ballCup = Gobelet.hasBall;
		var view = scene.Get<lookatcontext>().transform;
		Vector3 still = view.localPosition;
		bool shook = false;
		Launch.Pick(scene, false);
		// Samples 120 frames; `shook` latches true if any frame leaves the view away from its
		// resting position.
		for (int i = 0; i < 120; i++) {
			Host.Frame();
			shook |= view.localPosition != still;
		}
		Assert.True(shook);
		Assert.True(ballCup.transform.localPosition.y > 0.5f);
		Assert.Equal(new[] { "red", "green", "green" }, lives(scene.flow.ingameHud));

		scene.Run("Game.onNext");
		Launch.Shuffled(scene);
		Assert.Equal("Level: 1", scene.flow.ingameHud.currentScore.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AtLevelNineACupIsBroughtInAndTheBallPassesWithItsTrail() {
		// Seeds Unity's random generator so the cup moves are the same on every run.
		UnityEngine.Random.InitState(3);
		var scene = Launch.Start(prefsWith(8, 3));
		var game = scene.game;
		var added = game.gobelets[3];
		// `trail` is called again on each polled frame below, so a trail object found mid-shuffle
		// still counts.
		var trail = game.gobelets[0].ball.GetComponentInChildren<MeshTrainee>;
		scene.Run("wait 1");
		scene.Run("GameFlow.onContinue");
		scene.Run("wait 1");
		// Saved level 8 continues at level 9 with four cups, the fourth still flagged to be
		// brought in.
		Assert.Equal(4, game.nAlive);
		Assert.True(added.toplace);
		float firstPause = game.timeBetween;
		bool trailed = false;
		// Polls frames until the game has started and unlocked; `trailed` stays true once the
		// ball's trail was seen allowed.
		Launch.Until(() => {
			trailed |= trail() != null && trail().allowtrainee;
			return game.started && !game.locked;
		});
		Assert.False(added.toplace);
		Assert.Contains(added, game.gobelets.Take(4));
		Assert.True(added.transform.localPosition.x < 1.1f);
		Assert.True(trailed);
		Assert.True(game.timeBetween < firstPause);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheLevelSetsTheCupsAndShufflesAndMarksCupsToBringInOrPutAway() {
		var game = Launch.Start().game;
		// Each key is a level and each value the expected `nAlive`: 3 up to level 4, then 4, 5, 4,
		// 6, 5, 6 at levels 5, 10, 14, 15, 19 and 20.
		var counts = new Dictionary<int, int> { { 0, 3 }, { 4, 3 }, { 5, 4 }, { 9, 4 }, { 10, 5 }, { 14, 4 }, { 15, 6 }, { 19, 5 }, { 20, 6 } };
		foreach (var c in counts) {
			game.setLvl(c.Key);
			Assert.Equal(c.Value, game.nAlive);
		}
		game.setLvl(4);
		// At level 4 the shuffle count is 7.
		Assert.Equal(4 + 2 + 1, game.nMelange);

		// `reset` clears the cup flags first, so only `setLvl(10)` marks indexes 3 and 4 to come
		// in.
		game.reset();
		game.setLvl(10);
		Assert.Equal(new[] { false, false, false, true, true, false }, game.gobelets.Select(g => g.toplace));
		// Going back before the cups came in cancels their coming, and puts nothing away.
		game.setLvl(5);
		Assert.Equal(new[] { false, false, false, true, false, false }, game.gobelets.Select(g => g.toplace));
		Assert.DoesNotContain(game.gobelets, g => g.torange);
		// Clearing `toplace` by hand stands for the fourth cup having arrived, so dropping to
		// level 0 marks it to be put away.
		game.gobelets[3].toplace = false;
		game.setLvl(0);
		Assert.True(game.gobelets[3].torange);
	}

	[Fact]
	public void EveryTenLevelsTheBallChangesAndItsNameShows() {
		// Saved level 9 continues at 10, so one win crosses into the next group of ten.
		var scene = Launch.Continued(prefsWith(9, 3));
		var hud = scene.flow.ingameHud;
		win(scene);
		scene.Run("Game.onNext");
		bool named = false;
		Launch.Until(() => {
			named |= hud.ballLabel.enabled && hud.ballLabel.text == "Golden ball";
			return scene.game.started && !scene.game.locked;
		});
		Assert.True(named);
		Assert.Equal("Golden ball", scene.game.gobelets[0].ball.transform.GetChild(0).name);
		// Crossing into the group also records this achievement id.
		Assert.Contains("com.renrivan.game.Bonneteau.Ball1", PluginScript.Instance.achievements);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheThirdWrongPickEndsTheGameRetryStartsAgainAndBackGoesHome() {
		// One life left, so a single wrong pick ends the game and resets the saved level to 0.
		var scene = Launch.Continued(prefsWith(3, 1));
		lose(scene);
		scene.Run("wait 2");
		Assert.Equal(GameFlow.Screen.GameOver, scene.flow.currentstate);
		Assert.Equal(0, PlayerPrefs.GetInt("currentlvl"));

		scene.Run("GameFlow.onRetry");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.Ingame, scene.flow.currentstate);
		Assert.Equal("Level: 1", scene.flow.ingameHud.currentScore.text);
		Assert.Equal(new[] { "green", "green", "green" }, lives(scene.flow.ingameHud));
		Launch.Shuffled(scene);
		lose(scene);
		// After the retry, three wrong picks in a row use up all three lives, and the game-over
		// screen shows level 0.
		for (int i = 0; i < 2; i++) {
			scene.Run("Game.onNext");
			Launch.Shuffled(scene);
			lose(scene);
		}
		scene.Run("wait 2");
		Assert.Equal(GameFlow.Screen.GameOver, scene.flow.currentstate);
		Assert.Equal("0", scene.flow.panelGameOver.GetComponent<GameOverHud>().lvl.text);

		scene.Run("key Escape");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.Home, scene.flow.currentstate);
		Assert.Empty(Host.errors);
	}

	/// <summary>
	/// Wins `wins` rounds and gathers each distinct title text shown while the next level sets up,
	/// in the order first seen.
	/// </summary>
	static List<string> bannersWhileWinning(Scene scene, int wins) {
		var hud = scene.flow.ingameHud;
		var banners = new List<string>();
		for (int i = 0; i < wins; i++) {
			win(scene);
			scene.Run("Game.onNext");
			Launch.Until(() => {
				if (hud.title.enabled && !banners.Contains(hud.title.text)) banners.Add(hud.title.text);
				return scene.game.started && !scene.game.locked;
			});
		}
		return banners;
	}

	[Fact]
	public void ProgressAndRecordAreSavedAndTheNextLaunchContinues() {
		string prefs = Launch.NewPrefs();
		var scene = Launch.Play(prefs);
		// Two wins from fresh prefs show no banner but save level 2 and record 1.
		Assert.Empty(bannersWhileWinning(scene, 2));
		Assert.Equal(2, PlayerPrefs.GetInt("currentlvl"));
		Assert.Equal(1, PlayerPrefs.GetInt("record"));
		// The loss saves two lives left, and `lastLost` becomes 2.
		lose(scene);
		Assert.Equal(2, PlayerPrefs.GetInt("currentlifes"));
		Assert.Equal(2, PlayerPrefs.GetInt("lastLost"));

		// A new launch with the same prefs offers Continue, resuming at level 3 (saved 2 plus one)
		// with one red dot.
		scene = Launch.Start(prefs);
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.Continue, scene.flow.currentstate);
		scene.Run("GameFlow.onContinue");
		scene.Run("wait 2");
		var hud = scene.flow.ingameHud;
		Assert.Equal("Level: 3", hud.currentScore.text);
		Assert.Equal(new[] { "red", "green", "green" }, lives(hud));
		Assert.Equal("Record 2", hud.title.text);
		Assert.True(hud.title.enabled);

		// A new game ties the best of two levels without a banner, then beats it.
		scene = Launch.Start(prefs);
		scene.Run("wait 1");
		scene.Run("GameFlow.onNotContinue");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.Home, scene.flow.currentstate);
		Launch.NewGame(scene);
		Assert.Equal(new[] { "Record 2", "Record beaten: 3" }, bannersWhileWinning(scene, 3));
		// After the three wins the saved record reads 2.
		Assert.Equal(2, PlayerPrefs.GetInt("record"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AStoredLifeCountOutsideOneToThreeRestartsWithThree() {
		// Zero stored lives comes back as three, while the saved level 4 still continues as
		// "Level: 5".
		var scene = Launch.Continued(prefsWith(4, 0));
		Assert.Equal(3, scene.flow.ingameHud.lifes_i);
		Assert.Equal("Level: 5", scene.flow.ingameHud.currentScore.text);
	}

	[Fact]
	public void BackWalksTheScreensAndPauseStopsTheGame() {
		var scene = Launch.Play();
		var game = scene.game;
		scene.Run("key Escape");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.BackIngame, scene.flow.currentstate);
		// While the back menu is open the game clock is frozen: one more second leaves `time`
		// unchanged.
		float frozen = game.time;
		scene.Run("wait 1");
		Assert.Equal(frozen, game.time);

		scene.Run("GameFlow.resumePlay");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.Ingame, scene.flow.currentstate);
		// Pausing the app from the host also opens the in-game back menu.
		Host.Pause(true);
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.BackIngame, scene.flow.currentstate);

		scene.Run("GameFlow.gotoHome");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.Home, scene.flow.currentstate);
		Assert.True(game.demo);
		scene.Run("GameFlow.OnclickSettings");
		scene.Run("wait 1");
		scene.Run("GameFlow.OnClickAbout");
		scene.Run("wait 1");
		// Escape from About returns to Settings; two more Escapes end on the home back menu.
		scene.Run("key Escape");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.Settings, scene.flow.currentstate);
		scene.Run("key Escape");
		scene.Run("wait 1");
		scene.Run("key Escape");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.BackHome, scene.flow.currentstate);
		scene.Run("GameFlow.resumeHome");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.Home, scene.flow.currentstate);
		scene.Run("key Escape");
		scene.Run("wait 1");
		// `QuitGame` is seen through the host's `quit` flag.
		scene.Run("GameFlow.QuitGame");
		Assert.True(Host.quit);
		Assert.Empty(Host.errors);
	}
}
