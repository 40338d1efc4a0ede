using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The two scenes of the game, built as Unity would load them from the scene files: the loading
/// scene ("main_load": the MainTitle menu) and "test_scene" (the world, the camera, the GUIs, the
/// templates), and "demo", the effect and tween packs' demo scripts as their demo scenes hold them.
/// Art is blank: every art or widget field left empty gets a placeholder (see Fill).
/// </summary>
public static partial class Scenes {
	public const string Loading = "main_load", Game = "test_scene", Demo = "demo";

	public static ScenarioManager Scenario {
		get { return Object.FindObjectOfType<ScenarioManager>(); }
	}

	/// <summary>Sets the data folders, writes the missing starting cells, registers the scenes and loads the loading scene.</summary>
	public static void Start(string save) {
		Commands.quitted = false;
		SetFolders(save);
		Register();
		SceneManager.LoadScene(Loading);
		Engine.Frame();
	}

	/// <summary>The portal cells (MapGUI.portal_id) and the tile a teleport lands on in each (ScenarioManager.TeleportWait).</summary>
	static readonly Dictionary<int, int> Portals = new Dictionary<int, int> { { 11, 36 }, { 39, 8 }, { 69, 21 }, { 87, 20 }, { 113, 25 } };

	/// <summary>
	/// The landmark cells and the tile one stands on to use the landmark: the enter_block_id that ScenarioManager sets,
	/// 36 where it sets none (the templates', see Location), and at the fishers' camps the harbour's landing tile (Harbours).
	/// </summary>
	static readonly Dictionary<int, int> Entries = new Dictionary<int, int> {
		{ 1, 37 }, { 5, 61 }, { 10, 4 }, { 15, 20 }, { 19, 35 }, { 22, 36 }, { 26, 37 }, { 27, 36 }, { 32, 28 }, { 33, 36 }, { 36, 19 },
		{ 37, 7 }, { 42, 29 }, { 53, 24 }, { 58, 36 }, { 61, 36 }, { 64, 54 }, { 71, 36 }, { 75, 20 }, { 82, 36 }, { 84, 48 }, { 87, 36 },
		{ 89, 30 }, { 95, 21 }, { 97, 29 }, { 105, 37 }, { 114, 36 }, { 119, 44 }, { 121, 28 }, { 123, 36 }, { 125, 53 }, { 130, 47 },
		{ 134, 26 }, { 139, 37 },
	};

	/// <summary>
	/// persistentDataPath = save, streamingAssetsPath = save/StreamingAssets holding Cell0..Cell143.xml.
	/// A landmark's entry tile is made plain ground (Ground), and cell 82 gets the rock on tile 37 that the miner's quest
	/// asks to break. A portal cell gets its portal (structure 21) on a free tile, off the landing tile and the landmarks' tile 36.
	/// </summary>
	public static void SetFolders(string save) {
		Application.persistentDataPath = Path.GetFullPath(save);
		Application.streamingAssetsPath = Path.Combine(Application.persistentDataPath, "StreamingAssets");
		Directory.CreateDirectory(Application.streamingAssetsPath);
		var storage = new XMLSafeSave.XmlDataStorage<Cell>();
		for (int i = 0; i < Params.WORLD_SIZE * Params.WORLD_SIZE; i++) {
			string path = Path.Combine(Application.streamingAssetsPath, "Cell" + i + ".xml");
			if (File.Exists(path)) continue;
			Cell cell = new Cell(i);
			if (Entries.ContainsKey(i)) Ground(cell, Entries[i]);
			if (i == 82) cell.rocks[37] = 0;
			if (Portals.ContainsKey(i)) cell.structure[FreeTile(cell, Portals[i], 36)] = 21;
			storage.Save(cell, path, false);
		}
	}

	/// <summary>
	/// A free tile (ground with nothing on it, not an entry nor one of skip) that the explorer walks to from the
	/// cell's entries: steps to the 8 neighbours at the same height without rocks, water or structure, as the
	/// paths of ScenarioManager. The one with most such neighbours, so that what stands there closes no way.
	/// </summary>
	public static int FreeTile(Cell c, params int[] skip) {
		Func<int, bool> open = i => c.h[i] != -1 && c.rocks[i] == -1 && c.water_level[i] == -1 && c.structure[i] == -1;
		HashSet<int> seen = new HashSet<int>(c.outputs.Where(i => i >= 0 && open(i)));
		Queue<int> work = new Queue<int>(seen);
		while (work.Count > 0) {
			int i = work.Dequeue();
			foreach (int j in Near(i)) if (c.h[j] == c.h[i] && open(j) && seen.Add(j)) work.Enqueue(j);
		}
		return seen.Where(i => c.vegetation[i] == -1 && !c.checkOutput(i) && !skip.Contains(i)).OrderByDescending(i => Near(i).Count(seen.Contains)).ThenBy(i => i).First();
	}

	/// <summary>The tiles around tile i in the cell (its 8 neighbours, fewer on an edge).</summary>
	static IEnumerable<int> Near(int i) {
		int n = Params.CELL_SIZE;
		return from d in Enumerable.Range(0, 9) let r = i / n + d / 3 - 1 let k = i % n + d % 3 - 1
			where d != 4 && r >= 0 && k >= 0 && r < n && k < n select r * n + k;
	}

	/// <summary>Makes tile t plain ground: no rock, no water, and where it has no block, one at the height of the first neighbour that has one.</summary>
	static void Ground(Cell c, int t) {
		c.rocks[t] = c.water_level[t] = -1;
		if (c.h[t] == -1) c.h[t] = c.h[Near(t).First(i => c.h[i] != -1)];
	}

	public static void Register() {
		SceneManager.AddScene(Loading, BuildLoading);
		SceneManager.AddScene(Game, BuildGame);
		SceneManager.AddScene(Demo, BuildDemo);
	}

	/// <summary>Every root object, those kept by DontDestroyOnLoad too.</summary>
	public static IEnumerable<GameObject> Roots() {
		return Object.FindObjectsOfType<Transform>(true).Where(t => t.parent == null).Select(t => t.gameObject).ToList();
	}

	// ---- building helpers

	/// <summary>A new object under parent (at its origin) with the given components.</summary>
	static GameObject Obj(string name, Transform parent, params Type[] components) {
		GameObject go = new GameObject(name);
		Place(go, parent);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>A UI object (a RectTransform) under parent with the given components.</summary>
	static GameObject UI(string name, Transform parent, params Type[] components) {
		GameObject go = new GameObject(name, typeof(RectTransform));
		Place(go, parent);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	static void Place(GameObject go, Transform parent) {
		if (parent == null) return;
		go.transform.SetParent(parent);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
	}

	static Text Label(string name, Transform parent) {
		return UI(name, parent, typeof(Text)).GetComponent<Text>();
	}

	static CanvasGroup Group(string name, Transform parent) {
		return UI(name, parent, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
	}

	/// <summary>A root built inactive, so that Awake runs once its fields are set (as when Unity loads a scene).</summary>
	static GameObject Root(string name, bool ui, params Type[] components) {
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// ---- the demo scene

	/// <summary>A looped effect that flies off and stops itself, a camera turning round the centre, the tween test object with its Sphere1, and a Demo_LoadScene back to the loading scene.</summary>
	static void BuildDemo() {
		Obj("Effect", null, typeof(ParticleSystem), typeof(CFX3_AutoStopLoopedEffect), typeof(CFX3_Demo_Translate));
		GameObject cam = Obj("Main Camera", null, typeof(Camera), typeof(CFX_Demo_RotateCamera));
		cam.transform.position = new Vector3(0f, 5f, -10f);
		cam.transform.LookAt(cam.GetComponent<CFX_Demo_RotateCamera>().rotationCenter = Obj("Center", null).transform);
		Obj("Sphere1", null);
		Obj("TestingRigidbody", null, typeof(TestingRigidbodyCS));
		Obj("Demo_LoadScene", null, typeof(Demo_LoadScene)).GetComponent<Demo_LoadScene>().scene = Loading;
	}

	// ---- the loading scene

	static void BuildLoading() {
		GameObject title = Root("MainTitle", true, typeof(Canvas));
		MainLoadScene m = title.AddComponent<MainLoadScene>();
		m.MainTitle_GO = title;
		m.main_title_canvas_group = Group("Panel", title.transform);
		Transform panel = m.main_title_canvas_group.transform;
		m.degradado_canvas_group = Group("Gradient", panel);
		m.title_canvas_group = Group("Title", panel);
		m.bar_canvas_group = Group("Bar", panel);
		m.loading_bar = UI("loading_bar", m.bar_canvas_group.transform, typeof(Image)).GetComponent<RectTransform>();
		m.arco_canvas_group = Group("Arc", panel);
		m.menu_canvas_group = Group("Menu", panel);
		m.menu_canvas_group.alpha = 0f;
		m.arco_canvas_group.alpha = 0f;
		Transform menu = m.menu_canvas_group.transform;

		Transform main = Group("MainMenu", menu).transform;
		m.main_menu_canvas_group = main.gameObject;
		m.start = Label("start", main);
		m.options = Label("options", main);
		m.language = Label("language", main);
		m.credits = Label("credits", main);

		Transform options = Panel("Options", menu);
		m.options_canvas_group = options.gameObject;
		m.options_title = Label("options_title", options);
		m.hight_quality = Label("hight_quality", options);
		m.quality_icon = UI("quality_icon", options, typeof(Image)).GetComponent<Image>();
		m.music = Label("music", options);
		m.music_icon = UI("music_icon", options, typeof(Image)).GetComponent<Image>();
		m.reset = Label("reset", options);
		Transform reset = Panel("Reset", options);
		m.reset_GO = reset.gameObject;
		m.reset_description_text = Label("reset_description_text", reset);
		m.yes_text = Label("yes_text", reset);
		m.no_text = Label("no_text", reset);

		Transform language = Panel("Language", menu);
		m.language_canvas_group = language.gameObject;
		m.language_title = Label("language_title", language);
		m.translate_collaboration = Label("translate_collaboration", language);
		m.flag1 = Flag("flag1", language, 0); m.flag2 = Flag("flag2", language, 1); m.flag3 = Flag("flag3", language, 2);
		m.flag4 = Flag("flag4", language, 3); m.flag5 = Flag("flag5", language, 4);
		m.selected_flag = Flag("selected_flag", language, 0);

		Transform credits = Panel("Credits", menu);
		m.credits_canvas_group = credits.gameObject;
		m.credits_title = Label("credits_title", credits);
		m.deiland_text = Label("deiland_text", credits);
		Fill(title);
		title.SetActive(true);
	}

	/// <summary>An inactive panel (shown by SetActive).</summary>
	static Transform Panel(string name, Transform parent) {
		GameObject go = UI(name, parent, typeof(CanvasGroup));
		go.SetActive(false);
		return go.transform;
	}

	static RectTransform Flag(string name, Transform parent, int i) {
		RectTransform r = UI(name, parent, typeof(Image)).GetComponent<RectTransform>();
		r.anchoredPosition = new Vector2(-200 + 100 * i, 0);
		return r;
	}
}

/// <summary>Stands in for a template's authored place in its cell (the ORB's in cell 70): once placed, it moves onto a free tile of the loaded cell (Scenes.FreeTile).</summary>
public class OnFreeTile : MonoBehaviour {
	void Start() {
		ScenarioManager sm = Scenes.Scenario;
		transform.position = sm.nodes[Scenes.FreeTile(sm.cell)].transform.position;
	}
}
