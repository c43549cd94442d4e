/*
 * Sizes an NGUI sprite to match the ad slot for its adType. Start reads the Android screen
 * density. Each Update turns the slot's dp height into a fraction of the screen, then into UI-root
 * units, first switching BANNER to SMARTBANNER on tablets.
 */
using UnityEngine;

public class AdSize : MonoBehaviour {

	public PluginProps.AdType adType;

	/// <summary>
	/// Slot width in dp; LEADERBOARD and any unlisted type give 0.
	/// </summary>
	float adsizeX {
		get{
			if( adType == PluginProps.AdType.BANNER ) return 1280;
			if( adType == PluginProps.AdType.LARGEBANNER ) return 1280;
			if( adType == PluginProps.AdType.SMARTBANNER ) return 1280;
			if( adType == PluginProps.AdType.SQUARE ) return 250;
			return 0;
		}
	}
	
	/// <summary>
	/// Unlisted types such as LEADERBOARD give 0, which collapses the sprite height to 0.
	/// </summary>
	float adsizeY {
		get{
			if( adType == PluginProps.AdType.BANNER ) return 55;
			if( adType == PluginProps.AdType.LARGEBANNER ) return 90;
			if( adType == PluginProps.AdType.SMARTBANNER ) return 90;
			if( adType == PluginProps.AdType.SQUARE ) return 300;
			return 0;
		}
	}

	float Density;

	bool iphone {
		get{ return false;
		}
	}
	
	bool izipad {get{ return 3*Screen.height == 4*Screen.width;}}

	/// <summary>
	/// Density stays 0 until this runs, and these JNI calls need an Android player.
	/// </summary>
	void Start () {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject metrics  	 = new AndroidJavaObject("android.util.DisplayMetrics");
		AndroidJavaObject activity 	 = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject windowManager  	= activity.Call<AndroidJavaObject>("getWindowManager");
		AndroidJavaObject display 			= windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
		display.Call("getMetrics", metrics);
		Density = metrics.Get<float>("density");
	}
	Vector2 getPercent(){
		float px = adsizeX * Density / Screen.width;
		float py = adsizeY * Density / Screen.height;

		px = 1;
		return new Vector2( px, py );
	}

	void Update () {
		if ( Utils.isTablet && adType == PluginProps.AdType.BANNER) {
			adType = PluginProps.AdType.SMARTBANNER;
		}
		UIRoot uiroot = NGUITools.GetRoot (gameObject).GetComponent<UIRoot> ();
		UISprite s = gameObject.GetComponent<UISprite> ();
		// Example: LARGEBANNER at density 2 on a 1080-pixel-tall screen gives 180/1080 ≈ 0.167, so
		// an activeHeight of 720 yields a height of 120.
		s.height = (int)(uiroot.activeHeight * getPercent ().y);
		s.width =  (int)(getPercent ().x * Screen.width * uiroot.activeHeight / Screen.height);
	}
}
