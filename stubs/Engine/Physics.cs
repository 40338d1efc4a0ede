// Stand-in for the Unity engine's physics queries (Physics.Raycast against BoxColliders, layers) and the OnTriggerEnter message, written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Ray {
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 origin { get; }
		public Vector3 direction { get; }
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
	}

	public struct LayerMask {
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Tiles" };
		/// <summary>"Default" 0, "TransparentFX" 1, "Ignore Raycast" 2, "Water" 4, "UI" 5, "Tiles" 8; -1 otherwise.</summary>
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
	}

	/// <summary>Base of colliders; not a Behaviour, with its own enabled. Switching it off forgets its trigger contacts.</summary>
	public class Collider : Component {
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { if (m_Enabled == value) return; m_Enabled = value; if (!value) Physics.Forget(this); } }
		internal bool Live { get { return !dead && m_Enabled && m_GameObject.activeInHierarchy; } }
	}

	public sealed class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>World box: centre and the three half-extent vectors (rotation and scale included).</summary>
		internal void World(out Vector3 c, out Vector3[] half) {
			Matrix4x4 m = transform.localToWorldMatrix;
			c = m.MultiplyPoint3x4(center);
			half = new[] { m.MultiplyVector(new Vector3(size.x * 0.5f, 0, 0)), m.MultiplyVector(new Vector3(0, size.y * 0.5f, 0)), m.MultiplyVector(new Vector3(0, 0, size.z * 0.5f)) };
		}
		/// <summary>Entry distance of the ray into the box, or -1.</summary>
		internal float Raycast(Ray ray) {
			Matrix4x4 inv = transform.localToWorldMatrix.inverse;
			Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
			Vector3 min = center - Abs(size) * 0.5f, max = center + Abs(size) * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < min[i] || o[i] > max[i]) return -1; continue; }
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tmin) tmin = t1;
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return -1;
			}
			return tmin < 0 ? -1 : tmin;
		}
		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public static class Physics {
		/// <summary>The nearest enabled BoxCollider (object active, layer in the mask) the ray enters within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = default(RaycastHit);
			float best = float.PositiveInfinity;
			// Only BoxColliders are tested in this stub, while Unity's Physics.Raycast also hits
			// the other collider types.
			foreach (Collider c in Engine.colliders) {
				if (!(c is BoxCollider b) || !c.Live || (layerMask & (1 << c.m_GameObject.layer)) == 0) continue;
				float t = b.Raycast(ray);
				if (t < 0 || t > maxDistance || t >= best) continue;
				best = t;
				hitInfo = new RaycastHit { collider = c };
			}
			return best < float.PositiveInfinity;
		}

		// ---- triggers: pairs of live colliders overlapping in world space
		static readonly Dictionary<long, (Collider a, Collider b)> pairs = new Dictionary<long, (Collider, Collider)>();
		static long Key(Collider a, Collider b) { int x = Math.Min(a.id, b.id), y = Math.Max(a.id, b.id); return ((long)x << 32) | (uint)y; }

		internal static void Forget(Collider c) {
			if (pairs.Count == 0) return;
			var gone = new List<long>();
			foreach (var kv in pairs) if (kv.Value.a == (object)c || kv.Value.b == (object)c) gone.Add(kv.Key);
			foreach (long k in gone) pairs.Remove(k);
		}
		internal static void ResetState() { pairs.Clear(); }

		sealed class Box { public BoxCollider c; public Vector3 center, min, max; public Vector3[] half; }

		/// <summary>OnTriggerEnter to both objects for pairs that start to overlap.</summary>
		internal static void StepTriggers() {
			var boxes = new List<Box>();
			foreach (Collider c in Engine.colliders) {
				if (!(c is BoxCollider b) || !c.Live) continue;
				b.World(out Vector3 center, out Vector3[] half);
				Vector3 e = Vector3.zero;
				foreach (Vector3 v in half) e += new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
				boxes.Add(new Box { c = b, center = center, half = half, min = center - e, max = center + e });
			}
			boxes.Sort((p, q) => p.min.x.CompareTo(q.min.x));
			const float eps = 1e-4f;
			var now = new Dictionary<long, (Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			// Any two overlapping live BoxColliders on different objects count here. Unity sends
			// OnTriggerEnter only when one of the pair is a trigger and one has a Rigidbody. A
			// pair that stops overlapping is just dropped from the set, without the OnTriggerExit
			// that Unity would send.
			for (int i = 0; i < boxes.Count; i++) {
				Box a = boxes[i];
				for (int j = i + 1; j < boxes.Count && boxes[j].min.x < a.max.x - eps; j++) {
					Box b = boxes[j];
					if (a.c.m_GameObject == (object)b.c.m_GameObject) continue;
					if (b.min.y >= a.max.y - eps || a.min.y >= b.max.y - eps || b.min.z >= a.max.z - eps || a.min.z >= b.max.z - eps) continue;
					if (!Overlap(a, b, eps)) continue;
					long k = Key(a.c, b.c);
					now[k] = (a.c, b.c);
					if (!pairs.ContainsKey(k)) entered.Add((a.c, b.c));
				}
			}
			pairs.Clear();
			foreach (var kv in now) pairs[kv.Key] = kv.Value;
			foreach (var (a, b) in entered) { Send(a, b, "OnTriggerEnter"); Send(b, a, "OnTriggerEnter"); }
		}

		/// <summary>Separating-axis test between two oriented boxes.</summary>
		static bool Overlap(Box a, Box b, float eps) {
			Vector3 t = b.center - a.center;
			var axes = new List<Vector3>(15);
			foreach (Vector3 v in a.half) axes.Add(v);
			foreach (Vector3 v in b.half) axes.Add(v);
			foreach (Vector3 u in a.half) foreach (Vector3 v in b.half) axes.Add(Vector3.Cross(u, v));
			foreach (Vector3 ax in axes) {
				if (ax.sqrMagnitude < 1e-10f) continue;
				Vector3 l = ax.normalized;
				float ra = 0, rb = 0;
				foreach (Vector3 v in a.half) ra += Math.Abs(Vector3.Dot(v, l));
				foreach (Vector3 v in b.half) rb += Math.Abs(Vector3.Dot(v, l));
				if (Math.Abs(Vector3.Dot(t, l)) >= ra + rb - eps) return false;
			}
			return true;
		}

		/// <summary>Trigger messages reach every MonoBehaviour of the object, disabled ones too, as in Unity.</summary>
		static void Send(Collider self, Collider other, string message) {
			if (self.dead) return;
			foreach (Component c in self.m_GameObject.components.ToArray())
				if (c is MonoBehaviour mb && !mb.dead) Engine.Send(mb, message, other);
		}
	}
}
