/*
 * Builds a trail of n copies of this object's mesh, each smaller than the last and parented to the
 * grandparent. Every frame it measures the object's speed and lays the copies out in a chain
 * behind it. The chain's spacing grows with speed and drops to zero when allowtrainee is off.
 */
using UnityEngine;


public class MeshTrainee : MonoBehaviour {


	GameObject[] li;
	int n = 10;
	const float maxLength = 0.025f;

	Vector3 lastPosition;

	public float length;
	public float speed;
	public bool allowtrainee;

	
	// Use this for initialization
	void Start () {
		li = new GameObject [n];
		
		MeshFilter mf = GetComponent<MeshFilter>();
		MeshRenderer mr = GetComponent<MeshRenderer>();
		
		for (int i = 0; i < n; i++) {
			li [i] = new GameObject ("child" + i);
			li [i].layer = gameObject.layer;
			li [i].transform.parent = transform.parent.parent;
			li [i].transform.localPosition = Vector3.zero;
			// Scale is divided by the fourth root of i + 1, so child 0 is full size and child 9 is
			// about 0.56 of it.
			li [i].transform.localScale = transform.localScale * (1f/( Mathf.Sqrt(Mathf.Sqrt(1+i))));

			// Each child gets its own copy of the mesh and the material.
			Mesh m = Mesh.Instantiate(mf.mesh) as Mesh;
			MeshFilter liner = li [i].AddComponent<MeshFilter> ();
			liner.mesh = m;
			MeshRenderer linr = li [i].AddComponent<MeshRenderer> ();
			Material mat = new Material(mr.material);
			linr.material = mat;
			
		}	
	}

	// Update is called once per frame
	void Update () {
		speed = ((transform.position) - lastPosition).magnitude / Time.deltaTime;
		lastPosition = transform.position;
		// Spacing approaches maxLength as speed rises: a speed of 1 gives about 0.63 × 0.025 ≈
		// 0.016.
		length = maxLength*(1f-Mathf.Exp(-speed));
		if (!allowtrainee) length = 0f;
		// The direction is taken before the children move, from the object toward where the first
		// child was last frame.
		Vector3 dir = li [0].transform.position - transform.position;
		for (int i = 0; i < n; i++) {
			li[i].SetActive(allowtrainee);
			Vector3 origin = i == 0 ? transform.position : li [i - 1].transform.position;
			// Each child sits one length step beyond the previous one, all along that single
			// direction.
			li [i].transform.position = origin +  dir.normalized * length;
			

		}

	}
}
