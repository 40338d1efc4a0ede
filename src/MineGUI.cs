using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mine screen: the materials the current mine offers, one MineSlot each. Opening it collects a
/// finished extraction; a slot's click starts a new one on the mine's MineController.
/// </summary>
public class MineGUI : Gui {
	public int current_mine;
	public MineSlot[] mine_slots;
	public string[] material_keys = { "STONE", "METAL", "SILVER_STONE", "GOLD_STONE", "DIAMOND", "ICE", "VOLCANIC_STONE" };
	public List<int> current_materials = new List<int>();
	public List<int> current_grounds = new List<int>();

	/// <summary>
	/// Ground (hardness) of each material in material_keys; ground n takes n+1 times MINE_TIME.
	/// </summary>
	private int[] material_grounds = { 0, 1, 1, 2, 2, 0, 1 };
	private Dictionary<int, int[]> mine_materials = new Dictionary<int, int[]> {
		{ 10, new int[]{ 5, 0, 2 } },
		{ 26, new int[]{ 0, 1, 3 } },
		{ 75, new int[]{ 0, 1, 2 } },
		{ 82, new int[]{ 0, 3, 4 } },
		{ 125, new int[]{ 0, 6, 4 } }
	};

	void Awake() {
		hide();
	}

	public void show() {
		base.show();
		UpdateMaterials();
		int extraction_id = int.Parse(AppPlayerPrefs.getValue("mine_" + current_mine + "_id_extraction", AppPlayerPrefs.PARAM_TYPE.INT));
		if (extraction_id != 0 && getMine().b_mine_ready) {
			ItemsActivity.getInstance().addInventoryNumObject(material_keys[current_materials[extraction_id - 1]], getAmount(), true);
			getMine().endExtraction();
			extraction_id = 0;
		}
		for (int i = 0; i < mine_slots.Length; i++) {
			if (i >= current_materials.Count) {
				mine_slots[i].hideSlot();
				continue;
			}
			mine_slots[i].id = i;
			mine_slots[i].content_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(material_keys[current_materials[i]]);
			mine_slots[i].content_icon.transform.parent.gameObject.SetActive(true);
			mine_slots[i].ground.sprite = MainActivity.getInstance().Main_GUI.getItemIcon("GROUND_" + current_grounds[i]);
			mine_slots[i].ground.gameObject.SetActive(true);
			mine_slots[i].count.text = getAmount().ToString();
			mine_slots[i].hide.SetActive(extraction_id != 0);
			mine_slots[i].border.SetActive(extraction_id == i + 1);
		}
	}

	public void hide() {
		base.hide();
	}

	/// <summary>
	/// Fills current_materials (indices into material_keys) and current_grounds for current_mine.
	/// </summary>
	public void UpdateMaterials() {
		current_materials.Clear();
		current_grounds.Clear();
		foreach (int material in mine_materials[current_mine]) {
			current_materials.Add(material);
			current_grounds.Add(material_grounds[material]);
		}
	}

	public void IniExtraction(int id_slot) {
		getMine().StartExtraction(id_slot);
	}

	/// <summary>
	/// Units one extraction gives: one plus the pickaxe level.
	/// </summary>
	private int getAmount() {
		return 1 + int.Parse(AppPlayerPrefs.getValue("PICKAXE_LV", AppPlayerPrefs.PARAM_TYPE.INT));
	}

	/// <summary>
	/// The mine placed in the current cell, a child of the scenario.
	/// </summary>
	private MineController getMine() {
		foreach (Transform t in MainActivity.getInstance().scenario_manager.transform) {
			if (t.GetComponent<MineController>()) {
				return t.GetComponent<MineController>();
			}
		}
		return null;
	}
}
