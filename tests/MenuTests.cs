/*
 * Tests cover the menus and what they persist or report: the music and sound settings, the rating
 * prompt, Google Play sign-in, score and achievement submission, ad show and hide, links and
 * plugin events. Several tests launch twice on the same preferences path, since Launch.Start sets
 * PlayerPrefs.path and the values are then read from that file again, to prove a setting lasts
 * across launches. PluginScript.Instance records what was shown, tracked, shared, submitted and
 * which ads are up, and the assertions read those lists.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests {
	static Scene home(string prefs = null) {
		var scene = Launch.Start(prefs);
		scene.Run("wait 1");
		return scene;
	}

	// Whether a sound on the tap channel starts.
	static bool tapSounds() {
		float before = GameSound.instance.untils[1];
		Host.Frame();
		GameSound.instance.ontap();
		return GameSound.instance.untils[1] != before;
	}

	[Fact]
	public void MusicAndSoundSwitchTheirTicksAndSourcesAndLastAcrossLaunches() {
		string prefs = Launch.NewPrefs();
		var scene = home(prefs);
		scene.Run("GameFlow.OnclickSettings");
		scene.Run("wait 1");
		// Turns both music and sound off; each tick and the game's AudioSource must follow, and
		// taps go silent.
		scene.Run("SettingsManager.onClickMusic");
		scene.Run("SettingsManager.onClickSound");
		var settings = scene.Get<SettingsManager>();
		Assert.False(settings.cocheMusics[0].enabled);
		Assert.False(settings.cocheSounds[0].enabled);
		Assert.False(scene.game.GetComponent<AudioSource>().enabled);
		Assert.False(tapSounds());

		// A second launch on the same preferences file must come up with music and sound still
		// off.
		scene = home(prefs);
		settings = scene.Get<SettingsManager>();
		Assert.False(settings.cocheMusics[0].enabled);
		Assert.False(scene.game.GetComponent<AudioSource>().enabled);
		Assert.False(tapSounds());
		scene.Run("SettingsManager.onClickMusic");
		scene.Run("SettingsManager.onClickSound");
		Assert.True(settings.cocheSounds[0].enabled);
		// Turning sound back on saves Sound as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
		Assert.True(scene.game.GetComponent<AudioSource>().enabled);
		Assert.True(tapSounds());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheRatingPromptShowsEveryTenthLaunchUntilNever() {
		// A saved count of 8 gives Home on this launch, and the next launch on the same file shows
		// the prompt.
		string prefs = Launch.Prefs("{\"nask4rate\":8}");
		var scene = home(prefs);
		Assert.Equal(GameFlow.Screen.Home, scene.flow.currentstate);

		scene = home(prefs);
		Assert.Equal(GameFlow.Screen.Ask4Rate, scene.flow.currentstate);
		var rate = scene.Get<ask4rate>();
		// The "never" choice is hidden on the first prompt, and shown on the prompt that comes
		// when 19 is saved.
		Assert.False(rate.never.activeSelf);
		scene.Run("ask4rate.OnYes");
		scene.Run("wait 1");
		Assert.Contains("rate", PluginScript.Instance.shown);
		Assert.Equal(GameFlow.Screen.Home, scene.flow.currentstate);

		PlayerPrefs.SetInt("nask4rate", 19);
		scene = home(prefs);
		rate = scene.Get<ask4rate>();
		Assert.Equal(GameFlow.Screen.Ask4Rate, scene.flow.currentstate);
		Assert.True(rate.never.activeSelf);
		// Ticking "never" and then answering no must keep the launch at 29 on Home instead of
		// prompting again.
		scene.Run("ask4rate.OnCheckBox");
		Assert.True(rate.checkbox.activeSelf);
		scene.Run("ask4rate.OnNo");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.Home, scene.flow.currentstate);

		PlayerPrefs.SetInt("nask4rate", 29);
		scene = home(prefs);
		Assert.Equal(GameFlow.Screen.Home, scene.flow.currentstate);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GooglePlaySignsInOnceAndItsScreenSignsInAndOut() {
		string prefs = Launch.NewPrefs();
		var scene = home(prefs);
		// The first launch signs in to Google Play on its own.
		Assert.True(PluginScript.Instance.signedIn);
		scene.Run("GameFlow.onGooglePlus");
		scene.Run("wait 1");
		var google = scene.Get<GooglePlusManager>();
		Assert.Equal("Disconnect", google.labelLogin.text);
		Assert.True(google.eventAchievments.enabled && google.eventLeaderBoards.enabled);
		Assert.Equal("ICN_GooglePlay_On", google.spriteMenu.spriteName);
		scene.Run("GameFlow.OnAchievements");
		scene.Run("GameFlow.OnLeaderboards");
		Assert.Equal(new[] { "achievements", "leaderboards" }, PluginScript.Instance.shown);

		// Signing out must update the label, the achievement and leaderboard buttons and the icon,
		// and it lasts: the next launch stays signed out until the button is pressed.
		scene.Run("GooglePlusManager.loginlogout");
		Assert.False(PluginScript.Instance.signedIn);
		Assert.Equal("Connect", google.labelLogin.text);
		Assert.False(google.eventAchievments.enabled || google.eventLeaderBoards.enabled);
		Assert.Equal("ICN_GooglePlay_Off", google.spriteMenu.spriteName);

		scene = home(prefs);
		Assert.False(PluginScript.Instance.signedIn);
		scene.Run("GameFlow.onGooglePlus");
		scene.Run("wait 1");
		scene.Run("GooglePlusManager.loginlogout");
		Assert.True(PluginScript.Instance.signedIn);
		Assert.Equal("Disconnect", scene.Get<GooglePlusManager>().labelLogin.text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AWinSubmitsTheWinCountAndUnlocksItsThresholdAndStreak() {
		// With 4 games counted, this win submits 5 as the win score and unlocks the Find5 and
		// Find3row achievements.
		var scene = Launch.Continued(Launch.Prefs("{\"currentlvl\":2,\"currentlifes\":3,\"lastLost\":0,\"GlobalCountGame\":4}"));
		scene.Tap(Launch.BallCup(scene));
		scene.Run("wait 1");
		var plugin = PluginScript.Instance;
		Assert.Equal(5, plugin.scores["com.renrivan.game.Bonneteau.Score1"]);
		Assert.Equal(new[] { "com.renrivan.game.Bonneteau.Find3row", "com.renrivan.game.Bonneteau.Find5" }, plugin.achievements.OrderBy(a => a));
	}

	[Fact]
	public void TheBannerShowsInGameAndTheSquareOnGameOver() {
		var scene = Launch.Start(Launch.Prefs("{\"currentlvl\":3,\"currentlifes\":1}"));
		scene.Run("wait 1");
		// No ad on Home; the banner (0) while playing, the square (1) at game over, and the banner
		// again after Retry.
		Assert.Empty(PluginScript.Instance.ads);
		scene.Run("GameFlow.onContinue");
		Launch.Shuffled(scene);
		Assert.Equal(new[] { 0 }, PluginScript.Instance.ads);
		Launch.Pick(scene, false);
		scene.Run("wait 6");
		Assert.Equal(GameFlow.Screen.GameOver, scene.flow.currentstate);
		Assert.Equal(new[] { 1 }, PluginScript.Instance.ads);
		scene.Run("GameFlow.onRetry");
		scene.Run("wait 1");
		Assert.Equal(new[] { 0 }, PluginScript.Instance.ads);
	}

	[Fact]
	public void AnAdStaysUpUntilItsLastAskerHidesIt() {
		Launch.Start();
		var ads = PluginScript.Instance.ads;
		// Two shows need two hides before the banner goes; a hide with none pending does not count
		// below zero, since one show afterwards brings the banner back.
		AdsManager.showBanner();
		AdsManager.showBanner();
		AdsManager.hideBanner();
		Assert.Contains(0, ads);
		AdsManager.hideBanner();
		Assert.DoesNotContain(0, ads);
		AdsManager.hideBanner();
		AdsManager.showBanner();
		Assert.Contains(0, ads);
		AdsManager.hideBanner();
	}

	[Fact]
	public void WithNoadsSavedTheAdsStayHidden() {
		// With Noads saved, a whole new game shows no ad at all.
		var scene = Launch.Play(Launch.Prefs("{\"Noads\":1}"));
		Assert.Equal(GameFlow.Screen.Ingame, scene.flow.currentstate);
		Assert.Empty(PluginScript.Instance.ads);
	}

	[Fact]
	public void LinksOpenShareAndAreTracked() {
		var scene = home();
		string printed = Launch.Printed(() => {
			// The nine links are pressed in order; tracked also starts with /home from the launch,
			// and only some links show a plugin screen while the others print the address they
			// open.
			foreach (var link in new[] { "OnMoreGames", "OnOtherGames", "OnClickNews", "OnClickNewsLetter", "OnClickPrivacyPolicy", "OnClickFacebook", "OnClickShare", "OnClickRemoveAds", "OnClickRestorePurchase" })
				scene.Run("GameFlow." + link);
		});
		var plugin = PluginScript.Instance;
		Assert.Equal(new[] { "/home", "/moreGames", "/otherGames", "/News", "/NewsLetter", "/privacyPolicy", "/Facebook", "/Share", "/RemoveAds", "/RestorePurchase" }, plugin.tracked);
		Assert.Equal(new[] { "more games", "other games", "news", "facebook page YOUR_FACEBOOK_PAGE_ID" }, plugin.shown);
		Assert.Equal("I'm playing Find the Ball, find the ball under the cups! " + plugin.googlshare, plugin.shared.Single());
		Assert.Contains("com.renrivan.game.Bonneteau.moreGames", plugin.achievements);
		Assert.Contains("[app] open http://m.gamestudio.example/redir.aspx?quid=nl&os=Android&source=cups", printed);
		Assert.Contains("[app] open http://www.gamestudio.example/privacypolicy/", printed);
		Assert.Empty(plugin.ads);
	}

	[Fact]
	public void PluginEventsShowTheAppOfTheDayAndTheSignInAndPreloadTheInterstitial() {
		var scene = home();
		// The app-of-the-day event, given an argument, makes its panel visible.
		scene.Run("MyEventHandler.Zalrivia_AppOfTheDayReady app");
		Assert.True(scene.Get<AppOfTheDay>().gameObject.activeSelf);
		// Closing an interstitial loads the next one, recorded as interstitial 0.
		scene.Run("MyEventHandler.Adskit_onInterstitialAdClosed 2");
		Assert.Equal(new[] { 0 }, PluginScript.Instance.interstitials);

		scene.Run("GameFlow.onGooglePlus");
		scene.Run("wait 1");
		scene.Run("GooglePlusManager.loginlogout");
		// After signing out, the sign-in success event alone turns the button back to Disconnect.
		scene.Run("MyEventHandler.GameServices_onSignInSucceeded");
		Assert.Equal("Disconnect", scene.Get<GooglePlusManager>().labelLogin.text);
		Assert.Empty(Host.errors);
	}
}
