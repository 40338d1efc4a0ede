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
///   click OBJECT.METHOD [ARG]     what a Button's OnClick does (OBJECT: a path or a name, active or not;
///                                 NAME#N is the Nth, from 0 in hierarchy order, of the objects so named)
///   tap X Y | tap tile N | tap OBJECT   a touch on a screen point, where tile N of the current cell is drawn, or where OBJECT is drawn
///   drag X1 Y1 X2 Y2              one finger moved from one screen point to the other (turns the view)
///   pinch X Y FROM TO             two fingers round X Y, their distance going from FROM to TO (zooms)
///   pause                         the app goes to the background and comes back
///   key KEYCODE                   a key held for one frame (e.g. key Escape)
///   screen                        every visible Text with its object path
///   show OBJECT                   that object and its shown children: path, active, screen point, scale, sprite, colour, interactable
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
		string rest = string.Join(" ", w.Skip(1));
		switch (w[0]) {
			case "wait": Engine.Run(F(w[1])); break;
			case "click": Click(w[1], w.Length > 2 ? w[2] : null); break;
			case "tap":
				float x, y;
				if (w[1] == "tile") Tap(TilePoint(int.Parse(w[2])));
				else if (w.Length > 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) Tap(new Vector2(x, y));
				else Tap(ScreenPoint(Get(rest).transform));
				break;
			case "drag":
			case "pinch":
				float[] v = rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(F).ToArray();
				if (w[0] == "drag") Engine.Drag(new Vector2(v[0], v[1]), new Vector2(v[2], v[3]), Gesture);
				else Engine.Pinch(new Vector2(v[0], v[1]), v[2], v[3], Gesture);
				for (int i = 0; i < Gesture + 2; i++) Engine.Frame();
				break;
			case "pause":
				Engine.ApplicationPause(true);
				Engine.Frame();
				Engine.ApplicationPause(false);
				Engine.Frame();
				break;
			case "key": Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Frame(); break;
			case "screen": foreach (string s in Screen()) Console.WriteLine(s); break;
			case "show": Show(Get(rest).transform); break;
			case "load": UnityEngine.SceneManagement.SceneManager.LoadScene(w[1]); Engine.Frame(); break;
			case "quit": quitted = true; break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
	}

	/// <summary>Frames a drag or a pinch takes.</summary>
	const int Gesture = 10;

	/// <summary>Sends OnApplicationQuit once, as the engine does when the program ends.</summary>
	public static void End() {
		quitted = true;
		Engine.ApplicationQuit();
	}

	/// <summary>Calls METHOD on the first component of OBJECT that has it, with ARG converted to its parameter, then runs a frame.</summary>
	public static object Click(string target, string arg = null) {
		int dot = target.LastIndexOf('.');
		string obj = target.Substring(0, dot), method = target.Substring(dot + 1);
		GameObject go = Get(obj);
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

	static GameObject Get(string name) {
		GameObject go = Find(name);
		if (go == null) throw new ArgumentException("no object " + name);
		return go;
	}

	/// <summary>Finds a GameObject by path ("Canvas/ToolsGUI") or by name, active or not; NAME#N is the Nth of that name, from 0 in hierarchy order.</summary>
	public static GameObject Find(string name) {
		int n = 0, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
		string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
		foreach (GameObject root in Scenes.Roots()) {
			if (parts.Length == 2 && root.name == parts[0]) {
				Transform t = root.transform.Find(parts[1]);
				if (t != null) return t.gameObject;
			}
		}
		if (parts.Length == 2) return null;
		List<Transform> found = new List<Transform>();
		foreach (GameObject root in Scenes.Roots()) Search(root.transform, name, found);
		return n < found.Count ? found[n].gameObject : null;
	}

	static void Search(Transform t, string name, List<Transform> found) {
		if (t.name == name) found.Add(t);
		for (int i = 0; i < t.childCount; i++) Search(t.GetChild(i), name, found);
	}

	/// <summary>Where an object is drawn: a UI object's position is in screen points, a world object (its collider's centre, if it has one) is projected by the scene's camera.</summary>
	public static Vector2 ScreenPoint(Transform t) {
		Camera cam = UnityEngine.Object.FindObjectOfType<Camera>();
		BoxCollider box = t.GetComponent<BoxCollider>();
		Vector3 p = box != null ? t.localToWorldMatrix.MultiplyPoint3x4(box.center) : t.position;
		if (!(t is RectTransform) && cam != null) p = cam.WorldToScreenPoint(p);
		return new Vector2(p.x, p.y);
	}

	/// <summary>Prints the object and its shown children, a line each.</summary>
	static void Show(Transform t) {
		Image image = t.GetComponent<Image>();
		Selectable button = t.GetComponent<Selectable>();
		Console.WriteLine(Path(t) + " active=" + t.gameObject.activeInHierarchy + " at " + ScreenPoint(t) + " scale " + t.localScale
			+ (image != null ? " sprite=" + (image.sprite != null ? image.sprite.name : "none") + " color=" + image.color : "")
			+ (button != null ? " interactable=" + button.interactable : ""));
		for (int i = 0; i < t.childCount; i++) {
			Transform c = t.GetChild(i);
			CanvasGroup g = c.GetComponent<CanvasGroup>();
			if (c.gameObject.activeSelf && (g == null || g.alpha > 0f)) Show(c);
		}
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
