/*
 * Inspector data pairing a ball model's name with its index.
 */
using UnityEngine;

public class BallModel : MonoBehaviour {

	public string name;
	public int index;
	
}
