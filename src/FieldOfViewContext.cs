/*
 * Moves this object toward lookat on a win and back to its start position when shuffling begins,
 * doing neither in demo mode. Each move is a half-second coroutine eased by Gobelet.lerp and timed
 * on game.time.
 */
using UnityEngine;
using System.Collections;

public class FieldOfViewContext : MonoBehaviour {

	public GameObject lookat;
	public Game game;
	public Vector3 initialPosition;


	public void Start () {
		initialPosition = this.transform.position;
		game.onStartShuffle += onStartShuffle;
		game.onGoodJob += onGoodJob;
	}

	void onStartShuffle()
	{
		if(game.demo)
			return;
		StartCoroutine(gotoPos (initialPosition));
	}

	void onGoodJob()
	{
		if(game.demo)
			return;
		// Goes a fifth of the way to lookat, or two fifths when screenshot is set: from 0 toward
		// 10 gives 2 or 4.
		float fakt = game.screenshot ? .4f : .2f;
		StartCoroutine(gotoPos (transform.position * (1 - fakt) + lookat.transform.position * fakt));
	}

	System.Collections.IEnumerator gotoPos (Vector3 target)
	{
		float timeAnim = 0.5f;
		Vector3 p = this.transform.position;
		float s = game.time;
		while(game.time - s < timeAnim)
		{
			float f = (game.time - s)/timeAnim;
			f = Gobelet.lerp(f);
			Vector3 av = p * (1 - f) + target * f;
			if(float.IsNaN(av.x))
			{
				Debug.Log("p="+p+" f="+f+" target="+target);
			}
			transform.position = av;
			yield return(1);
		}
		// The loop ends before f reaches 1, so the final position is set exactly.
		this.transform.position = target;
	}
}
