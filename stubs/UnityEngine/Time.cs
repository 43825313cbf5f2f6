// Stand-in for UnityEngine.Time (Unity is not present): follows the engine loop's fixed 1/60 s frames, so runs are deterministic.
namespace UnityEngine {
	public static class Time {
		internal static float scaledTime, unscaledTime, levelLoadTime, fixedTimeField;
		internal static int frames;
		static float scale = 1f;

		public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
		public static float fixedDeltaTime = 0.02f;
		public static float unscaledDeltaTime { get { return Engine.FrameStep; } }
		public static float deltaTime { get { return Engine.InFixedStep ? fixedDeltaTime : Engine.FrameStep * scale; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float time { get { return Engine.InFixedStep ? fixedTimeField : scaledTime; } }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return scaledTime - levelLoadTime; } }
		public static int frameCount { get { return frames; } }
	}
}
