// Stand-in for UnityEngine.Application (Unity is not present): an Android player whose scene loads are empty scenes (see Engine.Scenes).
using System;
using System.IO;

namespace UnityEngine {
	public static class Application {
		internal static string persistentDataPathField;
		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate = -1;

		/// <summary>
		/// Both values are fixed, as in a built player with no edit mode. OpenURL and
		/// CaptureScreenshot below only write a log line; Unity would open the link or save an
		/// image.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath { get { return persistentDataPathField ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData"); } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static void LoadLevel(string name) { Engine.LoadLevel(name, false, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.LoadLevel(name, true, true); }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void CaptureScreenshot(string filename, int superSize) { Debug.Log("CaptureScreenshot " + filename); }
		public static void Quit() { Engine.Quit(); }
	}
}
