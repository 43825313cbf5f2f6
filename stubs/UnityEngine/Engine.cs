// Stand-in for the Unity player loop (Unity is not present): every frame is a fixed 1/60 s step of starts, fixed updates and physics,
// updates and coroutines, late updates, end of frame, destroys and scene loads. Reset drops everything so each test starts clean.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public const float FrameStep = 1f / 60f;
		public static readonly List<GameObject> Objects = new List<GameObject>();
		// What a scene holds, built when it loads; a scene with no builder is empty, one with a null builder is not in the build.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		// Every line that Debug wrote since the last Reset.
		public static readonly List<string> Log = new List<string>();

		internal enum Phase { Update, Fixed, EndOfFrame }
		internal static bool InFixedStep;
		internal static int FixedSteps;
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly List<string> levelNames = new List<string>();
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		internal static bool Quitting;

		public static void Reset(string persistentDataPath) {
			foreach (GameObject go in Objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			Objects.Clear();
			Coroutines.Clear();
			destroyQueue.Clear();
			pendingLoads.Clear();
			Scenes.Clear();
			Log.Clear();
			Time.scaledTime = Time.unscaledTime = Time.levelLoadTime = Time.fixedTimeField = 0f;
			Time.frames = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			FixedSteps = 0;
			Quitting = false;
			Application.persistentDataPathField = persistentDataPath;
			Application.loadedLevelName = "";
			Input.ResetState();
			Screen.width = 1280; Screen.height = 720;
			QualitySettings.SetQualityLevel(2);
			Physics.ResetState();
			PlayerPrefs.ResetCache();
		}

		// A prefab: an asset that is in no scene and never wakes; Instantiate makes scene objects of it.
		public static GameObject Prefab(string name) {
			GameObject go = new GameObject(name, false);
			go.asset = true;
			return go;
		}

		public static void Run(float seconds) {
			int frames = (int)Math.Round(seconds / FrameStep);
			for (int i = 0; i < frames && !Quitting; i++) Frame();
		}

		public static void Frame() {
			Time.frames++;
			Time.unscaledTime += FrameStep;
			Time.scaledTime += FrameStep * Time.timeScale;
			Input.NextFrame();
			foreach (MonoBehaviour b in Live()) {
				if (b.started || !b.awakened || !b.isActiveAndEnabled || b.destroyed) continue;
				b.started = true;
				Call(b, "Start");
			}
			int steps = 0;
			while (Time.fixedDeltaTime > 0f && Time.fixedTimeField + Time.fixedDeltaTime <= Time.scaledTime && steps++ < 20) {
				Time.fixedTimeField += Time.fixedDeltaTime;
				InFixedStep = true;
				FixedSteps++;
				CallAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				RunCoroutines(Phase.Fixed);
				InFixedStep = false;
			}
			// At most 20 fixed steps run in one frame. If more were still due, the fixed clock
			// jumps to the frame's time and the backlog is dropped. Unity bounds this catch-up by
			// Time.maximumDeltaTime instead.
			if (steps > 20) Time.fixedTimeField = Time.scaledTime;
			CallAll("Update");
			RunCoroutines(Phase.Update);
			CallAll("LateUpdate");
			RunCoroutines(Phase.EndOfFrame);
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray()) {
				if (d.Value > Time.time) continue;
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			foreach (KeyValuePair<string, AsyncOperation> load in pendingLoads.ToArray()) {
				if (load.Value != null && load.Value.requestFrame == Time.frameCount) continue;
				pendingLoads.Remove(load);
				PerformLoad(load.Key, load.Value != null);
				if (load.Value != null) load.Value.isDone = true;
			}
		}

		static IEnumerable<MonoBehaviour> Live() {
			return Objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
		}

		static void CallAll(string method) {
			foreach (MonoBehaviour b in Live()) {
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, method);
			}
		}

		static void RunCoroutines(Phase phase) {
			foreach (Coroutine c in Coroutines.ToArray()) if (c.ReadyIn(phase)) c.Step();
			Coroutines.RemoveAll(c => c.done);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			Coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void StopCoroutines(Func<Coroutine, bool> which) {
			foreach (Coroutine c in Coroutines.Where(which).ToArray()) c.stopped = c.done = true;
		}

		static MethodInfo[] Methods(Type type, string name) {
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (methods.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1));
			return methods[key] = list.ToArray();
		}

		// Calls a method by name at any access level; one with no parameters also takes a message sent with an argument.
		internal static object Invoke(object target, string name, object value, bool hasValue) {
			bool found;
			return Invoke(target, name, value, hasValue, out found);
		}

		static object Invoke(object target, string name, object value, bool hasValue, out bool found) {
			MethodInfo[] candidates = Methods(target.GetType(), name);
			MethodInfo m = null;
			if (hasValue && value != null) m = candidates.FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			if (m == null) m = candidates.FirstOrDefault(c => c.GetParameters().Length == 0);
			if (m == null) m = candidates.FirstOrDefault(c => c.GetParameters().Length == 1);
			found = m != null;
			if (m == null) return null;
			object[] args = new object[0];
			if (m.GetParameters().Length == 1) {
				Type p = m.GetParameters()[0].ParameterType;
				args = new[] { value != null && p.IsInstanceOfType(value) ? value : (p.IsValueType ? Activator.CreateInstance(p) : null) };
			}
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void Call(Behaviour b, string name) {
			object result = Invoke(b, name, null, false);
			IEnumerator routine = result as IEnumerator;
			// Here any callback that returns an enumerator runs as a coroutine, Awake and Update
			// included. Unity allows this for Start but rejects it, with an error, for Awake,
			// Update and the like.
			if (routine != null && b is MonoBehaviour && b) StartCoroutine((MonoBehaviour)b, routine, null);
		}

		internal static void Deliver(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options) {
			int received = 0;
			foreach (GameObject go in targets.ToArray()) {
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) {
					if (b.destroyed) continue;
					bool found;
					object result = Invoke(b, name, value, true, out found);
					if (!found) continue;
					received++;
					if (result is IEnumerator && b.gameObject.activeInHierarchy) StartCoroutine(b, (IEnumerator)result, null);
				}
			}
			if (received == 0 && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void QueueDestroy(Object obj, float time) {
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				List<Transform> subtree = go.transform.Subtree().ToList();
				foreach (Transform t in subtree) if (t.gameObject.activeInHierarchy) t.gameObject.Deactivated();
				foreach (Transform t in subtree) {
					foreach (Component c in t.gameObject.components.ToArray()) EndComponent(c);
					t.gameObject.destroyed = true;
					Objects.Remove(t.gameObject);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component comp = obj as Component;
			if (comp != null) {
				// Destroying a Transform is ignored without a word here. Unity also refuses, but
				// it logs an error telling you to destroy the GameObject.
				if (comp is Transform) return;
				Behaviour b = comp as Behaviour;
				if (b != null && b.gameObject.activeInHierarchy) b.CallDisable();
				EndComponent(comp);
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void EndComponent(Component c) {
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null) StopCoroutines(co => co.owner == m);
			Behaviour b = c as Behaviour;
			if (b != null && b.awakened) Call(b, "OnDestroy");
			c.destroyed = true;
		}

		internal static AsyncOperation LoadLevel(string name, bool additive, bool async) {
			AsyncOperation op = async ? new AsyncOperation { requestFrame = Time.frameCount } : null;
			pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(additive ? "+" + name : name, op));
			return op;
		}

		static void PerformLoad(string name, bool async) {
			bool additive = name.StartsWith("+");
			if (additive) name = name.Substring(1);
			Action build;
			// Only a scene registered with a null builder fails here. A name that was never
			// registered loads as an empty scene, where Unity reports this error for any scene not
			// in the build.
			if (Scenes.TryGetValue(name, out build) && build == null) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive) {
				foreach (GameObject go in Objects.ToArray()) if (go.transform.parent == null && !go.persistent && !go.destroyed) DestroyNow(go);
			}
			if (!levelNames.Contains(name)) levelNames.Add(name);
			Debug.Log("Loaded scene '" + name + "'" + (additive ? " (additive)" : ""));
			if (build != null) build();
			if (additive) return;
			Application.loadedLevelName = name;
			Time.levelLoadTime = Time.scaledTime;
			// The index is the order in which each scene name was first loaded since startup.
			// Unity passes the scene's build-settings index instead.
			Deliver(Objects.Where(g => g.activeInHierarchy), "OnLevelWasLoaded", levelNames.IndexOf(name), SendMessageOptions.DontRequireReceiver);
		}

		internal static void Quit() {
			Deliver(Objects.Where(g => g.activeInHierarchy), "OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
			// No object is destroyed on quit, so no OnDisable or OnDestroy follows
			// OnApplicationQuit as it would in Unity. The flag only stops Run from stepping
			// further frames.
			Quitting = true;
		}

		// Instantiate: scene objects are cloned with their hierarchy; references inside the clone point into the clone.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<object, object> pair in map.ToArray()) {
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			}
			foreach (Transform t in copy.transform.Subtree().ToList()) {
				Objects.Add(t.gameObject);
				if (t.gameObject.activeInHierarchy) t.gameObject.Activated();
			}
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map) {
			GameObject copy = new GameObject(source.name, false);
			copy.activeField = source.activeField;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.hideFlags = source.hideFlags;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Transform child in source.transform.children) {
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		// Unity copies what it serializes: the public fields of scripts, every field of the engine's own components.
		static IEnumerable<FieldInfo> SerializedFields(Type type) {
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (engine || f.IsPublic) yield return f;
				}
			}
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<object, object> map) {
			if (value == null || value is string || value.GetType().IsValueType) return value;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Object) return value;
			Array array = value as Array;
			if (array != null) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (!value.GetType().IsSerializable) return value;
			object clone = Activator.CreateInstance(value.GetType(), true);
			// Recording the clone in the map means a serializable object reached twice within one
			// Instantiate stays one shared object in the copy. Unity's serializer copies plain
			// classes by value, so it would give two separate copies.
			map[value] = clone;
			CopyFields(value, clone, map);
			return clone;
		}

		// Unity's serializer leaves no serialized array, list, string or serializable class null on a new script.
		internal static void FillSerializedFields(object target, int depth) {
			if (depth > 6) return;
			foreach (FieldInfo f in SerializedFields(target.GetType())) {
				if (f.DeclaringType.Namespace == "UnityEngine" || f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
				else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && (t.IsSerializable || t.Namespace == "UnityEngine") && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null) {
					object v = Activator.CreateInstance(t);
					if (t.Namespace != "UnityEngine") FillSerializedFields(v, depth + 1);
					f.SetValue(target, v);
				}
			}
		}
	}
}
