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
}
