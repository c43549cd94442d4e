using UnityEngine;

public class ScaleToOne : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		float f = transform.localScale.x;
		// Each frame keeps 95% of the distance from 1, so a scale of 2 becomes 1.95, then 1.9025,
		// easing toward 1. Only the x component is read, and the result is uniform.
		f = 1 + (f-1) * 0.95f;
		transform.localScale = Vector3.one * f;
	}
}
