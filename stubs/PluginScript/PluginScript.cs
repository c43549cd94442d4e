// Stand-in for the maker's plugin script (ads, game services, analytics, sharing): each call keeps what it
// was told and prints one line naming it. Made on first use, it lasts as long as the scene.
using System;
using System.Collections.Generic;
using PluginProps;
using UnityEngine;

/// <summary>
/// Nothing reaches a store, ad network or game service; a repeated achievement id is neither kept
/// again nor printed, and each score is printed though only a higher one replaces its board's best.
/// </summary>
public class PluginScript : MonoBehaviour
{
	static PluginScript instance;
	public static PluginScript Instance {
		get {
			if (instance == null) instance = new GameObject("PluginScript").AddComponent<PluginScript>();
			return instance;
		}
	}

	// The package name, a setting of the build.
	public string packageName = "com.example.cups";
	public List<ADController> listAds = new List<ADController> { new ADController { type = AdUserType.BANNER }, new ADController { type = AdUserType.SQUARE } };
	public string googlshare { get { return "https://play.google.com/store/apps/details?id=" + packageName; } }
	public string minipage { get { return "http://m.gamestudio.example/" + packageName; } }

	public bool signedIn;
	public readonly List<string> tracked = new List<string>();
	public readonly HashSet<string> achievements = new HashSet<string>();
	public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	public readonly HashSet<int> ads = new HashSet<int>();
	public readonly List<int> interstitials = new List<int>();
	public readonly List<string> shared = new List<string>();
	public readonly List<string> shown = new List<string>();

	internal static void Say(string line) { Console.WriteLine("[plugin] " + line); }

	public string getPName() { return packageName; }

	public void track(string page)
	{
		tracked.Add(page);
		Say("track " + page);
	}

	public void submitAchievement(string id)
	{
		if (achievements.Add(id)) Say("achievement " + id);
	}

	// Keeps the best score of each board.
	public void submitScore(string board, long score)
	{
		long best;
		if (!scores.TryGetValue(board, out best) || score > best) scores[board] = score;
		Say("score " + board + " " + score);
	}

	public void showPub(int id)
	{
		ads.Add(id);
		Say("show ad " + id + " " + listAds[id].type);
	}

	public void hidePub(int id)
	{
		ads.Remove(id);
		Say("hide ad " + id + " " + listAds[id].type);
	}

	public void share(string text, string title, string subject, string link)
	{
		shared.Add(text);
		Say("share \"" + title + "\" \"" + subject + "\" \"" + text + "\" " + link);
	}

	void Show(string what)
	{
		shown.Add(what);
		Say("show " + what);
	}

	public void showAchievements() { Show("achievements"); }
	public void showLeaderboards() { Show("leaderboards"); }
	public void showMoreGames() { Show("more games"); }
	public void showOtherGames() { Show("other games"); }
	public void showNews() { Show("news"); }
	public void showFacebook(string pageId) { Show("facebook page " + pageId); }
	public void rate() { Show("rate"); }
}
