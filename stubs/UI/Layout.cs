// Stand-in for Unity's UI layout (LayoutElement, LayoutGroup, HorizontalOrVerticalLayoutGroup), written from the game's calls.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	/// <summary>Sizes a child of a layout group asks for; -1 means not set.</summary>
	public class LayoutElement : UIBehaviour {
		float m_PreferredWidth = -1, m_PreferredHeight = -1;

		public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; SetDirty(); } }
		public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; SetDirty(); } }

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		protected virtual void OnEnable() { SetDirty(); }
		protected virtual void OnDisable() { SetDirty(); }

		/// <summary>Marks the parent layout group for a rebuild at the end of the frame.</summary>
		protected void SetDirty() {
			Transform parent = transform.parent;
			LayoutGroup group = parent != null ? parent.GetComponent<LayoutGroup>() : null;
			if (group != null) group.MarkDirty();
		}
	}

	/// <summary>
	/// Places its active RectTransform children. The passes run at the end of a frame (LateUpdate) after the
	/// group was enabled, marked dirty, or its children changed, as Unity's canvas rebuild does.
	/// </summary>
	public abstract class LayoutGroup : UIBehaviour {
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
		readonly List<RectTransform> m_Seen = new List<RectTransform>();
		readonly float[] m_TotalPreferred = new float[2];
		bool m_Dirty = true;

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; SetDirty(); } }
		protected List<RectTransform> rectChildren => m_RectChildren;

		public virtual float preferredWidth => GetTotalPreferredSize(0);
		public virtual float preferredHeight => GetTotalPreferredSize(1);

		public virtual void CalculateLayoutInputHorizontal() { CollectChildren(m_RectChildren); }
		public virtual void CalculateLayoutInputVertical() { CollectChildren(m_RectChildren); }
		public abstract void SetLayoutHorizontal();
		public abstract void SetLayoutVertical();

		void CollectChildren(List<RectTransform> list) {
			list.Clear();
			foreach (Transform t in transform) {
				RectTransform rect = t as RectTransform;
				if (rect != null && rect.gameObject.activeSelf) list.Add(rect);
			}
		}

		protected float GetTotalPreferredSize(int axis) { return m_TotalPreferred[axis]; }

		/// <summary>Only the preferred size is kept; nothing reads the min and flexible ones.</summary>
		protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis) { m_TotalPreferred[axis] = totalPreferred; }

		/// <summary>Top-left layout: x = pos on axis 0, y = -pos on axis 1.</summary>
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos) {
			Vector2 p = rect.anchoredPosition;
			if (axis == 0) p.x = pos; else p.y = -pos;
			rect.anchoredPosition = p;
		}

		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size) {
			SetChildAlongAxis(rect, axis, pos);
			Vector2 s = rect.sizeDelta;
			if (axis == 0) s.x = size; else s.y = size;
			rect.sizeDelta = s;
		}

		protected void SetDirty() { m_Dirty = true; }
		internal void MarkDirty() { m_Dirty = true; }

		protected virtual void OnEnable() { SetDirty(); }

		void LateUpdate() {
			CollectChildren(m_Seen);
			if (!m_Dirty && m_Seen.Count == m_RectChildren.Count && m_Seen.TrueForAll(r => m_RectChildren.Contains(r))) return;
			m_Dirty = false;
			CalculateLayoutInputHorizontal();
			SetLayoutHorizontal();
			CalculateLayoutInputVertical();
			SetLayoutVertical();
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup {
		float m_Spacing;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; SetDirty(); } }
	}
}
