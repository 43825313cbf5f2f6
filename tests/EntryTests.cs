/*
 * Drives several standalone game components through GameTest's engine loop: the music manager, the
 * two store-link buttons, the new-version panel, the return-notification reward and the VS scene.
 * Each test builds only the objects it needs with Make, Obj, Part and Button. It moves time on
 * with Engine.Frame, Engine.Run or RunUntil. It then reads results from the components, from
 * PlayerPrefs or from the lines collected in Engine.Log. A stage that needs an empty world calls
 * Restart first.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's other entry points: music, store links, the new version check, the return reward, the VS scene.
public class EntryTests : GameTest {
	[Fact]
	public void MusicPlaysTheAskedTrackFadesStopsAndStaysOffOnceTurnedOff() {
		// The manager is never handed this source, yet the asserts show it plays on this "Music"
		// child of "Audio". The source therefore has to exist before the manager is made.
		AudioSource source = Part<AudioSource>(new GameObject("Audio").transform, "Music");
		source.loop = true;
		AudioClip title = new AudioClip(), game = new AudioClip(), store = new AudioClip();
		// The same clip setup is kept in a delegate so the second manager, made after the first is
		// destroyed, gets identical tracks.
		System.Action<MusicManager> tracks = m => { m.titleTrack = title; m.gameTrack = game; m.storeTrack = store; };
		MusicManager music = Make("Music Manager", tracks);
		Engine.Frame();
		Assert.Same(title, source.clip);
		Assert.Equal(0.4f, source.volume);

		music.PlayMusic(MusicTrack.Game);
		Assert.Same(game, source.clip);
		Assert.True(source.isPlaying);
		music.PlayMusic(MusicTrack.Store);
		Assert.Same(store, source.clip);
		// The fade runs from 0.4 to 0 over one second. After 0.5 s the volume is about 0.4 × (1 −
		// 0.5) = 0.2, checked to one decimal. After 1.1 s it is within 0.01 of zero.
		music.FadeVolume(0.4f, 0f, 1f);
		Engine.Run(0.5f);
		Assert.Equal(0.2f, source.volume, 1);
		Engine.Run(0.6f);
		Assert.InRange(source.volume, 0f, 0.01f);
		music.StopMusic();
		Assert.False(source.isPlaying);

		// Turning music off saves 0 under "Music". From then on PlayMusic leaves the source silent
		// instead of starting the asked track.
		music.Toggle();
		Assert.Equal(0, PlayerPrefs.GetInt("Music"));
		music.PlayMusic(MusicTrack.Game);
		Assert.False(source.isPlaying);
		// The frame after Destroy lets the old manager go, so the next Make starts from the saved
		// choice alone.
		Object.Destroy(music.gameObject);
		Engine.Frame();
		// A new session reads the choice back.
		music = Make("Music Manager", tracks);
		Assert.False(music.MusicOn);
		Engine.Frame();
		// Turning music back on plays the title track, not the Game track last asked for, and
		// saves 1.
		music.Toggle();
		Assert.Same(title, source.clip);
		Assert.True(source.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
	}

	// Each link button opens a store page of its own.
	[Fact]
	public void StoreLinkButtonsOpenTheirStorePages() {
		Scores.Ui();
		// Each link component goes on a fresh button whose target is the button itself, so the
		// "ButtonPressed" message reaches the link. The last log line is the URL it opened.
		string[] opened = new[] { typeof(RateUsButton), typeof(HighwayRiderButton) }.Select(link => {
			UIButton button = Button(null, link.Name, null, "ButtonPressed");
			button.target = button.gameObject;
			button.gameObject.AddComponent(link);
			button.ForceClick();
			return Engine.Log.Last();
		}).ToArray();
		Assert.All(opened, line => Assert.StartsWith("OpenURL https://play.google.com/store/apps/details?id=", line));
		// Both URLs share the store prefix, but they must differ, so each button opens a page of
		// its own.
		Assert.NotEqual(opened[0], opened[1]);
	}

	// The two fixed addresses the check reads are files under the test's web folder.
	[Fact]
	public void ANewerVersionNumberShowsThePanelWithItsTipAndContinueOpensTheStore() {
		WWW.webRoot = Path.Combine(dataPath, "web");
		string site = Path.Combine(WWW.webRoot, "updates.example");
		Directory.CreateDirectory(site);
		File.WriteAllText(Path.Combine(site, "LatestVersion-Info.txt"), "NEW COURTS");
		// check restarts the world and writes the published version number. It then rebuilds the
		// panel with its art, tip text and continue button, and runs 0.1 s so both reads finish
		// before the panel is returned.
		System.Func<string, NewVersionUI> check = version => {
			Restart();
			File.WriteAllText(Path.Combine(site, "LatestVersion-Num.txt"), version);
			Scores.Ui();
			NewVersionUI made = Make<NewVersionUI>("New Version UI", n => {
				Art("Panel", n.transform);
				n.tipText = Part<CCText>(n.transform, "Tip");
				n.continueButton = Button(n.transform, "Continue", n.gameObject, "ContinuePressed");
			});
			Engine.Run(0.1f);
			return made;
		};
		// A published "103" keeps the panel art hidden, while "110" shows it with the info file's
		// text as the tip.
		NewVersionUI panel = check("103");
		Assert.False(panel.transform.Find("Panel").GetComponent<Renderer>().enabled);

		panel = check("110");
		Renderer art = panel.transform.Find("Panel").GetComponent<Renderer>();
		Assert.True(art.enabled);
		Assert.True(panel.continueButton.Visible);
		Assert.Equal("NEW COURTS", panel.tipText.Text);
		// Continue hides the panel art and logs an OpenURL for the game's store page.
		panel.continueButton.ForceClick();
		Assert.False(art.enabled);
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.hoopsgame", Engine.Log);
	}

	[Fact]
	public void TheReturnNotificationIsScheduledAndOneDeliveredPaysTenCoinsOnceTheCheckRuns() {
		Scores.Ui();
		PlayerPrefsx.SetInt("Currency", 100);
		CurrencyManager coins = Make<CurrencyManager>("Currency Manager");
		PushRewardManager push = Make<PushRewardManager>("Push Reward Manager", p => p.notifications = new[] {
			new PushRewardManager.Notification { identifier = "ONE_DAY", title = "JAM", subTitle = "COME BACK", pushMessage = "FREE COINS" } });

		// The delay is given in minutes: 1440 becomes one scheduled entry at 86,400 s carrying the
		// notification's pushMessage.
		push.ScheduleLocalNotifications("ONE_DAY", 1440);
		Assert.Equal(new[] { new KeyValuePair<long, string>(86400, "FREE COINS") }, Prime31.EtceteraAndroid.scheduledNotifications);
		// The first check, run with nothing delivered yet, leaves the balance at 100.
		push.CheckForLocalNotifications();
		Engine.Run(1f);
		Assert.Equal(100, coins.Amount);
		// The system hands the notification back twice before the next check, then once with no payload.
		Prime31.EtceteraAndroidManager.notificationReceivedEvent("FREE COINS");
		Prime31.EtceteraAndroidManager.notificationReceivedEvent("FREE COINS");
		Engine.Run(0.3f);
		Prime31.EtceteraAndroidManager.notificationReceivedEvent("");
		Engine.Run(0.3f);
		// The three deliveries together pay the reward once: 100 + 10 = 110. The same balance is
		// written through to the saved "Currency".
		Assert.Equal(110, coins.Amount);
		Assert.Equal(110, PlayerPrefs.GetInt("Currency"));
	}

	// The VS scene: the game camera (with its pan helper and the vignette it hides) and the VS manager with the pan's two ends.
	static void VSScene() {
		// The camera objects are made as separate tagged objects. CameraUtilities on the main
		// camera points at that camera's own transform, so the pan moves the main camera.
		Make<DeviceManager>("Device Manager");
		Obj<Camera>("Vignette Camera", c => c.tag = "VignetteCamera");
		Obj<Vignette>("Vignette", v => v.gameObject.AddComponent<MeshRenderer>());
		Obj<GameCamera>("Main Camera", g => {
			g.tag = "MainCamera";
			foreach (System.Type t in new[] { typeof(Camera), typeof(CameraShake), typeof(CameraSway) }) g.gameObject.AddComponent(t);
			g.gameObject.AddComponent<CameraUtilities>().cameraTransform = g.transform;
		});
		// The pan's two ends lie 6 units apart on x at the same height and depth. Halfway through,
		// the camera stands at x = 3.
		Make<VSManager>("VS Manager", v => v.cameraTransforms = new[] { Spot(v.transform, "Start", new Vector3(0f, 2f, -10f)), Spot(v.transform, "End", new Vector3(6f, 2f, -10f)) });
	}

	[Fact]
	public void TheVSScenePansThreeSecondsThenLoadsTheGameAndAKeySkipsThePan() {
		Title.Fader();
		VSScene();
		Engine.Run(1.5f);
		// At 1.5 s, halfway through the 3 s pan, the field of view is 45, the fader's black
		// overlay is at 1 and no level has loaded yet.
		Assert.Equal(45f, Camera.main.fieldOfView);
		Assert.Equal(1f, SingletonScript<Fader>.i.BlackOverlay);
		Assert.Equal(3f, Camera.main.transform.position.x, 1);
		Assert.Equal("", Application.loadedLevelName);
		// Game loads at the end of the pan, between 2.95 s and 3.1 s of game time.
		Assert.True(RunUntil(() => Application.loadedLevelName == "Game", 1.6f));
		Assert.InRange(Time.time, 2.95f, 3.1f);

		// The second scene is built without Restart, so the log still holds the first load. A
		// Space press at 0.5 s loads Game at once, giving a second "Loaded scene" line.
		VSScene();
		Engine.Run(0.5f);
		Input.SetKey(KeyCode.Space, true);
		Engine.Run(0.05f);
		Assert.Equal(2, Engine.Log.Count(l => l == "Loaded scene 'Game'"));
	}
}
