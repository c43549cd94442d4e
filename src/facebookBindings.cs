/*
 * Builds a horizontal row of friend cards from a loaded score list and keeps it filtered, aligned
 * and filled with photos. Start registers the singleton and subscribes listScoresLoaded and
 * loadPhoto to FacebookManager events. Each new card links to the previous one, so align can chain
 * positions to the right from yalign. The signed-in user's entry fills the fixed me card instead
 * of creating a new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class facebookBindings : MonoBehaviour {
	public UISprite BGForFriends;
	public void onInvite(){
		FacebookManager.instance.FaceBookInvite();
	}
	public GameObject prefab;
	public Transform parentList;
	public List<facebookFriend> friends;
	public facebookFriend me;

	private static facebookBindings instance_;

	private facebookFriend last;

	public List<string> findFriendsBetween(int exscore, int score){
		List<string> ret = new List<string>();

		foreach(facebookFriend ff in friends){
			// Both bounds are exclusive: with exscore 100 and score 200, friends scoring exactly
			// 100 or 200 are left out.
			if(ff.score_i > exscore && ff.score_i < score){
				ret.Add(ff.uid);
			}
		}

		return ret;
	}


	public void filter(List<string> only){
		foreach(facebookFriend ff in friends){
			ff.gameObject.SetActive(only.Contains(ff.uid));
			// Cards are visited in creation order, so each predecessor's visibility is already set
			// when a card skips back past inactive ones.
			ff.align(yalign);
		}
	}

	void clear(){
		Debug.Log("clear list");
		friends = new List<facebookFriend>();
		int n = parentList.transform.childCount;
		for(int i = n - 1; i >= 0; i--) {
			GameObject.Destroy(parentList.transform.GetChild(i).gameObject);
		}
	}

	public void showUserScore(int score){
		if(!Facebook.Unity.FB.IsLoggedIn){
			return;
		}
		if(friends == null){
			return;
		}

		foreach(facebookFriend ff in friends){
			if(ff.score_i == score){
				ff.show();
				return;
			}
		}
	}

	void loadPhoto(string id, Texture texture){
		// The signed-in user's photo goes to me; any other id may match several cards, and each of
		// them gets the texture.
		if(id == FacebookManager.lastUID && me.texture != null){
			me.texture.mainTexture = texture;
		} else {
			foreach(facebookFriend ff in friends){
				if(ff.uid == id && ff.texture != null){
					ff.texture.mainTexture = texture;
				}
			}
		}
	}



	public static facebookBindings instance {
		get {
			return instance_;
		}
	}

	// Use this for initialization
	void Start () {
		instance_ = this;
		friends = new List<facebookFriend>();

		FacebookManager.instance.facebook_ScoreListLoaded += listScoresLoaded;

		FacebookManager.instance.facebook_GotAnOpponentPhoto += loadPhoto;
	}


	public bool known(string uid){
		foreach(facebookFriend ff in friends){
			if(ff.uid == uid){
				return true;
			}
		}
		return false;
	}
 
	public void listScoresLoaded (List<object> li)
	{
		Debug.Log("facebook score list loaded : " + li.Count);
		bool loaded = false;
		foreach (object item in li) {
			
			Dictionary<string, object> dict = (Dictionary<string, object>)item;
			Dictionary<string, object> dict1 = (Dictionary<string, object>)dict["user"];
			string uid = (string)dict1["id"];
			string name = (string)dict1["name"];

			// Uids already in the list are ignored, so a reload adds only new friends.
			if(known(uid)){
				continue;
			}

			int score = FacebookManager.getScoreFromEntry(dict);




			if( uid == FacebookManager.lastUID){
				me.name = name;
				me.score = score;
				me.uid = uid;
				continue;
			}

			loaded = true;

			GameObject go = (GameObject)Instantiate(prefab);
			facebookFriend ff = go.GetComponent<facebookFriend>();

			ff.bg.height = BGForFriends.height - 130;
			ff.bg.transform.localPosition = Vector3.zero;

			// The new card points at the previously created one, which align uses to place it 250
			// units further right.
			ff.adroitede = last;
			last = ff;

			ff.uid = uid;
			ff.score = score;
			ff.name = name;

			go.transform.parent = parentList;
			go.transform.localScale = Vector3.one;

			friends.Add(ff);
		}

		if(loaded){
			Debug.Log("loaded...");
			// The scroll resets and the row realigns only when at least one new card was added.
			parentList.GetComponent<UIScrollView>().horizontalScrollBar.value = 0;
			align (yalign);
		}
    }

	private float yalign{get{
			// Half the background height below its position, minus 15: with y 0 and height 400
			// this gives -215.
			return (BGForFriends.transform.localPosition.y - BGForFriends.height / 2 - 15);
	}}

	public void align(float y){
		foreach(facebookFriend f in friends){
			f.align(y);
		}
	}

	public void disconnect(){
		FacebookManager.instance.logOut();
	}

	public List<string> selected{get{
			List<string> ls = new List<string>();
			foreach(facebookFriend f in friends){
				// A pick counts only while its card is visible, so picks that are filtered out are
				// dropped.
				if(f.gameObject.activeSelf &&
				f.selected){
					ls.Add(f.uid);
				}
			}
			return ls;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
