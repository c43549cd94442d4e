/*
 * Builds the game's whole scene in code and gives the command loop its handles. build creates the
 * world (table, cameras, sounds, cups, ball models), then buildInterface creates the NGUI panels;
 * every object is recorded in objects, and every parentless object is left inactive in roots.
 * Labels made through label are gathered in translated and handed to a TranslationCCText at the
 * end of build, so they must all exist before that step. Load then activates every root except
 * Prefabs. Run turns one text command into a message, key press, click or run of frames, and
 * Describe reads the active objects back as text; both rely on game, flow, cam and uiRoot, which
 * build sets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's scene, built in code as the engine would load it: every object made under inactive
/// roots, the fields wired, then the roots activated, so that every Awake and OnEnable runs before any Start.
/// </summary>
public class Scene {
	/// <summary>
	/// Set by build; Tap, Describe, visible and CupsFromLeft read game, flow, cam and uiRoot
	/// without null checks, so Build must have run first.
	/// </summary>
	public Game game;
	public GameFlow flow;
	public Camera cam;
	public GameObject uiRoot;
	/// <summary>
	/// The parentless objects made by make, each inactive until Load; here World, UI Root and
	/// Prefabs, in that order.
	/// </summary>
	readonly List<GameObject> roots = new List<GameObject>();
	/// <summary>
	/// Every object make created, in creation order, including children and inactive ones; All and
	/// Get search this list rather than the engine, so they also find objects in hidden panels or
	/// under Prefabs.
	/// </summary>
	readonly List<GameObject> objects = new List<GameObject>();
	/// <summary>
	/// Labels made through label, whose text is a translation key; build hands the list to
	/// TranslationCCText once buildInterface has filled it.
	/// </summary>
	readonly List<UILabel> translated = new List<UILabel>();

	public static Scene Build(bool screenshot = false) {
		var s = new Scene();
		s.build(screenshot);
		return s;
	}

	public void Load() {
		// Activating a root runs Awake and OnEnable beneath it; Prefabs is skipped, so the friend
		// card template under it never wakes and stays out of FindObjectsOfType.
		foreach (var root in roots)
			if (root.name != "Prefabs") root.SetActive(true);
	}

	/// <summary>
	/// The first component of that type that the scene was built with, active or not.
	/// </summary>
	public T Get<T>() where T : Component {
		return All<T>().FirstOrDefault();
	}

	public List<T> All<T>() where T : Component {
		// The o => o filter uses Unity's bool conversion to drop destroyed objects; GetComponent
		// gives null on objects without T, which the last Where removes. Creation order is kept,
		// so Get returns the earliest-built match.
		return objects.Where(o => o).Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
	}

	/// <summary>
	/// One command of the start: "Type.Method [arg]" sends Method to the object holding a component of
	/// that type ("Type[N].Method" to the Nth such object); "tap N" clicks the Nth cup from the left;
	/// "key Escape"; "wait S" runs S seconds of frames.
	/// </summary>
	public void Run(string command) {
		// Splits into at most two words, so everything after the first space stays one argument
		// ("Type.Method a b" passes "a b"). The caller skips blank lines, so words[0] exists; a
		// missing argument makes words[1] throw IndexOutOfRangeException, which Program catches
		// and prints.
		string[] words = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words[0] == "wait") {
			// Host.Run advances frames itself, so this returns without the Host.Frame at the end.
			// The invariant culture makes "0.5" read the same under any locale.
			Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			return;
		}
		if (words[0] == "tap") {
			// Tap runs its own frame and returns early for the same reason; a non-number gives a
			// FormatException, which the loop prints.
			Tap(int.Parse(words[1]));
			return;
		}
		if (words[0] == "key") {
			// Enum.Parse is case-sensitive and throws ArgumentException on an unknown key name,
			// which the command loop prints.
			Host.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
		} else {
			// dot is the last '.', so the method name is whatever follows it; bracket is the first
			// '['. For "Gobelet[2].OnClick", bracket is 7, typeName "Gobelet", index 2 and the
			// method "OnClick".
			int dot = words[0].LastIndexOf('.'), bracket = words[0].IndexOf('[');
			if (dot < 0) throw new ArgumentException("unknown command " + words[0]);
			string typeName = words[0].Substring(0, bracket > 0 ? bracket : dot);
			// The index counts from 0, and with no brackets it is 0, so "Type[0].M" and "Type.M"
			// pick the same object. With no ']', IndexOf gives -1, so Substring gets a negative
			// length and throws ArgumentOutOfRangeException, an ArgumentException the loop prints.
			int index = bracket > 0 ? int.Parse(words[0].Substring(bracket + 1, words[0].IndexOf(']') - bracket - 1)) : 0;
			// Only types in Game's assembly are found, and Assembly.GetType needs the full name,
			// so a type inside a namespace must be written with that namespace.
			Type type = typeof(Game).Assembly.GetType(typeName);
			if (type == null) throw new ArgumentException("unknown type " + typeName);
			// FindObjectsOfType returns only active objects, so a component in a hidden panel or
			// under Prefabs cannot be addressed here, unlike with All.
			var holders = UnityEngine.Object.FindObjectsOfType(type);
			if (index >= holders.Length) throw new ArgumentException("no active " + typeName);
			((Component)holders[index]).SendMessage(words[0].Substring(dot + 1), words.Length > 1 ? words[1] : null);
		}
		// One frame after a key press or a message lets its effects run before Describe prints.
		Host.Frame();
	}

	/// <summary>
	/// A mouse click on the Nth cup in play from the left (1 to nAlive), at its point on the screen.
	/// </summary>
	public void Tap(int n) {
		// n counts from 1 over the cups sorted by x; 0 or anything above nAlive makes the list
		// indexer throw ArgumentOutOfRangeException, which the loop catches as an
		// ArgumentException.
		var cup = CupsFromLeft()[n - 1];
		// Aims at the box collider's center, (0, 0, 0.2) in the cup's own space as build sets it,
		// rather than at the cup's pivot: that point is taken to world space, then through the
		// main camera to screen pixels.
		Host.Click(cam.WorldToScreenPoint(cup.transform.TransformPoint(cup.GetComponent<BoxCollider>().center)));
		Host.Frame();
	}

	public List<Gobelet> CupsFromLeft() {
		// Only the first nAlive entries of game.gobelets count as in play; sorting by world x
		// turns array order into screen order, so cup numbers in tap and in Describe agree.
		return game.gobelets.Take(game.nAlive).OrderBy(g => g.transform.position.x).ToList();
	}

	/// <summary>
	/// What the screen shows: the panels, the visible labels, the life dots, the cups from left to right.
	/// </summary>
	public string Describe() {
		// A panel counts as shown only if it is active, since FindObjectsOfType skips inactive
		// objects, and its alpha is above zero.
		var lines = new List<string> { string.Format(CultureInfo.InvariantCulture, "t={0:F1}s screens: ", Time.time)
			+ string.Join(", ", UnityEngine.Object.FindObjectsOfType(typeof(UIPanel)).Cast<UIPanel>().Where(p => p.alpha > 0).Select(p => p.gameObject.name)) };
		// Only labels that visible accepts are listed; labels under inactive objects are never
		// returned in the first place.
		lines.Add("  labels: " + string.Join(" | ", UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Where(visible).Select(l => l.text)));
		var hud = flow.ingameHud;
		// Lives are read only while the HUD's object is active, and only from sprite names: a name
		// ending in "greendot" prints green, any other prints red.
		if (hud.gameObject.activeInHierarchy)
			lines.Add("  lives: " + string.Join(" ", new[] { hud.life1, hud.life2, hud.life3 }.Select(d => d.spriteName.EndsWith("greendot") ? "green" : "red"))
				+ (hud.playButton.enabled ? "   play button shown" : ""));
		var cups = CupsFromLeft();
		// IndexOf gives -1 when hasBall is null or is not among the cups in play, which prints as
		// on the table; otherwise position 2 prints as cup 3, matching tap's numbering.
		int ball = cups.IndexOf(Gobelet.hasBall);
		// A cup counts as raised only when it stands more than 0.05 above its original local
		// height; at exactly 0.05 above, it still prints as down.
		lines.Add("  cups: " + string.Join(" ", cups.Select((g, i) => (i + 1) + (g.transform.localPosition.y > g.localPosOrig.y + 0.05f ? ":raised" : ":down")))
			+ (ball < 0 ? "   ball on the table" : "   ball under cup " + (ball + 1)));
		return string.Join(Environment.NewLine, lines);
	}

	// Enabled, not transparent, with text, in a shown panel and at least partly on the screen.
	bool visible(UILabel l) {
		// The nearest UIPanel among the label and its parents; a label under no panel passes the
		// panel test.
		var p = NGUITools.FindInParents<UIPanel>(l.gameObject);
		// The label's position in the UI root's local space, the units that the half-sizes below
		// use.
		Vector3 at = uiRoot.transform.InverseTransformPoint(l.transform.position);
		// With activeHeight 720 on a 1280×720 screen, h is 360 and w is 640; a label 200 wide at x
		// 700 passes (700 < 740), and at x 750 it fails.
		float h = uiRoot.GetComponent<UIRoot>().activeHeight / 2f, w = h * Screen.width / Screen.height;
		// Labels with no text are left out, and the half-width and half-height terms let a label
		// that overlaps the screen edge still count.
		return l.enabled && l.alpha > 0 && l.text != "" && (p == null || p.alpha > 0) && Math.Abs(at.x) < w + l.width / 2f && Math.Abs(at.y) < h + l.height / 2f;
	}

	/// <summary>
	/// A null parent makes an inactive root, so nothing added under it gets Awake or OnEnable until
	/// Load; otherwise the object goes under parent's transform. The position is set after
	/// parenting, so x, y and z are local to the parent.
	/// </summary>
	GameObject make(string name, Component parent, float x = 0, float y = 0, float z = 0) {
		var go = new GameObject(name);
		if (parent == null) {
			go.SetActive(false);
			roots.Add(go);
		} else {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		objects.Add(go);
		return go;
	}

	T make<T>(string name, Component parent, float x = 0, float y = 0, float z = 0) where T : Component, new() {
		return make(name, parent, x, y, z).AddComponent<T>();
	}

	UISprite sprite(string name, Component parent, string spriteName, float x = 0, float y = 0) {
		var s = make<UISprite>(name, parent, x, y);
		s.spriteName = spriteName;
		return s;
	}

	// A label whose text is a translation key, as TranslationCCText finds it in a saved scene.
	UILabel label(string name, Component parent, string key, float x = 0, float y = 0) {
		var l = text(name, parent, key, x, y);
		translated.Add(l);
		return l;
	}

	// A label that the code fills.
	UILabel text(string name, Component parent, string value, float x = 0, float y = 0) {
		var l = make<UILabel>(name, parent, x, y);
		l.text = value;
		return l;
	}

	UIPanel panel(string name, Component root) {
		var p = make<UIPanel>(name, root);
		// The panel's own object is switched off, so activating UI Root in Load leaves every panel
		// hidden.
		p.gameObject.SetActive(false);
		return p;
	}

	static AudioClip clip(string name, float seconds) {
		// One channel at 44100 samples a second, so the sample count is seconds × 44100: 2 s gives
		// 88200 samples, and the 60 s music gives 2646000.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	/// <summary>
	/// One friend card: a background, a photo at y 40, and name and score labels below it, all
	/// children of the card, which also carries UIDragScrollView. Name and score start empty and
	/// are not put in translated.
	/// </summary>
	facebookFriend card(string name, Component parent, bool selfrecord, float x = 0, float y = 0) {
		var f = make<facebookFriend>(name, parent, x, y);
		f.selfrecord = selfrecord;
		f.bg = sprite("Background", f, "SPR_facebook_card");
		f.texture = make<UITexture>("Photo", f, 0, 40);
		f.nameLabel = text("Name", f, "", 0, -40);
		f.scoreLabel = text("Score", f, "", 0, -70);
		f.gameObject.AddComponent<UIDragScrollView>();
		return f;
	}

	void build(bool screenshot) {
		// World is the first root and holds the table, cameras, sounds and game.
		var world = make("World", null).transform;
		var table = make<BoxCollider>("Table", world);
		table.gameObject.layer = LayerMask.NameToLayer("dynamicLightShadowReciever");
		// A slab 4.6 by 3 and 0.1 thick, centered 0.05 below the table's origin, so its top
		// surface is at y 0 in table space.
		table.center = new Vector3(0.3f, -0.05f, 0.3f);
		table.size = new Vector3(4.6f, 0.1f, 3f);

		cam = make<Camera>("Main Camera", world, 0, 1.6f, -3.2f);
		var lookAt = make<lookatcontext>("LookAt", table, 0, 0.2f, 0);
		// CamFocus gets the look target and two markers at the table's ends, x = ±1.3 in table
		// space.
		var focus = cam.gameObject.AddComponent<CamFocus>();
		focus.lookAt = lookAt.gameObject;
		focus.gs = new[] { make("TableLeft", table, -1.3f), make("TableRight", table, 1.3f) };
		var context = cam.gameObject.AddComponent<FieldOfViewContext>();
		context.lookat = lookAt.gameObject;
		// The viewport camera gets cam as its source and its corners from two markers on the
		// table, from (-1.2, 1) to (1.2, 0).
		var viewport = make<Camera>("Viewport Camera", world, 0, 3, -1).gameObject.AddComponent<UIViewport>();
		viewport.sourceCamera = cam;
		viewport.topLeft = make("ViewTopLeft", table, -1.2f, 1).transform;
		viewport.bottomRight = make("ViewBottomRight", table, 1.2f, 0).transform;

		var sounds = make<GameSound>("Sounds", world);
		sounds.nchans = 6;
		sounds.sfx_swap2_long = clip("swap2_long", 0.9f);
		sounds.sfx_swap2_medium = clip("swap2_medium", 0.6f);
		sounds.sfx_swap2_short = clip("swap2_short", 0.3f);
		sounds.sfx_newglass_long = clip("newglass_long", 1f);
		sounds.sfx_newglass_medium = clip("newglass_medium", 0.6f);
		sounds.sfx_newglass_short = clip("newglass_short", 0.3f);
		sounds.sfx_swap3_long = clip("swap3_long", 0.9f);
		sounds.sfx_swap3_short = clip("swap3_short", 0.4f);
		sounds.sfx_swapball = clip("swapball", 0.5f);
		sounds.sfx_glassdown = clip("glassdown", 0.2f);
		sounds.sfx_playwrong = clip("playwrong", 0.8f);
		sounds.sfx_found_youdidit = clip("found_youdidit", 1.2f);
		sounds.sfx_gameOver = clip("gameOver", 2f);
		sounds.sfx_backglass = clip("backglass", 0.5f);
		sounds.sfx_leaveObject = clip("leaveObject", 0.6f);
		sounds.sfx_arriveObject = clip("arriveObject", 0.6f);
		sounds.sfx_ontap = clip("ontap", 0.1f);

		// Game is made after the sounds, cameras and light it holds, and all its fields are filled
		// here, before Load runs its Awake.
		game = make<Game>("Game", world);
		game.screenshot = screenshot;
		var music = game.gameObject.AddComponent<AudioSource>();
		music.clip = clip("music", 60);
		music.loop = true;
		game.sounds = sounds;
		game.cam = cam;
		game.light = make<Light>("Light", world, 0, 4, -1);
		game.gobeletMaterial = new Material("Cup");
		game.gobeletMaterial_glow = new Material("Cup glow");
		// lookAt and the field-of-view context were made before game existed, so they receive it
		// only now.
		lookAt.game = context.game = game;

		game.b = make<Ball>("Ball", table);
		// Cup 0 at the left end, the last cup at the right end, cup 1 on the discard pile.
		float[] xs = { -1, 1.6f, 0, 0.3f, 0.6f, 1 };
		game.gobelets = new Gobelet[xs.Length];
		for (int i = 0; i < xs.Length; i++) {
			// Cup 1 also sits 0.9 back in z; every other cup stands on the line z = 0.
			var g = make<Gobelet>("Cup " + i, table, xs[i], 0, i == 1 ? 0.9f : 0);
			var box = g.gameObject.AddComponent<BoxCollider>();
			// Tap aims at this center, so moving it moves where clicks land.
			box.center = new Vector3(0, 0, 0.2f);
			box.size = new Vector3(0.32f, 0.35f, 0.4f);
			make<MeshRenderer>("Mesh", g).sharedMaterial = game.gobeletMaterial;
			make("left", g, -0.15f);
			make("right", g, 0.15f);
			// Every cup shares the one ball and the one cup material.
			g.ball = game.b;
			g.game = game;
			game.gobelets[i] = g;
		}
		// The ball models hang under Balles, one unit below the table's origin, and each model's
		// index is its place in the balls array.
		game.balles = make("Balles", table, 0, -1, 0);
		string[] balls = { "Red ball", "Golden ball", "Crystal ball" };
		for (int i = 0; i < balls.Length; i++) {
			var model = make<BallModel>(balls[i], game.balles.transform);
			model.name = balls[i];
			model.index = i;
			model.gameObject.AddComponent<MeshFilter>().mesh = new Mesh();
			model.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(balls[i]);
			model.gameObject.AddComponent<MeshTrainee>();
		}

		// buildInterface must come before the translation step, since it sets uiRoot and fills
		// translated.
		buildInterface();
		var translation = uiRoot.AddComponent<TranslationCCText>();
		// The list is copied once here, so a label made through label after this line would not
		// reach TranslationCCText.
		translation.labels = translated.Select(l => new TranslationCCText.LblToTranslate(l)).ToList();
	}

	void buildInterface() {
		// The UI's root object is made inactive like World, so its managers and panels wake only
		// at Load.
		var root = make<UIRoot>("UI Root", null);
		uiRoot = root.gameObject;
		make<Camera>("Camera", root);
		make("Game Center button", root).AddComponent<plateformSpecific>().killOn = new List<RuntimePlatform> { RuntimePlatform.Android };

		flow = make<GameFlow>("GameFlow", root);
		flow.game = game;
		flow.timeAnim = 0.3f;
		flow.toremoveifbuy = new List<GameObject>();
		make<MyEventHandler>("EventHandler", root);
		var facebookManager = make<FacebookManager>("Facebook", root);
		// The bindings are kept in a variable so the friends list, the player's card and the
		// friend template can be attached to them further down.
		var bindings = facebookManager.gameObject.AddComponent<facebookBindings>();

		// Home, with its menu spread by AlignedLeft.
		flow.panelHome = panel("Home", root);
		sprite("Background", flow.panelHome, "SPR_background").gameObject.AddComponent<FullScreen>();
		label("Title", flow.panelHome, "app_name", 0, 250);
		var menu = make<AlignedLeft>("Menu", flow.panelHome, -400);
		label("Play", make("Play button", menu).AddComponent<UIAnchor>(), "Play");
		label("Settings", make("Settings button", menu).AddComponent<UIAnchor>(), "Settings");
		var googlePlayButton = make("Google Play button", menu);
		googlePlayButton.AddComponent<UIAnchor>();
		googlePlayButton.AddComponent<AmazonKiller>();
		// The icon is kept in googlePlayIcon and later given to GooglePlusManager as spriteMenu.
		var googlePlayIcon = sprite("Icon", googlePlayButton.transform, "ICN_GooglePlay_Off");
		label("More games", make("More games button", menu).AddComponent<UIAnchor>(), "More games");
		sprite("Facebook friends", flow.panelHome, "ICN_facebook", 500, 250).gameObject.AddComponent<facebookLoguedInButton>();
		var appOfTheDay = make("NGUIButtonAppOfTheDayAndroid", flow.panelHome, 450, -250);
		// Only the app-of-the-day sprite starts inactive, while its parent stays active;
		// AppOfTheDay.AppOfTheDayReady switches the sprite back on.
		sprite("Sprite (BTN_text_flatten)", appOfTheDay.transform, "BTN_app_of_the_day").gameObject.AddComponent<AppOfTheDay>().gameObject.SetActive(false);

		flow.panelContinue = panel("Continue", root);
		label("Continue", flow.panelContinue, "Continue", 0, 50);
		label("No", flow.panelContinue, "No", 0, -50);

		flow.panelHomePause = panel("Quit", root);
		label("Quit", flow.panelHomePause, "Quit", 0, 50);
		label("Yes", flow.panelHomePause, "Yes", -100, -50);
		label("No", flow.panelHomePause, "No", 100, -50);

		flow.panelIngamePause = panel("Pause", root);
		label("Resume", flow.panelIngamePause, "Resume", 0, 50);
		label("Home", flow.panelIngamePause, "Home", 0, -50);

		flow.panelSettings = panel("Settings", root);
		// SettingsManager sits under UI Root beside the Settings panel, not inside it, so it is
		// active from Load whether or not the panel is shown; its tick sprites are inside the
		// panel.
		var settings = make<SettingsManager>("Settings", root);
		label("Music", flow.panelSettings, "Music", -100, 100);
		settings.cocheMusics = new List<UISprite> { sprite("Music tick", flow.panelSettings, "SPR_tick", 100, 100) };
		label("Sound", flow.panelSettings, "Sound", -100, 0);
		settings.cocheSounds = new List<UISprite> { sprite("Sound tick", flow.panelSettings, "SPR_tick", 100, 0) };
		label("About", flow.panelSettings, "About", 0, -100);

		flow.panelAbout = panel("About", root);
		label("About", make("Text box", flow.panelAbout).transform, "about_text").gameObject.AddComponent<TextW>();

		flow.panelAsk4Rate = panel("Ask4Rate", root);
		// Like the settings manager, ask4rate sits outside its panel; never and checkbox are
		// inside the panel.
		var rate = make<ask4rate>("Ask4Rate", root);
		label("Question", flow.panelAsk4Rate, "Rate this game", 0, 100);
		label("Yes", flow.panelAsk4Rate, "Yes", -100, 0);
		label("No", flow.panelAsk4Rate, "No", 100, 0);
		rate.never = make("Never", flow.panelAsk4Rate, 0, -100);
		label("Never", rate.never.transform, "Never");
		rate.checkbox = sprite("Tick", rate.never.transform, "SPR_tick", -150).gameObject;

		flow.panelGooglePlus = panel("Google Play", root);
		// GooglePlusManager sits inside its own panel, so its Awake waits until that panel is
		// first activated.
		var google = make<GooglePlusManager>("Google Play", flow.panelGooglePlus);
		google.spriteMenu = googlePlayIcon;
		google.color_enabled = Color.white;
		google.color_disabled = new Color(0.5f, 0.5f, 0.5f);
		google.btnLogin = make("Login", flow.panelGooglePlus, 0, 100);
		google.spriteLogin = google.btnLogin.AddComponent<UISprite>();
		google.eventLogin = google.btnLogin.AddComponent<UIEventTrigger>();
		// The login label is made with text, so it is not in translated and keeps "Connect"; the
		// achievements and leaderboards labels are translation keys.
		google.labelLogin = text("Label", google.btnLogin.transform, "Connect");
		google.btnAchievments = make("Achievements", flow.panelGooglePlus);
		google.spriteAchievments = google.btnAchievments.AddComponent<UISprite>();
		google.eventAchievments = google.btnAchievments.AddComponent<UIEventTrigger>();
		google.labelAchievments = label("Label", google.btnAchievments.transform, "Achievements");
		google.btnLeaderBoards = make("Leaderboards", flow.panelGooglePlus, 0, -100);
		google.spriteLeaderBoards = google.btnLeaderBoards.AddComponent<UISprite>();
		google.eventLeaderBoards = google.btnLeaderBoards.AddComponent<UIEventTrigger>();
		google.labelLeaderBoards = label("Label", google.btnLeaderBoards.transform, "Leaderboards");

		// In game: the HUD with its banner, lives, play buttons and the banner ad's place.
		flow.panelIngame = panel("Ingame", root);
		// The HUD is on the panel's own object, so Describe's activeInHierarchy check on it tests
		// whether the in-game panel is active.
		var hud = flow.panelIngame.gameObject.AddComponent<IngameHud>();
		flow.ingameHud = hud;
		hud.game = game;
		hud.titleSprite = sprite("Banner", flow.panelIngame, "SPR_banner", 0, 460);
		// The banner, its title and the ball label start disabled, while the three life dots start
		// green.
		hud.titleSprite.enabled = false;
		hud.title = text("Title", hud.titleSprite, "");
		hud.title.enabled = false;
		hud.currentScore = text("Level", flow.panelIngame, "", -500, 300);
		hud.life1 = sprite("Life 1", flow.panelIngame, "SPR_ingame_hud_greendot", 400, 300);
		hud.life2 = sprite("Life 2", flow.panelIngame, "SPR_ingame_hud_greendot", 450, 300);
		hud.life3 = sprite("Life 3", flow.panelIngame, "SPR_ingame_hud_greendot", 500, 300);
		hud.anchorplay = make("Play anchor", flow.panelIngame, 0, -300).transform;
		hud.playButton = sprite("Play", flow.panelIngame, "BTN_play");
		hud.playButton2 = sprite("Play arrow", hud.playButton, "BTN_play_arrow");
		hud.ballLabel = text("Ball", flow.panelIngame, "", 0, 200);
		hud.ballLabel.enabled = false;
		sprite("Banner ad", flow.panelIngame, "SPR_ad", 0, -330).gameObject.AddComponent<AdSize>().adType = PluginProps.AdType.BANNER;

		flow.panelGameOver = panel("Game Over", root);
		var over = flow.panelGameOver.gameObject.AddComponent<GameOverHud>();
		over.ingameHud = hud;
		var gameOverTitle = label("Game Over", flow.panelGameOver, "Game Over", 0, 250);
		// The title starts at scale 2 and carries ScaleToOne.
		gameOverTitle.transform.localScale = Vector3.one * 2;
		gameOverTitle.gameObject.AddComponent<ScaleToOne>();
		label("Level", flow.panelGameOver, "Level", -100, 100);
		over.lvl = text("Level value", flow.panelGameOver, "", 100, 100);
		label("Best", flow.panelGameOver, "Best", -100, 0);
		over.best = text("Best value", flow.panelGameOver, "", 100, 0);
		label("Retry", flow.panelGameOver, "Retry", -100, -150);
		label("Home", flow.panelGameOver, "Home", 100, -150);
		var side = sprite("Beside the square ad", flow.panelGameOver, "SPR_background", -300, 0);
		// The side sprite gets UIStretch at half width and full height, and also carries
		// SquareSize.
		side.gameObject.AddComponent<UIStretch>().relativeSize = new Vector2(0.5f, 1);
		side.gameObject.AddComponent<SquareSize>();
		sprite("Square ad", flow.panelGameOver, "SPR_ad", 400, 0).gameObject.AddComponent<AdSize>().adType = PluginProps.AdType.SQUARE;

		// Facebook: the dialog, the friends' list with the player's own card, the record card and the friend prefab.
		flow.fbpanel = panel("Facebook", root);
		var fbUI = flow.fbpanel.gameObject.AddComponent<facebookUI>();
		flow.fbUI = fbUI;
		fbUI.simpleDialog = make("Dialog", flow.fbpanel);
		fbUI.title = text("Title", fbUI.simpleDialog.transform, "", 0, 150);
		fbUI.text = text("Text", fbUI.simpleDialog.transform, "", 0, 50);
		label("Yes", fbUI.simpleDialog.transform, "Yes", -100, -100);
		label("No", fbUI.simpleDialog.transform, "No", 100, -100);
		fbUI.friends = make("Friends", flow.fbpanel);
		fbUI.friendsTitle = text("Title", fbUI.friends.transform, "", 0, 300);
		// The friends background is given to the bindings and set to 360 high.
		bindings.BGForFriends = sprite("Background", fbUI.friends.transform, "SPR_background", 0, 100);
		bindings.BGForFriends.height = 360;
		// The list has a horizontal scroll bar, and both the bar and the list's UIDragObject are
		// handed to StopDragIfNeeded.
		var list = make<UIScrollView>("List", fbUI.friends.transform, -250);
		list.horizontalScrollBar = make<UIScrollBar>("Scroll bar", fbUI.friends.transform, 0, -150);
		var drag = list.gameObject.AddComponent<StopDragIfNeeded>();
		drag.uid = list.gameObject.AddComponent<UIDragObject>();
		drag.scrollBar = list.horizontalScrollBar;
		bindings.parentList = list.transform;
		// The player's own card has selfrecord false and sits left of the list, not in it.
		bindings.me = card("Me", fbUI.friends.transform, false, -500, 100);
		label("Play", fbUI.friends.transform, "Play", 0, -250);
		label("Invite", fbUI.friends.transform, "Invite", -250, -250);
		label("Disconnect", fbUI.friends.transform, "Disconnect", 250, -250);
		// The only card made with selfrecord true; it sits directly under UI Root, outside any
		// panel, so it is active from Load and visible treats its labels as in a shown panel.
		card("Record", root, true);
		// Prefabs is a third root that Load never activates, so the friend template under it stays
		// dormant and is reachable only through bindings.prefab and All.
		var prefabs = make("Prefabs", null);
		bindings.prefab = card("Friend", prefabs.transform, false).gameObject;
	}
}
