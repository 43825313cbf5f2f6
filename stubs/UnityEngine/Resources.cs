// Stand-in for UnityEngine.Resources, ScriptableObject and GUISkin (Unity is not present): there is no art here, so a load gives a blank
// placeholder of the asked type named after the path's last part.
using System;

namespace UnityEngine {
	public class ScriptableObject : Object { }
	public sealed class GUISkin : ScriptableObject { }

	public static class Resources {
		// The art that the game loads without naming a type is textures.
		public static Object Load(string path) { return Load(path, typeof(Texture2D)); }
		public static Object Load(string path, Type type) {
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject)) return Engine.Prefab(name);
			if (typeof(Component).IsAssignableFrom(type)) return Engine.Prefab(name).AddComponent(type);
			Object placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = name;
			return placeholder;
		}
		public static void UnloadUnusedAssets() { }
	}
}
