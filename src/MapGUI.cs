/*
 * Draws the world map as a grid of MapSlotController cells and marks discovered cells, the
 * player's cell, an optional quest target and points of interest. Start builds one slot per cell
 * in row-major order and gives each a terrain background by row. ShowMap sets map_mode and
 * ini_cell and then calls show, which reads discovery flags from AppPlayerPrefs, scrolls the grid
 * toward ini_cell, updates the texts and finally runs SetPOI. The fixed id arrays name cells by
 * index into map_slots; SetPOI and isHabited both read them, and map_mode decides which location
 * buttons are clickable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZENRELOR;

public class MapGUI : Gui
{	
	public Text title;

	public Text exploration;
	public Text temperature;
	public Text teleport_text;
	public Text tuto_text;

	public GameObject map_slot_ref;
	public Transform map_parent;

	public GameObject teleport_msg;

	/// <summary>
	/// Cell indices of rune sites. village_type_runes is parallel to it: entry i gives the
	/// village_sprites index for runes_id[i], so both arrays must keep the same length and order.
	/// </summary>
	private int[] runes_id = new int[]{ 1, 19, 42, 64, 84, 105, 121 };
	private int[] village_type_runes = new int[]{ 0,  2, 1 , 2, 1, 2, 0};
	private int[] portal_id = new int[]{ 11, 39, 69, 87, 113 };
	private int[] harvour_id = new int[]{ 5, 36, 119, 134 };
	private int[] temple_id = new int[]{ 22, 27, 123 };
	private int[] lake_id = new int[]{ 43, 50, 77 };
	private int[] altar_id = new int[]{ 33, 97 };
	private int[] volcano_id = new int[]{ 127 };
	private int[] spaceship_id = new int[]{ 37, 53, 56, 89, 130 };
	private int[] camp_id = new int[]{ 15, 32, 58, 61, 95, 139 };
	private int[] village_id = new int[]{ 71, 114 };
	private int[] mine_id = new int[]{ 10, 26, 75, 82, 125 };
	private int[] windmill_id = new int[]{ 29, 85, 112 };

	/// <summary>
	/// The cell the view scrolls to. ShowMap overwrites it before each show, and in QUEST mode the
	/// quest marker is placed on it.
	/// </summary>
	private int ini_cell = 56;

	/// <summary>
	/// Size of one cell in UI units, used in show to turn a cell offset into a scroll position.
	/// </summary>
	private int slot_size = 130;

	// Backgrounds
	public Sprite snow1_A_sprite;
	public Sprite snow2_A_sprite;
	public Sprite forest1_A_sprite;
	public Sprite forest2_A_sprite;
	public Sprite forest3_A_sprite;
	public Sprite forest4_A_sprite;
	public Sprite desert1_A_sprite;
	public Sprite desert2_A_sprite;

	public Sprite snow1_B_sprite;
	public Sprite snow2_B_sprite;
	public Sprite forest1_B_sprite;
	public Sprite forest2_B_sprite;
	public Sprite forest3_B_sprite;
	public Sprite forest4_B_sprite;
	public Sprite desert1_B_sprite;
	public Sprite desert2_B_sprite;

	// Decos
	public Sprite snow1_A_deco;
	public Sprite snow2_A_deco;
	public Sprite forest1_A_deco;
	public Sprite forest2_A_deco;
	public Sprite forest3_A_deco;
	public Sprite forest4_A_deco;
	public Sprite desert1_A_deco;
	public Sprite desert2_A_deco;

	public Sprite snow1_B_deco;
	public Sprite snow2_B_deco;
	public Sprite forest1_B_deco;
	public Sprite forest2_B_deco;
	public Sprite forest3_B_deco;
	public Sprite forest4_B_deco;
	public Sprite desert1_B_deco;
	public Sprite desert2_B_deco;

	// POI 
	public Sprite runes_icon;
	public Sprite portal_icon;
	public Sprite portal_selected_icon;
	public Sprite harvour_icon;
	public Sprite temple_icon;
	public Sprite lake_icon;
	public Sprite altar_icon;
	public Sprite volcano_icon;
	public Sprite spaceship_icon;
	public Sprite camp_icon;
	public Sprite village_icon;
	public Sprite mine_icon;
	public Sprite windmill_icon;

	//Village type 0, 1, 2
	public Sprite[] village_sprites;

	/// <summary>
	/// Filled in Start with one slot per cell, and each slot's index equals its id. show, CheckCell
	/// and SetPOI all index this array, so they rely on Start having run.
	/// </summary>
	public MapSlotController[] map_slots;

	public GameObject Mun_position;
	public GameObject Quest_position;

	public GameObject tuto;

	public Mode map_mode;

	public enum Mode
	{
		NORMAL, 
		PORTAL,
		HARVOUR,
		QUEST,
		TELEPORT
	}

	public void show()
	{
		base.show ();

		title.text = Language.Get ("map", "General").ToUpper ();
		int discovered = 0;

		// CheckCell both counts each cell and shows or hides its slot, so this loop also refreshes
		// which cells are visible.
		for (int i = 0; i < Params.WORLD_SIZE * Params.WORLD_SIZE; ++i)
		{
			if (CheckCell (i))
				discovered++;
		}
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.explorer_device, 0, false, 0.4f);

		// Converts the index to a column and row, then to an offset from the grid centre measured
		// in cells. On a 12-wide grid, cell 56 is column 8, row 4, which gives x = 8 - 6 + 0.5 =
		// 2.5 and y = 4 - 6 + 0.5 = -1.5. The parent is then moved by minus x and plus y slots,
		// clamped to fixed bounds.
		int ini_cell_x = ini_cell % Params.WORLD_SIZE;
		int ini_cell_y = ini_cell / Params.WORLD_SIZE;
		float x = ini_cell_x - (float)Params.WORLD_SIZE / 2 + 0.5f;
		float y = ini_cell_y - (float)Params.WORLD_SIZE / 2 + 0.5f;
		map_parent.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (Mathf.Clamp (-slot_size * x, -370, 370), Mathf.Clamp (slot_size * y, -498.25f, 468.25f));

		// The player marker is reparented to the slot of current_cell and zeroed so it sits at the
		// slot's centre; the quest marker below is placed the same way on ini_cell.
		Mun_position.transform.SetParent (map_slots [MainActivity.getInstance ().scenario_manager.current_cell].transform);
		Mun_position.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);

		if (map_mode == Mode.QUEST)
		{
			Quest_position.transform.SetParent (map_slots [ini_cell].transform);
			Quest_position.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, 0);
			Quest_position.SetActive (true);
		} else
		{
			Quest_position.SetActive (false);
		}

		// Integer division rounds down, e.g. 50 of the 144 cells give 34%.
		discovered = 100 * discovered / (Params.WORLD_SIZE * Params.WORLD_SIZE);

		exploration.text = Language.Get ("exploration", "General").ToUpper () + " " + discovered.ToString () + "%";
		temperature.text = "T. " + MainActivity.getInstance ().temperature.ToString () + "º";
		teleport_text.text = Language.Get ("portal_map", "Actions");

		// The tutorial panel appears only while the stored map_tuto value is 0; the value is set
		// to 1 at once, so later opens skip the panel.
		if (AppPlayerPrefs.getValue ("map_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
		{
			AppPlayerPrefs.recordValue ("map_tuto", "1", AppPlayerPrefs.PARAM_TYPE.INT);
			tuto.SetActive (true);
			tuto_text.text = Language.Get ("map_tuto", "Actions");
		} else
		{
			tuto.SetActive (false);
		}
		// Runs last; it reads map_mode, which ShowMap sets before calling show.
		SetPOI ();

	}

	public void ShowMap (Mode mode, int _ini_cell = 0)
	{
		map_mode = mode;

		// Non-quest modes use the player's current cell and ignore _ini_cell; only QUEST uses the
		// passed cell.
		if (mode != Mode.QUEST)
			ini_cell = MainActivity.getInstance ().scenario_manager.current_cell;
		else
			ini_cell = _ini_cell;
		// ini_cell and map_mode must be set before show, which uses both. teleport_msg is toggled
		// afterwards, and only PORTAL mode shows it.
		show ();

		if (mode == Mode.PORTAL)
			teleport_msg.SetActive (true);
		else
			teleport_msg.SetActive (false);
	}

	/// <summary>
	/// Declared without override, so it replaces Gui.hide only when called through a MapGUI
	/// reference; it plays a click sound before hiding.
	/// </summary>
	public void hide()
	{
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click, 0, false, 1);
		base.hide ();

	}

	void Awake()
	{		
		// Calls base.hide directly, so the initial hide does not play the click sound that hide
		// adds.
		base.hide ();
	
	}

	// Use this for initialization
	void Start ()
	{		
		// Slots are created in row-major order: id i sits at row i / WORLD_SIZE and column i %
		// WORLD_SIZE.
		map_slots = new MapSlotController[Params.WORLD_SIZE * Params.WORLD_SIZE];
		//Create slots
		for (int i = 0; i < Params.WORLD_SIZE * Params.WORLD_SIZE; ++i)
		{
			GameObject inst = Instantiate (map_slot_ref);
			inst.transform.SetParent (map_parent);
			// By default SetParent keeps the world transform, which can change localScale, so the
			// scale is reset to 1.
			inst.transform.localScale = new Vector3 (1, 1, 1);

			MapSlotController slot_ctrl = inst.GetComponent<MapSlotController> ();
			slot_ctrl.id = i;
			slot_ctrl.SetEntries ();
			map_slots [i] = slot_ctrl;
			int row = i / Params.WORLD_SIZE;
			int col = i % Params.WORLD_SIZE;

			//Set background
			if (row == 0)
			{
				if (col == 0 || col == Params.WORLD_SIZE - 1)
				{
					slot_ctrl.background_icon.sprite = snow1_B_sprite;
					// The right edge reuses the left edge's B sprite, mirrored horizontally by a
					// -1 x scale.
					if (col == Params.WORLD_SIZE - 1)
						slot_ctrl.background_icon.gameObject.transform.localScale = new Vector3 (-1, 1, 1);
				} else
				{
					slot_ctrl.background_icon.sprite = snow1_A_sprite;
				}
				// Snow rows pass the A deco in the fourth place, where every other band passes its
				// B deco; row and column go through to setDeco unchanged.
				slot_ctrl.setDeco (snow1_A_deco, snow1_B_deco, snow1_A_deco, snow1_A_deco, row, col);
			} else if (row == 1)
			{
				if (col == 0 || col == Params.WORLD_SIZE - 1)
				{
					slot_ctrl.background_icon.sprite = snow2_B_sprite;
					if (col == Params.WORLD_SIZE - 1)
						slot_ctrl.background_icon.gameObject.transform.localScale = new Vector3 (-1, 1, 1);
				} else
				{
					slot_ctrl.background_icon.sprite = snow2_A_sprite;
				}
				slot_ctrl.setDeco (snow2_A_deco, snow2_B_deco, snow2_A_deco, snow2_A_deco, row, col);
			} else if (row == 2 || row == 3)
			{
				if (col == 0 || col == Params.WORLD_SIZE - 1)
				{
					slot_ctrl.background_icon.sprite = forest1_B_sprite;
					if (col == Params.WORLD_SIZE - 1)
						slot_ctrl.background_icon.gameObject.transform.localScale = new Vector3 (-1, 1, 1);
				} else
				{
					slot_ctrl.background_icon.sprite = forest1_A_sprite;
				}
				slot_ctrl.setDeco (forest1_A_deco, forest1_B_deco, forest1_A_deco, forest1_B_deco, row, col);
			} else if (row == 4 || row == 5)
			{
				if (col == 0 || col == Params.WORLD_SIZE - 1)
				{
					slot_ctrl.background_icon.sprite = forest2_B_sprite;
					if (col == Params.WORLD_SIZE - 1)
						slot_ctrl.background_icon.gameObject.transform.localScale = new Vector3 (-1, 1, 1);
				} else
				{
					slot_ctrl.background_icon.sprite = forest2_A_sprite;
				}
				slot_ctrl.setDeco (forest2_A_deco, forest2_B_deco, forest2_A_deco, forest2_B_deco, row, col);
			} else if (row == 6 || row == 7)
			{
				if (col == 0 || col == Params.WORLD_SIZE - 1)
				{
					slot_ctrl.background_icon.sprite = forest3_B_sprite;
					if (col == Params.WORLD_SIZE - 1)
						slot_ctrl.background_icon.gameObject.transform.localScale = new Vector3 (-1, 1, 1);
				} else
				{
					slot_ctrl.background_icon.sprite = forest3_A_sprite;
				}
				slot_ctrl.setDeco (forest3_A_deco, forest3_B_deco, forest3_A_deco, forest3_B_deco, row, col);
			} else if (row == 8 || row == 9)
			{
				if (col == 0 || col == Params.WORLD_SIZE - 1)
				{
					slot_ctrl.background_icon.sprite = forest4_B_sprite;
					if (col == Params.WORLD_SIZE - 1)
						slot_ctrl.background_icon.gameObject.transform.localScale = new Vector3 (-1, 1, 1);
				} else
				{
					slot_ctrl.background_icon.sprite = forest4_A_sprite;
				}
				slot_ctrl.setDeco (forest4_A_deco, forest4_B_deco, forest4_A_deco, forest4_B_deco, row, col);
			} else if (row == 10)
			{
				if (col == 0 || col == Params.WORLD_SIZE - 1)
				{
					slot_ctrl.background_icon.sprite = desert1_B_sprite;
					if (col == Params.WORLD_SIZE - 1)
						slot_ctrl.background_icon.gameObject.transform.localScale = new Vector3 (-1, 1, 1);
				} else
				{
					slot_ctrl.background_icon.sprite = desert1_A_sprite;
				}
				slot_ctrl.setDeco (desert1_A_deco, desert1_B_deco, desert1_A_deco, desert1_B_deco, row, col);
			} else if (row == 11)
			{
				if (col == 0 || col == Params.WORLD_SIZE - 1)
				{
					slot_ctrl.background_icon.sprite = desert2_B_sprite;
					if (col == Params.WORLD_SIZE - 1)
						slot_ctrl.background_icon.gameObject.transform.localScale = new Vector3 (-1, 1, 1);
				} else
				{
					slot_ctrl.background_icon.sprite = desert2_A_sprite;
				}
				slot_ctrl.setDeco (desert2_A_deco, desert2_B_deco, desert2_A_deco, desert2_B_deco, row, col);
			}
		}

		// The template is destroyed only after all copies exist; the clones are separate objects
		// and remain.
		Destroy (map_slot_ref);
	}

	/// <summary>
	/// Only a stored discovery value of "1" counts as discovered. The slot is shown or hidden as a
	/// side effect, and id_cell must be a valid index into map_slots.
	/// </summary>
	public bool CheckCell (int id_cell)
	{
		if (AppPlayerPrefs.getValue ("cell_" + id_cell.ToString () + "_discovered", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
		{
			map_slots [id_cell].ShowCell ();
			return true;
		} else
		{
			map_slots [id_cell].HideCell ();
			return false;
		}
	}

	void SetPOI ()
	{
		for (int i = 0; i < runes_id.Length; ++i)
		{
			// A rune site whose runes_<id>_type value is 1, which RunesGUI.ClaimAction writes when
			// the site is claimed, shows its village sprite; any other site shows the rune icon.
			if (AppPlayerPrefs.getValue ("runes_" + runes_id[i].ToString () + "_type", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
			{				
				map_slots [runes_id [i]].setIcon (village_sprites[village_type_runes[i]]);
			} else
			{
				map_slots [runes_id [i]].setIcon (runes_icon);
			}
			
		}
		for (int i = 0; i < harvour_id.Length; ++i)
		{
			map_slots [harvour_id [i]].setIcon (harvour_icon);
			// Harbour buttons are clickable only in HARVOUR or TELEPORT mode and are disabled in
			// every other mode, so the state from an earlier open does not carry over.
			if (map_mode == Mode.HARVOUR || map_mode == Mode.TELEPORT)
			{
				map_slots[harvour_id[i]].location_background.GetComponent<Button> ().enabled = true;	
			}
			else
			{
				map_slots[harvour_id[i]].location_background.GetComponent<Button> ().enabled = false;	
			}
		}
		for (int i = 0; i < temple_id.Length; ++i)
		{
			map_slots [temple_id [i]].setIcon (temple_icon);
		}
		for (int i = 0; i < lake_id.Length; ++i)
		{
			map_slots [lake_id [i]].setIcon (lake_icon);
		}
		for (int i = 0; i < altar_id.Length; ++i)
		{
			map_slots [altar_id [i]].setIcon (altar_icon);
		}
		for (int i = 0; i < volcano_id.Length; ++i)
		{
			map_slots [volcano_id [i]].setIcon (volcano_icon);
		}
		for (int i = 0; i < spaceship_id.Length; ++i)
		{
			// A slot's id equals its array index, so of the five spaceship cells only cell 56 gets
			// an icon.
			if (map_slots [spaceship_id [i]].id == 56)
				map_slots [spaceship_id [i]].setIcon (spaceship_icon);
		}
		for (int i = 0; i < camp_id.Length; ++i)
		{
			map_slots [camp_id [i]].setIcon (camp_icon);
		}
		for (int i = 0; i < village_id.Length; ++i)
		{
			// Cell 114 uses village_sprites[1]; the other village cell uses village_icon.
			if (village_id [i] == 114)
				map_slots [village_id [i]].setIcon (village_sprites[1]);
			else
				map_slots [village_id [i]].setIcon (village_icon);
		}
		for (int i = 0; i < mine_id.Length; ++i)
		{
			map_slots [mine_id [i]].setIcon (mine_icon);
		}
		for (int i = 0; i < windmill_id.Length; ++i)
		{
			map_slots [windmill_id [i]].setIcon (windmill_icon);
		}
		for (int i = 0; i < portal_id.Length; ++i)
		{
			// In PORTAL or TELEPORT mode, portals are clickable and drawn with the selected icon;
			// both the button and the icon are reset in other modes.
			if (map_mode == Mode.PORTAL || map_mode == Mode.TELEPORT)
			{				
				map_slots[portal_id[i]].location_background.GetComponent<Button> ().enabled = true;
				map_slots [portal_id [i]].setIcon (portal_selected_icon);
			}
			else
			{
				map_slots[portal_id[i]].location_background.GetComponent<Button> ().enabled = false;
				map_slots [portal_id [i]].setIcon (portal_icon);
			}
		}
	}

	/// <summary>
	/// Returns true when the cell is in the runes, harbour, temple, camp, village, mine or
	/// spaceship list, found by linear scan. Portal, lake, altar, volcano and windmill cells are
	/// not counted, and all five spaceship cells count even though SetPOI draws only one.
	/// </summary>
	public bool isHabited (int id_cell)
	{
		for (int i = 0; i < runes_id.Length; ++i)
		{
			if (runes_id [i] == id_cell)
				return true;
		}
		for (int i = 0; i < harvour_id.Length; ++i)
		{
			if (harvour_id [i] == id_cell)
				return true;
		}
		for (int i = 0; i < temple_id.Length; ++i)
		{
			if (temple_id [i] == id_cell)
				return true;
		}
		for (int i = 0; i < camp_id.Length; ++i)
		{
			if (camp_id [i] == id_cell)
				return true;
		}
		for (int i = 0; i < village_id.Length; ++i)
		{
			if (village_id [i] == id_cell)
				return true;
		}
		for (int i = 0; i < mine_id.Length; ++i)
		{
			if (mine_id [i] == id_cell)
				return true;
		}
		for (int i = 0; i < spaceship_id.Length; ++i)
		{
			if (spaceship_id [i] == id_cell)
				return true;
		}
		return false;
	}

}
