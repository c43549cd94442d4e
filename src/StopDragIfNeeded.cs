using UnityEngine;

public class StopDragIfNeeded : MonoBehaviour {

	public UIDragObject uid;
	public UIScrollBar scrollBar;

	// Update is called once per frame
	void Update () {
		// Dragging works only while the scroll bar is visible (alpha not 0). This is checked every
		// frame.
		uid.enabled = scrollBar.alpha != 0;
	}
}
