/*
 * Builds the "test_scene" hierarchy in code instead of loading it. BuildGame creates each root
 * inactive, wires the links that the game code reads by name or child position, and builds the GUI
 * list templates, the scenario's prefabs and the Templates group. Fill then gives every remaining
 * empty field a placeholder, and only after that are the roots switched on. The prefabs field is
 * set first because Fill and Blank send prefab placeholders into that group and leave only the
 * GameObjects created directly under it active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;

public static partial class Scenes {
	static readonly Type[] Guis = {
		typeof(MainGUI), typeof(ToolsGUI), typeof(PlantGUI), typeof(StructuresGUI), typeof(ActionsGUI), typeof(DescriptionGUI),
		typeof(QuestDetailGUI), typeof(RunesGUI), typeof(ShopGUI), typeof(MapGUI), typeof(RateGUI), typeof(CraftGUI),
		typeof(MineGUI), typeof(InventoryGUI), typeof(QuestGUI), typeof(PantryGUI),
	};

	/// <summary>
	/// "test_scene". Roots: Main, Character, CameraPivot/Camera, Canvas (Fade, QuitWindow, the GUIs,
	/// Notify, ElementCounter), Climate (before the scenario: a restart at night loads the cell at night),
	/// ScenarioManager (with Dest_point), Animals, Enemies, Birds, BuildsManager, Purchaser, CombatManager,
	/// MainActivity, Templates, and the inactive Prefabs group holding the scenario's prefabs. Templates and Prefabs stay inactive (prefabs do not run); the rest is switched on at the end.
	/// </summary>
	static void BuildGame() {
		List<GameObject> roots = new List<GameObject>();
		// Each root made here is recorded in roots, so the same list drives the Fill pass and the
		// final activation; Canvas is built with Root directly and added by hand.
		Func<string, Type[], GameObject> root = (name, types) => { GameObject go = Root(name, false, types); roots.Add(go); return go; };

		// The group is created inactive and kept out of roots, so nothing under it is ever
		// activated; prefabs must be assigned before any Fill or Blank call, which compare parents
		// against it.
		GameObject prefabGroup = new GameObject("Prefabs");
		prefabGroup.SetActive(false);
		prefabs = prefabGroup.transform;

		GameObject main = root("Main", new[] { typeof(Main), typeof(GoogleAnalyticsV4) });
		GameObject pivot = root("CameraPivot", new Type[0]);
		GameObject cam = Obj("Camera", pivot.transform, typeof(Camera), typeof(BloomOptimized));
		// Set 30 up and 30 back and pitched 45° down, the camera's forward ray from (0,30,-30)
		// passes through the pivot's origin after about 42.4 units, so it looks at whatever the
		// pivot is centred on.
		cam.transform.localPosition = new Vector3(0f, 30f, -30f);
		cam.transform.localEulerAngles = new Vector3(45f, 0f, 0f);
		cam.GetComponent<Camera>().fieldOfView = 40f;

		GameObject character = root("Character", new[] { typeof(BoxCollider), typeof(Animation) });
		Obj("character_GO", character.transform);
		Obj("lantern", character.transform).SetActive(false);
		Obj("transporter_glow", character.transform).SetActive(false);
		// Commands.ScreenPoint projects a BoxCollider's centre, so raising it 0.5 makes a tap on
		// Character land on the body rather than at its feet.
		character.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
		// Animation was already added through root, so the new Character is linked to that
		// instance rather than to a second one.
		character.AddComponent<Character>().anim = character.GetComponent<Animation>();

		GameObject canvas = Root("Canvas", true, typeof(Canvas));
		roots.Add(canvas);
		// A fully transparent black image covers nothing until the game changes its alpha.
		UI("Fade", canvas.transform, typeof(Image)).GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
		Transform quit = Panel("QuitWindow", canvas.transform);
		Main m = main.GetComponent<Main>();
		m.QuitWindow = quit.gameObject;
		m.quit_text = Label("quit_text", quit);
		m.quit_yes = Label("quit_yes", quit);
		m.quit_no = Label("quit_no", quit);
		// Each GUI's "Panel" is created before the component is added, so it is child 0; Fill,
		// Slot, Nest and the ToolsGUI loop all put widgets under GetChild(0).
		foreach (Type t in Guis) {
			GameObject g = UI(t.Name, canvas.transform);
			UI("Panel", g.transform);
			g.AddComponent(t);
		}
		UI("Notify", canvas.transform, typeof(NotifyController));
		Label("mun_text", UI("Mun", canvas.transform, typeof(Image)).transform);
		UI("ElementCounter", canvas.transform, typeof(CanvasGroup), typeof(ElementCounterAnim));
		// Must follow the GUI loop, since it finds each GUI by its type name under the canvas, and
		// must precede Fill so the fields it sets are not replaced by blanks.
		BuildGuiTemplates(canvas.transform);

		root("Climate", new[] { typeof(DayNightCycleManager) });
		GameObject scenario = root("ScenarioManager", new Type[0]);
		ScenarioManager sm = scenario.AddComponent<ScenarioManager>();
		sm.dest_point_signal = Obj("Dest_point", scenario.transform, typeof(ScaleOnEnable));
		sm.animals_parent = root("Animals", new Type[0]).transform;
		sm.enemies_parent = root("Enemies", new Type[0]).transform;
		sm.birds = root("Birds", new Type[0]);
		// Needs sm to exist, because the prefabs are assigned straight into its fields.
		BuildPrefabs(sm);

		root("BuildsManager", new[] { typeof(BuildsManager) });
		root("Purchaser", new[] { typeof(Purchaser) });
		CombatManager cm = root("CombatManager", new[] { typeof(CombatManager) }).GetComponent<CombatManager>();
		cm.enemies_parent = sm.enemies_parent;
		// One monster prefab per Params.region name, in enum order, plus boss1 to boss4; each is a
		// body-carrying MonsterController under Prefabs.
		cm.monster_prefabs = Enum.GetNames(typeof(Params.region)).Select(Monster).ToArray();
		cm.boss_prefabs = Enumerable.Range(1, 4).Select(i => Monster("boss" + i)).ToArray();
		// "Mun/mun_text" is the path made above: the Mun image and the label created inside it.
		root("MainActivity", new[] { typeof(MainActivity) }).GetComponent<MainActivity>().mun_text = canvas.transform.Find("Mun/mun_text").GetComponent<Text>();
		GameObject templates = BuildTemplates();

		// Roots are filled first, then the inactive groups; Blank links a game-type field only to
		// an instance outside Prefabs and Templates, so copies there never count as the scene's
		// one instance.
		foreach (GameObject r in roots) Fill(r);
		Fill(prefabGroup);
		Fill(templates);
		// Everything except Birds is activated, so components start with their fields already
		// filled; Templates and Prefabs were never in roots and stay inactive.
		foreach (GameObject r in roots) r.SetActive(r.name != "Birds");
	}

	static int Tiles { get { return LayerMask.NameToLayer("Tiles"); } }

	/// <summary>A box collider (on the Tiles layer when picked by taps).</summary>
	static GameObject Box(GameObject go, Vector3 center, Vector3 size, bool tiles) {
		// An existing BoxCollider is reused, so calling Box twice on one object resizes a single
		// collider.
		BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		if (tiles) go.layer = Tiles;
		return go;
	}

	/// <summary>A GUI's list template: a slot (Button + component) inside its content, its widgets filled by Fill.</summary>
	static GameObject Slot(Component gui, string content, string slot, Type type) {
		// The content object goes inside the GUI's panel, and the slot template inside the
		// content, so slot.parent.parent is the panel.
		Transform panel = gui.transform.GetChild(0);
		Transform c = UI(content, panel).transform;
		return UI(slot, c, typeof(Button), type);
	}

	/// <summary>The list templates of the GUIs and the widgets whose structure the code depends on.</summary>
	static void BuildGuiTemplates(Transform canvas) {
		Func<Type, Component> gui = t => canvas.Find(t.Name).GetComponent(t);
		Slot(gui(typeof(ShopGUI)), "seller_content", "seller_slot_ref", typeof(ShopSlotItem));
		// Only the buyer-side template is flagged; the seller template keeps the field's default.
		Slot(gui(typeof(ShopGUI)), "buyer_content", "buyer_slot_ref", typeof(ShopSlotItem)).GetComponent<ShopSlotItem>().b_buyer_panel = true;
		Label("transaction_btn_text", UI("transaction_btn", gui(typeof(ShopGUI)).transform.GetChild(0), typeof(Button)).transform);
		Slot(gui(typeof(CraftGUI)), "recipe_content", "recipe_slot_ref", typeof(StateSlot));
		Slot(gui(typeof(InventoryGUI)), "item_content", "item_slot_ref", typeof(StateSlot));
		Slot(gui(typeof(QuestGUI)), "quest_content", "quest_slot_ref", typeof(StateSlot));
		Slot(gui(typeof(PantryGUI)), "inventory_content", "inventory_slot_ref", typeof(ShopSlotItem));
		Slot(gui(typeof(PantryGUI)), "pantry_content", "pantry_slot_ref", typeof(ShopSlotItem));
		GameObject map = Slot(gui(typeof(MapGUI)), "map_parent", "map_slot_ref", typeof(MapSlotController));
		// Display only unless MapGUI.SetPOI enables it (portals, harbours).
		UI("location_background", map.transform, typeof(Image), typeof(Button)).GetComponent<Button>().enabled = false;
		// map.transform.parent.parent walks slot → map_parent → Panel, so the tutorial and
		// teleport message sit directly in MapGUI's panel.
		Label("tuto_text", UI("tuto", map.transform.parent.parent).transform);
		GameObject teleport_msg = UI("teleport_msg", map.transform.parent.parent);
		Label("teleport_text", teleport_msg.transform);
		teleport_msg.SetActive(false);
		MainGUI main = (MainGUI)gui(typeof(MainGUI));
		List<StateSlot> states = new List<StateSlot>();
		// One StateSlot per key, in this order, each telling its slot which state it displays.
		foreach (string key in new[] { "HEALTH", "HUNGRY", "THIRST", "PE", "LEVEL" }) {
			StateSlot s = UI("state_" + key, main.transform.GetChild(0), typeof(StateSlot)).GetComponent<StateSlot>();
			s.key = key;
			states.Add(s);
		}
		main.state_slots = states.ToArray();
		RunesGUI runes = (RunesGUI)gui(typeof(RunesGUI));
		// The icon sits inside an Image frame, and a "complete" image is nested in the icon.
		runes.character_icon = UI("character_icon", UI("character_frame", runes.transform.GetChild(0), typeof(Image)).transform, typeof(Image)).GetComponent<Image>();
		UI("complete", runes.character_icon.transform, typeof(Image));
		// Each Holders entry is nested separately, so one GUI can have several holder groups.
		foreach (KeyValuePair<Type, string[][]> g in Holders) {
			foreach (string[] fields in g.Value) Nest(gui(g.Key), fields);
		}
		ToolsGUI tools = (ToolsGUI)gui(typeof(ToolsGUI));
		tools.tool_icons = new Image[10];
		tools.tools_names = new Text[9];
		// Ten slots but nine names: slot 0 holds only an icon, and slot i ≥ 1 also holds name i-1,
		// e.g. slot 3 has tool_icons3 and tools_names2.
		for (int i = 0; i < 10; i++) {
			Transform slot = UI("tool_slot" + i, tools.transform.GetChild(0)).transform;
			tools.tool_icons[i] = UI("tool_icons" + i, slot, typeof(Image)).GetComponent<Image>();
			if (i > 0) tools.tools_names[i - 1] = Label("tools_names" + (i - 1), slot);
		}
	}

	/// <summary>Widgets the code shows and hides as one: the first field (or array) holds the widgets of the others (same index), so a hidden holder hides its texts.</summary>
	static readonly Dictionary<Type, string[][]> Holders = new Dictionary<Type, string[][]> {
		{ typeof(ToolsGUI), new[] { new[] { "tent_GO", "tent_text" }, new[] { "teleporter_GO", "teleporter_text" }, new[] { "transporter_GO", "transporter_text" },
			new[] { "lantern_GO", "lantern_text", "lantern_state_text" }, new[] { "wait_GO", "wait_text", "wait_icon" } } },
		{ typeof(StructuresGUI), new[] { new[] { "struct_buttons", "structures_names", "materials1", "materials2" } } },
		{ typeof(PlantGUI), new[] { new[] { "plant_slots", "plant_names", "plant_cnt" } } },
		{ typeof(QuestDetailGUI), new[] { new[] { "item_slots", "item_icons", "item_names", "item_quantities", "item_checks" } } },
		{ typeof(RunesGUI), new[] { new[] { "structures_slots", "structures_icon", "structures_descrip", "checks" }, new[] { "claim_btn", "claim_text" } } },
		{ typeof(DescriptionGUI), new[] { new[] { "eat_btn", "eat_btn_text" }, new[] { "health_value_title", "health_count" }, new[] { "food_value_title", "food_count" } } },
	};

	/// <summary>Makes the holder field's widgets in the GUI's panel and the other fields' widgets inside them (Fill's blanks, for each index of an array).</summary>
	static void Nest(Component gui, string[] fields) {
		// GetField with no binding flags finds only public fields, so every name in Holders must
		// be a public field of that GUI.
		Func<string, FieldInfo> field = n => gui.GetType().GetField(n);
		FieldInfo h = field(fields[0]);
		bool array = h.FieldType.IsArray;
		// A single field makes one holder; an array takes its Lengths entry (plant_slots → 10),
		// otherwise the array already on the GUI, which must then be non-null.
		int n = !array ? 1 : Lengths.ContainsKey(fields[0]) ? Lengths[fields[0]] : ((Array)h.GetValue(gui)).Length;
		Queue<MonoBehaviour> work = new Queue<MonoBehaviour>();
		Type ht = array ? h.FieldType.GetElementType() : h.FieldType;
		Array holders = Array.CreateInstance(ht, n);
		for (int i = 0; i < n; i++) {
			// create is true, so a game-type holder always gets a new object instead of being
			// linked to an existing scene instance.
			Object o = Blank(ht, fields[0] + (array ? i.ToString() : ""), gui.transform.GetChild(0), work, true);
			holders.SetValue(o, i);
			Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
			foreach (string c in fields.Skip(1)) {
				FieldInfo f = field(c);
				Type ct = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				// Each inner widget is made inside holder i with the same index suffix, e.g.
				// plant_names3 inside plant_slots3, so hiding a holder hides its widgets.
				Object w = Blank(ct, c + (array ? i.ToString() : ""), t, work, true);
				if (!f.FieldType.IsArray) f.SetValue(gui, w);
				else {
					// The inner array is allocated on the first index and filled one index per
					// pass.
					if (i == 0) f.SetValue(gui, Array.CreateInstance(ct, n));
					((Array)f.GetValue(gui)).SetValue(w, i);
				}
			}
		}
		// The holder field is assigned last; a single field gets the one element made.
		h.SetValue(gui, array ? holders : holders.GetValue(0));
	}

	/// <summary>The scenario's prefabs, in the inactive Prefabs group: tiles, exit, animals, monsters.</summary>
	static void BuildPrefabs(ScenarioManager sm) {
		// All three tile prefabs share these arrays, so entries filled once are seen by every
		// block; only the portal at index 21 is built here, and Fill fills the rest.
		GameObject[] structures = new GameObject[23], harvests = new GameObject[11];
		structures[21] = Obj("portal", prefabs);
		Obj("active", structures[21].transform).SetActive(false);
		sm.block_prefab = Block("block_prefab", structures, harvests);
		sm.block_water_prefab = Block("block_water_prefab", structures, harvests);
		sm.empty_block_prefab = Block("empty_block_prefab", structures, harvests);
		// The fish signal floats 0.75 above the water tile's origin and is on Tiles, so it can be
		// tapped.
		Box(Obj("Fish_signal", sm.block_water_prefab.transform), Vector3.zero, new Vector3(0.6f, 0.3f, 0.6f), true).transform.localPosition = new Vector3(0f, 0.75f, 0f);
		sm.output_GO = Box(Obj("output_GO", prefabs, typeof(ExitController)), Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f), false);
		// One animal prefab per Animal.Type name, with a unit collider raised 0.5 on Tiles so taps
		// reach it.
		sm.animals_prefabs = Enum.GetNames(typeof(Animal.Type)).Select(n => Box(Obj(n, prefabs, typeof(AnimalController)), new Vector3(0f, 0.5f, 0f), Vector3.one, true)).ToArray();
		// Mushrooms and herbs lie on the ground for the explorer to take (Character.OnTriggerEnter).
		Func<string, GameObject[]> ground = f => Enumerable.Range(0, 4).Select(i => Box(Obj(f + i, prefabs), new Vector3(0f, 0.5f, 0f), Vector3.one, false)).ToArray();
		// Named mushroom_prefabs0 to 3 and plant_prefabs0 to 3; their colliders are not on Tiles,
		// so tile taps pass through them.
		sm.mushroom_prefabs = ground("mushroom_prefabs");
		sm.plant_prefabs = ground("plant_prefabs");
	}

	/// <summary>A monster prefab: MonsterController, and a body child on Tiles (a tap on it is a tap on the monster).</summary>
	static GameObject Monster(string name) {
		GameObject m = Obj(name, prefabs, typeof(MonsterController));
		Box(Obj("Body", m.transform), new Vector3(0f, 0.5f, 0f), Vector3.one, true);
		return m;
	}

	/// <summary>A tile: BlockController, a collider on Tiles whose top is the tile's height, the ground column, "EditTile" and the fence handles "EditSide1..4", waterfalls.</summary>
	static GameObject Block(string name, GameObject[] structures, GameObject[] harvests) {
		// The collider spans y from -1 to 0 relative to the tile, so a tile placed at height 3 has
		// its top at 3.
		GameObject b = Box(Obj(name, prefabs, typeof(BlockController)), new Vector3(0f, -0.5f, 0f), new Vector3(2f, 1f, 2f), true);
		BlockController bc = b.GetComponent<BlockController>();
		bc.structure_prefabs = structures;
		bc.harvest_prefabs = harvests;
		Obj("column", b.transform);
		// A 0.1-thick slab raised 0.05 spans 0 to 0.1, lying on the tile's top; inactive until
		// editing shows it.
		GameObject edit = Box(Obj("EditTile", b.transform), Vector3.zero, new Vector3(2f, 0.1f, 2f), true);
		edit.transform.localPosition = new Vector3(0f, 0.05f, 0f);
		edit.SetActive(false);
		bc.editBlock_GO = Obj("EditBlock", b.transform);
		for (int i = 1; i <= 4; i++) {
			GameObject side = Box(Obj("EditSide" + i, bc.editBlock_GO.transform), Vector3.zero, new Vector3(0.5f, 0.6f, 0.5f), true);
			// Handles 1 and 2 sit at +z and -z, 3 and 4 at +x and -x, all 0.9 out and 0.3 up, just
			// inside the 2-wide tile's edge.
			side.transform.localPosition = i <= 2 ? new Vector3(0f, 0.3f, i == 1 ? 0.9f : -0.9f) : new Vector3(i == 3 ? 0.9f : -0.9f, 0.3f, 0f);
		}
		bc.editBlock_GO.SetActive(false);
		return b;
	}

	/// <summary>
	/// Several template names share one type, e.g. four TEMPLE variants.
	/// </summary>
	static readonly Dictionary<string, LocationController.Type> Locations = new Dictionary<string, LocationController.Type> {
		{ "Mine", LocationController.Type.MINE }, { "ANK_camp_miner", LocationController.Type.MINE }, { "ANK_camp", LocationController.Type.SHOP },
		{ "ANK_camp_hunter", LocationController.Type.CAMP }, { "ANK_runes", LocationController.Type.RUNES }, { "Altar", LocationController.Type.ALTAR },
		{ "Spaceship_fragment", LocationController.Type.SPACESHIP }, { "ANK_temple", LocationController.Type.TEMPLE },
		{ "ANK_temple2", LocationController.Type.TEMPLE }, { "ANK_temple3", LocationController.Type.TEMPLE },
		{ "ANK_village", LocationController.Type.VILLAGE }, { "ANK_village_farmer", LocationController.Type.VILLAGE },
		{ "ANK_fishers", LocationController.Type.SHOP }, { "ANK_fishers2", LocationController.Type.SHOP },
		{ "ANK_fishers3", LocationController.Type.SHOP }, { "ANK_fishers4", LocationController.Type.SHOP },
	};

	/// <summary>Tile where the boat lands at each harbour (ScenarioManager.SailWait), the harbour's entry.</summary>
	static readonly Dictionary<string, int> Harbours = new Dictionary<string, int> {
		{ "ANK_fishers", 61 }, { "ANK_fishers2", 44 }, { "ANK_fishers3", 19 }, { "ANK_fishers4", 26 },
	};

	/// <summary>The inactive "Templates" group that TemplatesActivity instantiates from (prefabs do not run).</summary>
	static GameObject BuildTemplates() {
		// Created inactive, so the templates' components never run; only their instances do.
		GameObject group = Root("Templates", false);
		foreach (string name in new[] { "Spaceship", "Transporter", "Radar", "Windmill1", "Windmill2", "Windmill3", "Volcano", "ORB",
				"Feather", "Koba_tomb", "Death_explosion", "RocksHit", "LeavesHit", "GroundHit" }) {
			Obj(name, group.transform);
		}
		// These effect templates get AutoDestruct on top of the plain objects made above.
		foreach (string name in new[] { "Death_explosion", "RocksHit", "LeavesHit", "GroundHit" }) {
			group.transform.Find(name).gameObject.AddComponent<AutoDestruct>();
		}
		group.transform.Find("Spaceship").gameObject.AddComponent<SpaceShipController>();
		Box(group.transform.Find("ORB").gameObject, new Vector3(0f, 0.5f, 0f), Vector3.one, false).AddComponent<OnFreeTile>();
		Box(group.transform.Find("Feather").gameObject, Vector3.zero, Vector3.one, false);
		foreach (KeyValuePair<string, LocationController.Type> l in Locations) {
			LocationController lc = Location(l.Key, group.transform, l.Value);
			// Mine and ANK_camp_miner get a MineController as well as their LocationController.
			if (l.Value == LocationController.Type.MINE) lc.gameObject.AddComponent<MineController>();
			if (l.Value == LocationController.Type.RUNES) Obj("village_GO", lc.transform).SetActive(false);
			// For a harbour the entry tile from Harbours replaces the default 36, and a HARBOUR
			// location 2 units along x shares that entry and carries the ship, which moves 0.1
			// along z per step.
			if (Harbours.ContainsKey(l.Key)) {
				lc.enter_block_id = Harbours[l.Key];
				LocationController harbour = Location("Harbour", lc.transform, LocationController.Type.HARBOUR);
				harbour.transform.localPosition = new Vector3(2f, 0f, 0f);
				harbour.enter_block_id = lc.enter_block_id;
				harbour.ship = Obj("Ship", harbour.transform, typeof(Animation), typeof(ShipController)).GetComponent<ShipController>();
				harbour.ship.ship_animation = harbour.ship.GetComponent<Animation>();
				harbour.ship.translate_vector = new Vector3(0f, 0f, 0.1f);
			}
		}
		// Added after the loop, once ANK_runes exists in the group.
		Obj("runes_GO", group.transform.Find("ANK_runes"));
		group.transform.Find("ANK_village").gameObject.AddComponent<KobaController>();
		return group;
	}

	/// <summary>A landmark: LocationController, a collider on Tiles to tap it, its icon_position above and its icon on a canvas (cam: the scene camera, by Fill). It stands on its entry tile (36) at ground height 2 where the cell code leaves the prefab's place.</summary>
	static LocationController Location(string name, Transform parent, LocationController.Type type) {
		// The collider spans 0 to 2 in y from the object's origin, and the object stands 2 above
		// its parent, at ground height 2.
		GameObject go = Box(Obj(name, parent), new Vector3(0f, 1f, 0f), new Vector3(1.5f, 2f, 1.5f), true);
		go.transform.localPosition = new Vector3(0f, 2f, 0f);
		Obj("icon_position", go.transform).transform.localPosition = new Vector3(0f, 2.5f, 0f);
		LocationController lc = go.AddComponent<LocationController>();
		lc.type = type;
		lc.enter_block_id = 36;
		// The icon canvas is nested in the landmark, and the icon is linked both to its own Image
		// and to the landmark's controller.
		LocationIconController icon = UI("icon", UI("icon_canvas", go.transform, typeof(Canvas)).transform, typeof(Image), typeof(LocationIconController)).GetComponent<LocationIconController>();
		icon.location_controller = lc;
		icon.icon = icon.GetComponent<Image>();
		return lc;
	}
}
