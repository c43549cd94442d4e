/*
 * While down is set, snaps the ball each frame onto the shadow-receiving layer, casting a 4-unit
 * ray downward from 2 units above.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

	public Vector3 localPosOrig;
	public bool down = true; 
	

	void Awake(){
		localPosOrig = transform.localPosition;
	}


	void Update () {
		if (down) {
			LayerMask ppc = LayerMask.GetMask ("dynamicLightShadowReciever");
			
			RaycastHit hit;
			if (Physics.Raycast (transform.position + Vector3.up * 2f, Vector3.down, out hit, 4f, ppc)) {
				transform.position = hit.point;
			}
		}
			
	}
}
