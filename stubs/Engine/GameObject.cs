// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>An object of the scene: a Transform in the hierarchy plus components.</summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true, keepOnLoad;
		/// <summary>
		/// A plain field here that takes any int, whereas Unity's layer setter logs an error and
		/// rejects values outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject(string name) : this(name, typeof(Transform), null, false) { }
		public GameObject(string name, params Type[] components)
			: this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), null, false) {
			foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}
		internal GameObject(string name, Type transformType, Transform parent, bool _) {
			this.name = name;
			m_Transform = (Transform)Activator.CreateInstance(transformType, true);
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			m_Transform.m_Parent = parent;
			if ((object)parent == null) Engine.roots.Add(m_Transform); else parent.children.Add(m_Transform);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && ((object)m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (!was && now) Engine.Activate(this);
			else if (was && !now) Engine.Deactivate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) {
			if (componentType == typeof(Transform)) return m_Transform;
			if (componentType == typeof(RectTransform)) return m_Transform as RectTransform ?? m_Transform.ReplaceWithRect();
			// Only the first type named by each RequireComponent is added here, while Unity adds
			// every type the attribute lists.
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = AddRaw(componentType);
			if (c is MonoBehaviour mb && Engine.building == 0 && activeInHierarchy) Engine.Wake(mb);
			return c;
		}
		internal Component AddRaw(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			components.Add(c);
			Engine.Register(c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in components) if (!c.dead && c is T t) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in components) if (!c.dead && type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in components) if (!c.dead && c is T t) l.Add(t); return l.ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { T[] a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(includeInactive, l); return l.ToArray(); }
		void Collect<T>(bool inactive, List<T> l) {
			if (!inactive && !activeInHierarchy) return;
			l.AddRange(GetComponents<T>());
			foreach (Transform t in m_Transform.children) t.m_GameObject.Collect(inactive, l);
		}

		/// <summary>An active object by name, or by path ("A/B", or "/A/B" from a root).</summary>
		public static GameObject Find(string name) {
			bool absolute = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (Transform r in Engine.roots.ToArray()) {
				GameObject g = Find(r, parts, absolute);
				if (g != null) return g;
			}
			return null;
		}
		static GameObject Find(Transform t, string[] parts, bool absolute) {
			if (!t.m_GameObject.m_ActiveSelf || t.dead) return null;
			if (t.name == parts[0]) {
				Transform c = t;
				for (int i = 1; i < parts.Length && c != null; i++) c = c.Find(parts[i]);
				if (c != null && c.m_GameObject.activeInHierarchy) return c.m_GameObject;
			}
			if (absolute) return null;
			foreach (Transform ch in t.children.ToArray()) { GameObject g = Find(ch, parts, false); if (g != null) return g; }
			return null;
		}
	}

	/// <summary>Base of everything attached to a GameObject.</summary>
	public class Component : Object {
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject?.m_Transform; } }
		internal override string GetName() { return (object)m_GameObject != null ? m_GameObject.name : base.GetName(); }
		internal override void SetName(string value) { if ((object)m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	/// <summary>A component that can be switched on and off.</summary>
	public class Behaviour : Component {
		internal bool m_Enabled = true;
		public bool enabled {
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) Engine.EnabledChanged(mb); }
		}
	}

	/// <summary>Base of the game's scripts; its messages (Awake, Start, Update...) are found by reflection.</summary>
	public class MonoBehaviour : Behaviour {
		internal bool awoken, isOn, started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!m_GameObject.activeInHierarchy) {
				Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}
	}
}
