/*
 * Persists two on/off flags and a game counter in PlayerPrefs, and mirrors the flags onto tick
 * sprites. The SavedValue fields are static, so they outlive scenes. Each manager paints its
 * sprites in Start, subscribes handlers so later toggles repaint them, and removes those handlers
 * in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class SettingsManager : MonoBehaviour {
	public class SavedValueBool {
		private bool bv, initialized;
		private string pref;
		private bool default_;
		public event System.Action<bool> onChange = (j) => {};
		public SavedValueBool(string pref, bool default_){
			this.default_ = default_;
			this.pref = pref;
			initialized = false;
		}
		public bool val {
			get {
		if(!initialized) {
			if(PlayerPrefs.HasKey(pref)) {
				// Only a stored 1 reads as true; the setter writes 2 for false, so any other
				// stored value also counts as false.
				bv = PlayerPrefs.GetInt(pref) == 1;
			} else {
				bv = default_;
			}
		}
				return bv;
			}
			set {
				// Setting the value it already holds is a no-op: nothing is written and onChange
				// does not fire.
				if(value == bv){
					return;
				}
				// Subscribers run before bv and PlayerPrefs are updated.
				onChange(value);
				bv = value;
				PlayerPrefs.SetInt(pref, value ? 1 : 2);
				PlayerPrefs.Save();
			}
		}
	}
	public class SavedValueInt {
		private int bv;
		private string pref;
		private int default_;
		private bool initialized;
		public event System.Action<int> onChange = (j) => {};
		public SavedValueInt(string pref, int default_){
			this.default_ = default_;
			this.pref = pref;
			initialized = false;
		}
		public int val {
			get {
		if(!initialized) {
			if(PlayerPrefs.HasKey(pref)) {
				bv = PlayerPrefs.GetInt(pref);
			} else {
				bv = default_;
			}
		}
				return bv;
			}
			set {
				if(value == bv){
					return;
				}
				onChange(value);
				bv = value;
				// The int is stored as is, unlike the 1/2 encoding of the bool variant.
				PlayerPrefs.SetInt(pref, value);
				PlayerPrefs.Save();
			}
		}
	}

	public List<UISprite> cocheMusics, cocheSounds;
	System.Action<bool> onSound, onMusic;


	
	public static SavedValueBool settingsSound = new SavedValueBool("Sound", true);
	public static SavedValueBool settingsMusic = new SavedValueBool("Music", true);
	public static SavedValueInt NGamesDone = new SavedValueInt("GlobalCountGame", 0);

	void Start(){

		foreach(UISprite sprite in cocheSounds){
			sprite.enabled = settingsSound.val;
		}
		foreach(UISprite sprite in cocheMusics){
			sprite.enabled = settingsMusic.val;
		}

		// Subscribers are added on each Start and removed in OnDestroy: the events are static and
		// outlive the scene.
		settingsSound.onChange += onSound = (b) => {
			foreach(UISprite sprite in cocheSounds){
				sprite.enabled = b;
			}
		};
		settingsMusic.onChange += onMusic = (b) => {
			foreach(UISprite sprite in cocheMusics){
				sprite.enabled = b;
			}
		};



	}

	void OnDestroy(){
		settingsSound.onChange -= onSound;
		settingsMusic.onChange -= onMusic;
	}



	public void onClickMusic(){
		// Toggling through val raises onChange, which repaints the music sprites through the
		// handler added in Start.
		settingsMusic.val = !(settingsMusic.val);
	}

	public void onClickSound(){
		settingsSound.val = !(settingsSound.val);
	}
}
