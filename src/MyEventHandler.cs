/*
 * Relays Android plugin callbacks into the scene: app-of-the-day data to the button's AppOfTheDay,
 * sign-in success to GooglePlusManager, and closed interstitials trigger a preload at index 0.
 */
using UnityEngine;

public class MyEventHandler : AndroidPlugin.EventHandler {

	public override void Zalrivia_AppOfTheDayReady(string param) {
		var button = GameObject.Find("NGUIButtonAppOfTheDayAndroid");
		if (button != null) {
			Utils.Child<AppOfTheDay>(button, "Sprite (BTN_text_flatten)").AppOfTheDayReady(param);
		} else {
			Debug.Log("Appofday null");
		}
	}

	public override void GameServices_onSignInSucceeded() {
		var manager = FindObjectOfType<GooglePlusManager>();
		if (manager != null) {
			manager.GameServices_onSignInSucceeded();
		} else {
			Debug.Log("hud2d null");
		}
	}

	public override void Adskit_onInterstitialAdClosed(int index) {
		AndroidPlugin.Adskit.preloadInterstitialAd(0);
	}
}
