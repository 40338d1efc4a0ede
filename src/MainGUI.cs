using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Main screen: the selected tool and its two habilities, which put ScenarioManager in the
/// matching mode, the lantern and its battery, the tutorial arrow and the icon sprites.
/// </summary>
public class MainGUI : Gui {
	public Sprite[] completeANK_sprites = new Sprite[12];
	public bool b_typing_text;
	public bool b_lantern;
	public Params.Tool selected_tool;
	public string selected_hability = string.Empty;
	public Params.Harvest selected_harvest;
	public Params.Structure selected_structure;
	public Image tool_icon;
	public Image hability1_icon;
	public Image hability2_icon;
	public GameObject tuto_arrow;
	public StructuresGUI Structures_GUI;
	public PlantGUI Plant_GUI;
	public ScenarioManager scenario_manager;
	public StateSlot[] state_slots = new StateSlot[0];
	/// <summary>
	/// Seconds of lantern light per battery percent.
	/// </summary>
	public float battery_seconds = 3f;

	private float battery_time;
	private Dictionary<string, Sprite> icons = new Dictionary<string, Sprite>();
	private Dictionary<Params.Tool, string[]> habilities = new Dictionary<Params.Tool, string[]> {
		{ Params.Tool.SHOVEL, new string[]{ "up", "down" } },
		{ Params.Tool.HOE, new string[]{ "till", "harvest" } },
		{ Params.Tool.HAMMER, new string[]{ "build", "destroy" } }
	};

	void Awake() {
		for (int i = 0; i < completeANK_sprites.Length; i++) {
			completeANK_sprites[i] = getIcon("ANK_" + i);
		}
	}

	void Start() {
		tool_icon.sprite = getToolIcon("TOOLS");
		hability1_icon.gameObject.SetActive(false);
		hability2_icon.gameObject.SetActive(false);
	}

	void Update() {
		if (b_lantern) {
			battery_time += Time.deltaTime;
			if (battery_time >= battery_seconds) {
				battery_time = 0;
				MainActivity.getInstance().bat_value--;
				if (MainActivity.getInstance().bat_value == 0) {
					toogleLantern();
				}
			}
		}
		foreach (StateSlot slot in state_slots) {
			slot.state_name.text = ItemsActivity.getInstance().getStatusParam(slot.key).ToString();
		}
	}

	private Sprite getIcon(string key) {
		if (!icons.ContainsKey(key)) {
			icons[key] = new Sprite();
			icons[key].name = key;
		}
		return icons[key];
	}

	public Sprite getItemIcon(string key) {
		return getIcon(key);
	}

	public Sprite getStructureIcon(string key) {
		return getIcon(key);
	}

	/// <summary>
	/// Takes "TOOL-level" keys, or a bare tool name for the tool itself.
	/// </summary>
	public Sprite getToolIcon(string key) {
		return getIcon(key);
	}

	public void hideTutoArrow() {
		tuto_arrow.SetActive(false);
	}

	/// <summary>
	/// b_horizontal points the arrow right, at a button on its right; otherwise it points down.
	/// </summary>
	public void showTutoArrow(Vector3 position, bool b_horizontal) {
		tuto_arrow.SetActive(true);
		tuto_arrow.transform.position = position;
		tuto_arrow.transform.localEulerAngles = new Vector3(0f, 0f, b_horizontal ? 0f : -90f);
	}

	/// <summary>
	/// The lantern lights only with battery left; it goes off by itself when the battery runs out.
	/// </summary>
	public void toogleLantern() {
		b_lantern = !b_lantern && MainActivity.getInstance().bat_value > 0;
		battery_time = 0;
		MainActivity.getInstance().character.lantern.SetActive(b_lantern);
	}

	/// <summary>
	/// Puts the current tool away: no hability, no marked tiles, no edit or structure mode.
	/// </summary>
	public void disableActiveHabilities() {
		selected_tool = Params.Tool.NONE;
		selected_hability = string.Empty;
		tool_icon.sprite = getToolIcon("TOOLS");
		hability1_icon.gameObject.SetActive(false);
		hability2_icon.gameObject.SetActive(false);
		scenario_manager.disableModes();
	}

	/// <summary>
	/// Pickaxe and saw act at once; shovel, hoe and hammer wait for selectHability.
	/// </summary>
	public void selectTool(Params.Tool tool) {
		disableActiveHabilities();
		selected_tool = tool;
		if (tool != Params.Tool.NONE) {
			tool_icon.sprite = getToolIcon(tool.ToString() + "-" + AppPlayerPrefs.getValue(tool.ToString() + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
		}
		if (habilities.ContainsKey(tool)) {
			hability1_icon.sprite = getToolIcon(habilities[tool][0]);
			hability2_icon.sprite = getToolIcon(habilities[tool][1]);
			hability1_icon.gameObject.SetActive(true);
			hability2_icon.gameObject.SetActive(true);
		} else if (tool == Params.Tool.PICKAXE) {
			scenario_manager.showRocksNodes();
		} else if (tool == Params.Tool.SAW) {
			scenario_manager.showVegetationNodes();
		}
	}

	/// <summary>
	/// id_hability is 1 or 2: shovel up/down, hoe till/plant ("harvest", through the seeds menu),
	/// hammer build (through the structures menu)/destroy.
	/// </summary>
	public void selectHability(int id_hability) {
		selected_hability = habilities[selected_tool][id_hability - 1];
		if (selected_hability == "up" || selected_hability == "down") {
			scenario_manager.enableEditMode(selected_hability == "up");
			return;
		}
		scenario_manager.disableModes();
		if (selected_hability == "till") {
			scenario_manager.showCultivateNodes();
		} else if (selected_hability == "harvest") {
			Plant_GUI.show();
		} else if (selected_hability == "build") {
			Structures_GUI.show();
		} else {
			scenario_manager.showStructureNodes();
		}
	}

	public void selectStructure(Params.Structure structure) {
		selected_structure = structure;
	}

	public void selectHarvest(Params.Harvest harvest) {
		selected_harvest = harvest;
	}
}
