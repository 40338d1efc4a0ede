// Stand-in for the Unity engine's rendering side (Camera projection, Material, Texture, Sprite, Light, RenderSettings) and Animation/ParticleSystem, as plain holders of values, written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class RenderSettings {
		public static Color fogColor { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static Material skybox { get; set; }
		public static bool fog { get; set; }
		public static float fogDensity { get; set; }
		internal static void ResetState() {
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
			ambientEquatorColor = ambientGroundColor = ambientSkyColor; skybox = null; fog = false; fogDensity = 0.01f;
		}
		static RenderSettings() { ResetState(); }
	}

	/// <summary>Named colours and textures; "_Color" is white and "_MainTex" empty until set.</summary>
	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Material() { }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : name == "_Color" ? Color.white : default(Color); }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
	}

	public class Texture : Object {
		protected Texture() { }
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
	public sealed class Texture2D : Texture {
		Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	/// <summary>A blank sprite.</summary>
	public sealed class Sprite : Object {
		public Sprite() { }
	}

	public sealed class Light : Behaviour {
		public float intensity { get; set; } = 1f;
	}

	/// <summary>A perspective camera: looks along its local +Z, screen origin bottom-left, vertical fieldOfView.</summary>
	public sealed class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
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

	/// <summary>Legacy animation: records the clip playing (no lengths; a clip plays until stopped or replaced).</summary>
	public sealed class Animation : Behaviour {
		string m_Playing;
		/// <summary>The name of the clip last played, while it plays.</summary>
		public string playingClip { get { return m_Playing; } }
		public bool Play(string animation) { m_Playing = animation; return true; }
		public void CrossFade(string animation) { m_Playing = animation; }
		public void Stop() { m_Playing = null; }
	}

	/// <summary>Plays from the start (playOnAwake) until stopped; no particles.</summary>
	public sealed class ParticleSystem : Component {
		bool m_Playing = true;
		public bool isPlaying { get { return m_Playing && gameObject.activeInHierarchy; } }
		public void Stop(bool withChildren) { m_Playing = false; if (withChildren) foreach (var p in Children()) p.m_Playing = false; }
		ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true); }
	}
}
