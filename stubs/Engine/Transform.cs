// Stand-in for the Unity engine's Transform, RectTransform and RectOffset, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum Space { World = 0, Self = 1 }

	/// <summary>Position, rotation and scale in a parent/child hierarchy, composed with TRS matrices.</summary>
	public class Transform : Component, IEnumerable {
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 m_LocalPosition, m_LocalScale = Vector3.one;
		internal Quaternion m_LocalRotation = Quaternion.identity;

		protected Transform() { }

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return (object)m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position {
			get { return (object)m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition); }
			set { m_LocalPosition = (object)m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}
		public Quaternion rotation {
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		/// <summary>
		/// Multiplies the parent scales axis by axis and ignores rotation, and SetParent's kept
		/// scale relies on it. Unity's lossyScale is read from the world matrix, so under a
		/// rotated, non-uniformly scaled parent the two give different values.
		/// </summary>
		public Vector3 lossyScale { get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		internal void SetLocal(Vector3 p, Quaternion r, Vector3 s) { m_LocalPosition = p; m_LocalRotation = r; m_LocalScale = s; }
		internal virtual void CopyFrom(Transform t) { SetLocal(t.m_LocalPosition, t.m_LocalRotation, t.m_LocalScale); }

		// ---- hierarchy
		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) {
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == null) p = null;
			if (ReferenceEquals(p, m_Parent)) return;
			for (Transform t = p; (object)t != null; t = t.m_Parent) if (t == this) return;
			bool was = m_GameObject.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			((object)m_Parent == null ? Engine.roots : m_Parent.children).Remove(this);
			m_Parent = p;
			((object)p == null ? Engine.roots : p.children).Add(this);
			if (worldPositionStays) {
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				position = wp; rotation = wr;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			bool now = m_GameObject.activeInHierarchy;
			if (!was && now) Engine.Activate(m_GameObject);
			else if (was && !now) Engine.Deactivate(m_GameObject);
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		List<Transform> Siblings { get { return (object)m_Parent == null ? Engine.roots : m_Parent.children; } }
		public bool IsChildOf(Transform p) { for (Transform t = this; (object)t != null; t = t.m_Parent) if (t == p) return true; return false; }

		/// <summary>The first child with that name (inactive ones too); a path "A/B" descends.</summary>
		public Transform Find(string n) {
			Transform cur = this;
			foreach (string part in n.Split('/')) {
				Transform found = null;
				foreach (Transform c in cur.children) if (!c.dead && c.name == part) { found = c; break; }
				if (found == null) return null;
				cur = found;
			}
			return cur;
		}
		[Obsolete("FindChild has been deprecated. Use Find instead")]
		public Transform FindChild(string n) { return Find(n); }

		public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

		// ---- moving
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : TransformDirection(translation); }
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo) {
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		/// <summary>AddComponent&lt;RectTransform&gt;() on a plain object: a RectTransform takes this one's place.</summary>
		internal RectTransform ReplaceWithRect() {
			RectTransform r = (RectTransform)Activator.CreateInstance(typeof(RectTransform), true);
			r.m_GameObject = m_GameObject;
			r.CopyFrom(this);
			r.m_Parent = m_Parent;
			var s = Siblings; s[s.IndexOf(this)] = r;
			r.children.AddRange(children);
			foreach (Transform c in children) c.m_Parent = r;
			children.Clear();
			m_GameObject.components[m_GameObject.components.IndexOf(this)] = r;
			m_GameObject.m_Transform = r;
			dead = true;
			return r;
		}
	}

	/// <summary>A UI object's transform. anchoredPosition is the local x/y here (anchors meet at the pivot).</summary>
	public sealed class RectTransform : Transform {
		Vector2 m_SizeDelta = new Vector2(100f, 100f);

		RectTransform() { }

		public Vector2 anchoredPosition { get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); } set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		internal override void CopyFrom(Transform t) {
			base.CopyFrom(t);
			if (t is RectTransform r) m_SizeDelta = r.m_SizeDelta;
		}
	}

	[Serializable]
	public class RectOffset {
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}
}
