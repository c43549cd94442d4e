/*
 * Destroys this GameObject in Awake when the running platform is listed in killOn.
 */
using UnityEngine;
using System.Collections.Generic;

public class plateformSpecific : MonoBehaviour {

	public List<RuntimePlatform> killOn;

	void Awake () {
		if ( killOn.Contains(Application.platform)){
			Destroy (gameObject);
		}
	}
}
