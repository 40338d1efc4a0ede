// Stand-in for the Unity engine's rendering side (Camera projection, Material, Texture, Sprite, Light, RenderSettings) and Animation/ParticleSystem, as plain holders of values, written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine {
	public static class RenderSettings {
		public static Color fogColor { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Material skybox { get; set; }
		public static bool fog { get; set; }
		internal static void ResetState() {
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
			skybox = null; fog = false;
		}
		static RenderSettings() { ResetState(); }
	}

	/// <summary>Named colours; "_Color" is white until set.</summary>
	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Material() { }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get; set; }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : name == "_Color" ? Color.white : default(Color); }
	}

	public class Texture : Object {
		protected Texture() { }
	}
	public sealed class Texture2D : Texture {
		Texture2D() { }
	}

	/// <summary>A blank sprite.</summary>
	public sealed class Sprite : Object { }

	public sealed class Light : Behaviour {
		public float intensity { get; set; } = 1f;
	}

	/// <summary>A perspective camera: looks along its local +Z, screen origin bottom-left, vertical fieldOfView.</summary>
	public sealed class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; } = 0.3f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
		/// <summary>Camera-space direction (z = 1) through a screen point.</summary>
		Vector3 Local(Vector3 p) {
			float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
			return new Vector3(nx * TanHalf * aspect, ny * TanHalf, 1f);
		}
		public Ray ScreenPointToRay(Vector3 position) {
			Transform t = transform;
			Vector3 origin = t.position + t.rotation * (Local(position) * nearClipPlane);
			return new Ray(origin, origin - t.position);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
			float th = TanHalf;
			return new Vector3((l.x / (l.z * th * aspect) + 1f) * 0.5f * Screen.width, (l.y / (l.z * th) + 1f) * 0.5f * Screen.height, l.z);
		}
	}

	/// <summary>Legacy animation: no clips here, so nothing plays.</summary>
	public sealed class Animation : Behaviour {
		public void CrossFade(string animation) { }
		public void Stop() { }
	}

	/// <summary>Plays from the start (playOnAwake) until stopped; no particles.</summary>
	public sealed class ParticleSystem : Component {
		bool m_Playing = true;
		public bool isPlaying { get { return m_Playing && gameObject.activeInHierarchy; } }
		public void Stop(bool withChildren) { m_Playing = false; if (withChildren) foreach (var p in Children()) p.m_Playing = false; }
		ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true); }
	}
}
