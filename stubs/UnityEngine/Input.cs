// Stand-in for UnityEngine.Input (Unity is not present): state that the host or a test sets; a press counts as "down" in the next frame only.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode { Escape, Space, A, B, S, Y }

	// Keys are held under Unity's key names ("escape", "a", "joystick button 16"); mouse buttons as "mouse 0".
	public static class Input {
		static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), released = new HashSet<string>();
		static readonly HashSet<string> pressedNow = new HashSet<string>(), releasedNow = new HashSet<string>();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }
		public static bool multiTouchEnabled { get; set; }
		public static Touch[] touches { get; set; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		internal static void ResetState() {
			held.Clear(); pressed.Clear(); released.Clear(); pressedNow.Clear(); releasedNow.Clear();
			mousePosition = acceleration = Vector3.zero;
			touches = new Touch[0];
		}

		// Called by the loop at the start of each frame: presses and releases made since the last frame become this frame's.
		internal static void NextFrame() {
			pressedNow.Clear(); pressedNow.UnionWith(pressed); pressed.Clear();
			releasedNow.Clear(); releasedNow.UnionWith(released); released.Clear();
		}

		static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }
		public static void SetKey(string name, bool down) {
			if (down == held.Contains(name)) return;
			if (down) { held.Add(name); pressed.Add(name); } else { held.Remove(name); released.Add(name); }
		}
		public static void SetKey(KeyCode key, bool down) { SetKey(Name(key), down); }
		public static void SetMouseButton(int button, bool down) { SetKey("mouse " + button, down); }

		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return pressedNow.Contains(name); }
		public static bool GetKeyUp(string name) { return releasedNow.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetMouseButton(int button) { return GetKey("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown("mouse " + button); }
		public static float GetAxis(string axisName) { return 0f; }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return pressedNow.Count > 0; } }
	}
}
