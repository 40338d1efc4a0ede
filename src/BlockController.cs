using UnityEngine;

/// <summary>
/// One tile of the cell: its ground column, the structure or fences on it, the field and crop,
/// the edit markers ("EditTile", editBlock_GO with "EditSide1".."EditSide4") and the waterfalls.
/// </summary>
public class BlockController : MonoBehaviour {

	/// <summary>
	/// Seconds a crop needs to ripen.
	/// </summary>
	public const int GROW_TIME = 300;

	public int id;
	public GameObject[] structure_prefabs;
	public GameObject fence_prefab;
	public GameObject[] harvest_prefabs;
	public Transform column;
	public GameObject field_GO, harvest_alert, editBlock_GO;
	public GameObject waterfall1, waterfall2, waterfall3, waterfall4;
	public GameObject new_structure, new_harvest;
	public Params.Structure current_structure;
	public bool b_harvest_ready;

	// Facing of stairs and bridges by (code - 1) % 4: toward +1, -1, -CELL_SIZE, +CELL_SIZE.
	private float[] facing = new float[]{ 0f, 180f, 270f, 90f };
	private string fence_code;
	private float harvest_time;
	private GameObject edit_tile;
	private float edit_y;

	void Update() {
		if (new_harvest == null) {
			b_harvest_ready = false;
		} else if (!b_harvest_ready) {
			harvest_time += Time.deltaTime;
			MainActivity.getInstance().scenario_manager.cell.harvest_time[id] = (int)harvest_time;
			Grow();
		}
	}

	/// <summary>
	/// The ground column reaches from below level 0 up to the tile's height h.
	/// </summary>
	public void setHeightTile() {
		int h = MainActivity.getInstance().scenario_manager.cell.h[id];
		column.localScale = new Vector3(column.localScale.x, h + 1, column.localScale.z);
		column.localPosition = new Vector3(0f, -(h + 1) / 2f, 0f);
	}

	public void enableStructure(int code) {
		enableStructure(Params.getStructureType(code), code, 0f, false);
	}

	/// <summary>
	/// Replaces the child "Structure": a fence code "1abcd" gets one fence per side whose digit is
	/// 1 (+1, -1, +CELL_SIZE, -CELL_SIZE); any other code takes structure_prefabs[code].
	/// </summary>
	public void enableStructure(Params.Structure structure, int code, float y_offset, bool b_anim) {
		current_structure = structure;
		removeStructure();
		if (code > 10000) {
			fence_code = code.ToString();
			new_structure = new GameObject("Structure");
			new_structure.transform.SetParent(transform);
			for (int i = 1; i <= 4; i++) {
				if (fence_code[i] == '1') {
					GameObject fence = Instantiate(fence_prefab);
					fence.name = "Fence" + i;
					fence.transform.SetParent(new_structure.transform);
					fence.transform.localPosition = i <= 2 ? new Vector3(0f, 0f, i == 1 ? 0.9f : -0.9f) : new Vector3(i == 3 ? 0.9f : -0.9f, 0f, 0f);
					fence.transform.localEulerAngles = new Vector3(0f, i <= 2 ? 0f : 90f, 0f);
				}
			}
		} else {
			new_structure = Instantiate(structure_prefabs[code]);
			new_structure.name = "Structure";
			new_structure.transform.SetParent(transform);
			new_structure.transform.localEulerAngles = new Vector3(0f, code >= 1 && code <= 16 ? facing[(code - 1) % 4] : 0f, 0f);
			// A portal's first child shows it is active; a portal was activated once its sphere was
			// given (north portal in cell 11, the first portal elsewhere).
			if (code == 21) {
				string key = MainActivity.getInstance().scenario_manager.current_cell == 11 ? "north_portal_enabled" : "first_portal_enabled";
				new_structure.transform.GetChild(0).gameObject.SetActive(AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT) == "1");
			}
		}
		new_structure.transform.localPosition = new Vector3(0f, y_offset, 0f);
		new_structure.transform.localScale = new Vector3(1f, 1f, 1f);
		if (b_anim) {
			new_structure.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			LeanTween.scale(new_structure, new Vector3(1f, 1f, 1f), 0.6f).setEase(LeanTweenType.easeSpring);
		}
	}

	/// <summary>
	/// Renamed before the end-of-frame destroy, so a search for "Structure" finds the new one.
	/// </summary>
	void removeStructure() {
		if (new_structure != null) {
			new_structure.name = "Old";
			Destroy(new_structure);
		}
		new_structure = null;
		fence_code = null;
	}

	public void disableFences() {
		removeStructure();
	}

	public void enableHarvest(int type, int time) {
		if (new_harvest != null) {
			Destroy(new_harvest);
		}
		new_harvest = Instantiate(harvest_prefabs[type]);
		new_harvest.name = "Harvest";
		new_harvest.transform.SetParent(transform);
		new_harvest.transform.localPosition = Vector3.zero;
		harvest_time = time;
		b_harvest_ready = false;
		harvest_alert.SetActive(false);
		Grow();
	}

	/// <summary>
	/// The crop grows from a third of its size and is ripe after GROW_TIME seconds.
	/// </summary>
	void Grow() {
		float size = Mathf.Clamp(harvest_time / GROW_TIME, 0.3f, 1f);
		new_harvest.transform.localScale = new Vector3(size, size, size);
		if (harvest_time >= GROW_TIME) {
			b_harvest_ready = true;
			harvest_alert.SetActive(true);
		}
	}

	public void enableCultivate() {
		field_GO.SetActive(true);
	}

	public void disableCultivate() {
		field_GO.SetActive(false);
		harvest_alert.SetActive(false);
		if (new_harvest != null) {
			Destroy(new_harvest);
		}
		b_harvest_ready = false;
	}

	GameObject EditTile() {
		if (edit_tile == null) {
			edit_tile = transform.Find("EditTile").gameObject;
			edit_y = edit_tile.transform.localPosition.y;
		}
		return edit_tile;
	}

	public void enableEdit() {
		enableEdit(0);
	}

	/// <summary>
	/// height_diff lifts the marker, e.g. to the level of a bridge over water.
	/// </summary>
	public void enableEdit(int height_diff) {
		EditTile().SetActive(true);
		edit_tile.transform.localPosition = new Vector3(edit_tile.transform.localPosition.x, edit_y + height_diff, edit_tile.transform.localPosition.z);
	}

	public void disableEdit() {
		EditTile().SetActive(false);
	}

	/// <summary>
	/// Fence handles are offered on a free tile or a fence, one per side not fenced yet.
	/// </summary>
	public void enableEditBlock() {
		if (new_structure != null && fence_code == null) {
			return;
		}
		editBlock_GO.SetActive(true);
		for (int i = 1; i <= 4; i++) {
			editBlock_GO.transform.Find("EditSide" + i).gameObject.SetActive(fence_code == null || fence_code[i] != '1');
		}
	}

	public void disableEditBlock() {
		if (editBlock_GO != null) {
			editBlock_GO.SetActive(false);
		}
	}
}
