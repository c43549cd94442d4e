/*
 * Animates one cup of a shell game: lifting and lowering it, swapping it with another cup along a
 * half circle, sliding it to a point, moving the ball under it, tilting it and tipping it over.
 * Every motion is an iterator timed by game.time, which callers drive by MoveNext or
 * StartCoroutine. The static hasBall names the cup the ball sits under, and any move of that cup
 * carries the ball along by its saved offset. localPosOrig is the cup's resting slot; lifting and
 * lowering aim at it, and coSwitch trades it with the other cup's slot so later moves use the new
 * one.
 */
using UnityEngine;
using System.Collections;

public class Gobelet : MonoBehaviour {
	/// <summary>
	/// Shared by all cups; stays null until a coTakeBall run reaches its end.
	/// </summary>
	public static Gobelet hasBall;
	public float dy;
	public float timeBallMove;
	public float timeLeve;
	public float timeSwitch;
	public float minTimeLeve;
	public float minTimeSwitch;
	public Vector3 localPosOrig;
	public Ball ball;
	public Game game;
	public bool toplace;
	public bool torange;
	public void reset(int lvl) {
		dy = .6f;
		timeBallMove = .35f;
		resetSpeed(lvl);
		minTimeLeve = .1f;
		minTimeSwitch = .6f;
		torange = false;
		toplace = false;
		// X rotation -90 is the same resting pose that coBaisse ends on.
		transform.localRotation = Quaternion.Euler(-90, 0, 0);
		transform.localPosition = localPosOrig;
	}
	/// <summary>
	/// Moves each time 10% of the way toward its floor; timeSwitch 0.72 with minimum 0.6 becomes
	/// 0.72*0.9+0.06 = 0.708, so repeated calls approach the minimum without passing it.
	/// </summary>
	public void speedup() {
		float f = .1f;
		timeLeve = timeLeve * (1-f) + minTimeLeve * f;
		timeSwitch = timeSwitch * (1-f) + minTimeSwitch * f;
	}
	
	public void timeDemo() {
		float tdemo = .3f;
		timeLeve = tdemo;
		timeSwitch = tdemo;
		timeBallMove = tdemo;
	}
	/// <summary>
	/// Level 0 gives timeLeve 0.1+0.38/3 ≈ 0.227 and timeSwitch 0.6+0.36/3 = 0.72; level 9 has sqrt
	/// 3, so 0.1+0.38/6 ≈ 0.163 and 0.66.
	/// </summary>
	public void resetSpeed(int lvl) {
		timeLeve = minTimeLeve + .38f / (3 + Mathf.Sqrt(lvl));
		timeSwitch = minTimeSwitch + .36f / (3 + Mathf.Sqrt(lvl));
	}
	void Start () {
		reset(0);
	}
	/// <summary>
	/// Clamps to [0,1], then blends 90% linear with 10% square root, so motion starts faster yet
	/// still ends at exactly 1; f = 0.25 gives 0.225+0.05 = 0.275.
	/// </summary>
	public static float lerp(float f) {
		if (f < 0)
			f = 0;
		if (f > 1)
			f = 1;
		float t = .9f;
		return f * t + Mathf.Sqrt(f) * (1 - t);
	}

	/// <summary>
	/// The same distance-scaled duration coMove uses when not constant; distance 2 with timeSwitch
	/// 0.72 gives 1.08.
	/// </summary>
	public float comoveDemoTime(Vector3 v) {
		Vector3 position = transform.localPosition;
		return timeSwitch * (v - position).magnitude * .75f;
	}

	/// <summary>
	/// After each frame coMove yields, adds one full spin about X spread over the move's duration,
	/// then restores the starting rotation.
	/// </summary>
	public IEnumerator coMoveDemo(Vector3 v) {
		IEnumerator m1 = coMove(v, false);
		float startTime = game.time;
		float timeSwitch = comoveDemoTime(v);
		Quaternion rot0 = transform.localRotation;
		while (m1.MoveNext()) {
			yield return m1.Current;
			float f = (game.time - startTime) / timeSwitch;
			transform.localRotation = rot0 * Quaternion.Euler(360 * f, 0, 0);
		}
		transform.localRotation = rot0;
	}
	public IEnumerator coMove(Vector3 v, bool constant = false) {
		float startTime = game.time;
		Vector3 position = transform.localPosition;
		Vector3 ballOrigPos = ball.transform.localPosition;
		// constant uses timeSwitch as is; otherwise the time grows with the distance to travel.
		float timeSwitch = constant ? this.timeSwitch : this.timeSwitch * (v - position).magnitude * .75f;
		if (!game.demo)
			game.sounds.swap3(timeSwitch);
		if (float.IsNaN(position.x))
			Debug.Log("positionCoMove=" + position);
		if (float.IsNaN(v.x))
			Debug.Log("vCoMove=" + v);
		while (game.time - startTime < timeSwitch) {
			float f = (game.time - startTime) / timeSwitch;
			if (float.IsInfinity(f))
				Debug.Log("f0 = " + f);
			f = lerp(f);
			if (float.IsInfinity(f))
				Debug.Log("f1 = " + f);
			if (float.IsNaN(f))
				Debug.Log("f=" + f + " time = " + game.time + " start = " + startTime);
			Vector3 av = position * (1 - f) + v * f;
			if (float.IsNaN(av.x))
				Debug.Log("avCoMove=" + av + " f=" + f);
			transform.localPosition = av;
			if (hasBall == this)
				ball.transform.localPosition = ballOrigPos + transform.localPosition - position;
			yield return 1;
		}
		// The loop stops before f reaches 1, so the final pose is set directly.
		transform.localPosition = v;
		if (hasBall == this)
			ball.transform.localPosition = ballOrigPos + transform.localPosition - position;
	}
	/// <summary>
	/// Both cups circle the midpoint of their slots at radius half their distance, half a turn
	/// apart, so at f = 1 each lands on the other's slot.
	/// </summary>
	public IEnumerator coSwitch(Gobelet g, bool consttime) {
		Vector3 center = (g.localPosOrig + localPosOrig) / 2;
		float r = (g.localPosOrig - localPosOrig).magnitude / 2;
		Vector3 dball1 = ball.transform.localPosition - transform.localPosition;
		Vector3 dball2 = ball.transform.localPosition - g.transform.localPosition;
		// Angle 0 lies on the larger-x side of the center, so the cup with the smaller x must
		// start at angle π; inverse swaps the two angles for that.
		bool inverse = localPosOrig.x < g.localPosOrig.x;
		// Random direction of rotation, clockwise or counterclockwise.
		bool sens = Game.randBool();
		float startTime = game.time;
		float timeSwitch = consttime ? this.timeSwitch : this.timeSwitch * r;
		if (!game.demo)
			game.sounds.swap2(timeSwitch);
		while (game.time - startTime < timeSwitch) {
			float f = (game.time - startTime) / timeSwitch;
			f = lerp(f);
			if (sens)
				f = -f;
			float angle1 = f * Mathf.PI;
			float angle2 = (1 + f) * Mathf.PI;
			if (inverse) {
				float tmp = angle1;
				angle1 = angle2;
				angle2 = tmp;
			}
			transform.localPosition = center + new Vector3(Mathf.Cos(angle1) * r, 0, Mathf.Sin(angle1) * r);
			g.transform.localPosition = center + new Vector3(Mathf.Cos(angle2) * r, 0, Mathf.Sin(angle2) * r);
			if (hasBall == this)
				ball.transform.localPosition = transform.localPosition + dball1;
			if (hasBall == g)
				ball.transform.localPosition = g.transform.localPosition + dball2;
			yield return 1;
		}
		// Slots are exchanged only after the motion, since the loop needs the old ones for center
		// and radius.
		Vector3 t = localPosOrig;
		localPosOrig = g.localPosOrig;
		g.localPosOrig = t;
		transform.localPosition = localPosOrig;
		g.transform.localPosition = g.localPosOrig;
		if (hasBall == this)
			ball.transform.localPosition = transform.localPosition + dball1;
		if (hasBall == g)
			ball.transform.localPosition = g.transform.localPosition + dball2;
		yield return 1;
	}
	public IEnumerator coLeve() {
		yield return 1;
		Vector3 orig = transform.localPosition;
		Vector3 target = localPosOrig + Vector3.up * dy;
		float startTime = game.time;
		while (game.time - startTime < timeLeve) {
			float f = (game.time - startTime) / timeLeve;
			// The tilt from -90 to -45 happens only in the second half of the lift; f2 stays 0
			// until f passes 0.5.
			float f2 = Mathf.Max(0, (f - 0.5f) * 2);
			f = lerp(f);
			transform.localPosition = orig * (1 - f) + target * f;
			transform.localRotation = Quaternion.Euler(-45 * f2 + -90 * (1 - f2), 0, 0);
			yield return 1;
		}
		transform.localRotation = Quaternion.Euler(-45, 0, 0);
		transform.localPosition = target;
	}
	public IEnumerator coBaisse() {
		yield return 1;
		Vector3 orig = transform.localPosition;
		Vector3 target = localPosOrig;
		float startTime = game.time;
		while (game.time - startTime < timeLeve) {
			yield return 1;
			float f = (game.time - startTime) / timeLeve;
			f = lerp(f);
			transform.localPosition = orig * (1 - f) + target * f;
			transform.localRotation = Quaternion.Euler(-45 * (1 - f) + -90 * f, 0, 0);
		}
		transform.localRotation = Quaternion.Euler(-90, 0, 0);
		transform.localPosition = target;
	}
	/// <summary>
	/// Lifts the cup holding the ball and, if leve, this one, slides the ball flat to under this
	/// cup's slot, lowers them in the reverse order, then marks this cup as holding the ball.
	/// speedup divides the ball's travel time.
	/// </summary>
	public IEnumerator coTakeBall(bool leve = true, int speedup = 1) {
		float timeBallMove = this.timeBallMove / speedup;
		IEnumerator l;
		if (hasBall != null) {
			l = hasBall.coLeve();
			while (l.MoveNext()) {
				yield return l.Current;
			}
		}
		if (leve) {
			l = coLeve();
			while (l.MoveNext()) {
				yield return l.Current;
			}
		}
		Vector3 orig = ball.transform.localPosition;
		Vector3 target = new Vector3(localPosOrig.x, ball.transform.localPosition.y, localPosOrig.z) ;
		float startTime = game.time;
		while (game.time - startTime < timeBallMove) {
			yield return 1;
			float f = (game.time - startTime) / timeBallMove;
			f = lerp(f);
			ball.transform.localPosition = orig * (1 - f) + target * f;
		}
		ball.transform.localPosition = target;
		if (leve) {
			l = coBaisse();
			if (!game.demo)
				game.sounds.glassdown();
			while (l.MoveNext()) {
				yield return l.Current;
			}
		}
		if (hasBall != null) {
			l = hasBall.coBaisse();
			if (!game.demo)
				game.sounds.glassdown();
			while (l.MoveNext()) {
				yield return l.Current;
			}
		}
		hasBall = this;
	}
	public Transform left {
		get {
			return transform.Find("left");
		}
	}
	public Transform right {
		get {
			return transform.Find("right");
		}
	}
	/// <summary>
	/// Each frame restores the starting pose before rotating by angle·f around stable's world
	/// position, so rotations never pile up across frames.
	/// </summary>
	public IEnumerator coangle(Vector3 axis, float angle, Transform stable, float speedup = 1) {
		Quaternion angle0 = transform.localRotation;
		Vector3 localPosition = transform.localPosition;
		float timeLeve = this.timeLeve / speedup;
		float startTime = game.time;
		while (game.time - startTime < timeLeve) {
			yield return 1;
			float f = (game.time - startTime) / timeLeve;
			f = lerp(f);
			transform.localRotation = angle0;
			transform.localPosition = localPosition;
			transform.RotateAround(stable.transform.position, axis, angle * f);

		}
		transform.localRotation = angle0;
		transform.localPosition = localPosition;
		transform.RotateAround(stable.transform.position, axis, angle);
	}
	/// <summary>
	/// Rises 0.1 while the X rotation goes from -45 to 0.
	/// </summary>
	public IEnumerator tombe() {
		yield return 1;
		Vector3 orig = transform.localPosition;
		float startTime = game.time;
		while (game.time - startTime < timeLeve) {
			yield return 1;
			float f = (game.time - startTime) / timeLeve;
			f = lerp(f);
			transform.localPosition = orig + new Vector3(0, f * .1f, 0);
			transform.localRotation = Quaternion.Euler(-45 + 45 * f, 0, 0);
		}
		transform.localRotation = Quaternion.Euler(0, 0, 0);
		transform.localPosition = orig + new Vector3(0, .1f, 0);
	}
}
