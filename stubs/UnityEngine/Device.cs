// Stand-in for Unity's device and settings classes (Unity is not present): a 1280 x 720 screen unless set, the values of a plain
// Android phone, quality levels, and an on-screen keyboard that there is no one to type on.
namespace UnityEngine {
	public static class Screen {
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static bool fullScreen { get; set; } = true;
	}

	public static class SystemInfo {
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static string graphicsDeviceName { get { return "Adreno (TM) 330"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int systemMemorySize { get { return 1862; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}

	public static class QualitySettings {
		const int Levels = 6; // Fastest, Fast, Simple, Good, Beautiful, Fantastic
		static int level = 2;
		public static int antiAliasing;

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, Levels - 1); }
	}

	public enum TouchScreenKeyboardType { ASCIICapable }

	// Nobody types here: a keyboard closes as soon as it opens, holding the text it was given.
	public sealed class TouchScreenKeyboard {
		public string text;
		public bool active;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) { return new TouchScreenKeyboard { text = text }; }
	}
}
