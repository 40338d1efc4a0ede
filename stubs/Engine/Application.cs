// Stand-in for the Unity engine's Application, Screen, QualitySettings, Debug, PlayerPrefs, Resources, WWW and scene loading, written from the game's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXPlayer = 1, IPhonePlayer = 8,
		LinuxPlayer = 13,
	}

	public enum SystemLanguage {
		Catalan, English, French, Russian, Spanish,
	}

	public static class Application {
		static string m_Persistent = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		static string m_Streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>A writable folder (the host sets it; created when set).</summary>
		static bool m_Created;
		public static string persistentDataPath {
			get { if (!m_Created) { Directory.CreateDirectory(m_Persistent); m_Created = true; } return m_Persistent; }
			set { m_Persistent = value; m_Created = false; }
		}
		public static string streamingAssetsPath { get { return m_Streaming; } set { m_Streaming = value; } }
		public static RuntimePlatform platform { get; } = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
		public static void Quit() { Console.WriteLine("Application.Quit"); Engine.quit = true; }
		[Obsolete("Application.CaptureScreenshot is obsolete. Use ScreenCapture.CaptureScreenshot instead")]
		public static void CaptureScreenshot(string filename) { Console.WriteLine("Application.CaptureScreenshot: " + filename); }
		[Obsolete("Use SceneManager.LoadSceneAsync")]
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManager.LoadSceneAsync(name); }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	/// <summary>1280x720 unless SetResolution changes it (as on a phone, width/height and currentResolution follow).</summary>
	public static class Screen {
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static void SetResolution(int width, int height, bool fullscreen) {
			Console.WriteLine("Screen.SetResolution: " + width + "x" + height + (fullscreen ? " fullscreen" : ""));
			Screen.width = width; Screen.height = height;
		}
		internal static void ResetState() { width = 1280; height = 720; }
	}

	public static class QualitySettings {
		static int m_Level = 1;
		public static int GetQualityLevel() { return m_Level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { m_Level = index; Console.WriteLine("QualitySettings.SetQualityLevel: " + index); }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
	}

	/// <summary>Key/value preferences in a plain key=value file (PlayerPrefs.txt) under Application.persistentDataPath, written on each change.</summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Values {
			get {
				string path = FilePath;
				if (values != null && loadedFrom == path) return values;
				values = new Dictionary<string, string>();
				loadedFrom = path;
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
						int eq = IndexOfSeparator(line);
						if (eq > 0) values[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
					}
				return values;
			}
		}
		static int IndexOfSeparator(string line) {
			for (int i = 0; i < line.Length; i++) { if (line[i] == '\\') i++; else if (line[i] == '=') return i; }
			return -1;
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\="); }
		static string Unescape(string s) {
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		/// <summary>Forgets the values read, so the next use reads the file again (as a new start of the program does).</summary>
		internal static void ResetState() { values = null; }

		public static void Save() {
			var sb = new StringBuilder();
			foreach (var kv in Values) sb.Append(Escape(kv.Key)).Append('=').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}
		static void Set(string key, string value) { Values[key] = value; Save(); }

		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}

	/// <summary>Text read from the Data folder beside the program.</summary>
	public class TextAsset : Object {
		internal TextAsset(byte[] bytes) { text = WWW.Decode(bytes); }
		public string text { get; }
	}

	public static class Resources {
		/// <summary>A TextAsset from &lt;program folder&gt;/Data/&lt;path&gt;.txt, or null if missing (or if T is not a TextAsset).</summary>
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) {
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string file = Path.Combine(AppContext.BaseDirectory, "Data", path + ".txt");
			if (!File.Exists(file)) return null;
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}
	}

	/// <summary>Reads a local file (a path or a file:// URL) at once; yielding it resumes on the next frame. error is null, or the read's failure.</summary>
	public class WWW : IDisposable {
		byte[] m_Bytes;
		public string error { get; }
		public WWW(string url) {
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
			try { m_Bytes = File.ReadAllBytes(path); }
			catch (Exception e) { m_Bytes = new byte[0]; error = e.Message; }
		}
		public void Dispose() { m_Bytes = new byte[0]; }
		internal static string Decode(byte[] b) {
			int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
			return Encoding.UTF8.GetString(b, skip, b.Length - skip);
		}
		public string text { get { return Decode(m_Bytes); } }
	}

	/// <summary>A scene load in progress: progress rises over a few frames, then the scene is swapped and isDone.</summary>
	public class AsyncOperation {
		internal string scene;
		internal int frames;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement {
	/// <summary>Scenes are builders registered by the host; loading one destroys the roots not kept by DontDestroyOnLoad, then builds.</summary>
	public static class SceneManager {
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static string pending;

		/// <summary>Host API: registers (or replaces) the builder of a scene.</summary>
		public static void AddScene(string name, Action build) {
			builders[name] = build;
		}

		/// <summary>The scene is swapped at the start of the next frame.</summary>
		public static void LoadScene(string sceneName) { if (Known(sceneName)) pending = sceneName; }
		public static AsyncOperation LoadSceneAsync(string sceneName) {
			if (!Known(sceneName)) return null;
			AsyncOperation op = new AsyncOperation { scene = sceneName };
			loads.Add(op);
			return op;
		}
		static bool Known(string name) {
			if (builders.ContainsKey(name)) return true;
			Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return false;
		}

		/// <summary>Start of a frame: async loads advance (0.3 a frame up to 0.9, then swap), then a pending LoadScene.</summary>
		internal static void Step() {
			foreach (AsyncOperation op in loads.ToArray()) {
				if (op.frames < 3) { op.frames++; op.progress = Mathf.Min(0.9f, op.frames * 0.3f); continue; }
				loads.Remove(op);
				Load(op.scene);
				op.isDone = true; op.progress = 1f;
			}
			if (pending != null) { string s = pending; pending = null; Load(s); }
		}

		static void Load(string name) {
			foreach (Transform r in Engine.roots.ToArray())
				if (!r.m_GameObject.keepOnLoad) Engine.DestroyNow(r.m_GameObject, true);
			Engine.building++;
			try { builders[name](); }
			catch (Exception e) { Engine.LogException(e); }
			finally { Engine.building--; }
			foreach (Transform r in Engine.roots.ToArray()) Engine.Activate(r.m_GameObject);
		}

		internal static void ResetState() { loads.Clear(); pending = null; }
	}
}
