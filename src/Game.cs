/*
 * Runs a Unity game in which a ball is hidden under one of several gobelets, the gobelets are
 * shuffled, and the player clicks one to find it. Update drives a single manually stepped
 * coroutine, currentCoroutine, one MoveNext per unpaused frame. reset() queues ready(), which sets
 * play so that Update starts newgame(). newgame() then places or removes gobelets as setLvl
 * flagged, shows the ball, runs the shuffle rounds and unlocks, and a click runs leve() to reveal
 * the result through events. The shared state is locked, started, s and the static
 * Gobelet.hasBall, all measured against the pause-aware time clock.
 */
using UnityEngine;
using System.Collections;
using System;
using ELLEDEX;

public class Game : MonoBehaviour {


	public enum State {
		InGame,
		GoodJob
	}

	const float volumeDemo = 1f;
	const float volumeIngame = 1f;

	public GameSound sounds;
    public GameObject balles;
	public Light light;
	public Material gobeletMaterial;
	public Material gobeletMaterial_glow;
    public State s;

    public Camera cam;
	
	public Gobelet[] gobelets;
	public Ball b;

	public bool demo{
		get{
			return demo_;
		}
		set{
			if(demo_ != value){
			}
			demo_=value;
		}
	}

	bool demo_;
	public bool play;
	public bool started;
	public bool locked;

	public event Action<int> onChangeBall = (i)=>{};
	public event Action onReset = ()=>{};
	public event Action onHarder = ()=>{};
	public event Action onLose = ()=>{};
	public event Action onGoodJob = ()=>{};
	public event Action onGameOver = ()=>{};
	public event Action onStartShuffle = ()=>{};
	public event Action onEndShuffle = ()=>{};

	public bool toplace{
		get{
			bool r = false;
			for(int i=0;i<gobelets.Length;i++){
				r = r || gobelets[i].toplace;
			}
			return r;
		}
	}
	public bool torange{
		get{
			bool r = false;
			for(int i=0;i<gobelets.Length;i++){
				r = r || gobelets[i].torange;
			}
			return r;
		}
	}

	/// <summary>
	/// Number of gobelets in play; the gobelets array beyond this index sits on the discard stack
	/// at pdefausse.
	/// </summary>
	public int nAlive = 3;
	public int nMelange = 3;
	public float timeBetween;
	public float minTimeBetween;
	public Vector3 ps;
	public Vector3 pe;
	public Vector3 pdefausse;
	public int lvl;
	public float timeStart = 0f;
	public float timeStartPause = 0f;
	bool paused_;

	public IEnumerator currentCoroutine;
	public bool acceptClick;

	/// <summary>
	/// Alive slots are spread evenly from ps to pe: with nAlive=3, i=1 gives (ps+pe)/2. Discarded
	/// ones stack upward, lower indices higher: with 6 gobelets, i=3 sits 2*0.05 above pdefausse.
	/// setLvl keeps nAlive at 3 to 6, so the divisor is at least 2.
	/// </summary>
	Vector3 positionGobelet(int i){
		if(i >= nAlive)
			return pdefausse + Vector3.up * (gobelets.Length-1-i) * 0.05f;
		return (ps * (nAlive-i-1) + pe*(i))/(nAlive-1);
	}
	void resetPositions(){
		for(int i=0;i<gobelets.Length;i++)
			gobelets[i].localPosOrig = positionGobelet(i);
	}

	/// <summary>
	/// Shuffle delay shrinks with level: lvl 0 gives 0.32/3 ≈ 0.107, lvl 4 gives 0.32/5 = 0.064.
	/// Demo games keep the zero delay newgame sets.
	/// </summary>
	void resetSpeed(int lvl){
		if(demo)
			return;
		minTimeBetween = 0f;
		timeBetween = minTimeBetween + 0.32f / (3 + Mathf.Sqrt(lvl));
		foreach(var g in gobelets)
			g.resetSpeed(lvl);
	}

	/// <summary>
	/// Uses the level already set, so setLvl must come first for the new speed and counts to apply.
	/// The ready() coroutine assigned last replaces any running one, and Update starts a game after
	/// its one-second delay.
	/// </summary>
	public void reset(){
		onReset();
		resetPositions();
		for(int i=0;i<gobelets.Length;i++)
			gobelets[i].reset(lvl);

		Gobelet.hasBall = null;
		gobelets[0].ball.transform.localPosition = gobelets[0].ball.localPosOrig;
		play = false;

		currentCoroutine = null;
		resetSpeed(lvl);

		s = State.InGame;
		started = false;
		locked = false;
		currentCoroutine = ready();
	}

	/// <summary>
	/// Polls the game clock rather than real time, so time spent paused does not count toward n.
	/// </summary>
	IEnumerator wait(float n){
		float start = time;
		while(time - start < n)
			yield return 1;
	}
	/// <summary>
	/// Update only calls MoveNext on the outer enumerator and does not descend into nested ones, so
	/// every sub-animation in this class is drained by hand with a while(MoveNext) loop.
	/// </summary>
	IEnumerator ready(){
		var ie = wait(1f);
		while(ie.MoveNext())
			yield return 1;
		play = true;
	}

	/// <summary>
	/// Game clock in seconds since timeStart; while paused it stays frozen at the moment of
	/// pausing.
	/// </summary>
	public float time{
		get{ 
			if (paused)
				return timeStartPause - timeStart;
			return UnityEngine.Time.time - timeStart;

		}
	}
	public bool paused{
		get{
			return paused_;
		}
		// Resuming shifts timeStart by the paused span: paused at 10s and resumed at 14s moves
		// timeStart forward 4, so time carries on from where it froze.
		set{
			if (value == paused_)
				return;
			if (paused_) {
				timeStart += Time.time - timeStartPause;
			} else {
				timeStartPause = Time.time;
			}
			paused_ = value;
		}
	}

	/// <summary>
	/// Index of the ball model currently in the ball container; -1 while a switch is in flight or
	/// before any switch.
	/// </summary>
	int lastIndex = -1;

	// Use this for initialization
	void Awake () {
		// The three anchor positions come from where gobelets 0, last and 1 sit in the scene, and
		// must be read before reset() lays the gobelets out from them.
		ps = gobelets[0].transform.localPosition;
		pe = gobelets[gobelets.Length-1].transform.localPosition;
		pdefausse = gobelets[1].transform.localPosition;
		
		reset();
		timeStart = Time.time;

		// Each model is stored at its own index, not its child order; a repeated index overwrites
		// an earlier one and a gap stays null.
		ballModels = new BallModel[balles.transform.childCount];
		for (int i=0;i<balles.transform.childCount;++i){
			var k = balles.transform.GetChild(i).GetComponent<BallModel>();
			ballModels[k.index] = k;
		}
        if (screenshot)
            StartCoroutine(mkscreenshots());
	}

	public void onNext()
	{
		GameSound.instance.ontap();
		// Only starts a game when none has run yet or the last round ended in GoodJob, so taps
		// during a round do nothing here.
		if (!started || s == State.GoodJob) {
			currentCoroutine = newgame();
			s = State.InGame;
		}
	}

	void LateUpdate()
	{
		float fade = 0f;
		// With fade at 0 the blend gives the target volume outright on every frame.
		audio.volume = audio.volume * fade + (demo ? volumeDemo:volumeIngame) * (1f-fade);
	}


	/// <summary>
	/// Run by Unity's scheduler instead of currentCoroutine, since Update returns at once in
	/// screenshot mode; it captures one image per ball model from index 1 up.
	/// </summary>
	public IEnumerator mkscreenshots()
	{
		yield return 1;
		var p=gobelets[1].coLeve();
		while(p.MoveNext())
			yield return p.Current;

		onGoodJob();

		for (int i=1;i<ballModels.Length;++i){
			var e = ballSwitch(i);
			while(e.MoveNext())
				yield return e.Current;

			Application.CaptureScreenshot("achievment_ball"+i+".jpg");
		}
	}

	public bool screenshot = false;

	// Update is called once per frame
	void Update () {
        if (screenshot)
            return;
		// Step the active animation before checking play, so a game queued by ready() begins on
		// the frame after play is set.
		if (currentCoroutine != null && !paused)
			currentCoroutine.MoveNext ();
		if (play) {
			Debug.Log("play start new game "+nAlive+" lvl="+lvl);
			currentCoroutine = newgame();
			play=false;
		}


		if(demo){
			// Demo mode plays itself: it starts a game whenever none is running and otherwise
			// clicks the gobelet holding the ball, so the demo always wins.
			if(!locked){
                gobeletMaterial_glow.color = Color.white;
					
				if (!started || s == State.GoodJob) {
					currentCoroutine = newgame();
					s = State.InGame;
				} else {
					onclick(Gobelet.hasBall);
				}
			}
		}else{
			if (started && s != State.GoodJob && !locked) {
				// Squared sine pulses between 0 and 1 with a period of π/7 ≈ 0.45 s; at 0 the glow
				// has the base components below and at 1 it reaches white.
				float f = Mathf.Sin(time * 7f);
				f = f * f;
				float fromR = 0.08203125f;
				float fromG = 0.64453125f;
				float fromB = 0.7890625f;
				float toR = fromR + (1 - fromR) * f;
				float toG = fromG + (1 - fromG) * f;
				float toB = fromB + (1 - fromB) * f;
				gobeletMaterial_glow.color = new Color (toR, toG, toB, 1);
			} else {
				gobeletMaterial_glow.color = Color.white;
			}
            
            if (acceptClick && !locked)
            {
    			GameObject clickedItem = Common.GetClickedItem(cam);
    			if (clickedItem != null) {
    				int i=0;
    				// If the clicked object is not a gobelet, i ends at gobelets.Length and fails
    				// the nAlive test, so clicks on other objects or discarded gobelets are
    				// ignored.
    				while(clickedItem != null && i < gobelets.Length){
    					if(clickedItem == gobelets[i].gameObject)
    						break;
    					else
    						i++;
    				}
    				if(i < nAlive && started && s==State.InGame){
    					Gobelet clickedGob = clickedItem.GetComponent<Gobelet>();
    				
    					if(clickedGob != null ){
    						onclick(clickedGob);
    					}
    				}
    			}
            }
		}
	}

	/// <summary>
	/// Moves timeBetween 10% of the way toward minTimeBetween each round: 0.064 becomes 0.0576 when
	/// the minimum is 0.
	/// </summary>
	public void speedup(){
		if(demo)
			return;
		float r = 0.1f;
		timeBetween = timeBetween * (1-r) + minTimeBetween * r;
		foreach(var g in gobelets)
			g.speedup();
	}

	/// <summary>
	/// Slides the ball from where it is back to its resting spot over the first gobelet's
	/// timeBallMove, then clears the holder, so no gobelet owns the ball after it.
	/// </summary>
	IEnumerator replaceBall(){
		var b = gobelets[0].ball;
		float t = time;
		Vector3 p0 = b.transform.localPosition;
		while(time - t < gobelets[0].timeBallMove){
			float fac = (time-t)/gobelets[0].timeBallMove;
			b.transform.localPosition = p0 * (1-fac) + b.localPosOrig * fac;
			yield return 1;
		}
		b.transform.localPosition = b.localPosOrig;
		Gobelet.hasBall = null;
	}

	public static bool randBool(){
		return UnityEngine.Random.Range(0, 2) == 1;
	}

	enum Melange{
		Swap2 = 0,
		Swap3 = 1,
		Swap4 = 2,
		SwapBall = 3
	}
	/// <summary>
	/// Weighted pick: r is drawn from [0, sum), so with (1,2,0,0), r=0 gives Swap2 and r=1 or 2
	/// give Swap3, a 1/3 to 2/3 split. The weights must not sum to zero.
	/// </summary>
	Melange pickMelange(int p1, int p2, int p3, int p4){
		int n = p1+p2+p3+p4;
		int r = UnityEngine.Random.Range(0, n);
		if(r<p1)
			return Melange.Swap2;
		if(r<p1+p2)
			return Melange.Swap3;
		if(r<p1+p2+p3)
			return Melange.Swap4;
		return Melange.SwapBall;
	}

	AudioSource audio_;
	Action<bool> onMusic;
	public new AudioSource audio {
		get {
			if (audio_ == null) {
				audio_ = GetComponent<AudioSource> ();
				// Subscribes once, on first access, to the music setting, until OnDestroy.
				SettingsManager.settingsMusic.onChange += onMusic = (b) => {
					audio_.enabled = b;
					if (b)
						audio_.Play ();
				};
				audio_.enabled = SettingsManager.settingsMusic.val;
				audio_.Play ();
			}

			return audio_;
		}
	}

	void OnDestroy() {
		SettingsManager.settingsMusic.onChange -= onMusic;
	}

	/// <summary>
	/// Set once a ball model has been brought in, so later games reuse it without replaying the
	/// switch animation.
	/// </summary>
	bool hasBall = false;

	/// <summary>
	/// Puts every spare model back at its origin with the same -90° tilt and resets the model in
	/// the ball container, without animation.
	/// </summary>
	void replaceBalls(){
		for(int i=0;i<balles.transform.childCount;++i){
			balles.transform.GetChild(i).transform.localEulerAngles = new Vector3(-90, 0 ,0);
			balles.transform.GetChild(i).transform.localPosition = Vector3.zero;
		}
		GameObject ballContainer = gobelets[0].ball.gameObject;
		GameObject balle = ballContainer.transform.GetChild(0).gameObject;
		balle.transform.localPosition = Vector3.zero;
		balle.transform.localEulerAngles = new Vector3(-90, 0, 0);
		gobelets[0].ball.down = true;
	}

	public BallModel[] ballModels;

	/// <summary>
	/// Swaps the model in the ball container for ballModels[index], clamped to the last model.
	/// Asking for the model already shown returns at once.
	/// </summary>
	IEnumerator ballSwitch(int index){
		gobelets[0].ball.down = false;
		if (index >= ballModels.Length)
			index = ballModels.Length - 1;
		if(index == lastIndex)
		{
			gobelets[0].ball.down = true;
			yield break;
		}
		// Cleared during the transition, so an interrupted switch is never mistaken for a finished
		// one.
		lastIndex = -1;
		yield return 1;
		float dt = 1f;
		GameObject ballContainer = gobelets[0].ball.gameObject;
		for(int i=0;i<balles.transform.childCount;++i){
			balles.transform.GetChild(i).transform.localEulerAngles = new Vector3(-90, 0 ,0);
			balles.transform.GetChild(i).transform.localPosition = Vector3.zero;
		}
		GameObject balle = null;
		Vector3 camPos = cam.transform.position + new Vector3 (-0.6f, 0.2f, 0f);
		if (ballContainer.transform.childCount != 0) {
			balle = ballContainer.transform.GetChild (0).gameObject;
			Vector3 origPos = balle.transform.position;
			float startt = time;
			if(!demo) sounds.leaveObject();
			// The old model flies to a point offset from the camera over one second, spinning, and
			// is then parked under balles.
			while (time - startt < dt) {
				float fac = (time - startt) / dt;
				balle.transform.position = origPos * (1f-fac) + camPos * (fac);
				balle.transform.localEulerAngles = new Vector3 (-90f + fac * 180f, fac * 360f, 0f);

				yield return 1;
			}

			balle.transform.localEulerAngles = new Vector3 (-90f, 0f, 0f);

			balle.transform.parent = balles.transform;
		}
		GameObject b = ballModels[index].gameObject;
		b.transform.parent = ballContainer.transform;
		b.transform.position = camPos;
		// Listeners are told the new index before it has finished arriving.
		onChangeBall(index);
		
		Vector3 origPos2 = b.transform.localPosition;
		Vector3 cameraPos = ballContainer.transform.InverseTransformPoint(cam.transform.position);
		dt = 0.7f;
		float startt2 = time;
		if(!demo) sounds.arriveObject();
		while (time - startt2 < dt) {
			float fac = (time - startt2) / dt;
			// At fac=0 this yields origPos2 and at fac=1 it yields zero; at fac=0.5 it is a
			// quarter of the way to the camera point, so the model arcs from the camera side into
			// the container.
			b.transform.localPosition = (origPos2 * (0.5f - fac)*2 + cameraPos * (fac)) * (1f-fac);
			b.transform.localEulerAngles = new Vector3 ((1 - fac) * 180f - 90f, (1 - fac) * 360f, 0f);
			yield return 1;
		}
		b.transform.localEulerAngles = new Vector3 (-90f, 0f, 0f);
		b.transform.localPosition = Vector3.zero;

		lastIndex = index;
		gobelets[0].ball.down = true;
	}

	int ballNumber;
	bool switchBall = false;

	/// <summary>
	/// Only records the request; it takes effect at the start of the next newgame.
	/// </summary>
	public void SwitchBall(int n)
	{
		switchBall = true;
		ballNumber = n;
	}

	float nextMelangeTime;
	void OnEnable()
	{
		// Anchors the 0.6-second shuffle grid that newgame advances.
		nextMelangeTime = time;
	}

	IEnumerator newgame(){
		// Ignores calls while another animation holds the lock, and holds the lock itself until
		// the shuffle ends.
		if (locked)
			yield break;
		locked = true;
		onStartShuffle();

		if (!hasBall || switchBall) {
			var b = ballSwitch(ballNumber);
			while(b.MoveNext())
				yield return b.Current;
			hasBall = true;
			switchBall = false;
		} else {
			replaceBalls();
		}
		for(int i=0;i<nAlive;++i)
			gobelets[i].GetComponentInChildren<MeshRenderer>().sharedMaterial = gobeletMaterial_glow;
		for(int i=nAlive;i<gobelets.Length;++i)
			gobelets[i].GetComponentInChildren<MeshRenderer>().sharedMaterial = gobeletMaterial;
		if(demo){
			timeBetween = 0; 
			foreach(var g in gobelets)
				g.timeDemo();
			nMelange = 5;
		}
		// Captured before placing or removing, because those steps clear the flags; it decides
		// both the opening pause and the later reveal of the ball.
		bool toshow = toplace || torange;
		if (!toshow) {
			var ie = wait(0.75f);
			while(ie.MoveNext())
				yield return ie.Current;
		}

		if(Gobelet.hasBall != null){
			var e = Gobelet.hasBall.coBaisse();
			if(!demo) sounds.glassdown();
			while(e.MoveNext())
				yield return e.Current;
		}
		if (toplace) {
			// Ascending order: each alive gobelet moves to its new slot for the larger nAlive, and
			// newly added ones are lifted, carried dy above the table and lowered.
			for (int i=0; i<nAlive; i++) {
				Vector3 p = positionGobelet(i);
				if(gobelets[i].toplace){
					Debug.Log("placement d'un gobelet "+nAlive);
					var l = gobelets[i].coLeve();
					while(l.MoveNext())
						yield return l.Current;
				}
				Vector3 pl = p+(gobelets[i].toplace ? gobelets[0].dy * Vector3.up : Vector3.zero);
				var move = gobelets[i].toplace ? gobelets[i].coMoveDemo(pl) : gobelets[i].coMove(pl);
				if(!demo && gobelets[i].toplace)
					sounds.newglass(gobelets[i].comoveDemoTime(pl));
				while(move.MoveNext()){
					yield return move.Current;
				}
                gobelets[i].localPosOrig = p;
				if(gobelets[i].toplace){
					var baisse = gobelets[i].coBaisse();
					if(!demo)
						sounds.glassdown();
					while(baisse.MoveNext())
						yield return baisse.Current;
					gobelets[i].toplace = false;
				}
			}
		} else if (torange) {
			// Descending order moves the removed ones to the discard stack first. A removed
			// gobelet that holds the ball hands it back to its resting spot, so a new holder is
			// chosen below.
			for (int i=gobelets.Length-1; i>=0; i--) {
				Vector3 p = positionGobelet(i);
				if(gobelets[i].torange){
					Debug.Log("rangement d'un gobelet "+nAlive);
					var l = gobelets[i].coLeve();
					while(l.MoveNext())
						yield return l.Current;
					if(gobelets[i] == Gobelet.hasBall){
						var rendBall = replaceBall();
						while(rendBall.MoveNext())
							yield return rendBall.Current;
					}
				}
				if(gobelets[i].torange || i< nAlive){
					if(gobelets[i].torange && !demo)
						sounds.backglass();
					
					Vector3 pl = p+(gobelets[i].torange ? gobelets[0].dy * Vector3.up : Vector3.zero);
					var move = gobelets[i].torange ? gobelets[i].coMoveDemo(pl) : gobelets[i].coMove(pl);
					while(move.MoveNext())
						yield return move.Current;
				}
                gobelets[i].localPosOrig = p;
				if(gobelets[i].torange){
					var baisse = gobelets[i].coBaisse();
					if(!demo)
						sounds.glassdown();
					while(baisse.MoveNext())
						yield return baisse.Current;
					gobelets[i].torange = false;
				}
			}
		}
		// When the layout changed, the holder is lifted for 0.75 seconds to show the player where
		// the ball is before shuffling.
		if(toshow && Gobelet.hasBall != null){
			var l = Gobelet.hasBall.coLeve();
			while(l.MoveNext())
				yield return l.Current;
			
			var ie = wait(0.75f);
			while(ie.MoveNext())
				yield return ie.Current;
			var baisse = Gobelet.hasBall.coBaisse();
			if(!demo) sounds.glassdown();
			while(baisse.MoveNext())
				yield return baisse.Current;
		}
		started = true;
		if(Gobelet.hasBall == null){
			// The random range excludes the upper bound, so the ball goes to one of slots 0 to
			// nAlive-2.
			var lev = gobelets[UnityEngine.Random.Range(0, nAlive-1)].coTakeBall();
			while(lev.MoveNext())
				yield return lev.Current;
		}
		
		
		
		int lj = -1, lk=-1;

		// Brings the grid past the current time in 0.6 steps: next 1.0 at time 2.1 becomes 1.6,
		// then 2.2. Demo rounds then wait for each tick.
		while (nextMelangeTime < time) {
			nextMelangeTime += 0.6f;
		}
		for(int i=1;i<=nMelange;++i){
			if (demo) {
				while (time < nextMelangeTime) {
					yield return 1;
				}
			}
			while (nextMelangeTime < time) {
				nextMelangeTime += 0.6f;
			}
			{
				var ie = wait(timeBetween);
				while (ie.MoveNext())
					yield return 1;
			}
			Melange melange;
			if(demo){
				melange = Melange.Swap2;
			}else if(lvl < 3){
                melange = Melange.Swap2;
            }else if(lvl == 3){
				melange = pickMelange(1, 2, 0, 0);
			}else if( lvl < 7){
				melange = pickMelange(1, 1, 0, 0);
			}else if(lvl == 7 && nAlive >= 4){
				melange = Melange.Swap4;
			}else{
				// Here i starts at 1, so the last weight is nMelange-i for the first nMelange/4
				// rounds and 0 afterwards. With nMelange=14 and nAlive=5, round 1 weighs 7,2,4,13,
				// so ball hand-offs cluster early.
				melange = pickMelange(7, 2, nAlive<=4? 0 : 4, i==0?0: i<= (nMelange/4) ? (nMelange) -i : 0);
			}

			int mi=0;
			// Finds the holder's slot; the holder must be among the gobelets.
			while(gobelets[mi] != Gobelet.hasBall)
				mi++;

			if(melange == Melange.Swap2){
				int j, k;
				// The first swap always moves the ball's gobelet. Later picks reject j==k and a
				// repeat of the last pair in either order.
				if(i==1){
					j= mi;
					do{
						k = UnityEngine.Random.Range(0, nAlive);
					}while(k==j);
				}else{
					do{
						do{
							do{
								j = (randBool()? mi: UnityEngine.Random.Range(0, nAlive-1));
								k = UnityEngine.Random.Range(0, nAlive);
							}while(j==lj && k==lk);
						}while(j==lk && k==lj);
					}while(j==k);
				}
				lj = j;
				lk = k;
				var a = gobelets[j].coSwitch(gobelets[k], demo);
				while(a.MoveNext())
					yield return a.Current;
				
				// The array is kept in on-screen slot order, so slot-based picks and
				// positionGobelet stay true after each move.
				Gobelet tmp = gobelets[j];
				gobelets[j]=gobelets[k];
				gobelets[k] = tmp;
			}
			// Rotates three adjacent gobelets: one steps out by dz, the others slide over, and it
			// steps back in at the far end. Swapping zero and deux reverses the direction, and
			// clearing lj/lk drops the Swap2 repeat check.
			if(melange == Melange.Swap3){
				lj = -1;
				lk = -1;
				float dz = -0.5f * (randBool() ? 1 : -1);
				
				int j = UnityEngine.Random.Range(0, nAlive-2);
				int zero = 0;
				int un = 1;
				int deux = 2;
				if(randBool()){
					zero =2;
					deux =0;
				}
				var avance = gobelets[j+zero].coMove(gobelets[j+zero].localPosOrig + new Vector3(0, 0, dz), demo);
				while(avance.MoveNext())
					yield return avance.Current;
				var m1 = gobelets[j+un].coMove(gobelets[j+zero].localPosOrig, demo);
				var m2 = gobelets[j+deux].coMove(gobelets[j+un].localPosOrig, demo);
				var m3 = gobelets[j+zero].coMove(gobelets[j+deux].localPosOrig + new Vector3(0, 0, dz), demo);
				
				bool b = true;
				while(b){
					b = m1.MoveNext();
					// MoveNext sits left of || so every animation advances each frame even after
					// another has finished.
					b = m2.MoveNext() || b;
					b = m3.MoveNext() || b;
					yield return 1;
				}
				
				var m4 = gobelets[j+zero].coMove(gobelets[j+deux].localPosOrig, demo);
				while(m4.MoveNext())
					yield return m4.Current;
				Vector3 p = gobelets[j+zero].localPosOrig;
				gobelets[j+zero].localPosOrig = gobelets[j+deux].localPosOrig;
				gobelets[j+deux].localPosOrig = gobelets[j+un].localPosOrig;
				gobelets[j+un].localPosOrig = p;
				
				Gobelet tmp = gobelets[j+zero];
				gobelets[j+zero]=gobelets[j+un];
				gobelets[j+un] = gobelets[j+deux];
				gobelets[j+deux] = tmp;
			}
			// The ball passes to an adjacent gobelet while both tilt 25° toward each other; at the
			// row ends only one neighbour exists. Order in the array does not change.
			if(melange == Melange.SwapBall){

				MeshTrainee mt = gobelets[0].ball.GetComponentInChildren<MeshTrainee>();
				mt.allowtrainee = true;
				float speedup = 2.42f;
				Vector3 axis = new Vector3 (0f, 0f, 1f);
				float dangle = 25f;
				if(!demo) sounds.swapball();
				int mj = 
					mi == 0?1: 
						mi == nAlive-1?nAlive-2:
						randBool()? mi-1: mi+1;
				int m1 = Mathf.Min(mi, mj);
				int m2 = Mathf.Max(mi, mj);
				var r2 = gobelets[m1].coangle(axis, dangle, gobelets[m1].left, speedup);
				var r1 = gobelets[m2].coangle(axis, -dangle, gobelets[m2].right, speedup);
				bool b= true;
				while(b){
					b = r1.MoveNext();
					b = r2.MoveNext() || b;
					yield return 1;
				}
				Gobelet.hasBall = null;
				var takeball = gobelets[mj].coTakeBall(false, demo ? 1:3);
				while(takeball.MoveNext())
					yield return takeball.Current;
				r1 = gobelets[m1].coangle(axis, -dangle, gobelets[m1].left, speedup);
				r2 = gobelets[m2].coangle(axis, dangle, gobelets[m2].right, speedup);
				b= true;
				while(b){
					b = r1.MoveNext();
					b = r2.MoveNext() || b;
					yield return 1;
				}
				mt.allowtrainee = false;
			}
			// Two disjoint neighbour swaps run together. j+1 is at most lim-1 and l is at least
			// lim, so the pairs never overlap: with nAlive=4, lim=2, j=0 and l=2.
			if(melange == Melange.Swap4){
				lj = -1;
				lk = -1;
				int lim = nAlive/2 +  UnityEngine.Random.Range(0, nAlive%2+1);
				int j = UnityEngine.Random.Range(0, lim-1);
				int l = UnityEngine.Random.Range(lim, nAlive-1);
				int k=j+1;
				int m = l+1;
				if(k==l || nAlive<4)
					Debug.LogError("nalive = "+nAlive + " j = "+j+" l="+l);
				var a = gobelets[j].coSwitch(gobelets[k], demo);
				var a2 = gobelets[l].coSwitch(gobelets[m], demo);
				bool b = true;
				while(b)
				{
					b = a.MoveNext();
					b = a2.MoveNext()||b;
					yield return 1;
				}
				
				Gobelet tmp = gobelets[j];
				gobelets[j]=gobelets[k];
				gobelets[k] = tmp;
				Gobelet tmp2 = gobelets[l];
				gobelets[l]=gobelets[m];
				gobelets[m] = tmp2;
			}

			// Speeds up every round, so later swaps in a game run faster.
			this.speedup();
		}
		if (demo) {
			while (time < nextMelangeTime) {
				yield return 1;
			}
		}
		onEndShuffle ();
		locked = false;
	}

	/// <summary>
	/// Ignored during any animation; otherwise the reveal replaces the current coroutine.
	/// </summary>
	public void onclick(Gobelet g){
		if (locked)
			return;
		if(!demo)
			GameSound.instance.ontap();
		currentCoroutine = leve(g);
	}

	public void setLvl(int lvl){
		this.lvl = lvl;
		resetSpeed(lvl);
		int nAliveAncien = nAlive;
		// Level 3 gives 3+1+0 = 4 rounds and level 10 gives 10+3+1 = 14.
		nMelange = lvl + (lvl+3)%5 + lvl%3;
		// 3 gobelets below level 5, 4 up to level 9, 5 from 10, 6 from 15, and one fewer on levels
		// ending in 4 or 9 from 10 upward: level 14 has 4.
		nAlive = lvl >= 15 ? (lvl%5==4? 5: 6):
			(lvl >= 10 ?(lvl%5==4? 4:5) :
			 lvl >= 5 ? 4 : 3);
		// A shrink cancels any placement still pending and otherwise marks the gobelet for
		// removal; growth does the reverse. newgame acts on these flags.
		for(int i=nAlive; i < nAliveAncien; ++i){
			if(gobelets[i].toplace)
				gobelets[i].toplace = false;
			else
				gobelets[i].torange = true;
		}
		for(int i=nAliveAncien; i < nAlive; ++i){
			if(gobelets[i].torange)
				gobelets[i].torange = false;
			else
				gobelets[i].toplace = true;
		}
	}

	/// <summary>
	/// Lifts the clicked gobelet. On a miss it also lifts the real holder, lowers the clicked one
	/// and reports a loss; a hit raises the level event before GoodJob. Either way the speed resets
	/// and the next onNext can start a round.
	/// </summary>
	IEnumerator leve(Gobelet g){
		float t = time;
		locked = true;
		var l = g.coLeve();
		while(l.MoveNext())
			yield return l.Current;
		if(g != Gobelet.hasBall){
			l = Gobelet.hasBall.coLeve();
			while(l.MoveNext())
				yield return l.Current;
			l = g.coBaisse();
			if(!demo){
				sounds.glassdown();
			}
			while(l.MoveNext())
				yield return l.Current;
			onLose();
			while(!sounds.ready)
				yield return 1;
			if(!demo)
				sounds.playwrong();
		}else{
			if(!demo)
				sounds.found_youdidit();
			onHarder();
			onGoodJob();


		}
		if (demo) {
			while(time - t < 0.6f)
				yield return 1;
		}
		resetSpeed(lvl);
		s = State.GoodJob;
		locked = false;
	}

	public void gameOver()
	{
		if(!demo)
			sounds.gameOver();
		currentCoroutine = gameOverCoroutine();
	}

	/// <summary>
	/// Each alive gobelet not holding the ball falls in turn, one finishing before the next starts,
	/// and onGameOver fires after the last.
	/// </summary>
	IEnumerator gameOverCoroutine()
	{
		for(int i=0; i<nAlive; ++i){
			if(gobelets[i] != Gobelet.hasBall){
				var r = gobelets[i].tombe();
				while(r.MoveNext())
					yield return r.Current;
			}
		}
		onGameOver ();
	}
}
