// Stand-in for UnityEngine.GameObject (Unity is not present): components, activation with its lifecycle calls, tags, layers, messages and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeField = true;
		[NonSerialized] internal bool persistent, asset;
		[NonSerialized] Transform transformField;
		public int layer;
		/// <summary>
		/// Any string can be stored as the tag in this stub, unlike Unity, which throws when a tag
		/// that is not defined is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] types) : this(name, true) { foreach (Type t in types) AddComponent(t); }
		internal GameObject(string name, bool register) {
			this.name = name;
			transformField = new Transform();
			transformField.gameObject = this;
			components.Add(transformField);
			if (register) Engine.Objects.Add(this);
		}

		public Transform transform { get { return transformField; } }
		public bool activeSelf { get { return activeField; } }
		public bool activeInHierarchy { get { return activeField && !asset && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (activeField == value) return;
			List<GameObject> subtree = transformField.Subtree().Select(t => t.gameObject).ToList();
			List<bool> before = subtree.Select(g => g.activeInHierarchy).ToList();
			activeField = value;
			for (int i = 0; i < subtree.Count; i++) {
				if (subtree[i].activeInHierarchy == before[i]) continue;
				if (before[i]) subtree[i].Deactivated(); else subtree[i].Activated();
			}
		}

		internal void Activated() {
			foreach (Component c in components.ToArray()) {
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed || !activeInHierarchy) continue;
				b.Awaken();
				if (b.enabled) b.CallEnable();
			}
		}

		internal void Deactivated() {
			foreach (Component c in components.ToArray()) {
				Behaviour b = c as Behaviour;
				if (b == null || b.destroyed) continue;
				if (b.enabled) b.CallDisable();
				MonoBehaviour m = b as MonoBehaviour;
				if (m != null) m.StopAllCoroutines();
			}
		}

		public Component AddComponent(Type type) {
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.requiredComponent) == null) AddComponent(req.requiredComponent);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			Engine.FillSerializedFields(c, 0);
			components.Add(c);
			Behaviour b = c as Behaviour;
			if (b != null && activeInHierarchy) {
				b.Awaken();
				if (b.enabled && !b.destroyed && activeInHierarchy) b.CallEnable();
			}
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			return transformField.Subtree().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents(type)).ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		/// <summary>
		/// The walk up the parents also checks inactive objects in this stub, unlike Unity, whose
		/// GetComponentInParent(Type) returns components on active objects only.
		/// </summary>
		public Component GetComponentInParent(Type type) {
			for (Transform t = transformField; t != null; t = t.parent) {
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			Engine.Deliver(new[] { this }, methodName, value, options);
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			Engine.Deliver(transformField.Subtree().Select(t => t.gameObject).Where(g => g.activeInHierarchy), methodName, parameter, options);
		}

		public static GameObject Find(string name) {
			if (!name.Contains("/")) return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Engine.Objects.ToArray()) {
				if (go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy) continue;
				Transform t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Engine.Objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
	}
}
