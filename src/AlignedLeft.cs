/*
 * Spreads the children evenly by setting each child's UIAnchor offset, recomputed on Start and
 * whenever the child count changes, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlignedLeft : MonoBehaviour {

	public bool toUpdate;
	public int exChildCount;

	public void Start () {
		toUpdate = true;	
	}

	public void Update () {
		if (exChildCount != transform.childCount) {
			exChildCount = transform.childCount;
			toUpdate = true;
		}

		if (toUpdate) {
			toUpdate = false;
			var count = transform.childCount;
			for (var i = 0; i < count; i++) {
				// With 4 children this gives 0.375, 0.125, -0.125 and -0.375.
				var relativeOffset = 0.5f - ((i + 0.5f) / count);

				var anchor = transform.GetChild(i).GetComponentInChildren<UIAnchor>();
				if(anchor) {
					anchor.relativeOffset = new Vector2(
							0, 
							relativeOffset);

					// Makes the anchor reposition at once instead of on its own next frame.
					anchor.SendMessage("Update");
				}
			}
		}
	}
}
