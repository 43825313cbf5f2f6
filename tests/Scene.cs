// Shared scene building for the tests: a clean engine per test, objects built as a scene holds them, and the loop run until a job is done.
using System;
using System.IO;
using UnityEngine;
using Xunit;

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
		Prime31.PlayGameServices.signedInPlayer = null;
		Prime31.PlayGameServices.submittedScores.Clear();
		Prime31.PlayGameServices.unlockedAchievements.Clear();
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

	// ---- Scores (issue 14): local high scores, the leaderboard panel, Play Games boards and achievements, the Facebook login's screens ----
	protected static class Scores {
		public static readonly string[] Boards = { "ARCADE_THREE_BALL_EASY", "ARCADE_THREE_BALL_MEDIUM", "ARCADE_THREE_BALL_HARD" };

		static GameObject Part(Transform parent, string name) { GameObject go = new GameObject(name); go.transform.parent = parent; return go; }
		static CCText Text(Transform parent, string name) { GameObject go = Part(parent, name); go.AddComponent<MeshRenderer>(); return go.AddComponent<CCText>(); }
		static Renderer Art(Transform parent, string name) { return Part(parent, name).AddComponent<MeshRenderer>(); }
		public static UIButton Button(Transform parent, string name, GameObject target, string message) {
			UIButton b = Part(parent, name).AddComponent<UIButton>();
			b.textures = new Texture2D[0]; b.colors = new Color[0]; b.target = target; b.messageName = message;
			b.buttonCrumb = new AudioCrumb { clip = new AudioClip() };
			return b;
		}
		static void Cam(string name, string tag) { GameObject go = new GameObject(name); go.tag = tag; go.AddComponent<Camera>(); }

		// The UI's sounds and the camera that buttons look up.
		public static void Ui() {
			Cam("UI Camera", "UICamera");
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
				for (int i = 0; i < 3; i++) l.scoreItems[i] = new LeaderboardUI.Item { icon = Art(t, "Icon " + i), number = Art(t, "Number " + i), name = Text(t, "Name " + i), score = Text(t, "Score " + i) };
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
			Cam("Vignette Camera", "VignetteCamera");
			new GameObject("Vignette", typeof(MeshRenderer), typeof(Vignette));
			Make<GameCamera>("Game Camera", c => {
				c.blurMotion = main.AddComponent<AmplifyMotionEffect>();
				c.inputBlocker = c.gameObject.AddComponent<BoxCollider>();
				c.storeCamera = new GameObject("Store Camera", typeof(Camera)).GetComponent<Camera>();
			});
			Make<CurrencyManager>("Currency Manager");
			Make<CoinUI>("Coin UI", c => {
				c.brokenHeartTransform = Part(c.transform, "Broken Heart").transform;
				c.rechargeTransform = Part(c.transform, "Recharge").transform;
				c.currencyMesh = Text(c.transform, "Coins");
				c.starsMesh = Text(c.transform, "Stars");
			});
			UIScroller scroller = Scroller("Level Scroller");
			LevelSelectScreen map = Make<LevelSelectScreen>("Level Select", s => {
				s.screenTransform = Part(s.transform, "Screen").transform;
				LevelButton b = Part(s.screenTransform, "Level 0").AddComponent<LevelButton>();
				b.headerText = Text(b.transform, "Header");
				b.scoreText = Text(b.transform, "Score");
				b.limitText = Text(b.transform, "Limit");
				b.backgroundRenderer = Art(b.transform, "Background");
				b.starTransforms = new[] { Art(b.transform, "Star 1").transform, Art(b.transform, "Star 2").transform, Art(b.transform, "Star 3").transform };
				b.button = Button(b.transform, "Button", s.gameObject, "LevelPressed");
				s.uiScroller = scroller;
				s.baseMaterial = new Material((Shader)null);
				s.particleSystem = Part(s.transform, "Particles").transform;
				s.maxLevelButtons = 8;
			});
			Make<PlayerIconManager>("Player Icons", m => {
				m.playerIcon = Part(map.screenTransform, "Player Icon").AddComponent<LevelSelectPlayerIcon>();
				m.playerIcon.rend = m.playerIcon.gameObject.AddComponent<MeshRenderer>();
			});
			return map;
		}

		// The strip of a level's scores: a slot of icon, background and score text that it copies.
		public static LevelHighScoreUI LevelScores() {
			UIScroller scroller = Scroller("Level Scores Scroller");
			return Make<LevelHighScoreUI>("Level High Scores", u => {
				u.playerIconGroup = Part(u.transform, "Player 0").transform;
				Art(u.playerIconGroup, "Icon");
				Art(u.playerIconGroup, "background");
				Text(u.playerIconGroup, "Score Text");
				u.backgroundTransform = Art(u.transform, "Background").transform;
				u.normalBackground = new Texture2D(1, 1);
				u.facebookBackground = new Texture2D(1, 1);
				u.scroller = scroller;
				u.button = Button(u.transform, "Button", u.gameObject, "PlayerScorePressed");
			});
		}
	}
}
