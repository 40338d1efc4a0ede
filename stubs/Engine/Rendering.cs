// Stand-in for the Unity engine's rendering side (Camera projection, Material, Texture, Sprite, Light, RenderSettings) and Animation/ParticleSystem, as plain holders of values, written from the game's calls.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class RenderSettings {
		public static Color fogColor { get; set; }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
		public static Material skybox { get; set; }
		public static bool fog { get; set; }
		public static float fogDensity { get; set; }
		internal static void ResetState() {
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
			ambientEquatorColor = ambientGroundColor = ambientSkyColor; skybox = null; fog = false; fogDensity = 0.01f;
		}
		static RenderSettings() { ResetState(); }
	}

	public sealed class Shader : Object {
		Shader() { }
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	/// <summary>Named colours and textures; "_Color" is white and "_MainTex" empty until set.</summary>
	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) {
			shader = source.shader; name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			floats = new Dictionary<string, float>(source.floats);
		}
		public Shader shader { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : name == "_Color" ? Color.white : default(Color); }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
		public bool HasProperty(string name) { return colors.ContainsKey(name) || textures.ContainsKey(name) || floats.ContainsKey(name); }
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
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot }; }
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public sealed class Light : Behaviour {
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10f;
		public LightType type { get; set; } = LightType.Directional;
	}

	/// <summary>A perspective camera: looks along its local +Z, screen origin bottom-left, vertical fieldOfView.</summary>
	public sealed class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public int cullingMask { get; set; } = -1;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public static Camera main { get { foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c; return null; } }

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
		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Transform t = transform;
			return t.position + t.rotation * (Local(position) * position.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}
	}

	public sealed class AnimationClip : Object {
		public float length { get; set; } = 1f;
	}

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>Legacy animation: records the clip playing (no lengths; a clip plays until stopped or replaced).</summary>
	public sealed class Animation : Behaviour {
		string m_Playing;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public bool isPlaying { get { return m_Playing != null; } }
		/// <summary>The name of the clip last played, while it plays.</summary>
		public string playingClip { get { return m_Playing; } }
		public bool Play() { if (clip == null) return false; m_Playing = clip.name; return true; }
		public bool Play(string animation) { m_Playing = animation; return true; }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { m_Playing = animation; }
		public void CrossFade(string animation, float fadeLength) { m_Playing = animation; }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { m_Playing = animation; }
		public void Stop() { m_Playing = null; }
		public void Stop(string name) { if (m_Playing == name) m_Playing = null; }
		public bool IsPlaying(string name) { return m_Playing == name; }
	}

	/// <summary>Plays from the start (playOnAwake) until stopped; no particles.</summary>
	public sealed class ParticleSystem : Component {
		bool m_Playing = true;
		public bool isPlaying { get { return m_Playing && gameObject.activeInHierarchy; } }
		public bool isStopped { get { return !isPlaying; } }
		public bool isPaused { get { return false; } }
		public bool playOnAwake { get; set; } = true;
		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_Playing = true; if (withChildren) foreach (var p in Children()) p.m_Playing = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_Playing = false; if (withChildren) foreach (var p in Children()) p.m_Playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		ParticleSystem[] Children() { return GetComponentsInChildren<ParticleSystem>(true); }
	}
}
