/*
 * Narrows an NGUI stretch widget to leave room for a 320 dp strip, using the Android density read
 * once in Start.
 */
using UnityEngine;

public class SquareSize : MonoBehaviour {

	float Density;
	
	void Start () {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject metrics  	 = new AndroidJavaObject("android.util.DisplayMetrics");
		AndroidJavaObject activity 	 = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject windowManager  	= activity.Call<AndroidJavaObject>("getWindowManager");
		AndroidJavaObject display 			= windowManager.Call<AndroidJavaObject>("getDefaultDisplay");
		display.Call("getMetrics", metrics);
		Density = metrics.Get<float>("density");
	}
	float getPercent(){
		// Turns 320 dp into a fraction of screen width: density 2 on a 1280-pixel-wide screen
		// gives 0.5.
		return 320 * Density / Screen.width;
	}
	
	void Update () {
		UIStretch st = GetComponent<UIStretch> ();
		// Only x changes; y keeps its current value.
		st.relativeSize = new Vector2( 1-getPercent(), st.relativeSize.y );

	}
}
