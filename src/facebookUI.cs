/*
 * Drives the Facebook prompt and friends panels. connect, Brag and ShareBest fill the shared
 * dialog and store the action onYes will run in onYes_; close is invoked whenever a flow ends.
 * While enpause is set, button handlers return early and Update pulses the panel alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class facebookUI : MonoBehaviour {
	public GameObject simpleDialog;
	public GameObject friends;
	public UILabel text;
	public UILabel title;
	public UILabel friendsTitle;
	/// <summary>
	/// While true, button handlers ignore input until a FacebookManager callback clears it.
	/// </summary>
	bool enpause = false;

	/// <summary>
	/// Starts as an empty action, so Invoke never meets null unless a caller assigns null.
	/// </summary>
	public System.Action close = ()=>{};
	System.Action onYes_ = ()=>{};

	public UIPanel p;

	public void back(){
		if( !enpause ){
			close.Invoke ();
		}
	}
	public void connect(){
		Debug.Log ("facebookUI Connect");
		if( enpause )return;
		if( FB.IsLoggedIn ){
			friendsList();
		}else{
			title.text= TextManager.translate["Connect"];
			text.text = TextManager.translate ["Do you want to play with your friends ?"];
			simpleDialog.SetActive( true );
			friends.SetActive( false );
			onYes_ = ()=>{
				enpause = true;
				// On success the friends list shows at once, but input stays blocked for two more
				// frames through nextFrame. On failure the flow closes.
				FacebookManager.instance.connect(()=>{
					nextFrame(()=>{
						enpause = false;
					});
					friendsList();
				},()=>{ 
					enpause = false;
					Debug.Log ("fail, Close & run game !");
					close.Invoke ();
				});
			};
		}
	}
	public void friendsList(){
		Debug.Log ("facebookUI friendsList");
		simpleDialog.SetActive( false );
		friends.SetActive( true );
	}
	public void Brag( int score ){
		if( enpause )return;
		simpleDialog.SetActive( true );
		friends.SetActive( false );
		title.text = TextManager.translate ["Publish"];
		text.text = TextManager.translate ["Do you want to share your score with your friends ?"];
		onYes_ = ()=>{
			FacebookManager.instance.bragMyScore( score, ()=>{
				close.Invoke ();
				enpause = false;
			});
		};
	}

	public void ShareBest( int score ){
		if( enpause )return;

		simpleDialog.SetActive( true );
		friends.SetActive( false );

		title.text = TextManager.translate ["Publish your new record !"];
		text.text = TextManager.translate ["Do you want to share your best score with your friends ?"];

		// Friends scoring between the stored score and the new one are found now, before the yes
		// handler overwrites me.score.
		int myLastScore = facebookBindings.instance.me.score_i;
		var defeated= facebookBindings.instance.findFriendsBetween( myLastScore,score );
		onYes_ = ()=>{
			enpause = true;

			Debug.Log ("YES !"+facebookBindings.instance);
			Debug.Log ("YES ! me"+facebookBindings.instance.me);
			facebookBindings.instance.me.score = score;

			Debug.Log ("YES ! FacebookManager.instance=" + FacebookManager.instance);

			FacebookManager.instance.postHighScore( score, ()=>{

				// With no defeated friends, the score is bragged and the flow closes. Otherwise
				// the friends panel is filtered to the defeated ones.
				if( defeated.Count == 0 ){
					FacebookManager.instance.bragMyScore ( score, () => {
						enpause = false;
						close.Invoke();
					});

				}else{
					nextFrame(()=>{
						enpause = false;
					});
					Debug.Log ("simple dialogue = " + simpleDialog);
					simpleDialog.SetActive(false);
					friends.SetActive(true);
					Debug.Log ("simple dialogue = " + friendsTitle);
					friendsTitle.text = TextManager.translate ["You just defeat this friends !"];
					facebookBindings.instance.filter( defeated) ;


				}

			},()=>{
				enpause = false;
				close.Invoke();
			});

		};
	}
	public void onYes(){
		if( enpause )return;
		onYes_.Invoke ();
	}
	public void onNo(){
		if( enpause )return;
		close.Invoke ();
	}
	public void endFriends(){
		if( enpause )return;
		close.Invoke ();
	}



	void nextFrame( System.Action a){
		StartCoroutine ( nextFrame2 (a) );
	}
	/// <summary>
	/// Yields twice, so the action runs two frames after the coroutine starts.
	/// </summary>
	IEnumerator nextFrame2( System.Action a ){
		yield return 1;
		yield return 1;
		a.Invoke ();
	}



	public void defyFriends(){
		if( enpause )return;
		FacebookManager.instance.defyDefeatedFriends( facebookBindings.instance.me.score_i, facebookBindings.instance.selected.ToArray(),()=>{ 
			close.Invoke ();
			enpause = false;
		});
	}

	public void Update(){
		if (p == null) {
			p = GetComponent<UIPanel>();
		}

		// While blocked, alpha swings between 0.4 and 0.6 with the cosine of time; otherwise it is
		// 1.
		p.alpha = enpause ? 0.5f + Mathf.Cos (Time.time ) * 0.1f : 1f;
	}
}
