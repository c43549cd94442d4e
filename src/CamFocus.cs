/*
 * Aims the camera at lookAt each frame, then binary-searches the field of view between 10 and 100
 * for the narrowest that keeps every gs object on screen.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CamFocus : MonoBehaviour {

	public GameObject lookAt;
	public GameObject[] gs;
	public Camera cam;


	void Update () {
			
		if(cam==null)
			cam=GameObject.Find("Main Camera").GetComponent<Camera>();

		cam.transform.localRotation=Quaternion.LookRotation(lookAt.transform.position-cam.transform.position);
		// Ten steps halve the 90-degree range nine times, ending within about 0.18 degrees.
		bs(10f,100f,10);

	}

bool has(float f){
	cam.fieldOfView=f;
	foreach(var t in gs){
		var v=(Vector2)cam.WorldToScreenPoint(t.transform.position);
		if(Screen.width < v.x || v.x<0 ||  v.y < 0 || v.y > Screen.height)
			return false;
	}
	return true;
}

	void bs(float a,float b,int n){
		n--;
		if(n==0){
			cam.fieldOfView=b;
			return;
		}
		var m=(a+b)/2;
		if(has(m)) bs(a,m,n);
		else bs(m,b,n);
		
	}

}
