using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's side of the start: one command a line.
///   wait SECONDS                  run frames for that much simulated time
///   click OBJECT.METHOD [ARG]     what a Button's OnClick does (OBJECT: a path or a name, active or not)
///   tap X Y | tap tile N          a touch on a screen point, or where tile N of the current cell is drawn
///   key KEYCODE                   a key held for one frame (e.g. key Escape)
///   screen                        every visible Text with its object path
///   load SCENE                    loads a registered scene (main_load, test_scene, demo)
///   quit                          ends the program (as does Application.Quit)
/// </summary>
public static class Commands {
	public static bool Ended { get { return quitted || Engine.quit; } }
	internal static bool quitted;

	public static void Run(string line) {
		string[] w = line.Trim().Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		Console.WriteLine("> " + line.Trim());
		try {
			Do(w);
		} catch (Exception e) {
			Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
		}
	}

	static void Do(string[] w) {
		switch (w[0]) {
			case "wait": Engine.Run(F(w[1])); break;
			case "click": Click(w[1], w.Length > 2 ? w[2] : null); break;
			case "tap":
				if (w[1] == "tile") Tap(TilePoint(int.Parse(w[2])));
				else Tap(new Vector2(F(w[1]), F(w[2])));
				break;
			case "key": Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Frame(); break;
			case "screen": foreach (string s in Screen()) Console.WriteLine(s); break;
			case "load": UnityEngine.SceneManagement.SceneManager.LoadScene(w[1]); Engine.Frame(); break;
			case "quit": quitted = true; break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>Sends OnApplicationQuit once, as the engine does when the program ends.</summary>
	public static void End() {
		quitted = true;
		Engine.ApplicationQuit();
	}

	/// <summary>Calls METHOD on the first component of OBJECT that has it, with ARG converted to its parameter, then runs a frame.</summary>
	public static object Click(string target, string arg = null) {
		int dot = target.LastIndexOf('.');
		string obj = target.Substring(0, dot), method = target.Substring(dot + 1);
		GameObject go = Find(obj);
		if (go == null) throw new ArgumentException("no object " + obj);
		int n = arg == null ? 0 : 1;
		foreach (Component c in go.GetComponents<Component>()) {
			// The most derived class first: a GUI's own show()/hide() hides Gui's.
			MethodInfo m = null;
			for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= n && x.GetParameters().Skip(n).All(p => p.IsOptional));
			if (m == null) continue;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Select((p, i) => i < n ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
			object result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			Engine.Frame();
			return result;
		}
		throw new ArgumentException("no method " + method + " with " + n + " argument(s) on " + obj);
	}

	static object Convert(string s, Type t) {
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>A touch on a screen point: down this frame, up the next.</summary>
	public static void Tap(Vector2 point) {
		Engine.Tap(point);
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>Where tile N of the current cell is drawn on the screen: its centre, or else the first point of its top that a ray from the camera reaches (a higher tile in front may hide the centre).</summary>
	public static Vector2 TilePoint(int n) {
		ScenarioManager sm = Scenes.Scenario;
		Transform tile = sm.nodes[n].transform;
		Vector3 f = sm.cam.transform.forward, r = sm.cam.transform.right;
		f = new Vector3(f.x, 0f, f.z).normalized * 0.6f;
		r = new Vector3(r.x, 0f, r.z).normalized * 0.6f;
		foreach (Vector3 off in new[] { Vector3.zero, f, f + r, f - r, r, -r }) {
			Vector3 p = sm.cam.WorldToScreenPoint(tile.position + off);
			RaycastHit hit;
			if (Physics.Raycast(sm.cam.ScreenPointToRay(p), out hit, 100, 1 << LayerMask.NameToLayer("Tiles")) && hit.collider.transform.IsChildOf(tile))
				return new Vector2(p.x, p.y);
		}
		Vector3 c = sm.cam.WorldToScreenPoint(tile.position);
		return new Vector2(c.x, c.y);
	}

	/// <summary>Finds a GameObject by path ("Canvas/ToolsGUI") or by name, active or not.</summary>
	public static GameObject Find(string name) {
		string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
		foreach (GameObject root in Scenes.Roots()) {
			if (parts.Length == 2 && root.name == parts[0]) {
				Transform t = root.transform.Find(parts[1]);
				if (t != null) return t.gameObject;
			}
		}
		if (parts.Length == 2) return null;
		foreach (GameObject root in Scenes.Roots()) {
			Transform t = Search(root.transform, name);
			if (t != null) return t.gameObject;
		}
		return null;
	}

	static Transform Search(Transform t, string name) {
		if (t.name == name) return t;
		for (int i = 0; i < t.childCount; i++) {
			Transform r = Search(t.GetChild(i), name);
			if (r != null) return r;
		}
		return null;
	}

	/// <summary>Every Text that is shown (active, not under a transparent CanvasGroup) and not empty, as "path: text".</summary>
	public static List<string> Screen() {
		List<string> lines = new List<string>();
		foreach (GameObject root in Scenes.Roots()) Collect(root.transform, lines);
		return lines;
	}

	static void Collect(Transform t, List<string> lines) {
		if (!t.gameObject.activeSelf) return;
		CanvasGroup g = t.GetComponent<CanvasGroup>();
		if (g != null && g.alpha == 0f) return;
		Text text = t.GetComponent<Text>();
		if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
			lines.Add(Path(t) + ": " + text.text.Replace("\n", " / "));
		for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), lines);
	}

	public static string Path(Transform t) {
		return t.parent == null ? "/" + t.name : Path(t.parent) + "/" + t.name;
	}

	static float F(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
