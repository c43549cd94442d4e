/*
 * Restores the local position on game reset. Outside demo mode, it shakes the object horizontally
 * for half a second of game time on a loss.
 */
using UnityEngine;
using System.Collections;

public class lookatcontext : MonoBehaviour {

	public Game game;
	public Vector3 initialPosition;

	public void Start(){
		initialPosition = transform.localPosition;
		game.onReset += onreset;
		game.onLose += onLose;
	}

	void onreset(){
		transform.localPosition = initialPosition;
	}
	void onLose(){
		if (!game.demo) {
			StartCoroutine (shake ());
		}
	}

	IEnumerator shake(){
		float timeAnim = 0.5f;
		float startt = game.time;
		while (game.time-startt < timeAnim) {
			float f = (game.time-startt) / timeAnim;
			// The envelope rises from 0 to 1 at mid-shake and falls back, so the offset peaks near
			// 0.1 when f is 0.5.
			float rayon = Mathf.Sin( f * Mathf.PI );
			transform.localPosition = initialPosition + new Vector3( Mathf.Sin(f * 30) ,0,0)*rayon*0.1f;
			yield return 1;
		}


	}
}
