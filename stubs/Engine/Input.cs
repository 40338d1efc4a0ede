// Stand-in for the Unity engine's Input (touches, mouse, keys) and the EventSystems pointer query, written from the game's calls; the host feeds it through Engine.Tap/Drag/Pinch/Key.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	/// <summary>The one key the game reads.</summary>
	public enum KeyCode { Escape = 27 }

	/// <summary>Input state of the current frame, as the host queued it.</summary>
	public static class Input {
		internal sealed class State {
			public readonly List<Touch> touches = new List<Touch>();
			public readonly Dictionary<int, bool> overUI = new Dictionary<int, bool>();
			public readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
			public bool mouse;
			public Vector3? mousePos;
		}
		static readonly List<State> queue = new List<State>();
		static State cur = new State(), prev = new State();
		static Vector3 m_MousePosition;

		internal static void NextFrame() {
			prev = cur;
			if (queue.Count > 0) { cur = queue[0]; queue.RemoveAt(0); } else cur = new State();
			if (cur.mousePos.HasValue) m_MousePosition = cur.mousePos.Value;
		}
		internal static void ResetState() { queue.Clear(); cur = new State(); prev = new State(); m_MousePosition = Vector3.zero; }
		static State At(int i) { while (queue.Count <= i) queue.Add(new State()); return queue[i]; }

		internal static void QueueKey(KeyCode k) { At(0).keys.Add(k); }

		/// <summary>Queues Began at from, `moves` Moved steps toward to, then Ended, appended after what is queued; finger 0 drives mouse button 0.</summary>
		internal static void Gesture(Vector2[] from, Vector2[] to, int moves, bool overUI) {
			int start = queue.Count;
			if (start > 0 && queue[start - 1].touches.Count == 0 && !queue[start - 1].mouse) start--;
			Vector2[] last = (Vector2[])from.Clone();
			for (int step = 0; step <= moves + 1; step++) {
				State s = At(start + step);
				for (int f = 0; f < from.Length; f++) {
					Vector2 p = step == 0 ? from[f] : step > moves ? to[f] : Vector2.Lerp(from[f], to[f], (float)step / moves);
					s.touches.Add(new Touch { fingerId = f, position = p, deltaPosition = step == 0 ? Vector2.zero : p - last[f] });
					s.overUI[f] = overUI;
					last[f] = p;
					if (f == 0) { s.mousePos = p; s.mouse = step <= moves; }
				}
			}
		}

		public static int touchCount { get { return cur.touches.Count; } }
		public static Touch GetTouch(int index) {
			if (index < 0 || index >= cur.touches.Count) throw new ArgumentException("Index out of bounds.");
			return cur.touches[index];
		}

		public static Vector3 mousePosition { get { return m_MousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && cur.mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && cur.mouse && !prev.mouse; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !cur.mouse && prev.mouse; }

		public static bool GetKey(KeyCode key) { return cur.keys.Contains(key); }

		/// <summary>Whether the host put this finger (-1: the mouse, i.e. finger 0) on UI this frame.</summary>
		internal static bool OverUI(int pointerId) { return cur.overUI.TryGetValue(pointerId < 0 ? 0 : pointerId, out bool v) && v; }
	}
}

namespace UnityEngine.EventSystems {
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

	public class PointerEventData { }

	/// <summary>Always present; answers the host's overUI flag for a pointer.</summary>
	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; } = new EventSystem();
		public bool IsPointerOverGameObject(int pointerId) { return Input.OverUI(pointerId); }
	}
}
