// Stand-in for the Unity engine's Object base, Instantiate/Destroy, ScriptableObject and script attributes, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class UnityException : Exception {
		public UnityException(string message) : base(message) { }
	}

	/// <summary>Base of every engine object; a destroyed one compares equal to null.</summary>
	public class Object {
		static int nextId;
		internal readonly int id = ++nextId;
		internal bool dead;
		string m_Name = "";

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }
		public string name { get { return GetName(); } set { SetName(value); } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && dead; }

		static bool IsNull(Object o) { return (object)o == null || o.dead; }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// ---- Instantiate
		/// <summary>The game clones GameObjects only.</summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original as GameObject, null, null); }
		/// <summary>
		/// In both overloads, a component passed in becomes null and the call throws. Unity instead
		/// clones that component's GameObject and returns the copied component.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original as GameObject, position, rotation); }

		static Object Clone(GameObject src, Vector3? pos, Quaternion? rot) {
			if (IsNull(src)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			Engine.building++;
			GameObject clone;
			try {
				clone = CloneTree(src, null, map);
				foreach (var kv in map)
					if (kv.Key is Component c && !(c is Transform)) {
						CopyFields(c, kv.Value, map);
						if (c is Behaviour b) ((Behaviour)kv.Value).m_Enabled = b.m_Enabled;
					}
				clone.name = src.name + "(Clone)";
				clone.transform.SetLocal(pos ?? src.transform.position, rot ?? src.transform.rotation, src.transform.localScale);
			} finally { Engine.building--; }
			Engine.Activate(clone);
			return clone;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(src.name, src.transform.GetType(), parent, false);
			go.layer = src.layer; go.m_ActiveSelf = src.m_ActiveSelf;
			go.transform.CopyFrom(src.transform);
			map[src] = go; map[src.transform] = go.transform;
			foreach (Component c in src.components)
				if (!(c is Transform) && !c.dead) map[c] = go.AddRaw(c.GetType());
			foreach (Transform child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		/// <summary>Copies every instance field declared below the given framework base, remapping references into the copy.</summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
			// Every instance field is copied, including private fields without SerializeField.
			// Plain class values keep the same reference. Unity copies only serialized fields and
			// gives serializable class values their own copies.
			for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map) {
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a) {
				Array c = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < c.Length; i++) c.SetValue(CopyValue(c.GetValue(i), map), i);
				return c;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(CopyValue(e, map));
				return l;
			}
			return v;
		}

		// ---- Destroy
		public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.destroyQueue.Add(obj); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null) { Debug.Log("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
			go.keepOnLoad = true;
		}

		// ---- Find
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { var a = FindObjectsOfType(type, false); return a.Length > 0 ? a[0] : null; }
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T), includeInactive), o => (T)o); }
		public static Object[] FindObjectsOfType(Type type, bool includeInactive) {
			var list = new List<Object>();
			foreach (Transform r in Engine.roots.ToArray()) Collect(r, type, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(Transform t, Type type, bool inactive, List<Object> list) {
			if (!inactive && !t.gameObject.m_ActiveSelf) return;
			if (type.IsInstanceOfType(t.gameObject)) list.Add(t.gameObject);
			foreach (Component c in t.gameObject.components) if (!c.dead && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform ch in t.children) Collect(ch, type, inactive, list);
		}
	}

	/// <summary>A data object outside any GameObject.</summary>
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) {
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.Send(so, "Awake"); Engine.Send(so, "OnEnable");
			return so;
		}
	}

	// ---- attributes
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute {
		/// <summary>
		/// This stub drops both arguments, whereas Unity keeps them as the menu path and order.
		/// </summary>
		public AddComponentMenu(string menuName, int order) { }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }
}
