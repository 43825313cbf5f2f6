// Stand-in for UnityEngine.Debug (Unity is not present): each log call writes one line to the console and to Engine.Log.
using System;

namespace UnityEngine {
	public static class Debug {
		static void Write(string kind, object message) {
			string line = kind + (message == null ? "Null" : message.ToString());
			Engine.Log.Add(line);
			Console.WriteLine(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
