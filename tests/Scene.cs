// Shared scene building for the tests: a clean engine per test, objects built as a scene holds them, and the loop run until a job is done.
using System;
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
		Facebook.Unity.FB.LogOut();
		Parse.ParseObject.ClearStore();
		Prime31.GPGMultiplayer.sentMessages.Clear();
		AnalyticsAgent.loggedEvents.Clear();
	}

	public void Dispose() {
		Engine.Reset(dataPath);
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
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
	protected static readonly Vector3 BasketTarget = new Vector3(40f, 10f, 0f);

	protected static void BuildRound() {
		Random.seed = 7;
		foreach (string done in new[] { "CompletedTutorial", "CompletedWindTutorial" }) if (!PlayerPrefs.HasKey(done)) PlayerPrefs.SetInt(done, 1);
		string[] courts = { "Brooklyn", "Brooklyn Night", "Venice Beach", "Stadium", "Locker Room" };
		foreach (string court in courts) Engine.Scenes[court] = () => BuildCourt(court);

		// Cameras and the art-less objects found by name or tag.
		Obj<Camera>("UI Camera", c => c.tag = "UICamera");
		Obj<Camera>("Vignette Camera", c => c.tag = "VignetteCamera");
		Spot(new GameObject("Audio").transform, "Music", Vector3.zero).gameObject.AddComponent<AudioSource>();

		// Persistent managers.
		foreach (Component m in new Component[] {
			Obj<DeviceManager>("Device Manager"), Obj<AudioManager>("Audio Manager"), Obj<MusicManager>("Music Manager"),
			Obj<UIManager>("UI Manager"), Obj<Fader>("Fader"), Obj<PauseManager>("Pause Manager"),
			Obj<LocalHighScoreManager>("Local High Score Manager"), Obj<CurrencyManager>("Currency Manager"),
			Obj<LeaderboardManager>("Leaderboard Manager", l => l.leaderboards = new[] { "EASY", "MEDIUM", "HARD" }
				.Select(d => new Leaderboard("ARCADE_THREE_BALL_" + d, "board-" + d.ToLowerInvariant(), d)).ToArray()),
			Obj<ParseUserManager>("Parse User Manager"), Obj<AdManager>("Ad Manager"), Obj<AchievementManager>("Achievement Manager"),
			Obj<AnimationManager>("Animation Manager", a => a.shootAnimationLength = 0.6f),
		}) UnityEngine.Object.DontDestroyOnLoad(m);

		// The main scene's managers.
		Obj<LevelManager>("Level Manager", l => {
			l.sceneNames.AddRange(courts.Take(4));
			l.levelImages = courts.Take(4).Select(_ => new Texture2D(1, 1)).ToArray();
		});
		Obj<StoreManager>("Store Manager", s => s.inventory = new[] { 1500, 1501 }.Select(id => new StoreItem { type = StoreItemType.Balls, id = id }).ToArray());
		Obj<CharacterManager>("Character Manager", c => {
			c.playerPrefab = PlayerPrefab();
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
		Obj<DunkManager>("Dunk Manager");
		Obj<MultiplayerGameManager>("Multiplayer Game Manager");
		Obj<TutorialManager>("Tutorial Manager");
		Obj<Tutorial>("Tutorial");
		Obj<FlyingTextManager>("Flying Text Manager", f => {
			f.flyingTextPrefab = Prefab<FlyingText>("Flying Text", t => t.gameObject.AddComponent<AudioSource>());
			f.beatLevelTextPrefab = Prefab<FlyingText>("Beat Level Text", t => t.gameObject.AddComponent<AudioSource>());
		});
		Obj<SweepTransform>("Sweep Transform");
		Obj<Vignette>("Vignette", v => v.gameObject.AddComponent<MeshRenderer>());
		Obj<Swiper>("Swiper");
		Obj<GameCamera>("Main Camera", g => {
			g.tag = "MainCamera";
			foreach (Type t in new[] { typeof(Camera), typeof(CameraShake), typeof(CameraSway) }) g.gameObject.AddComponent(t);
		});

		// The game's UI.
		Obj<MouseFollower>("Mouse Follower");
		Obj<PowerUI>("Power UI");
		Obj<CountdownUI>("Countdown UI");
		Obj<ScoreUI>("Score UI", s => s.gameObject.AddComponent<AudioSource>());
		Obj<CoinUI>("Coin UI");
		Obj<PauseButton>("Pause Button");
		Obj<ChainUI>("Chain UI");
		Obj<OnFireUI>("On Fire UI");
		Obj<DunkPowerUI>("Dunk Power UI");
		Obj<WindUI>("Wind UI");
		Obj<LimitsUI>("Limits UI");
		Obj<MissesUI>("Misses UI");
		Obj<ThreeBallsUI>("Three Balls UI");
		Obj<MultiplayerScoreUI>("Multiplayer Score UI", s => s.gameObject.AddComponent<AudioSource>());
		Obj<FloatingTrophy>("Floating Trophy", f => f.trophyTextures = new[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) });
		Obj<LevelScreen>("Level Screen");
		Obj<ArcadeEndScreen>("Arcade End Screen");
		Obj<GameUI>("Game UI", g => g.objectiveUIs = new[] { 1, 2 }.Select(n => Obj<ObjectiveUI>("Objective UI " + n, o => o.gameObject.AddComponent<UIButton>())).ToArray());
		// During a round the title manager is switched off; the end screen's Back and Store switch it on.
		GameManager game = Obj<GameManager>("Game Manager");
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
			foreach (string view in new[] { "Game End 1", "Replay View", "Start", "End" }) Spot(views, view, new Vector3(0f, 8f, -30f));
			c.gameObject.AddComponent<StartViewSets>().cameraViewPairs = new[] {
				new CameraViewPair { start = views.Find("Start"), end = views.Find("End"), time = 1f } };
			foreach (string group in new[] { "Base Spots", "Base Spots (Harder)" }) {
				Transform g = Spot(spots, group, Vector3.zero);
				float x = group == "Base Spots" ? 20f : 12f;
				for (int i = 0; i < 4; i++) Spot(g, "Spot " + i, new Vector3(x, 0f, -9f + 6f * i));
			}
			Spot(spots, "End Arcade Game Transform", new Vector3(30f, 0f, 0f));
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
		});
	}
}
