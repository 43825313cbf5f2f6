// Shared scene building for the tests: a clean engine per test, objects built as a scene holds them, and the loop run until a condition holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	// The outside services' stand-ins keep static state for a run: each test starts them clean too.
	protected GameTest() {
		Engine.Reset(dataPath);
		WWW.webRoot = null;
		Facebook.Unity.FB.LogOut();
		Parse.ParseObject.ClearStore();
		Prime31.GPGMultiplayer.sentMessages.Clear();
		Prime31.EtceteraAndroid.scheduledNotifications.Clear();
		AnalyticsAgent.loggedEvents.Clear();
		Prime31.PlayGameServices.signedInPlayer = null;
		Prime31.PlayGameServices.submittedScores.Clear();
		Prime31.PlayGameServices.unlockedAchievements.Clear();
	}

	// A script that throws is logged and the loop goes on, as in Unity: the test fails all the same, whichever run of it threw.
	readonly List<string> thrown = new List<string>();

	// The game starts again on the same device (its saved files stay).
	protected void Restart() {
		thrown.AddRange(Engine.Log.Where(line => line.StartsWith("Exception: ")));
		Engine.Reset(dataPath);
	}

	public void Dispose() {
		Restart();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
		Assert.Empty(thrown);
	}

	// A scene object: its fields are set before it wakes, as Unity deserializes them before Awake.
	protected static T Make<T>(string name, Action<T> setup = null) where T : Component {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		if (setup != null) setup(component);
		go.SetActive(true);
		return component;
	}

	// Runs frames until done() holds; false when maxSeconds pass first.
	protected static bool RunUntil(Func<bool> done, float maxSeconds) {
		for (int i = 0; i < maxSeconds * 60f; i++) {
			if (done()) return true;
			Engine.Frame();
		}
		return done();
	}

	// ---- Blank scene parts: a component's unset art and UI references become placeholders ----

	// Children named after their field, each with a blank renderer, for references of these kinds.
	static readonly Type[] placeholderParts = { typeof(Transform), typeof(Renderer), typeof(Collider), typeof(Camera), typeof(Light),
		typeof(CCText), typeof(ParticleSystem), typeof(UIButton), typeof(LeaderboardUI), typeof(UIScroller), typeof(ColorFader),
		typeof(Bobber), typeof(AmplifyMotionEffect), typeof(CameraAcceleratedTilt), typeof(LevelHighScoreUI) };

	// GameObject fields that hold art (others hold state or wiring).
	static readonly string[] placeholderObjects = { "mainObject", "headerBar", "headerBarBlurred" };

	// Fills c's unset public fields as a scene would: parts above become children, art objects blank children with a mesh and a
	// collider, assets blanks, and an empty clip list gets one blank clip (code picks a random entry of them).
	protected static T Blank<T>(T c) where T : Component {
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			Type t = f.FieldType;
			object v = f.GetValue(c);
			if (t == typeof(AudioClip[]) && ((Array)v).Length == 0) f.SetValue(c, new[] { new AudioClip() });
			if (v is UnityEngine.Object o ? (bool)o : v != null) continue;
			if (typeof(Material).IsAssignableFrom(t) || t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(AudioClip) || t == typeof(Mesh))
				f.SetValue(c, Activator.CreateInstance(t == typeof(Texture) ? typeof(Texture2D) : t, true));
			else if (placeholderParts.Contains(t))
				f.SetValue(c, Part(c.transform, f.Name, t));
			else if (t == typeof(GameObject) && placeholderObjects.Contains(f.Name))
				f.SetValue(c, Part(c.transform, f.Name, typeof(MeshFilter)).gameObject.AddComponent<BoxCollider>().gameObject);
		}
		return c;
	}

	// A child with a blank renderer and, unless it is one, a component of the given type. A script part (fields blank as well)
	// wakes before the object it is put in, whose Awake may already call it.
	protected static Component Part(Transform parent, string name, Type type) {
		GameObject go = new GameObject(name);
		go.SetActive(false);
		Renderer r = go.AddComponent<MeshRenderer>();
		Component c = type == typeof(Transform) ? go.transform : typeof(Renderer).IsAssignableFrom(type) ? r
			: go.AddComponent(type == typeof(Collider) ? typeof(BoxCollider) : type);
		if (c is MonoBehaviour) Blank(c);
		go.SetActive(true);
		go.transform.SetParent(parent, false);
		return c;
	}

	// A scene object (see Make) whose references that setup leaves unset are blank parts.
	protected static T Obj<T>(string name, Action<T> setup = null) where T : Component {
		return Make<T>(name, c => { if (setup != null) setup(c); Blank(c); });
	}

	// A prefab (never wakes; Instantiate makes scene objects of it) whose references that setup leaves unset are blank parts.
	protected static T Prefab<T>(string name, Action<T> setup = null) where T : Component {
		T c = Engine.Prefab(name).AddComponent<T>();
		if (setup != null) setup(c);
		return Blank(c);
	}

	// Presses a screen's button as the scene wires it (a UIButton child whose target is the screen): messageName goes to it.
	protected static void Press(Component screen, string messageName) {
		Transform t = screen.transform.Find(messageName);
		UIButton b = t != null ? t.GetComponent<UIButton>() : (UIButton)Part(screen.transform, messageName, typeof(UIButton));
		b.target = screen.gameObject;
		b.messageName = messageName;
		b.ForceClick();
	}

	// An empty child at a local position.
	protected static Transform Spot(Transform parent, string name, Vector3 position) {
		Transform t = new GameObject(name).transform;
		t.SetParent(parent, false);
		t.localPosition = position;
		return t;
	}

	// ---- Plain scene parts: children with only the components named, the UI's texts and buttons, and a finger on them ----

	protected static GameObject Child(Transform parent, string name, params Type[] components) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// A child with a component of type T alone (unlike Part(parent, name, type): no renderer, nothing blanked).
	protected static T Part<T>(Transform parent, string name) where T : Component {
		return Child(parent, name, typeof(T)).GetComponent<T>();
	}

	// A placeholder piece of art: an object with a renderer.
	protected static Transform Art(string name, Transform parent = null) {
		return Child(parent, name, typeof(MeshRenderer)).transform;
	}

	// A text mesh with its renderer.
	protected static CCText Text(Transform parent, string name) {
		return Child(parent, name, typeof(CCText), typeof(MeshRenderer)).GetComponent<CCText>();
	}

	// A UI button that sends its target the message named; a test presses it as a player would, through ForceClick.
	protected static UIButton Button(Transform parent, string name, GameObject target, string message) {
		UIButton button = Part<UIButton>(parent, name);
		button.target = target;
		button.messageName = message;
		return button;
	}

	// Presses the button found at a path.
	protected static void Press(string path) {
		GameObject.Find(path).GetComponent<UIButton>().ForceClick();
	}

	// Where the UI camera shows a point.
	protected static Vector3 OnScreen(Vector3 world) {
		Camera cam = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		Vector3 p = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
		float half = cam.orthographic ? cam.orthographicSize : p.z * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
		return new Vector3((p.x / (half * cam.aspect) + 1f) * Screen.width / 2f, (p.y / half + 1f) * Screen.height / 2f, 0f);
	}

	// A finger's tap on a point or a UI button, through the Input stand-in where the UI camera shows it.
	protected static void Tap(Component button) { Tap(button.transform.position); }

	protected static void Tap(Vector3 world) {
		Input.mousePosition = OnScreen(world);
		Input.SetMouseButton(0, true);
		Engine.Run(0.05f);
		Input.SetMouseButton(0, false);
		Engine.Run(0.05f);
	}

	// ---- An arcade round: what GameManager.NewGame and a round read ----
	// BuildRound() makes the main scene of a round: the managers (the persistent ones kept with DontDestroyOnLoad), the game's
	// UI, the cameras, the ball (ids 1500 and 1501, worth 100 and 250) and player prefabs, and registers the court scenes
	// (LevelManager.sceneNames, and "Locker Room") in Engine.Scenes: "Court (<scene>)" with camera views and the locations
	// "Base Spots", "Base Spots (Harder)" and "End Arcade Game Transform", and a "Right Basket" that scores a ball passing
	// "Ball Trigger 1" then "Ball Trigger 2" around BasketTarget. Random is seeded; the tutorials count as done unless a test
	// set their PlayerPrefs keys first.
	// StartRound(difficulty) builds it and starts an arcade round as the title does (GameManager.Launch, the intro pan, the
	// countdown); Shoot(dx) then swipes a shot as a finger would and runs until the ball scores or misses. Other game types
	// set PlayerPrefs "GameType" (and "LevelNum") after BuildRound and call GameManager.i.Launch() themselves.
	// BuildRound(true) leaves out the game manager and its title: Challenge.Scene puts the title's in front of the round.
	protected static readonly Vector3 BasketTarget = new Vector3(40f, 10f, 0f);

	protected static void BuildRound(bool titleBuildsGame = false) {
		Random.seed = 7;
		foreach (string done in new[] { "CompletedTutorial", "CompletedWindTutorial" }) if (!PlayerPrefs.HasKey(done)) PlayerPrefs.SetInt(done, 1);
		string[] courts = { "Brooklyn", "Brooklyn Night", "Venice Beach", "Stadium", "Locker Room" };
		foreach (string court in courts) Engine.Scenes[court] = () => BuildCourt(court);

		// Cameras and the art-less objects found by name or tag.
		Obj<Camera>("UI Camera", c => c.tag = "UICamera");
		Obj<Camera>("Vignette Camera", c => c.tag = "VignetteCamera");
		Part<AudioSource>(new GameObject("Audio").transform, "Music");

		// Persistent managers, the level table's among them (a first run's title launches level 0 at once); a reload of the main
		// scene finds them kept.
		if (!Fader.Exists()) foreach (Component m in new Component[] {
			Obj<DeviceManager>("Device Manager"), Obj<AudioManager>("Audio Manager"), Obj<MusicManager>("Music Manager"),
			Obj<UIManager>("UI Manager"), Obj<Fader>("Fader"), Obj<PauseManager>("Pause Manager"),
			Obj<LocalHighScoreManager>("Local High Score Manager", l => l.leaderboardNames = Scores.Boards),
			Obj<CurrencyManager>("Currency Manager"), Obj<TimestampManager>("Timestamp Manager"),
			Obj<LeaderboardManager>("Leaderboard Manager", l => l.leaderboards = new[] { "EASY", "MEDIUM", "HARD" }
				.Select(d => new Leaderboard("ARCADE_THREE_BALL_" + d, "board-" + d.ToLowerInvariant(), d)).ToArray()),
			Obj<ParseUserManager>("Parse User Manager"), Obj<AdManager>("Ad Manager"), Obj<AchievementManager>("Achievement Manager"),
			Obj<AnimationManager>("Animation Manager", a => { a.shootAnimationLength = 0.6f; Dunk.Animations(a); }),
			Obj<LevelManager>("Level Manager", l => {
				l.sceneNames.AddRange(courts.Take(4));
				l.levelImages = courts.Take(4).Select(_ => new Texture2D(1, 1)).ToArray();
			}),
		}) UnityEngine.Object.DontDestroyOnLoad(m);

		// The main scene's managers.
		Obj<StoreManager>("Store Manager", s => s.inventory = new[] { 1500, 1501 }.Select(id => new StoreItem { type = StoreItemType.Balls, id = id }).ToArray());
		Obj<CharacterManager>("Character Manager", c => {
			c.playerPrefab = PlayerPrefab();
			// Defender mode's guard: a player driven by its Defender.
			c.defenderPrefab = PlayerPrefab();
			c.defenderPrefab.gameObject.AddComponent<Defender>().player = c.defenderPrefab;
			c.combineTexturesCameraPrefab = Prefab<CombineTexturesCamera>("Combine Textures Camera", t => t.gameObject.AddComponent<Camera>());
		});
		Obj<BallManager>("Ball Manager", b => {
			b.ballPrefabs = new[] { BallPrefab(1500, 100), BallPrefab(1501, 250) };
			b.modifyShootingStrength = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(100f, 1f));
			b.powerUpIcons = Enum.GetValues(typeof(PowerUpType)).Cast<PowerUpType>().Select(p => new Texture2D(1, 1)).ToArray();
		});
		Obj<BasketManager>("Basket Manager", b => {
			b.dunkParticlesPrefab = Prefab<Transform>("Dunk Particles");
			b.scorePUParticlesPrefab = Prefab<ParticleSystem>("Score Particles");
			b.scoreBigPUParticlesPrefab = Prefab<ParticleSystem>("Score Particles Big");
			b.powerupUIPrefab = Prefab<PowerupUI>("Powerup UI");
		});
		Obj<PowerupManager>("Powerup Manager", p => p.arcadePowerups.AddRange(new[] {
			new PowerUp(PowerUpType.Multiplier2X, 40), new PowerUp(PowerUpType.Multiplier4X, 20), new PowerUp(PowerUpType.DunkPower, 20) }));
		Obj<PlayerManager>("Player Manager");
		Obj<CourtManager>("Court Manager");
		Obj<ShootingSpotManager>("Shooting Spot Manager");
		Obj<ShootManager>("Shoot Manager", s => s.basketDistanceDifficulty = new AnimationCurve(new Keyframe(0f, 10f), new Keyframe(100f, 10f)));
		Obj<WindForce>("Wind Force");
		Obj<DunkManager>("Dunk Manager", Dunk.Manager);
		Obj<DunkEmitters>("Dunk Emitters");
		Obj<MultiplayerGameManager>("Multiplayer Game Manager");
		Obj<TutorialManager>("Tutorial Manager");
		Obj<Tutorial>("Tutorial", Lessons.Dialogs);
		Obj<FlyingTextManager>("Flying Text Manager", f => {
			f.flyingTextPrefab = Prefab<FlyingText>("Flying Text", t => t.gameObject.AddComponent<AudioSource>());
			f.beatLevelTextPrefab = Prefab<FlyingText>("Beat Level Text", t => t.gameObject.AddComponent<AudioSource>());
		});
		Obj<SweepTransform>("Sweep Transform");
		Obj<Vignette>("Vignette", v => { v.gameObject.AddComponent<MeshRenderer>(); v.textures = new[] { new Texture2D(1, 1), new Texture2D(1, 1) }; });
		Obj<Swiper>("Swiper");
		Obj<GameCamera>("Main Camera", g => {
			g.tag = "MainCamera";
			foreach (Type t in new[] { typeof(Camera), typeof(CameraShake), typeof(CameraSway) }) g.gameObject.AddComponent(t);
			g.gameObject.AddComponent<CameraUtilities>().cameraTransform = g.transform;
			// The dialogs' input blocker is off until a dialog shows.
			g.inputBlocker = Part<BoxCollider>(g.transform, "Input Blocker");
			g.inputBlocker.enabled = false;
		});

		// The game's UI.
		Obj<MouseFollower>("Mouse Follower");
		Obj<PowerUI>("Power UI");
		Obj<CountdownUI>("Countdown UI");
		Obj<ScoreUI>("Score UI", s => s.gameObject.AddComponent<AudioSource>());
		// The coins counter: a button on the UI layer at the top right of the UI camera's view.
		Obj<CoinUI>("Coin UI", c => {
			UIButton counter = Button(c.transform, "Counter", c.gameObject, "ButtonPressed");
			counter.gameObject.layer = 31;
			counter.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.1f);
			counter.transform.position = new Vector3(1.5f, 0.8f, 2f);
		});
		Obj<PauseButton>("Pause Button", Pause.Button);
		Pause.Dialogs();
		Obj<ChainUI>("Chain UI");
		Obj<OnFireUI>("On Fire UI");
		Obj<DunkPowerUI>("Dunk Power UI", u => u.button = Button(u.transform, "Dunk Button", u.gameObject, "ButtonPressed"));
		Obj<WindUI>("Wind UI");
		Obj<LimitsUI>("Limits UI", l => l.mats = new[] { new Material((Shader)null) { name = "Time" }, new Material((Shader)null) { name = "Shots" } });
		Obj<MissesUI>("Misses UI");
		Obj<ThreeBallsUI>("Three Balls UI", t => t.missTransforms = new[] { 1, 2, 3 }.Select(n => Part(t.transform, "Miss " + n, typeof(Renderer)).transform).ToArray());
		Obj<MultiplayerScoreUI>("Multiplayer Score UI", s => s.gameObject.AddComponent<AudioSource>().clip = new AudioClip());
		Obj<FloatingTrophy>("Floating Trophy", f => f.trophyTextures = new[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) });
		Obj<LevelScreen>("Level Screen", Challenge.Screen);
		Obj<ArcadeEndScreen>("Arcade End Screen");
		Obj<GameUI>("Game UI", g => g.objectiveUIs = new[] { 1, 2 }.Select(n => Obj<ObjectiveUI>("Objective UI " + n, Challenge.Objective)).ToArray());
		if (titleBuildsGame) return;
		// During a round the title manager is switched off; the end screen's Back and Store switch it on.
		GameManager game = Obj<GameManager>("Game Manager", g => g.lastShotClips = new[] { new AudioClip(), new AudioClip() });
		game.titleManager = new GameObject("Title Manager");
		game.titleManager.SetActive(false);
		game.titleManager.AddComponent<TitleManager>().gameManager = game.gameObject;
	}

	protected static void StartRound(GameDifficulty difficulty = GameDifficulty.Easy) {
		BuildRound();
		PlayerPrefs.SetInt("GameType", (int)GameType.Arcade);
		PlayerPrefs.SetInt("GameDifficulty", (int)difficulty);
		GameManager.i.Launch();
		Assert.True(RunUntil(() => CourtManager.i.GameOn, 15f));
	}

	// Runs until the next round on the same court is on, and checks it starts fresh: no score, three misses left, a ball in hand.
	protected static void NextRoundStartsFresh(Court court) {
		Assert.True(RunUntil(() => CourtManager.i.GameOn, 15f));
		Assert.Same(court, Court.current);
		Assert.Equal(0, CourtManager.i.OurScore());
		Assert.Equal(3, GameManager.i.MissesLeft);
		Assert.NotNull(PlayerManager.i.MainPlayer.HoldingBall);
	}

	// Waits for the player to hold a ball, swipes up to the power bar's target and dx pixels sideways, and runs until the
	// ball has scored or missed.
	protected static void Shoot(float dx) {
		Player player = PlayerManager.i.MainPlayer;
		Assert.True(RunUntil(() => player.CanShoot(), 10f));
		Ball ball = player.HoldingBall;
		Swipe(dx, PowerUI.i.TargetPos / 1.9f * Screen.height);
		Assert.True(RunUntil(() => !player.IsShootingBall() && !ball.IsShooting(), 10f));
	}

	// A finger's swipe, frame by frame: down at the lower middle of the screen, moved (dx, dy) pixels over 0.15 s, lifted.
	protected static void Swipe(float dx, float dy) {
		Vector3 start = new Vector3(Screen.width * 0.5f, Screen.height * 0.2f, 0f);
		Input.mousePosition = start;
		Input.SetMouseButton(0, true);
		for (int i = 0; i <= 9; i++) {
			Engine.Frame();
			Input.mousePosition = start + new Vector3(dx, dy, 0f) * (i + 1) / 9f;
		}
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	// The ball: a rigidbody on layer 9 with the "Ball" and "Outline" meshes that the players' hands copy.
	static Ball BallPrefab(int id, int points) {
		return Prefab<Ball>("Ball " + id, b => {
			b.id = id;
			b.points = points;
			b.shootingSpeed = 0.5f;
			b.gameObject.layer = 9;
			b.tag = "Ball";
			b.gameObject.AddComponent<Rigidbody>();
			b.gameObject.AddComponent<SphereCollider>();
			Part(b.transform, "Ball", typeof(Renderer));
			Part(b.transform, "Outline", typeof(Renderer));
		});
	}

	// The player: a character controller on layer 8 and, in its "Player" child, the animated model with its bones and outfit
	// meshes (as MultipartCharacter names them).
	static Player PlayerPrefab() {
		return Prefab<Player>("Player", p => {
			p.gameObject.layer = 8;
			p.characterController = p.gameObject.AddComponent<CharacterController>();
			p.characterController.isGrounded = true;
			Transform model = Spot(p.transform, "Player", Vector3.zero);
			Animator animator = model.gameObject.AddComponent<Animator>();
			animator.layerCount = 5;
			Blank(model.gameObject.AddComponent<PlayerAnimator>()).animator = animator;
			Blank(model.gameObject.AddComponent<PlayerFace>()).player = p;
			Blank(model.gameObject.AddComponent<MultipartCharacter>());
			model.gameObject.AddComponent<PlayerBallHand>();
			Transform hips = Spot(model, "Player_Hips", Vector3.up * 3f);
			Spot(hips, "Player_Ball", new Vector3(0f, 3f, 0.5f));
			Spot(hips, "Head", Vector3.up * 3f);
			Spot(hips, "Hips", Vector3.zero);
			Spot(hips, "LeftFoot", Vector3.up * -3f);
			Spot(hips, "RightHand", new Vector3(0.5f, 2f, 0.5f));
			Transform center = Spot(p.transform, "Center", Vector3.up * 3f);
			center.gameObject.AddComponent<Spinnable>().collider = center.gameObject.AddComponent<BoxCollider>();
			Transform spine = hips;
			foreach (string b in new[] { "Player_Spine", "Player_Spine1", "Player_Spine2" }) spine = Spot(spine, b, Vector3.zero);
			foreach (string side in new[] { "Left", "Right" }) {
				Transform bone = spine;
				foreach (string b in new[] { "Shoulder", "Arm", "ForeArm", "Hand" }) bone = Spot(bone, "Player_" + side + b, Vector3.zero);
				Spot(bone, "Ball" + side + "Hand", Vector3.zero);
			}
			foreach (string mesh in new[] { "head 1000", "torso skinny", "torso strong", "legs skinny", "legs strong", "shoes", "underwear",
				"torso hands skinny", "torso hands strong", "jersey skinny", "jersey strong", "tshirt skinny", "tshirt strong",
				"muscle shirt skinny", "muscle shirt strong", "hoodie skinny", "hoodie strong", "shorts skinny", "shorts strong",
				"sweatpants skinny", "sweatpants strong" })
				Part(model, mesh, typeof(Renderer));
		});
	}

	// A court scene: the court (floor colliders on layer 10, two-point zones on 22) with its views and shooting spots, and the
	// right basket (layer 12) whose "Ball Target" is BasketTarget.
	static void BuildCourt(string scene) {
		Obj<Court>("Court (" + scene + ")", c => {
			Blank(c);
			c.collidersTransform.gameObject.layer = 10;
			c.rightTwoPointRegion.gameObject.layer = c.leftTwoPointRegion.gameObject.layer = 22;
			Transform views = c.cameraViewsTransform, spots = c.courtLocationsTransform;
			foreach (string view in new[] { "Game End 1", "Replay View", "Start", "End", "Dunk View 1", "Dunk End View" }) Spot(views, view, new Vector3(0f, 8f, -30f));
			foreach (string view in new[] { "1", "2" }) Spot(views.Find("Dunk End View"), view, Vector3.zero);
			c.gameObject.AddComponent<StartViewSets>().cameraViewPairs = new[] {
				new CameraViewPair { start = views.Find("Start"), end = views.Find("End"), time = 1f } };
			foreach (string group in new[] { "Base Spots", "Base Spots (Harder)" }) {
				Transform g = Spot(spots, group, Vector3.zero);
				float x = group == "Base Spots" ? 20f : 12f;
				for (int i = 0; i < 4; i++) Spot(g, "Spot " + i, new Vector3(x, 0f, -9f + 6f * i));
			}
			Spot(spots, "End Arcade Game Transform", new Vector3(30f, 0f, 0f));
			// A round hands the scene back to the title in the locker room.
			if (scene == "Locker Room") Title.LockerRoomViews(c);
		});
		Obj<Basket>("Basket", b => {
			Blank(b);
			b.tag = "Right Basket";
			b.transform.position = new Vector3(42f, 0f, 0f);
			b.gameObject.AddComponent<AudioSource>();
			b.bendRigidbody = Spot(b.transform, "Rim", new Vector3(-2f, 10f, 0f)).gameObject.AddComponent<Rigidbody>();
			b.bendRigidbody.gameObject.AddComponent<HingeJoint>();
			foreach (string s in new[] { "Rim Center", "Ball Target", "Rim Edge", "Backboard Center" }) Spot(b.transform, s, BasketTarget - b.transform.position);
			foreach (Transform t in new[] { Spot(b.transform, "Ball Trigger 1", new Vector3(-2f, 10.65f, 0f)), Spot(b.transform, "Ball Trigger 2", new Vector3(-2f, 8.85f, 0f)) }) {
				BoxCollider box = t.gameObject.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(1.5f, 0.5f, 1.5f);
			}
			Utilityx.SetLayer(b.transform, 12);
			Dunk.Backboard(b);
		});
	}

	// ---- Dunks: the dunk's UI, clips and curves, the basket's backboard glass (BuildRound uses these), a challenge round whose
	// HUD shows the dunk meter, a dunk spot, and a finger on the timing circles ----
	protected static class Dunk {
		// Three timing circles, the rating and points texts, and a speed curve that slows time to 0.3 while the dunk is in the air.
		public static void Manager(DunkManager d) {
			d.gameObject.AddComponent<AudioSource>();
			d.circles = new[] { 0, 1, 2 }.Select(i => Spot(d.transform, "Circle " + i, Vector3.zero)).Select(c => new DunkCircle {
				mainCircle = (Transform)Part(c, "Main", typeof(Transform)), movingCircle = (Transform)Part(c, "Moving", typeof(Transform)),
				background = (Transform)Part(c, "Background", typeof(Transform)), failTransform = (Transform)Part(c, "Fail", typeof(Transform)),
				particles = (ParticleSystem)Part(c, "Particles", typeof(ParticleSystem)) }).ToArray();
			d.thumbTextures = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
			d.speedCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.15f, 0.3f), new Keyframe(0.9f, 0.3f), new Keyframe(1f, 1f));
			d.fadeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
		}

		// One dunk clip of 1 s, whose jump keeps the start height.
		public static void Animations(AnimationManager a) {
			a.dunkAnimations = new[] { new AnimationClip { name = "Dunk 1" } };
			a.dunkSpeedCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
		}

		// The glass that a dunk breaks: two fragments with rigidbodies, kept inactive until they fly.
		public static void Backboard(Basket b) {
			Obj<BackboardGlass>("Backboard Glass", g => {
				g.transform.SetParent(b.transform, false);
				g.parentTransform = g.transform;
				g.breakCrumb.clip = new AudioClip();
				foreach (string piece in new[] { "Glass 1", "Glass 2" }) {
					Transform t = Spot(g.transform, piece, Vector3.up * 10f);
					t.gameObject.AddComponent<Rigidbody>();
					t.gameObject.SetActive(false);
					g.fragments.Add(t);
				}
			});
		}

		// A challenge round (as the challenge screen starts one) on a level of the Brooklyn court with three misses (or the limits
		// given: seconds, shots, misses) and no goals, on the equipped ball 1501 (250 points): the HUD shows the dunk meter.
		public static void StartChallenge(string limits = "-1,-1,3") {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "Levels.csv"), "1,Brooklyn," + limits + ",Base Spots,-1,-1,-1,-1,0,100,200,300,regular:1,10,25,50,100,Dunk\n");
			PlayerPrefs.SetInt("SelectedBallID", 1501);
			BuildRound();
			Assert.True(RunUntil(() => LevelManager.i.Levels != null, 1f));
			PlayerPrefs.SetInt("GameType", (int)GameType.Challenges);
			PlayerPrefs.SetInt("LevelNum", 0);
			GameManager.i.Launch();
			Assert.True(RunUntil(() => CourtManager.i.GameOn && PlayerManager.i.MainPlayer.CanShoot(), 15f));
		}

		// A dunk spot that appears where the main player stands (no code of the game spawns CourtManager.dunkSpotPrefab).
		public static DunkSpot SpotUnderPlayer() {
			return Obj<DunkSpot>("Dunk Spot", s => {
				s.transform.position = PlayerManager.i.MainPlayer.transform.position;
				s.spinner = s.gameObject.AddComponent<Spinner>();
				BoxCollider box = s.gameObject.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(4f, 1f, 4f);
			});
		}

		// A finger on timing circle i: once the circle runs, it taps (down for a frame) when the moving ring has grown to `size` (the
		// ring it homes onto is size 1), or never when size is infinite. Returns the rating the dunk then shows.
		public static string Tap(int i, float size) {
			DunkManager d = DunkManager.i;
			Transform ring = d.circles[i].movingCircle;
			Assert.True(RunUntil(() => ring.localScale.x < 1f, 10f));
			Assert.True(RunUntil(() => ring.localScale.x >= size || d.AnalyticsDunkResults.Length > i, 10f));
			if (d.AnalyticsDunkResults.Length == i) {
				Input.SetMouseButton(0, true);
				Engine.Frame();
				Input.SetMouseButton(0, false);
				Engine.Frame();
			}
			Assert.Equal(i + 1, d.AnalyticsDunkResults.Length);
			return d.text.Text;
		}
	}

	// ---- Scores: local high scores, the leaderboard panel, Play Games boards and achievements, the Facebook login's screens ----
	protected static class Scores {
		public static readonly string[] Boards = { "ARCADE_THREE_BALL_EASY", "ARCADE_THREE_BALL_MEDIUM", "ARCADE_THREE_BALL_HARD" };

		// The UI's sounds and the camera that buttons look up.
		public static void Ui() {
			Make<Camera>("UI Camera", c => c.tag = "UICamera");
			Make<AudioManager>("Audio Manager");
			Make<UIManager>("UI Manager", u => u.mainButtonCrumb = u.altButtonCrumb = u.selectButton = new AudioCrumb { clip = new AudioClip() });
		}

		// As the scene holds it: the difficulty boards that the arcade reports to.
		public static LocalHighScoreManager Local() { return Make<LocalHighScoreManager>("Local High Scores", m => m.leaderboardNames = Boards); }

		// Play Games ids are "id-" + the game's name for each board and achievement.
		public static void PlayGames() {
			Make<LeaderboardManager>("Leaderboards", m => m.leaderboards = Array.ConvertAll(Boards, b => new Leaderboard(b, "id-" + b, "")));
			Make<AchievementManager>("Achievements", m => m.achievements = Array.ConvertAll(new[] { "UNLOCK_BROOKLYN_COURT", "BUY_HOODIE" }, a => new Achievement(a, "id-" + a, "")));
			Make<PlayServicesHighScoreManager>("Play Services High Scores");
		}

		// Three rows of icon, number, name and score, the header and notes, and the two switch buttons.
		public static LeaderboardUI Panel() {
			return Make<LeaderboardUI>("Leaderboard", l => {
				Transform t = l.transform;
				l.scoreItems = new LeaderboardUI.Item[3];
				for (int i = 0; i < 3; i++) l.scoreItems[i] = new LeaderboardUI.Item { icon = Part<MeshRenderer>(t, "Icon " + i), number = Part<MeshRenderer>(t, "Number " + i), name = Text(t, "Name " + i), score = Text(t, "Score " + i) };
				l.playerColor = Color.red;
				l.headerText = Text(t, "Header");
				l.noScoresText = Text(t, "No Scores");
				l.connectToFacebookText = Text(t, "Connect To Facebook");
				l.previousButton = Button(t, "Previous Button", l.gameObject, "PreviousScoresPressed");
				l.nextButton = Button(t, "Next Button", l.gameObject, "NextScoresPressed");
			});
		}

		// The level table as a remote load left it in the device's cache: one court, levels of 60 s with star scores 100/200/300.
		public static LevelManager Levels(int count) {
			string csv = "Level Number,Scene,Time,Shots,Misses,Spots,In a Row,Perfect Shots,Dunks,Perfect Dunks,Wind,1 Star,2 Stars,3 Stars,Power-ups,1 Coins,2 Coins,3 Coins,Play On,Hint\n";
			for (int i = 1; i <= count; i++) csv += i + ",Brooklyn,60,-1,-1,Base Spots,-1,-1,-1,-1,0,100,200,300,regular:1,10,25,50,100,Shoot\n";
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(Path.Combine(Application.persistentDataPath, "Levels.csv"), csv);
			LevelManager levels = Make<LevelManager>("Level Manager", m => { m.sceneNames = new System.Collections.Generic.List<string> { "Brooklyn" }; m.levelImages = new[] { new Texture2D(1, 1) }; });
			RunUntil(() => levels.Levels != null, 1f);
			return levels;
		}

		static UIScroller Scroller(string name) {
			return Make<UIScroller>(name, s => { s.mainObject = s.gameObject; s.gameObject.AddComponent<BoxCollider>(); });
		}

		// The level map with its buttons, the coin bar and the player's icon; the scroller needs the game camera.
		public static LevelSelectScreen LevelMap() {
			GameObject main = new GameObject("Main Camera");
			main.tag = "MainCamera";
			main.AddComponent<Camera>(); main.AddComponent<CameraShake>(); main.AddComponent<CameraSway>();
			new GameObject("Device Manager", typeof(DeviceManager));
			Make<Camera>("Vignette Camera", c => c.tag = "VignetteCamera");
			new GameObject("Vignette", typeof(MeshRenderer), typeof(Vignette));
			Make<GameCamera>("Game Camera", c => {
				c.blurMotion = main.AddComponent<AmplifyMotionEffect>();
				c.inputBlocker = c.gameObject.AddComponent<BoxCollider>();
				c.storeCamera = new GameObject("Store Camera", typeof(Camera)).GetComponent<Camera>();
			});
			Make<CurrencyManager>("Currency Manager");
			Make<CoinUI>("Coin UI", c => {
				c.brokenHeartTransform = Child(c.transform, "Broken Heart").transform;
				c.rechargeTransform = Child(c.transform, "Recharge").transform;
				c.currencyMesh = Text(c.transform, "Coins");
				c.starsMesh = Text(c.transform, "Stars");
			});
			return Title.LevelSelect(Scroller("Level Scroller"), new GameObject("Screen").transform, 8);
		}

		// The strip of a level's scores: a slot of icon, background and score text that it copies.
		public static LevelHighScoreUI LevelScores() {
			UIScroller scroller = Scroller("Level Scores Scroller");
			return Make<LevelHighScoreUI>("Level High Scores", u => {
				u.playerIconGroup = Child(u.transform, "Player 0").transform;
				Art("Icon", u.playerIconGroup);
				Art("background", u.playerIconGroup);
				Text(u.playerIconGroup, "Score Text");
				u.backgroundTransform = Art("Background", u.transform);
				u.normalBackground = new Texture2D(1, 1);
				u.facebookBackground = new Texture2D(1, 1);
				u.scroller = scroller;
				u.button = Button(u.transform, "Button", u.gameObject, "PlayerScorePressed");
			});
		}
	}

	// Title side: the global managers the intro and the title use, the title scene's objects, the main menu screens and their buttons.
	protected static class Title {
		// The global managers' black cover and sound pool, kept across scene loads as GlobalManagers keeps them.
		public static Fader Fader() {
			Fader fader = Make<Fader>("Fader", f => f.gameObject.AddComponent<MeshRenderer>());
			Make<AudioManager>("Audio Manager").transform.parent = fader.transform;
			UnityEngine.Object.DontDestroyOnLoad(fader);
			return fader;
		}

		// The cameras, the UI's sounds and the settings' managers; the scene's music source under "Audio/Music".
		public static void Managers() {
			Fader();
			Make<Camera>("UI Camera", c => c.tag = "UICamera");
			Make<UIManager>("UI Manager");
			Make<QualityManager>("Quality Manager");
			Make<ParseUserManager>("Parse User Manager");
			Make<PlayerManager>("Player Manager");
			Part<AudioSource>(new GameObject("Audio").transform, "Music").loop = true;
			Make<MusicManager>("Music Manager", m => m.titleTrack = new AudioClip());
			Make<Swiper>("Swiper", s => { s.blackTransform = Art("Swipe Black", s.transform); s.endTransform = Art("Swipe End", s.transform); });
			Make<Tutorial>("Tutorial", t => t.tutorialHand = Art("Tutorial Hand", t.transform));
			Make<LevelManager>("Level Manager", l => {
				l.sceneNames = new List<string> { "Brooklyn", "Brooklyn Night", "Venice Beach", "Rucker Park", "Stadium" };
				l.levelURL = "file://" + Application.persistentDataPath + "/";
				l.levelImages = l.sceneNames.Select(n => new Texture2D(1, 1) { name = n }).ToArray();
			});
			Make<CourtManager>("Court Manager");
			Make<MultiplayerGameManager>("Multiplayer Game Manager");
			RunUntil(() => SingletonScript<LevelManager>.i.Levels != null, 1f);
		}

		// What the title's launch calls on beside its screens: the main camera with its game camera, the court manager's players and balls
		// (the title bot's prefab, a ball prefab), the store's ball choice, the vignette, the camera sweep and the in-game HUD it hides.
		public static void Round() {
			Make<DeviceManager>("Device Manager");
			Make<AnimationManager>("Animation Manager");
			Make<CurrencyManager>("Currency Manager");
			Make<Camera>("Vignette Camera", c => c.tag = "VignetteCamera");
			Make<Vignette>("Vignette", v => { v.gameObject.AddComponent<MeshRenderer>(); v.textures = new[] { new Texture2D(1, 1), new Texture2D(1, 1) }; });
			Make<GameCamera>("Main Camera", g => {
				g.tag = "MainCamera";
				foreach (Type t in new[] { typeof(Camera), typeof(CameraShake), typeof(CameraSway) }) g.gameObject.AddComponent(t);
				g.blurMotion = g.gameObject.AddComponent<AmplifyMotionEffect>();
				g.storeCamera = Part<Camera>(g.transform, "Store Camera");
				g.inputBlocker = Part<BoxCollider>(g.transform, "Input Blocker");
				g.inputBlockerHalf = Part<BoxCollider>(g.transform, "Input Blocker Half");
			});
			Make<SweepTransform>("Sweep Transform");
			Make<CameraEffects>("Camera Effects", e => e.desaturate = e.gameObject.AddComponent<DesaturateEffect>());
			Characters(PlayerPrefab);
			Make<BallManager>("Ball Manager", m => { m.ballPrefabs = new[] { BallPrefab(1500) }; m.bounceClips = new[] { new AudioClip() }; });
			Make<StoreManager>("Store Manager", m => m.inventory = new[] { new StoreItem { id = 1500, type = StoreItemType.Balls, name = "BALL", icon = new Texture2D(1, 1) } });
			Make<CoinUI>("Coin UI", c => { c.brokenHeartTransform = c.rechargeTransform = Art("Heart", c.transform); c.currencyMesh = c.starsMesh = Part<CCText>(c.transform, "Coins"); });
			Hud();
		}

		// The character manager, with the outfit's base materials, the player prefab that playerPrefab builds and the camera that combines textures.
		public static void Characters(Func<Player> playerPrefab) {
			Make<CharacterManager>("Character Manager", m => {
				m.baseTorsoMat = m.baseLegsMat = m.baseHeadMat = m.baseJerseyMat = m.baseShortsMat = m.baseShoesMat = m.baseUnderwearMat = new Material((Shader)null);
				m.playerPrefab = playerPrefab();
				GameObject combine = Engine.Prefab("Combine Textures Camera");
				combine.AddComponent<Camera>();
				m.combineTexturesCameraPrefab = combine.AddComponent<CombineTexturesCamera>();
			});
		}

		// The player prefab: the model's parts by the names MultipartCharacter sorts them by, the bones the code looks up, the spinnable centre.
		static Player PlayerPrefab() {
			GameObject go = Engine.Prefab("Player");
			Child(go.transform, "Player");
			CharacterController controller = go.AddComponent<CharacterController>();
			controller.isGrounded = true;
			GameObject model = Child(go.transform, "Model", typeof(Animator), typeof(PlayerAnimator), typeof(PlayerFace), typeof(MultipartCharacter));
			model.GetComponent<PlayerAnimator>().animator = model.GetComponent<Animator>();
			foreach (string part in new[] { "head 1000", "torso skinny", "torso strong", "torso hands skinny", "torso hands strong", "legs skinny", "legs strong",
				"shoes", "underwear", "jersey skinny", "jersey strong", "hoodie skinny", "hoodie strong", "muscle shirt skinny", "muscle shirt strong",
				"tshirt skinny", "tshirt strong", "shorts skinny", "shorts strong", "sweatpants skinny", "sweatpants strong" })
				Art(part, model.transform);
			Transform hips = Child(model.transform, "Player_Hips").transform;
			foreach (string bone in new[] { "Hips", "Head", "RightHand", "Player_Ball" }) Child(hips, bone);
			GameObject center = Child(go.transform, "Center", typeof(BoxCollider), typeof(Spinnable));
			center.GetComponent<Spinnable>().collider = center.GetComponent<BoxCollider>();
			Transform views = Child(go.transform, "Multiplayer Views").transform;
			Child(views, "Split View");
			Child(views, "Opponent Transform").transform.localPosition = new Vector3(2f, 0f, 0f);
			Player player = go.AddComponent<Player>();
			player.characterController = controller;
			player.shadowTransform = Art("Shadow", go.transform);
			model.GetComponent<PlayerFace>().player = player;
			return player;
		}

		public static Ball BallPrefab(int id) {
			GameObject go = Engine.Prefab("Ball " + id);
			go.AddComponent<SphereCollider>();
			go.AddComponent<Rigidbody>();
			Art("Ball", go.transform);
			Ball ball = go.AddComponent<Ball>();
			ball.id = id;
			ball.shadowTransform = Art("Shadow", go.transform);
			return ball;
		}

		// The in-game HUD, hidden by the title: each panel with the parts its Awake, Start and Hide touch.
		static void Hud() {
			Make<PauseButton>("Pause Button");
			Make<ScoreUI>("Score UI", u => u.textMesh = Part<CCText>(u.transform, "Score"));
			Make<PowerUI>("Power UI", u => u.headerBar = Child(u.transform, "Header Bar", typeof(MeshRenderer), typeof(MeshFilter)));
			Make<LimitsUI>("Limits UI");
			Make<ChainUI>("Chain UI", u => u.particles = Part<ParticleSystem>(u.transform, "Particles"));
			Make<DunkPowerUI>("Dunk Power UI", u => {
				u.particles = Part<ParticleSystem>(u.transform, "Particles");
				u.headerBar = Child(u.transform, "Header Bar", typeof(MeshRenderer));
				u.button = Part<UIButton>(u.transform, "Dunk Button");
			});
			Make<MissesUI>("Misses UI");
			Make<WindUI>("Wind UI", u => { u.textMesh = Part<CCText>(u.transform, "Wind"); u.arrowTransform = Art("Arrow", u.transform); u.arrowTransform2 = Art("Arrow 2", u.transform); });
			Make<ThreeBallsUI>("Three Balls UI");
			Make<OnFireUI>("On Fire UI", u => u.blurFader = u.gameObject.AddComponent<ColorFader>());
			Make<MultiplayerScoreUI>("Multiplayer Score UI");
			Make<GameUI>("Game UI", u => u.objectiveUIs = new[] { Part<UIButton>(u.transform, "Objective 1"), Part<UIButton>(u.transform, "Objective 2") }
				.Select(b => b.gameObject.AddComponent<ObjectiveUI>()).ToArray());
		}

		// The locker room, loaded by the title: its court with the camera views the title's sweep and resting pose use and the bot's place.
		public static void LockerRoom() {
			Engine.Scenes["Locker Room"] = () => Make<Court>("Court (Locker Room)", c => {
				c.cameraViewsTransform = Child(c.transform, "Camera Views").transform;
				c.courtLocationsTransform = Child(c.transform, "Court Locations").transform;
				LockerRoomViews(c);
			});
		}

		public static void LockerRoomViews(Court c) {
			Transform intro = Child(c.cameraViewsTransform, "Start Views Intro").transform;
			for (int i = 1; i <= 6; i++) Child(intro, i.ToString()).transform.position = new Vector3(i, 5f, -10f);
			Child(c.cameraViewsTransform, "Title View 1").transform.position = new Vector3(2f, 4f, 8f);
			Child(c.cameraViewsTransform, "Title View 4").transform.position = new Vector3(-2f, 4f, 8f);
			Child(c.courtLocationsTransform, "Title Character Transform");
		}

		static UIScroller Scroller(string name, Action<GameObject> setup = null) {
			return Make<UIScroller>(name, s => {
				s.mainObject = Child(s.transform, "Main", typeof(BoxCollider));
				if (setup != null) setup(s.mainObject);
			});
		}

		// The level map over its list: the first level's button, which the screen copies for each level, and the player's icon on the list.
		public static LevelSelectScreen LevelSelect(UIScroller scroller, Transform list, int maxLevelButtons) {
			LevelSelectScreen map = Make<LevelSelectScreen>("Level Select Screen", l => {
				l.uiScroller = scroller;
				l.maxLevelButtons = maxLevelButtons;
				l.baseMaterial = new Material((Shader)null);
				l.screenTransform = list;
				l.screenTransform.SetParent(l.transform, false);
				l.particleSystem = Child(l.transform, "Particles").transform;
				LevelButton level = Part<LevelButton>(l.screenTransform, "Level 0");
				level.headerText = Part<CCText>(level.transform, "Header");
				level.scoreText = Part<CCText>(level.transform, "Score");
				level.limitText = Part<CCText>(level.transform, "Limit");
				level.button = level.gameObject.AddComponent<UIButton>();
				level.button.target = l.gameObject;
				level.button.messageName = "LevelPressed";
				level.starTransforms = new[] { Art("Star 1", level.transform), Art("Star 2", level.transform), Art("Star 3", level.transform) };
				level.backgroundRenderer = Part<MeshRenderer>(level.transform, "Background");
			});
			Make<PlayerIconManager>("Player Icon Manager", m => {
				m.playerIcon = Part<LevelSelectPlayerIcon>(map.screenTransform, "Player Icon");
				m.playerIcon.rend = m.playerIcon.gameObject.AddComponent<MeshRenderer>();
			});
			return map;
		}

		// The title scene: its manager (started on the next frame, when all is built), the main menu's buttons sending their messages to the
		// title's UI action manager, and the screens they show.
		public static TitleManager Menu() {
			TitleManager title = Manager();
			Make<LocalHighScoreManager>("Local High Score Manager", l => l.leaderboardNames = Scores.Boards);
			GameObject actions = new GameObject("Title UI", typeof(TitleUIActionManager));
			Make<UIScreen>("Arcade Games Menu", m => Button(m.transform, "Back", actions, "BackPressed"));
			Make<ArcadeScreen>("Arcade Screen", a => {
				Transform t = a.transform;
				a.logoTransform = Art("Logo", t);
				a.logoTextTransforms = new[] { Art("Logo Text 1", t), Art("Logo Text 2", t) };
				a.backgroundBottomTransform = Art("Background", t);
				a.bagLogoTransform = Art("Bag Logo", t);
				a.bagLogoBlurTransform = Art("Bag Logo Blur", t);
				a.challengesFader = Art("Challenges", t).gameObject.AddComponent<TextureFader>();
				a.challengesFader.easeIn = true;
				a.titleButton = Button(t, "Title Button", null, "ButtonPressed");
				a.titleButton.target = a.titleButton.gameObject;
				a.titleButton.gameObject.AddComponent<TitleButton>();
				a.mainButtons = new[] { "1 Arcade:PlayArcade", "2 Tournament:PlayTournament", "3 Multiplayer:PlayMultiplayer", "4 Facebook:Facebook", "5 Store:Store" }
					.Select(b => Button(t, b.Split(':')[0], actions, b.Split(':')[1] + "Pressed")).ToArray();
				a.settingsButton = Button(t, "Settings", actions, "SettingsPressed");
				Button(t, "Roster", actions, "RosterPressed");
			});
			UIScroller playScroller = Scroller("Arcade Play Scroller");
			Make<ArcadePlayScreen>("Arcade Play Screen", p => {
				Transform t = p.transform;
				p.scroller = playScroller;
				p.leaderboard = Part<LeaderboardUI>(t, "Leaderboard");
				Transform board = p.leaderboard.transform;
				p.leaderboard.previousButton = Button(board, "Previous", p.leaderboard.gameObject, "PreviousScoresPressed");
				p.leaderboard.nextButton = Button(board, "Next", p.leaderboard.gameObject, "NextScoresPressed");
				p.leaderboard.headerText = Part<CCText>(board, "Header");
				p.leaderboard.noScoresText = Text(board, "No Scores");
				p.leaderboard.connectToFacebookText = Text(board, "Connect");
				p.playLevelTransform = p.endGameTransform = p.scoreGroup = p.highScoreGroup = p.coinsEarnedGroup = p.levelSelectGroup = p.difficultyGroup = p.ratingGroup
					= p.playLevelBackgroundTransform = Art("Groups", t);
				p.playLevelButton = Button(t, "Play", p.gameObject, "PlayPressed");
				p.replayButton = Button(t, "Replay", p.gameObject, "ReplayPressed");
				p.watchButton = Button(t, "Watch", p.gameObject, "WatchReplayPressed");
				p.levelIconRenderer = Part<MeshRenderer>(t, "Level Icon");
				p.lockIconRenderer = Part<MeshRenderer>(t, "Lock Icon");
				p.levelDifficultyText = Part<CCText>(t, "Difficulty");
				p.startLevelContinueButtonText = Part<CCText>(p.playLevelButton.transform, "Text");
			});
			// The level list is the scroller's panel, in front of the UI camera under the screen.
			UIScroller levelScroller = Scroller("Level Scroller", list => {
				list.name = "Levels";
				list.transform.localPosition = new Vector3(0f, 0f, 5f);
				list.GetComponent<BoxCollider>().size = new Vector3(10f, 10f, 0.01f);
			});
			LevelSelect(levelScroller, levelScroller.mainObject.transform, 13);
			Make<MultiplayerStartScreen>("Multiplayer Start Screen", m => {
				Transform t = m.transform;
				m.playLevelButton = Button(t, "Play", m.gameObject, "PlayPressed");
				m.replayButton = Button(t, "Replay", m.gameObject, "StartNewGame");
				m.watchButton = Part<UIButton>(t, "Watch");
				m.levelIconRenderer = Part<MeshRenderer>(t, "Level Icon");
				m.lockIconRenderer = Part<MeshRenderer>(t, "Lock Icon");
				m.startLevelContinueButtonText = Part<CCText>(m.playLevelButton.transform, "Text");
			});
			Make<MultiplayerPlayScreen>("Multiplayer Play Screen", m => {
				m.readyButton = Button(m.transform, "Ready", m.gameObject, "ReadyPressed");
				m.startLevelContinueButtonText = Part<CCText>(m.readyButton.transform, "Text");
				m.lookingForOpponentRenderer = Part<MeshRenderer>(m.transform, "Looking For Opponent");
				m.opponentStatusRenderer = Part<MeshRenderer>(m.transform, "Opponent Status");
				m.waitingTex = new Texture2D(1, 1);
				m.readyTex = new Texture2D(1, 1);
			});
			Store();
			Settings();
			return title;
		}

		// The store screen over its item carousel, as far as opening it from the menu reads it.
		static void Store() {
			StoreInventory inventory = Scroller("Store Scroller", main => {
				StoreInventory i = main.AddComponent<StoreInventory>();
				i.uiScroller = main.transform.parent.GetComponent<UIScroller>();
				i.firstItem = Part<UIButton>(main.transform, "Item 1").transform;
				foreach (string part in new[] { "lock", "new item", "quad" }) Art(part, i.firstItem);
			}).mainObject.GetComponent<StoreInventory>();
			Make<StoreScreen>("Store Screen", s => {
				Transform t = s.transform;
				s.storeInventory = inventory;
				s.headerText = Part<CCText>(t, "Header");
				s.costGroup = s.starsGroup = s.purchasableGroup = s.ballInfoScreenTransform = Child(t, "Groups").transform;
				s.priceText = s.starsText = s.purchasableText = s.ballPointsText = s.powerUpText = Text(t, "Text");
				s.purchasableGroupBGRegular = s.purchasableGroupBGBig = Child(t, "Purchasable BG");
				s.buyButton = Button(t, "Buy", s.gameObject, "BuyPressed");
				s.buyButtonRenderer = s.buyButton.gameObject.AddComponent<MeshRenderer>();
				s.buyButtonText = Part<CCText>(s.buyButton.transform, "Text");
				GameTest.Store.Materials(s);
				s.glowRenderer = Part<MeshRenderer>(t, "Glow");
				s.backButton = Button(t, "Back", s.gameObject, "BackPressed").transform;
				s.continueButton = Button(t, "Continue", s.gameObject, "ContinuePressed").transform;
				s.continueButtonText = Part<CCText>(s.continueButton, "Text");
				s.ballSpeedProgressBar = s.ballAccuracyProgressBar = Part<UIProgressBar>(t, "Bar");
				s.ballSpeedProgressBar.progressBar = Art("Bar Fill", t).gameObject;
			});
		}

		// Everything the title's launch reaches, the title scene last.
		public static TitleManager Scene() {
			Managers();
			Round();
			LockerRoom();
			return Menu();
		}

		// The title scene's manager, with the game manager's object switched off beside it as the scene holds it.
		public static TitleManager Manager() {
			GameObject game = new GameObject("Game Manager");
			game.SetActive(false);
			game.AddComponent<GameUIActionManager>();
			game.AddComponent<GameManager>().titleManager = Make<TitleManager>("Title Manager", t => t.gameManager = game).gameObject;
			return game.GetComponent<GameManager>().titleManager.GetComponent<TitleManager>();
		}

		// The settings dialog: each button sends the dialog the message its handler is named for and has a "Text" label.
		public static SettingsUI Settings() {
			return Make<SettingsUI>("Settings UI", s => {
				Transform dialog = Child(s.transform, "Dialog").transform;
				foreach (string b in new[] { "Graphics:Quality", "Facebook", "Music", "Tutorial", "Done" }) {
					string[] names = b.Split(':');
					Part<CCText>(Button(dialog, names[0], s.gameObject, names[names.Length - 1] + "Pressed").transform, "Text");
				}
			});
		}
	}

	// ---- Store: store items with the ids the code uses, the managers and cameras the store calls on, the title character that
	// the store dresses, the store screen with its carousel and buttons, the dialogs, the popups and the scratch cards around the store ----
	protected static class Store {
		static readonly StoreItemType[] bands = { StoreItemType.Characters, StoreItemType.Bodies, StoreItemType.Jerseys, StoreItemType.Shorts, StoreItemType.Shoes, StoreItemType.Balls };

		// 1000s characters, 1100s bodies, 1200s jerseys, 1300s shorts, 1400s shoes, 1500s balls; 2000 and up the purchasables.
		public static StoreItem Item(int id, int cost = 0, int stars = 0) {
			StoreItemType type = id >= 2000 ? StoreItemType.Purchasables : bands[id / 100 - 10];
			return new StoreItem { id = id, type = type, name = "ITEM " + id, cost = cost, stars = stars, icon = new Texture2D(1, 1) { name = "Icon " + id } };
		}

		// Cameras and managers; stars come from the stock level table (level 1 holds them).
		public static StoreManager Managers(int coins, int stars, params StoreItem[] items) {
			PlayerPrefsx.SetInt("Currency", coins);
			PlayerPrefsx.SetInt("StarsEarned0", stars);
			Make<Camera>("Main Camera", c => { c.tag = "MainCamera"; c.gameObject.AddComponent<CameraShake>(); c.gameObject.AddComponent<CameraSway>(); });
			Make<Camera>("UI Camera", c => { c.tag = "UICamera"; c.orthographic = true; c.orthographicSize = 1f; c.transform.position = new Vector3(0f, 0f, -10f); });
			Make<Camera>("Vignette Camera", c => c.tag = "VignetteCamera");
			Make<Vignette>("Vignette", v => { v.gameObject.AddComponent<MeshRenderer>(); v.textures = new[] { new Texture2D(1, 1), new Texture2D(1, 1) }; });
			Make<UIManager>("UI Manager");
			Make<AudioManager>("Audio Manager");
			Make<TimestampManager>("Timestamp Manager");
			Make<DeviceManager>("Device Manager");
			Make<AnimationManager>("Animation Manager");
			Make<CurrencyManager>("Currency Manager");
			Make<LevelManager>("Level Manager");
			Make<PlayerManager>("Player Manager");
			Make<CourtManager>("Court Manager");
			Make<CameraEffects>("Camera Effects", e => e.desaturate = e.gameObject.AddComponent<DesaturateEffect>());
			Make<GameCamera>("Game Camera", g => {
				g.blurMotion = g.gameObject.AddComponent<AmplifyMotionEffect>();
				g.storeCamera = Part<Camera>(g.transform, "Store Camera");
				g.inputBlocker = Part<BoxCollider>(g.transform, "Input Blocker");
				g.inputBlockerHalf = Part<BoxCollider>(g.transform, "Input Blocker Half");
				g.transform.position = new Vector3(0f, 100f, 0f);
			});
			Dialogs();
			Make<BallManager>("Ball Manager", m => { m.ballPrefabs = new[] { Title.BallPrefab(1500), Title.BallPrefab(1501) }; m.bounceClips = new[] { new AudioClip() }; });
			Title.Characters(CharacterPrefab);
			StoreManager store = Make<StoreManager>("Store Manager", s => { s.inventory = items; s.noneTex = new Texture2D(1, 1); });
			Make<PackManager>("Billing", p => p.packs = new[] { new Pack { productIdentifier = "250_COINS" }, new Pack { productIdentifier = "SCRATCHER_PACK" } });
			Make<AdManager>("Ads");
			Make<CoinUI>("Coin UI", c => {
				c.currencyMesh = Part<CCText>(c.transform, "Coins");
				c.starsMesh = Part<CCText>(c.transform, "Stars");
				c.coinTransform = Art("Coin", c.transform);
				c.brokenHeartTransform = c.rechargeTransform = c.starTransform = Art("Heart", c.transform);
			});
			RunUntil(() => SingletonScript<LevelManager>.i.StarsEarned() >= 0, 1f);
			return store;
		}

		public static DialogManager Dialogs() {
			return Make<DialogManager>("Dialog Manager", d => {
				d.oneButtonDialogPrefab = DialogPrefab("One Button Dialog", "Button 1");
				d.twoButtonDialogPrefab = DialogPrefab("Two Button Dialog", "Button 1", "Cancel Button");
				d.threeButtonDialogPrefab = DialogPrefab("Three Button Dialog", "Button 1", "Button 2", "Cancel Button");
			});
		}

		public static Dialog DialogPrefab(string name, params string[] buttons) {
			Dialog dialog = Engine.Prefab(name).AddComponent<Dialog>();
			dialog.dialogTransform = Child(dialog.transform, "Panel").transform;
			dialog.titleText = Part<CCText>(dialog.transform, "Title");
			dialog.bodyText = Part<CCText>(dialog.transform, "Body");
			dialog.buttonText = Array.ConvertAll(buttons, b => Part<DialogButton>(dialog.transform, b).text = Part<CCText>(dialog.transform.Find(b), "Text"));
			return dialog;
		}

		// The player prefab: the model's parts by the names MultipartCharacter sorts them by, the bones the code looks up, the store's camera views.
		static Player CharacterPrefab() {
			GameObject go = Engine.Prefab("Player");
			go.layer = 8;
			Child(go.transform, "Player");
			CharacterController controller = go.AddComponent<CharacterController>();
			controller.isGrounded = true;
			GameObject model = Child(go.transform, "Model", typeof(Animator), typeof(PlayerAnimator), typeof(PlayerFace));
			model.GetComponent<PlayerAnimator>().animator = model.GetComponent<Animator>();
			foreach (string part in new[] { "head 1000", "head 1002", "head 1003", "torso skinny", "torso strong", "torso hands skinny", "torso hands strong", "legs skinny", "legs strong",
				"shoes", "underwear", "jersey skinny", "jersey strong", "hoodie skinny", "hoodie strong", "muscle shirt skinny", "muscle shirt strong",
				"tshirt skinny", "tshirt strong", "shorts skinny", "shorts strong", "sweatpants skinny", "sweatpants strong" })
				Art(part, model.transform);
			Transform hips = Child(model.transform, "Player_Hips").transform;
			Child(hips, "Hips");
			Child(hips, "Head");
			Child(hips, "RightHand");
			Child(hips, "Player_Ball");
			Transform views = Child(go.transform, "Store Views").transform;
			foreach (string view in new[] { "", " (Profiles)", " (Shoes)", " (Jerseys)", " (Shorts)", " (Balls)" }) Child(views, "Store View" + view);
			GameObject center = Child(go.transform, "Center", typeof(BoxCollider), typeof(Spinnable));
			center.GetComponent<Spinnable>().collider = center.GetComponent<BoxCollider>();
			center.layer = 8;
			Player player = go.AddComponent<Player>();
			player.characterController = controller;
			player.shadowTransform = Art("Shadow", go.transform);
			model.GetComponent<PlayerFace>().player = player;
			model.AddComponent<MultipartCharacter>();
			return player;
		}

		// The title character as the title leaves it (TitleManager.SetTitleCharacter on the locker room's court), the title itself not running.
		public static Player TitleCharacter() {
			Make<Court>("Court (Locker Room)", c => {
				c.courtLocationsTransform = Child(c.transform, "Court Locations").transform;
				Child(c.courtLocationsTransform, "Title Character Transform");
				c.cameraViewsTransform = Child(c.transform, "Camera Views").transform;
				Child(c.cameraViewsTransform, "Title View 1");
			});
			TitleManager title = Make<TitleManager>("Title Manager", t => t.enabled = false);
			title.SendMessage("SetTitleCharacter");
			return title.TitlePlayer;
		}

		// The item locks' and the buy button's materials.
		public static void Materials(StoreScreen s) {
			s.buyButtonMat = new Material((Shader)null) { name = "Buy" };
			s.lockedButtonMat = new Material((Shader)null) { name = "Locked" };
			s.lockMat = new Material((Shader)null) { name = "Lock" };
			s.softLockMat = new Material((Shader)null) { name = "Soft Lock" };
		}

		// The store screen over its item carousel; the buttons send the screen the messages its handlers are named for.
		public static StoreScreen StoreUI() {
			return Make<StoreScreen>("Store Screen", s => {
				Transform t = s.transform;
				// The carousel wakes first: the screen hides its scroller on waking.
				Make<UIScroller>("Store Scroller", c => {
					c.transform.SetParent(new GameObject("Store UI").transform, false);
					c.dragDeceleration = 4.4f;
					c.mainObject = Child(c.transform, "Inventory", typeof(BoxCollider));
					s.storeInventory = c.mainObject.AddComponent<StoreInventory>();
					s.storeInventory.uiScroller = c;
					s.storeInventory.firstItem = Button(c.mainObject.transform, "Item 1", s.gameObject, "ItemPressed").transform;
					foreach (string part in new[] { "lock", "new item", "quad" }) Art(part, s.storeInventory.firstItem);
				});
				s.headerText = Part<CCText>(t, "Header");
				s.costGroup = Child(t, "Cost").transform;
				s.starsGroup = Child(t, "Stars").transform;
				s.purchasableGroup = Child(t, "Purchasable").transform;
				s.priceText = Text(s.costGroup, "Price");
				s.starsText = Text(s.starsGroup, "Stars Needed");
				s.purchasableText = Text(s.purchasableGroup, "Purchasable Name");
				s.purchasableGroupBGRegular = Child(t, "Purchasable BG");
				s.purchasableGroupBGBig = Child(t, "Purchasable BG Big");
				s.buyButton = Button(t, "Buy Button", s.gameObject, "BuyPressed");
				s.buyButton.transform.localPosition = new Vector3(0.5f, -0.6f, 0f);
				s.buyButton.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.1f, 0.1f);
				s.buyButtonRenderer = s.buyButton.gameObject.AddComponent<MeshRenderer>();
				s.buyButtonText = Part<CCText>(s.buyButton.transform, "Buy Text");
				Materials(s);
				s.glowRenderer = Part<MeshRenderer>(t, "Glow");
				s.backButton = Button(t, "Back Button", s.gameObject, "BackPressed").transform;
				s.continueButton = Button(t, "Continue Button", s.gameObject, "ContinuePressed").transform;
				s.continueButtonText = Part<CCText>(s.continueButton, "Continue Text");
				Button(t, "Previous Category", s.gameObject, "PreviousCatPressed");
				Button(t, "Next Category", s.gameObject, "NextCatPressed");
				Button(t, "Previous Item", s.gameObject, "PreviousItemPressed");
				Button(t, "Next Item", s.gameObject, "NextItemPressed");
				s.ballInfoScreenTransform = Child(t, "Ball Info").transform;
				s.ballPointsText = Part<CCText>(s.ballInfoScreenTransform, "Points");
				s.powerUpText = Part<CCText>(s.ballInfoScreenTransform, "Power Ups");
				s.ballSpeedProgressBar = Part<UIProgressBar>(s.ballInfoScreenTransform, "Speed");
				s.ballAccuracyProgressBar = Part<UIProgressBar>(s.ballInfoScreenTransform, "Accuracy");
				foreach (UIProgressBar bar in new[] { s.ballSpeedProgressBar, s.ballAccuracyProgressBar }) bar.progressBar = Child(bar.transform, "Bar", typeof(MeshRenderer));
			});
		}

		public static MysteryBoxUI MysteryBox() {
			return Make<MysteryBoxUI>("Mystery Box", m => {
				m.centerItem = Art("Center Item", m.transform);
				m.centerItem.GetComponent<Renderer>().material.mainTexture = new Texture2D(1, 1) { name = "Mystery Box" };
				m.titleText = Part<CCText>(m.transform, "Title");
				m.continueButton = Button(m.transform, "Continue Button", m.gameObject, "ContinuePressed");
				m.itemShake = m.centerItem.gameObject.AddComponent<ItemShake>();
				m.smokeParticles = Part<ParticleSystem>(m.transform, "Smoke");
			});
		}

		public static NewStoreItemsUI NewItems() {
			return Make<NewStoreItemsUI>("New Store Items", n => {
				n.leftItem = Art("Left Item", n.transform);
				n.centerItem = Art("Center Item", n.transform);
				n.rightItem = Art("Right Item", n.transform);
				n.titleText = Part<CCText>(n.transform, "Title");
				n.continueButton = Button(n.transform, "Continue Button", n.gameObject, "ContinuePressed");
			});
		}

		// Three scratch cards side by side, each over the reward it hides: a card's mesh is a grid of vertices 0.1 apart, 0.3 by 0.2.
		public static RewardScreen Rewards() {
			return Make<RewardScreen>("Reward Screen", r => {
				r.windowTransform = Child(r.transform, "Window").transform;
				r.slideInCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
				r.inputBlocker = Part<BoxCollider>(r.transform, "Input Blocker");
				r.inputBlocker.transform.position = new Vector3(0f, 100f, 0f);
				r.continueButton = Button(r.transform, "Continue Button", r.gameObject, "ContinuePressed");
				r.scratchOffItems = new ScratchOffItem[3];
				r.rewardTransforms = new Transform[3];
				for (int i = 0; i < 3; i++) {
					r.rewardTransforms[i] = Art("Reward " + (i + 1), r.windowTransform);
					r.rewardTransforms[i].localPosition = new Vector3(0.5f * (i - 1), 0f, 0.1f);
					GameObject card = Child(r.windowTransform, "Card " + (i + 1), typeof(MeshRenderer), typeof(AudioSource));
					card.transform.localPosition = new Vector3(0.5f * (i - 1), 0f, 0f);
					card.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.3f, 0.01f);
					Vector3[] grid = new Vector3[12];
					for (int v = 0; v < grid.Length; v++) grid[v] = new Vector3(0.1f * (v % 4) - 0.15f, 0.1f * (v / 4) - 0.1f, 0f);
					MeshFilter filter = card.AddComponent<MeshFilter>();
					filter.sharedMesh = new Mesh { vertices = grid, uv = new Vector2[grid.Length] };
					r.scratchOffItems[i] = card.AddComponent<ScratchOffItem>();
					r.scratchOffItems[i].meshFilter = filter;
				}
			});
		}

		// A finger drawn over a card's first vertices and lifted, through the Input stand-in.
		public static void Scratch(ScratchOffItem card, int vertices) {
			Input.SetMouseButton(0, true);
			for (int i = 0; i < vertices; i++) {
				Input.mousePosition = OnScreen(card.transform.TransformPoint(card.meshFilter.sharedMesh.vertices[i]));
				Engine.Frame();
			}
			Input.SetMouseButton(0, false);
			Engine.Frame();
		}
	}

	// ---- Pause and dialogs: the round's pause button and dialog manager ----
	protected static class Pause {
		// The pause button sends its own Pause; on the UI layer (31, which a swipe ignores), at the top left of the UI camera's view.
		public static void Button(PauseButton p) {
			p.target = p.gameObject;
			p.messageName = "Pause";
			p.gameObject.layer = 31;
			p.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.1f);
			p.transform.position = new Vector3(-1.5f, 0.8f, 2f);
		}

		// The store's dialogs, their buttons side by side with a collider each and their texts drawn.
		public static void Dialogs() {
			DialogManager m = Store.Dialogs();
			foreach (Dialog d in new[] { m.oneButtonDialogPrefab, m.twoButtonDialogPrefab, m.threeButtonDialogPrefab }) Pressable(d);
		}

		static void Pressable(Dialog d) {
			DialogButton[] buttons = d.GetComponentsInChildren<DialogButton>(true);
			for (int i = 0; i < buttons.Length; i++) {
				buttons[i].transform.localPosition = new Vector3(0.2f * i - 0.2f, -0.1f, 0f);
				buttons[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(0.15f, 0.08f, 0.01f);
				buttons[i].text.gameObject.AddComponent<MeshRenderer>();
			}
		}
	}

	// ---- Online 1v1: the persistent multiplayer managers, packets as the game's ByteStream writes them, the other device's
	// part played through the Play Games stand-in's events, the title with the online screens, and a multiplayer round ----
	protected static class Online {
		// What GlobalManagers keeps for online play, the network clock unsynced as at start.
		public static void Managers() {
			UnityEngine.Object.DontDestroyOnLoad(Make<MultiplayerManager>("Multiplayer Manager"));
			UnityEngine.Object.DontDestroyOnLoad(Make<NetworkTime>("Network Time"));
			NetworkTime.Reset();
		}

		// A packet as the senders write it: the type, then the values in order.
		public static byte[] Packet(PacketType type, params object[] values) {
			ByteStream s = new ByteStream();
			s.Serialize((int)type);
			foreach (object v in values) {
				if (v is int) s.Serialize((int)v);
				else if (v is float) s.Serialize((float)v);
				else if (v is string) s.Serialize((string)v);
				else if (v is Vector3) s.Serialize((Vector3)v);
				else s.Serialize((Quaternion)v);
			}
			return s.Bytes;
		}

		// The opponent's device sends a packet; the game reads it on its next frame.
		public static void Receive(PacketType type, params object[] values) {
			Prime31.GPGMultiplayerManager.onRealTimeMessageReceivedEvent("opponent", Packet(type, values));
			Engine.Frame();
		}

		// The packets of a type that the game sent, in order, each read past its type.
		public static ByteStream[] Sent(PacketType type) {
			return Prime31.GPGMultiplayer.sentMessages.Select(m => new ByteStream(m.Key)).Where(s => { int t = 0; s.Deserialize(ref t); return t == (int)type; }).ToArray();
		}

		// The next value of a packet read as the receiver reads it.
		public static T Read<T>(ByteStream s) {
			object v = typeof(T) == typeof(string) ? "" : (object)default(T);
			switch (v) {
				case int i: s.Deserialize(ref i); v = i; break;
				case float f: s.Deserialize(ref f); v = f; break;
				case string t: s.Deserialize(ref t); v = t; break;
				case Vector3 p: s.Deserialize(ref p); v = p; break;
			}
			return (T)v;
		}

		// The title with its main menu showing. The build holds no "Title" scene (the title is Main's, beside the game), so the
		// LoadLevel("Title") of a joined room loads nothing.
		public static TitleManager Title() {
			PlayerPrefsx.SetInt("CompletedTutorial", 1);
			TitleManager title = GameTest.Title.Scene();
			Managers();
			Engine.Scenes["Title"] = null;
			Assert.True(RunUntil(() => ArcadeScreen.i.settingsButton.Visible, 2f));
			return title;
		}

		// From the main menu: Multiplayer, Play, a room joined, our info sent for a second; then the opponent's info (its seed
		// against ours) and its ack arrive. Returns our seed.
		public static float Join(float seedOverOurs) {
			Press("Arcade Screen/3 Multiplayer");
			Press("Multiplayer Start Screen/Play");
			Prime31.GPGMultiplayerManager.onJoinedRoomEvent(new Prime31.GPGRoom(), default(Prime31.GPGRoomUpdateStatus));
			Assert.True(RunUntil(() => Sent(PacketType.OPPONENT_INFO).Length > 0, 5f));
			Engine.Run(1f);
			float seed = Read<float>(Sent(PacketType.OPPONENT_INFO)[0]);
			Receive(PacketType.OPPONENT_INFO, seed + seedOverOurs, "Rival", 1000, 1160, 1501, 1250, 1301, 1401);
			Receive(PacketType.OPPONENT_INFO_ACK, "Rival", 1000, 1160, 1501, 1250, 1301, 1401);
			return seed;
		}

		// A multiplayer round as the title hands it to the game (GameType set, GameManager.Launch) after the hand-shake made us the
		// server or the client, run until the start-time exchange is done and the game is on.
		public static void Match(bool server) {
			BuildRound();
			Managers();
			MultiplayerManager.i.FindMatch(GameType.ArcadeMultiplayer);
			Receive(PacketType.OPPONENT_INFO, server ? -1000f : 2000f, "Rival", 1000, 1160, 1501, 1250, 1301, 1401);
			PlayerPrefs.SetInt("GameType", (int)GameType.ArcadeMultiplayer);
			GameManager.i.Launch();
			if (server) {
				Assert.True(RunUntil(() => Sent(PacketType.MATCH_START_TIME).Length > 0, 5f));
				Receive(PacketType.MATCH_START_TIME);
			} else {
				Engine.Run(0.5f);
				Receive(PacketType.MATCH_START_TIME, NetworkTime.Time() + 3f);
			}
			Assert.True(RunUntil(() => CourtManager.i.GameOn, 10f));
		}
	}

	// ---- Levels: the level screen's parts, and the main scene as the player meets it, title in front of the round ----
	protected static class Challenge {
		// LevelScreen's parts that blanks can't stand for (BuildRound's "Level Screen"): the limit and objective styles, the three
		// stars, the level's scores strip and the stats under its scroller ("Moveable Text/Screen 2/Item n Text").
		public static void Screen(LevelScreen s) {
			s.levelHighScoreUI = Scores.LevelScores();
			s.objectiveStyles = Obj<ObjectiveStyles>("Objective Styles", o => o.groupTransforms = Groups(o.transform, 3));
			s.limitStyles = Obj<LimitStyles>("Limit Styles", l => l.groupTransforms = Groups(l.transform, 2));
			s.starTransforms = Groups(s.transform, 3);
			s.scroller = Obj<UIScroller>("Level Stats", u => {
				Transform stats = Spot(Spot(u.transform, "Moveable Text", Vector3.zero), "Screen 2", Vector3.zero);
				for (int i = 1; i <= 4; i++) Part(stats, "Item " + i + " Text", typeof(CCText));
			});
		}

		// An objective's counter on the game UI, a button, with an icon, name and description for each kind of objective.
		public static void Objective(ObjectiveUI o) {
			o.gameObject.AddComponent<UIButton>();
			o.objectiveNames = o.objectiveDescriptions = new[] { "SHOTS IN A ROW", "PERFECT SHOTS", "DUNKS", "PERFECT DUNKS" };
			o.objectiveIcons = o.objectiveNames.Select(n => new Texture2D(1, 1) { name = n }).ToArray();
		}

		static Transform[] Groups(Transform parent, int count) {
			return Enumerable.Range(1, count).Select(n => Part(parent, "Group " + n, typeof(Renderer)).transform).ToArray();
		}

		// The round (BuildRound) with the title's locker room, menus and store (Title.Menu) in front of it and the game manager switched
		// off beside the title, the level end's popups, and the screen's camera effects; runs until the title has launched and shows
		// its menu (a first run, the tutorial not done, launches its game instead). A game then starts as the player starts one: a
		// screen's Play opens the store, whose Continue hands it to the title.
		public static void Scene() {
			BuildRound(true);
			// The level table is in before the title starts, as the intro's seconds leave it.
			Assert.True(RunUntil(() => LevelManager.i.Levels != null, 1f));
			Title.LockerRoom();
			Make<QualityManager>("Quality Manager");
			Store.Rewards();
			Make<CameraEffects>("Camera Effects", e => e.desaturate = e.gameObject.AddComponent<DesaturateEffect>());
			Obj<LevelFailedUI>("Level Failed UI");
			Obj<HintUI>("Hint UI");
			Obj<ShotUI>("Shot UI");
			Blank(Title.Menu().gameManager.GetComponent<GameManager>()).lastShotClips = new[] { new AudioClip(), new AudioClip() };
			Blank(LevelSelectScreen.i).earnedStarClip = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
			if (Tutorial.i.HasCompleted) Assert.True(RunUntil(() => ArcadeScreen.i.settingsButton.Visible, 5f));
		}

		// Challenge.Scene's title starts an arcade round on the first court as the player does: Arcade, Play, the store's Continue.
		public static void Arcade() {
			Scene();
			Press("Arcade Screen/1 Arcade");
			ArcadePlayScreen.i.playLevelButton.ForceClick();
			StoreScreen.i.continueButton.GetComponent<UIButton>().ForceClick();
			Assert.True(RunUntil(() => CourtManager.i.GameOn, 15f));
		}

		// Opens a level's screen, presses its Play and the store's Continue, and runs until the level's round is on.
		public static void Play(int level) {
			LevelScreen.i.Show(level);
			Press(LevelScreen.i, "PlayPressed");
			Assert.True(StoreScreen.i.Visible);
			StoreScreen.i.continueButton.GetComponent<UIButton>().ForceClick();
			Assert.True(RunUntil(() => CourtManager.i.GameOn, 20f));
		}
	}

	// ---- Tutorials: the first-run tutorial's dialogs (BuildRound uses these) ----
	protected static class Lessons {
		// A dialog for each TutorialScreen, in the enum's order (the code indexes them by it); the Shooting one slides its "Dialog" child.
		public static void Dialogs(Tutorial t) {
			t.dialogTransforms = Enum.GetNames(typeof(TutorialScreen)).Select(n => Part(t.transform, n, typeof(Renderer)).transform).ToArray();
			Part(t.dialogTransforms[0], "Dialog", typeof(Renderer));
		}
	}
}
