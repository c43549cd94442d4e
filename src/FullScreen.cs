/*
 * Sizes this object to cover the screen in NGUI units: the root's active height tall, with the
 * screen's aspect ratio.
 */
using UnityEngine;

public class FullScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {

		var root = NGUITools.GetRoot (gameObject).GetComponent<UIRoot> ();

		transform.localScale = new Vector3(Screen.width*root.activeHeight/Screen.height,
		                                   root.activeHeight,1);
	}
}
