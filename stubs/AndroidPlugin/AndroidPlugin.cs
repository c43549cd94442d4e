// Stand-in for the maker's Android plugin (ads, game services, store): plain calls that keep what they are told and print it.
using UnityEngine;

namespace AndroidPlugin
{
	// The plugin delivers its events to this object as messages.
	public class EventHandler : MonoBehaviour
	{
		public virtual void Zalrivia_AppOfTheDayReady(string param) { }
		public virtual void GameServices_onSignInSucceeded() { }
		public virtual void Adskit_onInterstitialAdClosed(int index) { }

		internal static void Send(string message)
		{
			var handler = FindObjectOfType<EventHandler>();
			if (handler != null) handler.gameObject.SendMessage(message);
		}
	}

	public static class Core
	{
		// The store setting: false, the Google Play build.
		public static bool amazon = false;
		public static bool IsAmazon() { return amazon; }
	}

	public static class GameServices
	{
		public static bool isSignedIn() { return PluginScript.Instance.signedIn; }

		public static void signIn()
		{
			PluginScript.Instance.signedIn = true;
			PluginScript.Say("signed in");
			EventHandler.Send("GameServices_onSignInSucceeded");
		}

		public static void signOut()
		{
			PluginScript.Instance.signedIn = false;
			PluginScript.Say("signed out");
		}
	}

	public static class Adskit
	{
		public static void preloadInterstitialAd(int index)
		{
			PluginScript.Instance.interstitials.Add(index);
			PluginScript.Say("preload interstitial " + index);
		}
	}
}
