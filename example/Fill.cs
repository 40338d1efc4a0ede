using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes {
	static readonly Assembly GameCode = typeof(ScenarioManager).Assembly;

	/// <summary>Lengths of the arrays the scene leaves empty where the code makes them evident (indices used, items listed).</summary>
	static readonly Dictionary<string, int> Lengths = new Dictionary<string, int> {
		{ "village_sprites", 3 }, { "plant_names", 10 }, { "plant_cnt", 10 }, { "plant_slots", 10 },
		{ "item_slots", 3 }, { "item_checks", 3 }, { "item_icons", 3 }, { "item_names", 3 }, { "item_quantities", 3 },
		{ "structures_names", 8 }, { "materials1", 8 }, { "materials2", 8 }, { "struct_buttons", 8 },
		{ "tools_names", 9 }, { "tool_icons", 10 }, { "battery_lv", 3 }, { "Mun_expresion", 2 },
		{ "vegetation_forest1_prefabs", 4 }, { "vegetation_forest2_prefabs", 4 }, { "vegetation_forest3_prefabs", 4 },
		{ "vegetation_forest4_prefabs", 4 }, { "vegetation_desert_prefabs", 4 }, { "vegetation_snow_prefabs", 4 },
		{ "vegetation_dark_prefabs", 4 }, { "mushroom_prefabs", 4 }, { "plant_prefabs", 4 }, { "flower_prefabs", 3 },
		{ "decoration_forest_prefabs", 2 }, { "decoration_desert_prefabs", 2 }, { "decoration_snow_prefabs", 2 },
		{ "decoration_dark_prefabs", 2 }, { "rocks_forest_prefabs", 3 }, { "rocks_desert_prefabs", 3 },
		{ "rocks_snow_prefabs", 3 }, { "rocks_dark_prefabs", 3 }, { "mine_slots", 3 }, { "structure_prefabs", 23 },
		{ "harvest_prefabs", 11 }, { "monster_prefabs", 7 }, { "boss_prefabs", 4 }, { "deco_icons", 4 }, { "entries", 4 },
	};

	/// <summary>Fields that hold what the game sets while it runs; the scene leaves them empty.</summary>
	static readonly HashSet<string> Runtime = new HashSet<string> {
		"dest_point", "enemy_target", "animal_target", "location_target", "nodes", "map_slots", "target", "location_controller",
		"combat_target", "new_structure", "new_harvest",
	};

	/// <summary>Where the placeholders of a component go: a GUI's panel, the prefab group for the scenario's prefabs, else the component's object.</summary>
	static Transform prefabs;

	/// <summary>
	/// The generic pass: every empty Object field (public or [SerializeField]) of every game component under
	/// root gets a blank placeholder. A field of a game component type (or Camera) is linked to the only
	/// such component in the scene, if there is one; GameObject/Transform fields get a new child named
	/// after the field; other components get a child carrying one (a UI widget inside a holder with an
	/// Image, as widgets sit in their frames); Sprite, Texture, Material... get a new named instance.
	/// Null arrays get the length the code makes evident (Lengths), else 0.
	/// </summary>
	public static void Fill(GameObject root) {
		Queue<MonoBehaviour> work = new Queue<MonoBehaviour>(root.GetComponentsInChildren<MonoBehaviour>(true));
		while (work.Count > 0) {
			MonoBehaviour c = work.Dequeue();
			for (Type t = c.GetType(); t != null && t.Assembly == GameCode; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || Runtime.Contains(f.Name)) continue;
					Type ft = f.FieldType;
					bool prefab = c is ScenarioManager || c is CombatManager || f.Name.Contains("prefab");
					Transform parent = prefab ? prefabs : c is Gui ? c.transform.GetChild(0) : c.transform;
					if (typeof(Object).IsAssignableFrom(ft)) {
						if ((Object)f.GetValue(c) == null) f.SetValue(c, Named(c.transform, ft, f.Name) ?? Blank(ft, f.Name, parent, work, false));
					} else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType())) {
						Array a = (Array)f.GetValue(c);
						int n;
						if (a == null) a = Array.CreateInstance(ft.GetElementType(), Lengths.TryGetValue(f.Name, out n) ? n : 0);
						for (int i = 0; i < a.Length; i++) {
							if ((Object)a.GetValue(i) == null) a.SetValue(Blank(ft.GetElementType(), f.Name + i, parent, work, true), i);
						}
						f.SetValue(c, a);
					}
				}
			}
		}
	}

	/// <summary>A child of the component's object named after the field (built explicitly) that fits the field.</summary>
	static Object Named(Transform t, Type type, string name) {
		Transform found = t.FindChildByName(name);
		if (found == null || found == t) return null;
		if (type == typeof(GameObject)) return found.gameObject;
		return typeof(Component).IsAssignableFrom(type) ? found.GetComponent(type) : null;
	}

	/// <summary>Whether t is a prefab or a template (under the Prefabs or Templates group), not a live scene object.</summary>
	static bool Stored(Transform t) {
		while (t.parent != null) t = t.parent;
		return t.name == "Prefabs" || t.name == "Templates";
	}

	static Object Blank(Type t, string name, Transform parent, Queue<MonoBehaviour> work, bool create) {
		bool ui = parent.GetComponent<RectTransform>() != null;
		if (t == typeof(GameObject)) {
			GameObject go = ui ? UI(name, parent) : Obj(name, parent);
			go.SetActive(parent == prefabs);
			return go;
		}
		if (t == typeof(Transform) || t == typeof(RectTransform)) return (ui || t == typeof(RectTransform) ? UI(name, parent) : Obj(name, parent)).transform;
		if (typeof(Component).IsAssignableFrom(t)) {
			if (t.Assembly == GameCode || t == typeof(Camera)) {
				Object[] found = Object.FindObjectsOfType(t, true).Where(o => !Stored(((Component)o).transform)).ToArray();
				if (found.Length == 1 && !create) return found[0];
				if (!create) return null;
			}
			GameObject go;
			if (ui || t.Namespace == "UnityEngine.UI" || t == typeof(CanvasGroup)) {
				go = UI(name, UI(name, parent, typeof(Image)).transform, t);
			} else {
				go = Obj(name, parent, t);
			}
			Component comp = go.GetComponent(t);
			if (comp is MonoBehaviour && t.Assembly == GameCode) work.Enqueue((MonoBehaviour)comp);
			return comp;
		}
		Object o = (Object)Activator.CreateInstance(t == typeof(Texture) ? typeof(Texture2D) : t, true);
		o.name = name;
		return o;
	}
}
