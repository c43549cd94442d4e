using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class FacebookTests {
	// Play, then yes to "play with your friends": the friends' list shows.
	// Requests containing dropped fail, as on a lost network.
	static Scene connected(string dropped = null) {
		// Both collections are static on FacebookManager, so without clearing them the friends and
		// scores loaded in one test would still be there in the next.
		FacebookManager.friendImages.Clear();
		FacebookManager.scoresFB.Clear();
		var scene = Launch.Start();
		scene.Run("wait 1");
		scene.Run("GameFlow.OnPlay");
		scene.Run("wait 1");
		// Set between Play and the yes, so requests made during that answer and after it are
		// checked against the dropped fragment.
		FB.unreachable = dropped;
		scene.Run("facebookUI.onYes");
		scene.Run("wait 1");
		return scene;
	}

	/// <summary>
	/// Runs the commands in order and returns everything printed to the console while they ran.
	/// </summary>
	static string printedBy(Scene scene, params string[] commands) {
		return Launch.Printed(() => {
			foreach (var c in commands) scene.Run(c);
		});
	}

	/// <summary>
	/// Closes the friends' list, then frames until Launch.Shuffled sees the game started, unlocked
	/// and a cup holding the ball.
	/// </summary>
	static void playing(Scene scene) {
		scene.Run("facebookUI.endFriends");
		Launch.Shuffled(scene);
	}

	/// <summary>
	/// Launch.Pick taps the ball's cup for a win, otherwise the next cup along (index % nAlive + 1,
	/// so with 3 cups and the ball under cup 3 it taps cup 1).
	/// </summary>
	static void nextRound(Scene scene, bool win) {
		Launch.Pick(scene, win);
		scene.Run("wait 4");
		// Once the round has led off the Ingame screen, such as to game over or the Facebook
		// dialog, Next is not pressed and no shuffle is awaited.
		if (scene.flow.currentstate != GameFlow.Screen.Ingame) return;
		scene.Run("Game.onNext");
		Launch.Shuffled(scene);
	}

	[Fact]
	public void ConnectingShowsACardForEachFriendWithAScoreAndAsksTheScoresAgain() {
		// The profile lost on the network is asked again until it comes.
		var scene = connected("/me?fields");
		Assert.Null(FacebookManager.instance.userName);
		FB.unreachable = null;
		scene.Run("wait 1");
		Assert.True(FB.IsLoggedIn);
		var facebookManager = FacebookManager.instance;
		Assert.Equal("100001", PlayerPrefs.GetString("FACEBOOK_uid"));
		Assert.True(facebookManager.haveUserPicture);
		Assert.Equal("Alex", facebookManager.userName);
		Assert.Equal(4, FacebookManager.friends.Count);
		var bindings = facebookBindings.instance;
		Assert.Equal(new[] { "Sam Lee", "Kim Park", "Noa Cohen" }, bindings.friends.Select(f => f.name));
		Assert.Equal("Record 5", bindings.friends[1].scoreLabel.text);
		Assert.All(bindings.friends, f => Assert.NotNull(f.texture.mainTexture));
		Assert.Equal("Alex Martin", bindings.me.name);
		Assert.Equal(1, bindings.me.score_i);
		Assert.True(scene.flow.fbUI.friends.activeSelf);

		int asked = 0;
		facebookManager.facebook_ScoreListLoaded += l => asked++;
		// Two score list loads during 21 seconds of waiting show that the scores are asked again
		// while the list is up.
		scene.Run("wait 21");
		Assert.Equal(2, asked);
		Assert.Equal(3, bindings.friends.Count);

		scene.Run("facebookUI.endFriends");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.Ingame, scene.flow.currentstate);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ReachingAFriendsScoreSlidesTheirCardIn() {
		var scene = connected();
		playing(scene);
		var card = facebookFriend.record;
		Assert.False(card.gameObject.activeSelf);
		// Tapping the ball's cup wins the round, which is what brings the card in.
		scene.Tap(Launch.BallCup(scene));
		Launch.Until(() => card.gameObject.activeSelf);
		// The card's x is read when it turns active and again half a second later; a larger x
		// shows it moving in.
		float start = card.transform.localPosition.x;
		scene.Run("wait 0.5");
		Assert.True(card.transform.localPosition.x > start);
		Assert.Equal("Sam Lee", card.nameLabel.text);
		Assert.Equal("Record 2", card.scoreLabel.text);
		// Three more seconds and the card is hidden again.
		scene.Run("wait 3");
		Assert.False(card.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ANewRecordIsPublishedAndTheFriendsPassedAreChallenged() {
		var scene = connected();
		playing(scene);
		// Three wins followed by losses end the game; nextRound stops pressing Next once the
		// screen is no longer Ingame.
		for (int i = 0; i < 3; i++) nextRound(scene, true);
		for (int i = 0; i < 3; i++) nextRound(scene, false);
		var fbUI = scene.flow.fbUI;
		Assert.Equal(GameFlow.Screen.InFacebook, scene.flow.currentstate);
		Assert.Equal("Publish your new record!", fbUI.title.text);

		scene.Run("facebookUI.onYes");
		scene.Run("wait 1");
		Assert.True(FacebookManager.instance.permission_publish_actions);
		var bindings = facebookBindings.instance;
		// Only the friend whose score the new record passed keeps an active card.
		Assert.Equal(new[] { "Sam Lee" }, bindings.friends.Where(f => f.gameObject.activeSelf).Select(f => f.name));
		scene.Run("wait 11");
		// After 11 seconds the posted score has come back as the player's score, 3.
		Assert.Equal(3, FacebookManager.instance.playerScore);

		scene.Run("facebookFriend.OnClick");
		// The challenge to the one friend passed is captured as the request printed to id 100002
		// with the score 3.
		string printed = printedBy(scene, "facebookUI.defyFriends", "wait 1");
		Assert.Contains("to 100002 {\"challenge_score\":3}", printed);
		Assert.Equal(GameFlow.Screen.GameOver, scene.flow.currentstate);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GameOverSignedInSharesARecordBragsOrJustEnds() {
		var scene = connected();
		playing(scene);
		var flow = scene.flow;
		string printed;

		// The publish permission lost on the network: the dialog closes, and answers the next time.
		flow.ingameHud.currentLvl = 2;
		flow.gameOver();
		scene.Run("wait 1");
		// The publish permission request is dropped; the test expects the dialog to close to
		// GameOver rather than wait.
		FB.unreachable = "publish_actions";
		scene.Run("facebookUI.onYes");
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.GameOver, flow.currentstate);
		FB.unreachable = null;

		// At the Facebook score, with no friend passed: the record is posted, then the brag.
		Assert.Empty(facebookBindings.instance.findFriendsBetween(1, 2));
		flow.gameOver();
		scene.Run("wait 1");
		Assert.Equal("Publish your new record!", flow.fbUI.title.text);
		printed = printedBy(scene, "facebookUI.onYes", "wait 1");
		Assert.Contains("POST /me/scores", printed);
		Assert.Contains("[facebook] feed", printed);
		Assert.Equal(GameFlow.Screen.GameOver, flow.currentstate);

		// Below it, once the posted score has come back, after more than two wins in all: the brag.
		scene.Run("wait 11");
		Assert.Equal(2, FacebookManager.instance.playerScore);
		flow.ingameHud.currentLvl = 1;
		SettingsManager.NGamesDone.val = 3;
		flow.gameOver();
		scene.Run("wait 1");
		Assert.Equal("Publish", flow.fbUI.title.text);
		Assert.Contains("I reached level 1 in Find the Ball!", printedBy(scene, "facebookUI.onYes", "wait 1"));

		SettingsManager.NGamesDone.val = 2;
		flow.gameOver();
		scene.Run("wait 1");
		Assert.Equal(GameFlow.Screen.GameOver, flow.currentstate);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FriendsBetweenTwoScoresLeaveBothBoundsOut() {
		connected();
		var bindings = facebookBindings.instance;
		// Bounds are exclusive: 100002 and 100004 each sit on one of the scores 2 and 12, so they
		// appear only once the range is widened to 1..13.
		Assert.Equal(new[] { "100003" }, bindings.findFriendsBetween(2, 12));
		Assert.Equal(new[] { "100002", "100003", "100004" }, bindings.findFriendsBetween(1, 13));
	}

	[Fact]
	public void InviteDisconnectAndTheSignedInButton() {
		var scene = connected();
		var button = scene.Get<facebookLoguedInButton>().GetComponent<UIWidget>();
		scene.Run("facebookUI.endFriends");
		scene.Run("wait 1");
		scene.Run("GameFlow.gotoHome");
		scene.Run("wait 1");
		// The signed-in button is fully visible on Home while logged in, and fades to 0 a second
		// after disconnecting.
		Assert.Equal(1, button.alpha);
		Assert.Contains("[facebook] request \"Play Find the Ball\"", Launch.Printed(() => scene.Run("facebookBindings.onInvite")));

		scene.Run("facebookBindings.disconnect");
		Assert.False(FB.IsLoggedIn);
		// Disconnecting clears the saved uid to an empty string, not removing the key.
		Assert.Equal("", PlayerPrefs.GetString("FACEBOOK_uid"));
		scene.Run("wait 1");
		Assert.Equal(0, button.alpha);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FacebookManagersOtherCallsReachTheServiceAndCallBack() {
		connected();
		var facebookManager = FacebookManager.instance;
		string photo = null;
		facebookManager.uploadAPicture(new Texture2D(8, 8), r => photo = (string)r.ResultDictionary["id"]);
		// The upload's callback runs on the next frame, and it stores the returned photo id used
		// by the feed call below.
		Host.Frame();

		string printed = Launch.Printed(() => {
			facebookManager.feed("", "caption", "https://pictures.example/1.png", "name", "https://game.example/");
			facebookManager.feedWithUploadedPhoto("caption", photo, "name", "https://game.example/");
		});
		Assert.Contains("picture https://pictures.example/1.png", printed);
		Assert.Contains("photo.php?fbid=" + photo, printed);

		bool done = false;
		// The challenge callback also waits for a frame, so done is checked only after Host.Frame.
		printed = Launch.Printed(() => facebookManager.challengeFriends(4, new[] { "100003" }, () => done = true));
		Host.Frame();
		Assert.True(done);
		Assert.Contains("Can you beat level 4 in Find the Ball?", printed);
	}
}
