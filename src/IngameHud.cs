/*
 * Runs the in-game HUD for a play session by subscribing in Start to the Game events. It tracks
 * the current level, lives (at most 3), the level where a life was last lost and the best record,
 * and persists them through PlayerPrefs. loadgame starts a run either fresh at level 0 or from
 * saved lives and lastLost at a given level. onGoodJob counts wins and submits scores and
 * achievements, lose spends a life and either saves or ends the game, and onChangeLvl advances the
 * level, swaps the ball every NLVLPERBALL levels and updates the record. Two coroutines animate
 * banners using game.time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngameHud : MonoBehaviour {

	private bool fst = true;
	/// <summary>
	/// Levels per ball model: level 25 uses ball 25 / 10 = 2.
	/// </summary>
	public const int NLVLPERBALL = 10;
	public UISprite titleSprite;
	public Game game;
	public UILabel title;
	public UILabel currentScore;
	public UISprite life1;
	public UISprite life2;
	public UISprite life3;

	public UISprite playButton;
	public UISprite playButton2;
	public int lifes_i;
	/// <summary>
	/// currentLvl - lastLost is the number of levels since the last lost life, used for the streak
	/// achievements.
	/// </summary>
	public int lastLost;

	public int currentLvl;

	public Transform anchorplay;
	/// <summary>
	/// Zero-based level index; it is always shown as record + 1.
	/// </summary>
	public int record;
	public bool battu;

	public UILabel ballLabel;

	public void OnEnable() {
		if (facebookFriend.record != null) facebookFriend.record.gameObject.SetActive(false);
		AdsManager.showBanner();
	}

	public void OnDisable() {
		AdsManager.hideBanner();
	}
	
	// Update is called once per frame
	public void Update () {
		// Pulse factor swings between 1 - 1/15 and 1 + 1/15, so the 200 px button runs from
		// roughly 186 to 213 px.
		float f = 1+Mathf.Sin(game.time*5)/15;
		playButton.width = (int) (200 * f);
		playButton.height = (int) (200 * f);

		// pixelSizeAdjustment converts screen pixels to UIRoot units, which places the button at
		// the horizontal centre.
		playButton.transform.localPosition = new Vector3(NGUITools.GetRoot(this.gameObject).GetComponent<UIRoot>().pixelSizeAdjustment*Screen.width/2, anchorplay.localPosition.y+10, 0 );

	}

	public void Start() {
		game.onReset += reset;
		game.onHarder += () => onChangeLvl(currentLvl+1);
		game.onStartShuffle += onStartShuffle;
		game.onGoodJob += onGoodJob;
		game.onLose += lose;
		game.onChangeBall += onChangeBall;
		playButton.enabled = false;
		playButton2.enabled = false;


	}

	public void loadgame(int lvltoSet) {
		game.demo = false;
		game.reset();
		battu = false;
		// The record is read from PlayerPrefs only on the first load; after that the in-memory
		// value is kept current by onChangeLvl.
		if (fst) {
			fst = false;
			record = PlayerPrefs.GetInt("record");		
		}
		// With no record yet, battu starts true, so no "record beaten" banner is shown during a
		// first run.
		if (record == 0) battu = true;

		if (lvltoSet==0) {
			game.setLvl(0);
			lifes_i = 3;
			lastLost = 0;
		}else {
			lifes_i = PlayerPrefs.GetInt("currentlifes");
			lastLost = PlayerPrefs.GetInt("lastLost");
			// Saved lives outside 1..3, such as the 0 written on game over, fall back to a full 3.
			if (lifes_i <= 0 || lifes_i > 3) lifes_i = 3;
			Debug.Log("CHARGEMENT DE LA PARTIE : "+lvltoSet+" "+lifes_i);
			currentLvl = lvltoSet;
			game.setLvl(lvltoSet);
			game.SwitchBall(currentLvl/NLVLPERBALL);
			changeTexts();
		}
					
		// record + 1 turns the zero-based index into the level number shown.
		if (record != 0) StartCoroutine(show(string.Format(
			TextManager.translate["Record {0:D}"], record+1)));
		
	}

	void onGoodJob() {

		if (game.demo) return;


		SettingsManager.NGamesDone.val++;
		PluginScript.Instance.submitScore("com.renrivan.game.Bonneteau.Score1",SettingsManager.NGamesDone.val);

		if (SettingsManager.NGamesDone.val >= 5)
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Find5");

		if (SettingsManager.NGamesDone.val >= 20)
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Find20");

		if (SettingsManager.NGamesDone.val >= 50)
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Find50");

		if (SettingsManager.NGamesDone.val >= 100)
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Find100");


		if (SettingsManager.NGamesDone.val >= 500)
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Find500");


		// Exact equality makes each streak achievement fire only when the gap hits that value,
		// e.g. lastLost 4 and currentLvl 7 gives 3.
		if (currentLvl - lastLost == 1)
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Find1");

		if (currentLvl - lastLost == 3)
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Find3row");

		if (currentLvl - lastLost == 10)
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Find10row");


		if (currentLvl - lastLost == 20)
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Find20row");

		if (currentLvl - lastLost == 50)
			PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Find50row");



		playButton.enabled = true;
		playButton2.enabled = true;
	}
	void onStartShuffle() {
		if (game.demo) return;
		playButton.enabled = false;
		playButton2.enabled = false;
	}

	void lose() {
		if (game.demo) return;
		PluginScript.Instance.track("/LostLife/"+currentLvl);
		lifes_i--;
		lastLost = currentLvl;
		// On the last life the saved progress is zeroed so the next resume starts fresh; otherwise
		// lives and lastLost are saved for resuming.
		if (lifes_i <= 0)
		{
			
			game.gameOver();
			PlayerPrefs.SetInt("currentlvl",0);
			PlayerPrefs.SetInt("currentlifes",0);
			PlayerPrefs.SetInt("lastLost",0);
			PlayerPrefs.Save();
		}
		else {
			save();
			changeTexts();

			playButton.enabled = true;
			playButton2.enabled = true;
			
		}
	}

	void reset() {
		if (game.demo) return;
		Debug.Log("RESET LIFES I");
		lifes_i = 3;
		// onChangeLvl(0) also switches back to ball 0, and it skips save because i is 0.
		onChangeLvl(0);
	}

	void onChangeBall(int n) {
		if (!game.paused) StartCoroutine(show2(game.ballModels[n].name));
	}
	

	void save() {
		Debug.Log("SAVE "+lifes_i);
		PlayerPrefs.SetInt("currentlvl",currentLvl);
		PlayerPrefs.SetInt("lastLost",lastLost);
		PlayerPrefs.SetInt("currentlifes",lifes_i);
		PlayerPrefs.Save();
	}

	void onChangeLvl(int i) {
		// Runs before the demo check, so the score display updates in demo games too.
		facebookBindings.instance.showUserScore(i+1);
		if (game.demo) return;
		// Levels 0, 10, 20… switch ball; the ball achievement is sent for balls 1 to 11, i.e.
		// levels 10 to 110.
		if (i%NLVLPERBALL == 0) {
			int j = i / NLVLPERBALL;
			game.SwitchBall(j);
			if (j > 0 && j <= 11) PluginScript.Instance.submitAchievement("com.renrivan.game.Bonneteau.Ball"+j);
		}
		game.setLvl(i);
		Debug.Log("change lvl "+i);

		currentLvl = i;
		if (game.demo) return;

		if (i != 0) save();


		// Entering level 5 with record 3 sets record to 4 and shows 5; battu limits the banner to
		// once per run.
		if (currentLvl-1 > record) {
			 record = currentLvl-1;
			if (!battu)
			if (currentLvl != 0)
				StartCoroutine(show(string.Format(TextManager.translate["Record Battu : {0:D}"],record+1)));
			battu = true;
			PlayerPrefs.SetInt("record", record);
			PlayerPrefs.Save();
		}

		changeTexts();
	}

	/// <summary>
	/// Fades the ball-name label in over 0.5 s, holds it for 1 s, then fades it out over 0.5 s, all
	/// timed on game.time.
	/// </summary>
	IEnumerator show2(string s) {		
		ballLabel.text = s;
		float start = game.time;
		float timeshow = 0.5f;
		float timewait = 1f;

		ballLabel.alpha = 0;
		ballLabel.enabled = true;

		while (game.time - start < timeshow) {
			float f = (game.time-start)/timeshow
				;
			ballLabel.alpha = f;
			yield return 1;
		}
		ballLabel.alpha = 1;
		start = game.time;
		

		while (game.time - start < timewait) {
			yield return 1;
		}
		start = game.time;
		
		while (game.time - start < timeshow) {
			float f = (game.time-start)/timeshow;
			ballLabel.alpha = 1-f;
			yield return 1;
		}

		ballLabel.enabled = false;
	}


	
	
	/// <summary>
	/// Slides the title sprite down from one sprite height above y = screenHeight/2 into place over
	/// 0.5 s, holds it for 4 s, slides it back up, and then hides it.
	/// </summary>
	IEnumerator show(string s) {		
		title.text = s;
		titleSprite.enabled = true;
		title.enabled = true;
		float start = game.time;
		float h = titleSprite.localSize.y;	
		float screenHeight = NGUITools.FindInParents<UIRoot>(gameObject).activeHeight;
		
		float timeshow = 0.5f;
		float timewait = 4f;
		while (game.time - start < timeshow) {
			float f = (game.time-start)/timeshow;
			titleSprite.transform.localPosition = new Vector3(0, screenHeight/2 + h*(1-f), 0);
			yield return 1;
		}
		start = game.time;

		while (game.time - start < timewait) {
			yield return 1;
		}
		start = game.time;
		
		
		while (game.time - start < timeshow) {
			float f = (game.time-start)/timeshow;			
			titleSprite.transform.localPosition = new Vector3(0, screenHeight/2 + h*f, 0);
			yield return 1;
		}
		titleSprite.transform.localPosition = new Vector3(0, screenHeight/2 + h, 0);
		titleSprite.enabled = false;
		
	}
	
	void changeTexts()
	{
		currentScore.text = string.Format(TextManager.translate["Level: {0:D}"], currentLvl+1 );
		string Son = "SPR_ingame_hud_greendot";
		string Soff = "SPR_ingame_hud_reddot";

		// Dots fill from life3: with 2 lives, life3 and life2 are green and life1 is red.
		life3.spriteName = lifes_i >= 1 ? Son : Soff;
		life2.spriteName = lifes_i >= 2 ? Son : Soff;
		life1.spriteName = lifes_i >= 3 ? Son : Soff;

	}
}
