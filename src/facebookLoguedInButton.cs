/*
 * Shows its widget only while logged in to Facebook, by setting its alpha every frame.
 */
using UnityEngine;

public class facebookLoguedInButton : MonoBehaviour {

	UIWidget s;

	public facebookLoguedInButton(){}

	public void Start()
	{
		s = GetComponent<UIWidget>();
	}

	void Update () {
		s.alpha = (Facebook.Unity.FB.IsLoggedIn ? 1 : 0);
	}
}
