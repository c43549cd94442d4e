using UnityEngine;
using System.Collections;

public class GameFlow : MonoBehaviour {
	public UIPanel panelContinue;
	public UIPanel panelHome;
	public UIPanel panelHomePause;
	public UIPanel panelIngamePause;
	public UIPanel panelSettings;
	public UIPanel panelGameOver;
	public UIPanel panelIngame;
	public UIPanel panelAbout;
	public UIPanel panelGooglePlus;
	public UIPanel panelAsk4Rate;
	public Game game;
	public facebookUI fbUI;
	public UIPanel fbpanel;
	public float timeAnim;
	public bool acceptClicks = false;
	public enum Screen {
		Home,
		Settings,
		BackHome,
		BackIngame,
		GameOver,
		Ingame,
		About,
		Continue,
		GooglePlus,
		Ask4Rate,
		InFacebook
	}
	public Screen currentstate;
	public IngameHud ingameHud;
	int lastcurrentlvl;
	public System.Collections.Generic.List<GameObject> toremoveifbuy;
	void showAsk4Rate() {
		GameSound.instance.ontap();
		StopAllCoroutines();
		// The panel that Start was fading in goes away under the prompt.
		(lastcurrentlvl == 0 ? panelHome : panelContinue).gameObject.SetActive(false);
		Debug.Log("SHOW ASK4RATE");
		StartCoroutine(showPanel(panelAsk4Rate, Screen.Ask4Rate));
	}
	void hideAsk4Rate() {
		GameSound.instance.ontap();
		OnclickBack();
	}
	void Start() {
		if (!AndroidPlugin.Core.IsAmazon() && PlayerPrefs.GetInt("DontSignInAuto") != 1) {
			if (!AndroidPlugin.GameServices.isSignedIn()) {
				AndroidPlugin.GameServices.signIn();
			}
			PlayerPrefs.SetInt("DontSignInAuto", 1);
		}
		ask4rate.instance.showAsk4Rate = showAsk4Rate;
		ask4rate.instance.hideAsk4Rate = hideAsk4Rate;
		PluginScript.Instance.track("/home");
		Camera cam = NGUITools.GetRoot(gameObject).GetComponentInChildren<Camera>();
		cam.clearFlags = CameraClearFlags.SolidColor;
		cam.clearFlags = CameraClearFlags.Nothing;
		cam.clearFlags = CameraClearFlags.Depth;
		lastcurrentlvl = PlayerPrefs.GetInt("currentlvl");
		game.onGameOver += gameOver;
		game.demo = true;
		game.reset();
		if (lastcurrentlvl == 0) {
			StartCoroutine(showPanel(panelHome, Screen.Home));
		} else {
			StartCoroutine(showPanel(panelContinue, Screen.Continue));
		}
		ask4rate.instance.count();
	}
	IEnumerator showPanel(UIPanel panel, Screen s) {
		panel.gameObject.SetActive(true);
		acceptClicks = false;
		float start = Time.time;
		panel.alpha = 0;
		while (Time.time - start < timeAnim) {
			float f = (Time.time - start) / timeAnim;
			panel.alpha = f;
			yield return 1;
		}
		panel.alpha = 1;
		acceptClicks = true;
		currentstate = s;
	}
	IEnumerator hidePanel(UIPanel panel) {
		acceptClicks = false;
		float start = Time.time;
		while (Time.time - start < timeAnim) {
			float f = (Time.time - start) / timeAnim;
			panel.alpha = 1 - f;
			yield return 1;
		}
		panel.alpha = 0;
		panel.gameObject.SetActive(false);
		acceptClicks = true;
	}
	IEnumerator combine(IEnumerator a, IEnumerator b) {
		while (a.MoveNext()) {
			yield return a.Current;
		}
		while (b.MoveNext()) {
			yield return b.Current;
		}
	}
	public void onclick() {
		GameSound.instance.ontap();
	}
	public void OnclickSettings()
	{
		GameSound.instance.ontap();
		if (acceptClicks) {
			PluginScript.Instance.track("/settings");
			StartCoroutine(combine(hidePanel(panelHome), showPanel(panelSettings, Screen.Settings)));
		}
	}
	public void OnclickBack()
	{
		GameSound.instance.ontap();
		if (!acceptClicks) return;
		switch (currentstate) {
			case Screen.InFacebook:
				fbUI.back();
				break;
			case Screen.Ask4Rate:
				StartCoroutine(combine(hidePanel(panelAsk4Rate), showPanel(panelHome, Screen.Home)));
				break;
			case Screen.BackHome:
				StartCoroutine(combine(hidePanel(panelHomePause), showPanel(panelHome, Screen.Home)));
				break;
			case Screen.GameOver:
				StartCoroutine(combine(hidePanel(panelGameOver), showPanel(panelHome, Screen.Home)));
				break;
			case Screen.Home:
				StartCoroutine(combine(hidePanel(panelHome), showPanel(panelHomePause, Screen.BackHome)));
				break;
			case Screen.Ingame:
				StartCoroutine(combine(hidePanel(panelIngame), showPanel(panelIngamePause, Screen.BackIngame)));
				break;
			case Screen.BackIngame:
				StartCoroutine(combine(hidePanel(panelIngamePause), showPanel(panelIngame, Screen.Ingame)));
				break;
			case Screen.Settings:
				StartCoroutine(combine(hidePanel(panelSettings), showPanel(panelHome, Screen.Home)));
				break;
			case Screen.About:
				StartCoroutine(combine(hidePanel(panelAbout), showPanel(panelSettings, Screen.Settings)));
				break;
			case Screen.Continue:
				StartCoroutine(combine(hidePanel(panelContinue), showPanel(panelHome, Screen.Home)));
				break;
			case Screen.GooglePlus:
				StartCoroutine(combine(hidePanel(panelGooglePlus), showPanel(panelHome, Screen.Home)));
				break;
		}
	}
	public void onGooglePlus() {
		GameSound.instance.ontap();
		PluginScript.Instance.track("/google+");
		StartCoroutine(combine(hidePanel(panelHome), showPanel(panelGooglePlus, Screen.GooglePlus)));
	}
	public void onRetry() {
		GameSound.instance.ontap();
		PluginScript.Instance.track("/retry");
		StartCoroutine(combine(combine(hidePanel(panelGameOver), showPanel(panelIngame, Screen.Ingame)), loadLvl(0)));
	}
	void OnApplicationPause(bool p) {//paused
		PluginScript.Instance.track("/applicationPause/" + p);
		Debug.Log("onclickbackingame " + currentstate);
		if (currentstate == Screen.Ingame) {
			OnclickBack();
			Debug.Log("onclickbackingame");
		}
	}
	public void gotoHome() {
		GameSound.instance.ontap();
		if (acceptClicks) {
			PluginScript.Instance.track("/ingame2home");
			StartCoroutine(combine(hidePanel(panelIngamePause), showPanel(panelHome, Screen.Home)));
			game.demo = true;
		}
	}
	public void onContinue() {
		GameSound.instance.ontap();
		if (acceptClicks) {
			PluginScript.Instance.track("/continue");
			StartCoroutine(combine(combine(hidePanel(panelContinue), showPanel(panelIngame, Screen.Ingame)), loadLvl(lastcurrentlvl)));
		}
	}
	public void onNotContinue() {
		GameSound.instance.ontap();
		PluginScript.Instance.track("/no_continue");
		OnclickBack();
	}
	public void resumePlay() {
		GameSound.instance.ontap();
		PluginScript.Instance.track("/resumePlay");
		OnclickBack();
	}
	public void QuitGame() {
		GameSound.instance.ontap();
		if (acceptClicks) {
			PluginScript.Instance.track("/quitGame");
			Application.Quit();
		}
	}
	public void resumeHome() {
		GameSound.instance.ontap();
		PluginScript.Instance.track("/resumeHome");
		OnclickBack();
	}
	public void OnMoreGames()
	{
		GameSound.instance.ontap();
		PluginScript.Instance.track("/moreGames");
		PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.moreGames");
		PluginScript.Instance.showMoreGames();
	}
	public void OnAchievements()
	{
		GameSound.instance.ontap();
		PluginScript.Instance.showAchievements();
	}
	public void OnLeaderboards()
	{
		GameSound.instance.ontap();
		PluginScript.Instance.showLeaderboards();
	}
	public void OnOtherGames()
	{
		GameSound.instance.ontap();
		PluginScript.Instance.track("/otherGames");
		PluginScript.Instance.showOtherGames();
	}
	public void OnClickFacebook()
	{
		GameSound.instance.ontap();
		if (PluginScript.Instance != null) {
			PluginScript.Instance.track("/Facebook");
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Facebook");
		}
		PluginScript.Instance.showFacebook("YOUR_FACEBOOK_PAGE_ID");
	}
	public void OnClickPrivacyPolicy()
	{
		GameSound.instance.ontap();
		PluginScript.Instance.track("/privacyPolicy");
		Application.OpenURL("http://www.gamestudio.example/privacypolicy/");
	}
	public void OnClickShare()
	{
		GameSound.instance.ontap();
		if (PluginScript.Instance != null) {
			PluginScript.Instance.track("/Share");
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Share");
		}
		string name = TextManager.translate["app_name"];
		string str = TextManager.translate["Share"];
		str = str.Replace("%1s", name);
		str = str.Replace("%2s", PluginScript.Instance.googlshare);
		Debug.Log("str=" + str);
		PluginScript.Instance.share(str,
		                            TextManager.translate["share_title"].Replace("%1$s", name),
		                            TextManager.translate["share_subject"].Replace("%1$s", name),
		                            PluginScript.Instance.minipage);
	}
	public void OnClickNews()
	{
		GameSound.instance.ontap();
		PluginScript.Instance.track("/News");
		PluginScript.Instance.showNews();
	}
	public void OnClickNewsLetter()
	{
		GameSound.instance.ontap();
		PluginScript.Instance.track("/NewsLetter");
		string appid = PluginScript.Instance.getPName();
		string str = "http://m.gamestudio.example/redir.aspx?quid=nl&os=Android&source=" + appid.Substring(appid.LastIndexOf(".") + 1);
		Debug.Log("URL=" + str);
		Application.OpenURL(str);
	}
	public void OnClickAbout()
	{
		GameSound.instance.ontap();
		if (acceptClicks) {
			PluginScript.Instance.track("/About");
			StartCoroutine(combine(hidePanel(panelSettings), showPanel(panelAbout, Screen.About)));
		}
	}
	public void OnClickRemoveAds()
	{
		GameSound.instance.ontap();
		PluginScript.Instance.track("/RemoveAds");
	}
	public void OnClickRestorePurchase()
	{
		GameSound.instance.ontap();
		PluginScript.Instance.track("/RestorePurchase");
	}
	public void OnPlay()
	{
		GameSound.instance.ontap();
		if (acceptClicks) {
			PluginScript.Instance.track("/Play");

			fbUI.close = delegate() {
				StartCoroutine(combine(combine(hidePanel(fbpanel), showPanel(panelIngame, Screen.Ingame)), loadLvl(0)));
			};
			if (!Facebook.Unity.FB.IsLoggedIn) {
				fbUI.connect();
				StartCoroutine(combine(hidePanel(panelHome), showPanel(fbpanel, Screen.InFacebook)));
			} else {
				fbUI.friendsList();
				StartCoroutine(combine(hidePanel(panelHome), showPanel(fbpanel, Screen.InFacebook)));
			}
		}
	}
	void Update() {
		game.acceptClick = currentstate == Screen.Ingame;
		game.paused = currentstate != Screen.Ingame && ! (currentstate == Screen.Home);
		#if (UNITY_ANDROID ||UNITY_EDITOR) && !(UNITY_IPHONE)
		if (acceptClicks && Input.GetKeyDown(KeyCode.Escape)) {
			OnclickBack();
		}
		#endif
	}
	
	public void gameOver() {
		Debug.Log ("GAMEOVER " + ingameHud.currentLvl + ", " + ingameHud.record + ", " + FacebookManager.instance.playerScore);
		if (Facebook.Unity.FB.IsLoggedIn && ingameHud.currentLvl >= FacebookManager.instance.playerScore) {
			fbUI.ShareBest(ingameHud.currentLvl);
			fbUI.close = delegate() {
				StartCoroutine(combine(hidePanel(fbpanel), showPanel(panelGameOver, Screen.GameOver)));
			};
			StartCoroutine(combine(hidePanel(panelIngame), showPanel(fbpanel, Screen.InFacebook)));
		}
		else if (Facebook.Unity.FB.IsLoggedIn && SettingsManager.NGamesDone.val > 2) {
			fbUI.Brag(ingameHud.currentLvl);
			fbUI.close = delegate() {
				StartCoroutine(combine(hidePanel(fbpanel), showPanel(panelGameOver, Screen.GameOver)));
			};
			StartCoroutine(combine(hidePanel(panelIngame), showPanel(fbpanel, Screen.InFacebook)));
		}
		else {
			StartCoroutine(combine(hidePanel(panelIngame), showPanel(panelGameOver, Screen.GameOver)));
		}
	}
	
	public IEnumerator loadLvl(int lvl) {
		game.SwitchBall(lvl / IngameHud.NLVLPERBALL);
		ingameHud.loadgame(lvl);
		yield return 1;
	}
}
