/*
 * Drives a sign-in toggle menu. loginlogout plays a tap sound and either signs in or signs out
 * through AndroidPlugin.GameServices, and setlogued keeps the logued flag and the menu widgets in
 * step. A sign-in is reflected in the UI only when GameServices_onSignInSucceeded is called back,
 * while a sign-out updates it at once. OnEnable resyncs the menu with the real sign-in state each
 * time it is shown.
 */
using UnityEngine;

public class GooglePlusManager : MonoBehaviour {
	
	public GameObject btnLogin;
	public GameObject btnAchievments;
	public GameObject btnLeaderBoards;
	public UISprite spriteLogin;
	public UISprite spriteAchievments;
	public UISprite spriteLeaderBoards;

	public UILabel labelLogin;
	public UILabel labelAchievments;
	public UILabel labelLeaderBoards;

	public UIEventTrigger eventLogin;
	public UIEventTrigger eventAchievments;
	public UIEventTrigger eventLeaderBoards;

	public UISprite spriteMenu;

	bool logued = false;
	public bool toload = false;

	public Color color_enabled;
	public Color color_disabled;

	void Update() {
	
	}
	/// <summary>
	/// Only requests sign-in, so a failed attempt leaves the menu in its signed-out look.
	/// </summary>
	public void login () {
		AndroidPlugin.GameServices.signIn ();
	}
	
	public void logout () {
		AndroidPlugin.GameServices.signOut ();
		setlogued (false);
		Debug.Log("not logued ! "+AndroidPlugin.GameServices.isSignedIn());

	}
	
	public void GameServices_onSignInSucceeded()
	{
		setlogued (true);
	}
	
	public void OnEnable() {
		setlogued(AndroidPlugin.GameServices.isSignedIn());
	}
	/// <summary>
	/// While signed out, the achievement and leaderboard triggers are disabled and their labels
	/// greyed; the login button stays active so the user can always toggle.
	/// </summary>
	void setlogued(bool b) {
		logued = b;
		eventAchievments.enabled = b;
		eventLeaderBoards.enabled = b;
		labelLeaderBoards.color = b?color_enabled:color_disabled;
		labelAchievments.color = b?color_enabled:color_disabled;
		labelLogin.text = TextManager.translate[b?"Disconnect":"Connect"];
		spriteMenu.spriteName = b?"ICN_GooglePlay_On":"ICN_GooglePlay_Off";


	}

	public void loginlogout() {
		GameSound.instance.ontap();
		if (logued) logout();
		else login();
	}
}
