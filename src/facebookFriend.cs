/*
 * Drives one friend card: its name and score labels, its selection tint, its horizontal placement
 * chained through adroitede, and a slide-in banner. The card marked selfrecord hides itself in
 * Awake and becomes the static record. Calling show on any other card copies its name, score and
 * photo into record and animates that banner.
 */
using UnityEngine;
using System.Collections;

public class facebookFriend : MonoBehaviour {

	public bool selfrecord;
	public facebookFriend adroitede;
	public string uid;
	public UITexture texture;
	public UILabel nameLabel;
	public string name_v;
	public UILabel scoreLabel;
	public int score_i;

	public bool me{get{
			return uid == FacebookManager.lastUID;
	}}
	public string name{
		get{
			return name_v;
		}
		set{
			name_v = value;
			nameLabel.text = value;
		}
	}
	public int score{
		set{
			score_i = value;
			scoreLabel.text = string.Format(TextManager.translate["Record {0:D}"], value);
		}
	}

	public static facebookFriend record;

	public void Awake(){
		GetComponentInChildren<UIDragScrollView>().scrollView = GetComponentInParent<UIScrollView>();

		if(selfrecord){
			gameObject.SetActive(false);
			record = this;
		}
	}

	public void align(float y){

		facebookFriend f = adroitede;
		// Steps back past inactive predecessors but stops at the first card of the chain, even if
		// that card is inactive.
		while(f != null && !f.gameObject.activeSelf && f.adroitede != null){
			f = f.adroitede;
		}

		if(f != null){
			// With an active predecessor at x 500, this card goes to x 750 and keeps the
			// predecessor's y.
			transform.localPosition = f.transform.localPosition + Vector3.right * 250;
		} else {
			transform.localPosition = Vector3.up * y;
		}
	}
	
	public bool selected;

	private Color selectedColor_ = new Color32(255, 244, 158, 255);
	private Color notselectedColor_ = new Color32(255, 255, 255, 255);
	[SerializeField]public UISprite bg;
	public void OnClick(){
		selected = !selected;
	}
	public void Update(){
		// The signed-in user's card never shows the selection tint.
		bg.color = me ? notselectedColor_ : selected ? selectedColor_ : notselectedColor_;
	}


	public void show(){
		if(selfrecord){
		gameObject.SetActive(true);
		StartCoroutine(showcoroutine());
		} else {
			record.name = name_v;
			record.score = score_i;
			record.texture.mainTexture = texture.mainTexture;
			record.show();
		}
	}

	public IEnumerator showcoroutine(){


		// Half the screen width, converted into UI units using the active height of the first
		// UIRoot.
		float w = Screen.width / 2f * UIRoot.list[0].activeHeight / Screen.height;
		float showt = 0.35f;
		float s = Time.time;
		float dd = 25;
		float d = 280;
		while(Time.time - s < showt){
			float f = (Time.time - s) / showt;
			// Squaring eases the motion in: halfway through the time, f is 0.25, so x is
			// -w+25-280+70.
			f*=f;
			transform.localPosition = new Vector3(-w + dd - d + f * d,200,0);
			yield return 1;
		}
		transform.localPosition = new Vector3(-w + dd,200,0);

		yield return new WaitForSeconds(2);

		s = Time.time;
		while(Time.time - s < showt){
			float f = (Time.time - s) / showt;
			f*=f;
			transform.localPosition = new Vector3(-w + dd - d*f,200,0);
			yield return 1;
		}

		gameObject.SetActive(false);
		transform.localPosition = new Vector3(-w + dd - d,200,0);

	}
}
