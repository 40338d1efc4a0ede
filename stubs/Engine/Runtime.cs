// Stand-in for the Unity engine's player loop (the host's Engine API), Time, coroutines and yield instructions, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	/// <summary>
	/// The host's side of the engine: runs frames on simulated time and feeds input.
	/// A frame: pending scene load, input, Start of new behaviours, FixedUpdate and WaitForFixedUpdate, Update,
	/// coroutines, LateUpdate, triggers, WaitForEndOfFrame, then the objects destroyed during the frame go.
	/// </summary>
	public static class Engine {
		/// <summary>Unscaled length of a frame in seconds; Time.deltaTime = frameTime * Time.timeScale.</summary>
		public static float frameTime = 0.02f;
		/// <summary>Set by Application.Quit.</summary>
		public static bool quit;

		internal static int building;
		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal enum Phase { Outside, Early, Fixed, Update, Coroutines, Late, Triggers, EndOfFrame, Destroy }
		internal static Phase phase;

		public static void Frame() {
			Time.Advance();
			phase = Phase.Early;
			SceneManager.Step();
			Input.NextFrame();
			for (int pass = 0; pass < 8; pass++) {
				bool any = false;
				foreach (MonoBehaviour b in behaviours.ToArray())
					if (!b.dead && b.isOn && !b.started) { any = true; b.started = true; Send(b, "Start"); }
				if (!any) break;
			}
			phase = Phase.Fixed;
			Each("FixedUpdate");
			Resume(Coroutine.Kind.Fixed);
			phase = Phase.Update;
			Each("Update");
			phase = Phase.Coroutines;
			Resume(Coroutine.Kind.Update);
			phase = Phase.Late;
			Each("LateUpdate");
			phase = Phase.Triggers;
			Physics.StepTriggers();
			phase = Phase.EndOfFrame;
			Resume(Coroutine.Kind.EndOfFrame);
			phase = Phase.Destroy;
			ProcessDestroys();
			phase = Phase.Outside;
		}

		/// <summary>Runs frames until that much unscaled simulated time has passed (or Application.Quit is called).</summary>
		public static void Run(float seconds) {
			double end = Time.unscaledD + seconds - 1e-5;
			bool wasQuit = quit;
			while (Time.unscaledD < end && (wasQuit || !quit)) Frame();
		}

		/// <summary>Destroys every object (kept ones too) without messages, clears input, time back to 0, the random sequence from its start, PlayerPrefs read again from their file; scene registrations stay.</summary>
		public static void Reset() {
			foreach (Transform r in roots.ToArray()) DestroyNow(r.m_GameObject, false);
			roots.Clear(); behaviours.Clear(); colliders.Clear(); coroutines.Clear(); destroyQueue.Clear();
			Physics.ResetState(); Input.ResetState(); Time.ResetState(); SceneManager.ResetState(); Screen.ResetState(); RenderSettings.ResetState(); PlayerPrefs.ResetState(); Random.InitState(0);
			quit = false; building = 0; phase = Phase.Outside;
		}

		public static void ApplicationQuit() { foreach (MonoBehaviour b in Awake()) Send(b, "OnApplicationQuit"); }
		public static void ApplicationPause(bool paused) { foreach (MonoBehaviour b in Awake()) Send(b, "OnApplicationPause", paused); }
		static List<MonoBehaviour> Awake() { return behaviours.FindAll(b => !b.dead && b.awoken && b.m_GameObject.activeInHierarchy); }

		/// <summary>Next frame: touch 0 Began at pos with mouse button 0 down; the frame after: touch Ended, mouse button 0 up.</summary>
		public static void Tap(Vector2 screenPos, bool overUI = false) { Input.Gesture(new[] { screenPos }, new[] { screenPos }, 0, overUI); }
		/// <summary>One finger: Began at from, `frames` Moved steps to `to`, then Ended.</summary>
		public static void Drag(Vector2 from, Vector2 to, int frames) { Input.Gesture(new[] { from }, new[] { to }, Math.Max(1, frames), false); }
		/// <summary>Two fingers either side of center (horizontal), their distance going from fromDist to toDist over `frames` steps.</summary>
		public static void Pinch(Vector2 center, float fromDist, float toDist, int frames) {
			Vector2 a = new Vector2(fromDist / 2, 0), b = new Vector2(toDist / 2, 0);
			Input.Gesture(new[] { center - a, center + a }, new[] { center - b, center + b }, Math.Max(1, frames), false);
		}
		/// <summary>The key is held during the next frame.</summary>
		public static void Key(KeyCode k) { Input.QueueKey(k); }

		// ---- lifecycle
		internal static void Register(Component c) {
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			else if (c is Collider col) colliders.Add(col);
		}

		internal static void Activate(GameObject go) {
			if (building > 0 || go.dead || !go.activeInHierarchy) return;
			ActivateTree(go);
		}
		static void ActivateTree(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.dead) Wake(mb);
			}
			foreach (Transform t in go.m_Transform.children.ToArray())
				if (t.m_GameObject.m_ActiveSelf && go.activeInHierarchy) ActivateTree(t.m_GameObject);
		}
		internal static void Wake(MonoBehaviour mb) {
			if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
			if (!mb.dead && mb.m_Enabled && !mb.isOn && mb.m_GameObject.activeInHierarchy) { mb.isOn = true; Send(mb, "OnEnable"); }
		}
		/// <summary>go has just become inactive in the hierarchy.</summary>
		internal static void Deactivate(GameObject go) {
			foreach (Component c in go.components.ToArray()) {
				if (c is MonoBehaviour mb) {
					StopCoroutines(mb);
					if (mb.isOn) { mb.isOn = false; Send(mb, "OnDisable"); }
				} else if (c is Collider col) Physics.Forget(col);
			}
			foreach (Transform t in go.m_Transform.children.ToArray()) if (t.m_GameObject.m_ActiveSelf) Deactivate(t.m_GameObject);
		}
		internal static void EnabledChanged(MonoBehaviour mb) {
			if (building > 0 || !mb.awoken || (object)mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled && !mb.isOn) { mb.isOn = true; Send(mb, "OnEnable"); }
			else if (!mb.m_Enabled && mb.isOn) { mb.isOn = false; Send(mb, "OnDisable"); }
		}

		static void Each(string message) {
			foreach (MonoBehaviour b in behaviours.ToArray()) if (!b.dead && b.isOn && b.started) Send(b, message);
		}

		// ---- destroying
		static void ProcessDestroys() {
			while (destroyQueue.Count > 0) {
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o, true);
			}
			behaviours.RemoveAll(b => b.dead);
			colliders.RemoveAll(c => c.dead);
			coroutines.RemoveAll(c => c.done || c.owner.dead);
		}

		internal static void DestroyNow(Object o, bool messages) {
			if (o.dead) return;
			if (o is GameObject go) {
				if (messages && go.activeInHierarchy) Deactivate(go);
				if (go.dead) return;
				Transform t = go.m_Transform;
				((object)t.m_Parent == null ? roots : t.m_Parent.children).Remove(t);
				Kill(go, messages);
			} else if (o is Component c) {
				if (c is Transform) { Debug.Log("Can't destroy Transform component of '" + c.name + "'."); return; }
				if (c is MonoBehaviour mb && messages) {
					if (mb.isOn) { mb.isOn = false; Send(mb, "OnDisable"); }
					if (mb.awoken) Send(mb, "OnDestroy");
				}
				KillComponent(c);
				c.m_GameObject.components.Remove(c);
			} else o.dead = true;
		}
		static void Kill(GameObject go, bool messages) {
			foreach (Transform ch in go.m_Transform.children.ToArray()) Kill(ch.m_GameObject, messages);
			foreach (Component c in go.components.ToArray()) {
				if (messages && c is MonoBehaviour mb && mb.awoken && !mb.dead) Send(mb, "OnDestroy");
				KillComponent(c);
			}
			go.dead = true;
		}
		static void KillComponent(Component c) {
			c.dead = true;
			if (c is MonoBehaviour mb) { mb.isOn = false; StopCoroutines(mb); }
			else if (c is Collider col) Physics.Forget(col);
		}

		// ---- messages
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The message method declared on the script's class or a base class (any access), or null.</summary>
		internal static MethodInfo Method(Type type, string name, int argc) {
			var key = (type, name, argc);
			if (methods.TryGetValue(key, out MethodInfo mi)) return mi;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { mi = m; break; }
				if (mi != null) break;
			}
			return methods[key] = mi;
		}

		/// <summary>Calls a message on a script, if it has it; an IEnumerator result becomes a coroutine; exceptions are logged.</summary>
		internal static void Send(Object target, string name, params object[] args) {
			MethodInfo mi = Method(target.GetType(), name, args.Length);
			if (mi == null) return;
			try {
				object r = mi.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			} catch (Exception ex) { LogException(ex); }
		}

		internal static void LogException(Exception ex) {
			string st = ex.StackTrace ?? "";
			int nl = st.IndexOf('\n');
			Console.WriteLine("Exception: " + ex.GetType().Name + ": " + ex.Message + " " + (nl >= 0 ? st.Substring(0, nl) : st).Trim());
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb) { foreach (Coroutine c in coroutines) if (c.owner == (object)mb) c.done = true; }

		static void Step(Coroutine c) {
			if (c.done) return;
			if (c.owner.dead) { c.done = true; return; }
			bool more;
			try { more = c.routine.MoveNext(); } catch (Exception ex) { LogException(ex); c.done = true; return; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			int f = Time.frameCount;
			bool inFrame = phase != Phase.Outside;
			c.kind = Coroutine.Kind.Update; c.readyFrame = f + 1; c.until = 0;
			if (y is WaitForSeconds w) c.until = Time.timeD + w.m_Seconds;
			else if (y is WaitForEndOfFrame) { c.kind = Coroutine.Kind.EndOfFrame; c.readyFrame = inFrame && phase < Phase.EndOfFrame ? f : f + 1; }
			else if (y is WaitForFixedUpdate) { c.kind = Coroutine.Kind.Fixed; c.readyFrame = inFrame && phase < Phase.Fixed ? f : f + 1; }
		}
		/// <summary>Resumes the coroutines of that kind whose frame has come and whose WaitForSeconds has passed (anything else yielded waits a frame).</summary>
		static void Resume(Coroutine.Kind kind) {
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.kind == kind && c.readyFrame <= Time.frameCount && Time.timeD + 1e-5 >= c.until) Step(c);
		}
	}

	/// <summary>Simulated time: advances by Engine.frameTime (scaled by timeScale) each Engine.Frame.</summary>
	public static class Time {
		internal static double timeD, unscaledD;
		static float m_TimeScale = 1f;
		public static float time { get { return (float)timeD; } }
		public static float deltaTime { get; private set; }
		public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = Math.Max(0f, value); } }
		public static int frameCount { get; private set; }

		internal static void Advance() {
			frameCount++;
			deltaTime = Engine.frameTime * m_TimeScale;
			double dt = (double)(decimal)Engine.frameTime;
			timeD += dt * m_TimeScale;
			unscaledD += dt;
		}
		internal static void ResetState() { timeD = unscaledD = 0; deltaTime = 0; m_TimeScale = 1f; frameCount = 0; }
	}

	/// <summary>A running coroutine.</summary>
	public sealed class Coroutine {
		internal enum Kind { Update, Fixed, EndOfFrame }
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal Kind kind;
		internal int readyFrame;
		internal double until;
		internal bool done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}

	/// <summary>Waits on scaled time.</summary>
	public sealed class WaitForSeconds {
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	/// <summary>Resumes at the end of the current frame.</summary>
	public sealed class WaitForEndOfFrame { }
	/// <summary>Resumes at the next fixed step (the next frame here).</summary>
	public sealed class WaitForFixedUpdate { }
}
