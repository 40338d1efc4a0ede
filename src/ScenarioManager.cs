/*
 * Drives the one world cell that is loaded at a time: it reads the cell's data through
 * DataActivity, builds a tile object and a MapNav node for every index, and then turns taps into
 * walking, combat, interaction and tool edits. The cell data arrays (h, water_level, structure,
 * vegetation, rocks, harvest and the rest), the nodes array of tile objects and the inherited grid
 * all share one index per tile, and selectedNode marks the tile the character stands on. Moves
 * between cells go through ChangeWait and preloadCell, then loadCell and defineMap, with
 * entry_point deciding where the character appears. Each tool action runs as a coroutine that
 * waits for the character's animation to end, changes the cell data and the scene, and ends in
 * SaveCellData. SaveCellData also rebuilds the path-blocking links through UpdateInvalidNodes, so
 * paths match the edited terrain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MapNavKit;
using System.IO;
using UnityEngine.EventSystems;

/// <summary>
/// Inherits grid, CreateGrid, Path and Distance from MapNavSquare. grid[i], nodes[i] and every
/// per-tile array in cell use the same index i, so one number names a tile's data, its scene object
/// and its path node.
/// </summary>
public class ScenarioManager : MapNavSquare {

	public GameObject block_prefab, block_water_prefab,empty_block_prefab;
	/// <summary>
	/// Per-biome prefab sets. defineMap points vegetation_prefabs, decoration_prefabs and
	/// rocks_prefabs at one set chosen by the cell's row, so the same saved code picks a different
	/// prefab in each biome.
	/// </summary>
	public GameObject[] vegetation_forest1_prefabs, vegetation_forest2_prefabs, vegetation_forest3_prefabs, vegetation_forest4_prefabs, vegetation_desert_prefabs, vegetation_snow_prefabs, vegetation_dark_prefabs;
	public GameObject[] mushroom_prefabs,plant_prefabs, flower_prefabs, decoration_forest_prefabs, decoration_desert_prefabs, decoration_snow_prefabs, decoration_dark_prefabs, rocks_forest_prefabs, rocks_desert_prefabs, rocks_snow_prefabs, rocks_dark_prefabs, animals_prefabs;
	/// <summary>
	/// Tile GameObjects of the loaded cell, rebuilt by defineMap with size*size slots and indexed
	/// like cell.h.
	/// </summary>
	public GameObject[] nodes;
	public Character character;
	public GameObject dest_point_signal;
	public GameObject output_GO, letter_W_GO, letter_S_GO, letter_N_GO, letter_E_GO, birds, volcanic_rock, no_volcanic_rock;
	public Material tile_mat,tile_big_mat;
	public CombatManager combat_manager;
	public Transform enemies_parent, animals_parent;
	public Texture forest1_texture, forest2_texture, forest3_texture, forest4_texture, desert_texture, snow1_texture, snow2_texture, dark_texture;
	public GameObject frog;
	public MonsterController enemy_target;
	public AnimalController animal_target;
	public LocationController location_target;
	public MainGUI Main_GUI;
	public PlantGUI Plant_GUI;
	public Material edit_mat;
	public Texture edit_white_texture,edit_blue_texture;
	/// <summary>
	/// Tiles per side of a cell, so nodes and the MapNav grid hold size*size entries.
	/// </summary>
	private int size = Params.CELL_SIZE;
	private List<int> vegetation_nodes = new List<int>();
	public Cell cell;
	/// <summary>
	/// Index of the loaded cell in the world and of the tile the character stands on. Both are
	/// written to AppPlayerPrefs so that Start can resume there.
	/// </summary>
	public int current_cell,current_node;
	/// <summary>
	/// b_change_cell stops a second transition from starting while ChangeWait runs. b_up tells
	/// shovel edit mode whether it raises (true) or lowers tiles.
	/// </summary>
	private bool b_change_cell,b_up=true;
	public bool b_sail;
	/// <summary>
	/// True from preloadCell until the character has been placed on the new cell. ChangeWait polls
	/// it.
	/// </summary>
	private bool b_cell_loading;
	/// <summary>
	/// Where the character appears in the next cell. 0 to 3 name an exit direction (0 west, 1
	/// north, 2 east, 3 south), 1000 means the first exit found, and larger values are a tile
	/// index. -1 leaves the character on the saved current_node.
	/// </summary>
	public int entry_point=-1;
	/// <summary>
	/// Active biome prefab sets. defineMap replaces them as array references.
	/// </summary>
	private GameObject[] vegetation_prefabs = new GameObject[5];
	private GameObject[] decoration_prefabs = new GameObject[2];
	private GameObject[] rocks_prefabs = new GameObject[3];
	/// <summary>
	/// Indices of tiles currently highlighted for a tool. clearEditNodes turns their highlights off
	/// and empties the list.
	/// </summary>
	private List<int> edit_id_nodes= new List<int>();
	private GameObject mushroom,herb_plant;
	/// <summary>
	/// Seconds since the loaded cell was last saved. It is used to advance the timers of growing
	/// crops.
	/// </summary>
	public int time_passed;
	public bool b_birds;
	public bool b_edit_mode;
	private bool b_structure_mode;
	private string structure_type;
	public Camera cam;
	private List<GameObject> markedObjects = new List<GameObject>();
	/// <summary>
	/// MapNav nodes the character may not walk onto, rebuilt by UpdateInvalidNodes from rocks,
	/// water and blocking structures.
	/// </summary>
	private List<MapNavNode> invalidNodes = new List<MapNavNode>();
	/// <summary>
	/// Path marker objects named "Marker &lt;tile index&gt;". markers[0] is the next step the
	/// character walks to.
	/// </summary>
	public List<GameObject> markers = new List<GameObject>();
	public GameObject pathMarkerFab;
	/// <summary>
	/// selectedNode is the tile the character stands on and the start of each path. altSelectedNode
	/// is the tapped destination.
	/// </summary>
	public MapNavNode selectedNode, altSelectedNode;

	/// <summary>
	/// Time of the last press, so a release within 0.2 s counts as a tap.
	/// </summary>
	private float ini_time;
	/// <summary>
	/// Set when the destination is an interactable structure. NextNode then stops one tile short
	/// and interacts instead of stepping onto it.
	/// </summary>
	private bool dest_interactable;
	/// <summary>
	/// When one of these flags is set, a tap writes the matching item into the tapped tile's data
	/// and saves the cell.
	/// </summary>
	private bool b_add_rock, b_add_tree, b_add_decoration, b_add_structure, b_add_water;
	private List<MapNavNode> path;

	/// <summary>
	/// On the first run the saved position is seeded with cell 56 and node 35; later runs read both
	/// values back. If Cell55.xml is not yet in persistentDataPath, the initial data files are
	/// copied first and init waits for that copy.
	/// </summary>
	void Start () {
		// A stored "0" marks the first run, and recording "1" below ends it.
		if (AppPlayerPrefs.getValue("first_init_scenario", AppPlayerPrefs.PARAM_TYPE.INT) == "0"){
			AppPlayerPrefs.recordValue("current_cell", "56", AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("current_node", "35", AppPlayerPrefs.PARAM_TYPE.INT);
			current_cell = 56;
			current_node = 35;
			AppPlayerPrefs.recordValue("first_init_scenario","1", AppPlayerPrefs.PARAM_TYPE.INT);
		}else{
			current_cell = int.Parse(AppPlayerPrefs.getValue("current_cell", AppPlayerPrefs.PARAM_TYPE.INT));
			current_node = int.Parse(AppPlayerPrefs.getValue("current_node", AppPlayerPrefs.PARAM_TYPE.INT));
		}

		Debug.Log("current_cell " + current_cell);
		Debug.Log("current_node " + current_node);

		// The presence of Cell55.xml decides whether the initial copy has already happened.
		FileInfo info = new FileInfo(Application.persistentDataPath + "/Cell55.xml"); 
		if(info.Exists){
			init();
		}else{
			// Loading waits for the copy to finish, polled through num_files in WaitCopyIniFiles.
			DataActivity.getInstance().copyIniFiles();
			StartCoroutine(WaitCopyIniFiles());
		}
	}

	/// <summary>
	/// Hides the destination signal and starts loading the saved cell.
	/// </summary>
	private void init(){
		dest_point_signal.SetActive(false);
		preloadCell(current_cell);
	}

	/// <summary>
	/// Polls once per frame until DataActivity reports no files left to copy, then loads the cell.
	/// </summary>
	IEnumerator WaitCopyIniFiles(){
		while(DataActivity.getInstance().num_files > 0){
			yield return new WaitForEndOfFrame();
		}
		init();
	}

	/// <summary>
	/// Moves one cell east. This is refused until the map_tuto pref is set, and leaving cell 52
	/// also needs the magic staff selected. The outgoing cell is saved before current_cell changes,
	/// and entry 0 makes the character appear at the west exit of the new cell.
	/// </summary>
	public void cellRight(){
		if(AppPlayerPrefs.getValue("map_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			MainActivity.getInstance().TypeTextMessage(Language.Get("not_ready_to_explore", "Mun_dialog"),Params.TALK.ANGRY);
			return;
		}
		if (current_cell == 52){
			if(MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.MAGIC_STAFF) {
				MainActivity.getInstance().TypeTextMessage(Language.Get("can_pass", "Mun_dialog"),Params.TALK.NORMAL);
			}else{
				MainActivity.getInstance().TypeTextMessage(Language.Get("not_pass", "Mun_dialog"),Params.TALK.EXCLAMATION);
				return;
			}
		}
		// The b_change_cell check drops repeated presses while a transition runs, so the cell
		// index moves one step per transition.
		if (!b_change_cell){
			SaveCellData();
			current_cell++;
			// entry_point is assigned after StartCoroutine but still in time, because ChangeWait
			// reads it only through preloadCell after its 0.6 s wait.
			StartCoroutine(ChangeWait());
			entry_point = 0;

			// Taking the first eastward exit also completes the direction tutorial.
			if(AppPlayerPrefs.getValue("direction_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
				AppPlayerPrefs.recordValue("direction_tuto","1", AppPlayerPrefs.PARAM_TYPE.INT);
			}
		}
	}

	/// <summary>
	/// Moves one cell west. This is refused until the stairs tutorial pref is set, and leaving cell
	/// 54 needs the magic staff. The character enters at the east exit (entry 2).
	/// </summary>
	public void cellLeft(){
		if(AppPlayerPrefs.getValue("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
			MainActivity.getInstance().TypeTextMessage(Language.Get("not_ready_to_explore", "Mun_dialog"),Params.TALK.ANGRY);
			return;
		}
		if (current_cell == 54){
			if(MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.MAGIC_STAFF) {
				MainActivity.getInstance().TypeTextMessage(Language.Get("can_pass", "Mun_dialog"),Params.TALK.NORMAL);
			}else{
				MainActivity.getInstance().TypeTextMessage(Language.Get("not_pass", "Mun_dialog"),Params.TALK.EXCLAMATION);
				return;
			}
		}
		if (!b_change_cell){
			SaveCellData();
			current_cell--;
			StartCoroutine(ChangeWait());
			entry_point = 2;
		}
	}

	/// <summary>
	/// Moves one row up by subtracting WORLD_SIZE, because cell ids run row by row. Entry 3 places
	/// the character at the south exit. No tutorial or staff check applies to this direction.
	/// </summary>
	public void cellUp(){
		if (!b_change_cell){
			SaveCellData();
			current_cell -= Params.WORLD_SIZE;
			StartCoroutine(ChangeWait());
			entry_point = 3;
		}
	}
	
	/// <summary>
	/// Moves one row down. Leaving cell 41 needs the magic staff, and entry 1 places the character
	/// at the north exit.
	/// </summary>
	public void cellDown(){
		if (current_cell == 41){
			if(MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.MAGIC_STAFF) {
				MainActivity.getInstance().TypeTextMessage(Language.Get("can_pass", "Mun_dialog"),Params.TALK.NORMAL);
			}else{
				MainActivity.getInstance().TypeTextMessage(Language.Get("not_pass", "Mun_dialog"),Params.TALK.EXCLAMATION);
				return;
			}
		}
		if (!b_change_cell){
			SaveCellData();
			current_cell += Params.WORLD_SIZE;
			StartCoroutine(ChangeWait());
			entry_point = 1;
		}
	}

	/// <summary>
	/// Runs one cell transition at a time. The flag is set before the first yield, so a call made
	/// while a transition runs does nothing. The sequence is: fade, stop the fight theme, wait 0.6
	/// s, load the cell, poll until loading ends, then halt the character and save current_cell.
	/// </summary>
	IEnumerator ChangeWait(){
		if (!b_change_cell) {
			b_change_cell = true;
			Visor3DActivity.getInstance().Fade();
			if (SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme)) {
				SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Fight_theme, false);
			}
			yield return new WaitForSeconds(0.6f);
			MainActivity.getInstance().HideTutoArrow();
			preloadCell(current_cell);
			// Polls every frame. b_cell_loading is cleared by waitForLoadCell or
			// waitForCopyOneCell once the character is placed.
			while (b_cell_loading) {
				yield return new WaitForEndOfFrame();
			}
			// stopCharacter runs after placement, so path markers left from the old cell are
			// cleared and the character idles.
			stopCharacter();
			// Only current_cell is saved here. current_node is saved where the character is placed
			// on an exit or entry tile.
			AppPlayerPrefs.recordValue("current_cell", current_cell.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
			b_change_cell = false;
		}
	}

	/// <summary>
	/// Teleports to cell_dest, cell 56 by default. b_death skips the glow and the teleport
	/// animation.
	/// </summary>
	public void Teleport(int cell_dest = 56, bool b_death = false){
		StartCoroutine(TeleportWait(cell_dest,b_death));
	}

	/// <summary>
	/// Unless b_death is set, waits 1 s plus any dialogue still typing, then shows the transporter
	/// glow and the TELEPORTING action for 1.5 s before switching cells.
	/// </summary>
	IEnumerator TeleportWait(int cell_dest,bool b_death = false){
		if (!b_death) {
			yield return new WaitForSeconds(1f);
			while (MainActivity.getInstance().Main_GUI.b_typing_text) {
				yield return new WaitForEndOfFrame();
			}
			character.transporter_glow.SetActive(true);
			character.ChangeActionTo(Character.action.TELEPORTING);
			yield return new WaitForSeconds(1.5f);
		}
		// Each known destination maps to a tile index above 3, which defineMap uses to place the
		// character. Any other cell gets 1000, meaning the first exit found there. For example,
		// Teleport(39) puts the character on tile 8.
		current_cell = cell_dest;
		if (cell_dest == 56) {
			entry_point = 36;
		} else if (cell_dest == 11) {
			entry_point = 36;
		} else if (cell_dest == 39) {
			entry_point = 8;
		} else if (cell_dest == 69) {
			entry_point = 21;
		} else if (cell_dest == 87) {
			entry_point = 20;
		} else if (cell_dest == 113) {
			entry_point = 25;
		} else {
			entry_point = 1000;
		}

		StartCoroutine(ChangeWait());
		// The glow is switched off on a fixed 3.5 s timer that starts with ChangeWait, not when
		// loading completes.
		yield return new WaitForSeconds(3.5f);
		character.transporter_glow.SetActive(false);
	}

	/// <summary>
	/// Moves the character by boat to cell_dest, hiding the character model for the trip.
	/// </summary>
	public void Sail(int cell_dest = 56){
		StartCoroutine(SailWait(cell_dest));
	}

	/// <summary>
	/// b_sail stays true from departure until 1 s after the cell switch starts. Destinations
	/// without a listed tile keep the previous entry_point.
	/// </summary>
	IEnumerator SailWait(int cell_dest){
		b_sail = true;
		character.character_GO.SetActive(false);
		yield return new WaitForSeconds(2f);
		current_cell = cell_dest;
		if (cell_dest == 56) {
			entry_point = 36;
		} else if (cell_dest == 5) {
			entry_point = 61;
		} else if (cell_dest == 36) {
			entry_point = 19;
		} else if (cell_dest == 119) {
			entry_point = 44;
		} else if (cell_dest == 134) {
			entry_point = 26;
		}
		StartCoroutine(ChangeWait());
		yield return new WaitForSeconds(1f);
		character.character_GO.SetActive(true);
		b_sail = false;
	}

	/// <summary>
	/// Loads cell id_cell, first fetching a fresh copy when its XML is missing or no longer than
	/// 8800 bytes. The character's BoxCollider stays disabled, and b_cell_loading stays true, until
	/// one of the two coroutines has positioned the character.
	/// </summary>
	public void preloadCell(int id_cell){
		character.GetComponent<BoxCollider>().enabled = false;
		b_cell_loading = true;
		FileInfo info = new FileInfo(Application.persistentDataPath + "/Cell"+id_cell+".xml"); 
		Debug.Log("Cell" + id_cell + ".xml  length" + (info.Exists ? info.Length : 0));
		if(info.Exists && info.Length > 8800){
			loadCell(id_cell);
			// defineMap has already updated current_node from entry_point, so this node is the
			// arrival tile.
			selectedNode = grid[current_node];
			StartCoroutine(waitForLoadCell());
		}else{
			// copyOneCell runs alongside; waitForCopyOneCell polls copying_file before loading.
			DataActivity.getInstance().copyOneCell(id_cell);
			StartCoroutine(waitForCopyOneCell(id_cell));
		}
	}

	/// <summary>
	/// Waits one frame before moving the character onto selectedNode, then clears the loading flag
	/// and re-enables the collider.
	/// </summary>
	IEnumerator waitForLoadCell(){
		yield return new WaitForEndOfFrame();
		character.transform.position = selectedNode.position;
		b_cell_loading = false;
		character.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Waits while DataActivity is copying, with an extra frame before and after, then loads the
	/// cell and places the character the same way as the direct path.
	/// </summary>
	IEnumerator waitForCopyOneCell(int id_cell){
		yield return new WaitForEndOfFrame();
		while(DataActivity.getInstance().copying_file){
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForEndOfFrame();
		loadCell(id_cell);
		selectedNode = grid[current_node];
		character.transform.position = selectedNode.position;
		b_cell_loading = false;
		character.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// Rebuilds the scene for id_cell in order: refresh edit highlights if edit mode is on, clear
	/// old objects, build the tiles and grid, spawn enemies when the cell allows them, then reset
	/// the camera and climate. Only the first visit to a cell grants experience through
	/// increaseExpPercent(0.05f), recorded in a cell_&lt;id&gt;_discovered pref.
	/// </summary>
	public void loadCell(int id_cell){
		// enableEditMode runs while nodes and selectedNode still describe the outgoing cell.
		// b_edit_mode remains true afterwards.
		if(b_edit_mode){
			enableEditMode();
		}
		clearScenario(id_cell);
		defineMap(id_cell);
		if(cell.b_enemy){
			setEnemies();
		}
		Visor3DActivity.getInstance().resetCamera();
		MainActivity.getInstance().climate.UpdateClimate();
		if (AppPlayerPrefs.getValue("cell_"+id_cell+"_discovered", AppPlayerPrefs.PARAM_TYPE.INT) == "0"){
			Params.increaseExpPercent(0.05f);
			AppPlayerPrefs.recordValue("cell_"+id_cell+"_discovered", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		}
		MainActivity.getInstance().getTemperature();
	}

	/// <summary>
	/// Builds the cell scene from DataActivity.LoadCell. It picks biome prefabs and tile textures
	/// by row, adds the landmark for the cell id, and creates one tile object per index with its
	/// structure, decoration, crop, vegetation, rocks and exit arrow, then builds the MapNav grid.
	/// On uninhabited cells it also places random forageables, and it sets selectedNode and
	/// current_node from entry_point.
	/// </summary>
	void defineMap(int id_cell){
		// Allocates fresh size*size slots. The old tile objects are destroyed by clearScenario,
		// not reused.
		nodes = new GameObject[size * size];
		vegetation_nodes.Clear();
		// cell is the shared data object that later edits modify and SaveCellData writes back.
		cell = DataActivity.getInstance().LoadCell(id_cell);
		// Current Unix seconds minus the saved visit time. For example, a save at 1000 and a load
		// at 4600 give 3600 s, which is later added to each growing crop's timer.
		time_passed = (int)((long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds - cell.last_time_visited);
		Debug.Log("ID_cell" + id_cell + "  Time from last " + Params.getTime(time_passed));
		// Cell ids run row by row, so the row picks the biome: rows 0-1 snow (they differ only in
		// texture), rows 2-3, 4-5, 6-7 and 8-9 the four forest sets, and rows 10-11 desert. The
		// edit highlight texture turns blue only on snow rows.
		int row = id_cell / Params.WORLD_SIZE;
		edit_mat.mainTexture = edit_white_texture;
		if(row < 2){
			vegetation_prefabs = vegetation_snow_prefabs;
			decoration_prefabs = decoration_snow_prefabs;
			rocks_prefabs = rocks_snow_prefabs;
			if(row == 0){
				tile_mat.mainTexture = snow1_texture;
				tile_big_mat.mainTexture = snow1_texture;
			}else{
				tile_mat.mainTexture = snow2_texture;
				tile_big_mat.mainTexture = snow2_texture;
			}
			mushroom = null;
			herb_plant = plant_prefabs[3];
			edit_mat.mainTexture = edit_blue_texture;
		}else if(row == 2 || row == 3){
			vegetation_prefabs = vegetation_forest2_prefabs;
			decoration_prefabs = decoration_forest_prefabs;
			rocks_prefabs = rocks_forest_prefabs;
			tile_mat.mainTexture = forest2_texture;
			tile_big_mat.mainTexture = forest2_texture;
			mushroom = mushroom_prefabs[3];
			herb_plant = plant_prefabs[3];
		}else if(row == 4 || row == 5){
			vegetation_prefabs = vegetation_forest1_prefabs;
			decoration_prefabs = decoration_forest_prefabs;
			rocks_prefabs = rocks_forest_prefabs;
			tile_mat.mainTexture = forest1_texture;
			tile_big_mat.mainTexture = forest1_texture;
			mushroom = mushroom_prefabs[0];
			herb_plant = plant_prefabs[2];
		}else if(row == 6 || row == 7){
			vegetation_prefabs = vegetation_forest3_prefabs;
			decoration_prefabs = decoration_forest_prefabs;
			rocks_prefabs = rocks_forest_prefabs;
			tile_mat.mainTexture = forest3_texture;
			tile_big_mat.mainTexture = forest3_texture;
			mushroom = mushroom_prefabs[2];
			herb_plant = plant_prefabs[1];
		}else if(row == 8 || row == 9){
			vegetation_prefabs = vegetation_forest4_prefabs;
			decoration_prefabs = decoration_forest_prefabs;
			rocks_prefabs = rocks_forest_prefabs;
			tile_mat.mainTexture = forest4_texture;
			tile_big_mat.mainTexture = forest4_texture;
			mushroom = mushroom_prefabs[1];
			herb_plant = plant_prefabs[0];
		}else if(row == 10 || row == 11){
			vegetation_prefabs = vegetation_desert_prefabs;
			decoration_prefabs = decoration_desert_prefabs;
			rocks_prefabs = rocks_desert_prefabs;
			tile_mat.mainTexture = desert_texture;
			tile_big_mat.mainTexture = desert_texture;
			// rocks_prefabs refers to the rocks_desert_prefabs array itself here, so this write
			// changes slot 0 of that inspector array. Every desert cell therefore sets the slot:
			// the volcanic rock in cell 127 and the normal rock elsewhere.
			if(current_cell == 127){
				rocks_prefabs[0] = volcanic_rock;
			}else{
				rocks_prefabs[0] = no_volcanic_rock;
			}
			herb_plant = plant_prefabs[0];
			mushroom = null;
			herb_plant = null;
		}
		// Cells 52, 53, 54 and 41, and cell 71 once the current_quest_82 pref is not "0", override
		// the row biome with the dark set and grow no mushroom or herb.
		if(id_cell == 52 || id_cell == 53 || id_cell == 54 || id_cell == 41 || (id_cell == 71 && AppPlayerPrefs.getValue("current_quest_82", AppPlayerPrefs.PARAM_TYPE.INT) != "0")){
			vegetation_prefabs = vegetation_dark_prefabs;
			decoration_prefabs = decoration_dark_prefabs;
			rocks_prefabs = rocks_dark_prefabs;
			tile_mat.mainTexture = dark_texture;
			tile_big_mat.mainTexture = dark_texture;
			mushroom = null;
			herb_plant = null;
		}

		// Each listed cell id spawns its fixed landmark from a template and parents it to this
		// object, so clearScenario removes it on the next load. enter_block_id is the tile the
		// character must reach to use the landmark. Update routes a tap on the landmark to that
		// tile, or interacts at once if the character already stands there.
		if(cell.id == 56){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship"));
			new_GO.transform.SetParent(transform);
			GameObject new_GO2 = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Transporter"));
			new_GO2.transform.SetParent(transform);
			GameObject new_GO3 = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Radar"));
			new_GO3.transform.SetParent(transform);
			QuestActivity.getInstance().CheckCondition("RADAR");
		}else if(cell.id == 10){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(-4.95f,0.2f,0f);
			new_GO.transform.localEulerAngles = new Vector3(0f,270f,0f);
			new_GO.GetComponent<LocationController>().enter_block_id = 4;
			// Mine cells also tell Mine_GUI which mine is current.
			MainActivity.getInstance().Mine_GUI.current_mine = 10;
		}else if(cell.id == 15){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(-4f,1.92f,0f);
			new_GO.transform.localEulerAngles = new Vector3(0f,90f,0f);
			new_GO.GetComponent<LocationController>().enter_block_id = 20;
		}else if(cell.id == 26){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(0.08f,2.12f,4.95f);
			new_GO.transform.localEulerAngles = new Vector3(0f,180f,0f);
			new_GO.GetComponent<LocationController>().enter_block_id = 37;
			MainActivity.getInstance().Mine_GUI.current_mine = 26;
		}else if(cell.id == 29){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Windmill3"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 32){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(-2f,2.92f,0f);
			new_GO.transform.localEulerAngles = new Vector3(0f,90f,0f);
			new_GO.GetComponent<LocationController>().enter_block_id = 28;
		}else if(cell.id == 37){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(-8.44f,1.08f,3.44f);
			new_GO.transform.localEulerAngles = new Vector3(0f,76f,0f);
			new_GO.GetComponent<LocationController>().enter_block_id = 7;
		}else if(cell.id == 53){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(0.5f,0.05f,-8.59f);
			new_GO.GetComponent<LocationController>().enter_block_id = 24;
		}else if(cell.id == 58){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
			new_GO.transform.SetParent(transform);
			// Shows a tutorial arrow over the camp while first_merchant is still "0" and quest 58
			// is at phase 3 or later.
			if(AppPlayerPrefs.getValue("first_merchant", AppPlayerPrefs.PARAM_TYPE.INT) == "0" && int.Parse(AppPlayerPrefs.getValue("current_quest_58", AppPlayerPrefs.PARAM_TYPE.INT)) >= 3){
				MainActivity.getInstance().ShowTutoArrow(new_GO.transform.position + new Vector3(0f,2f,0f));
			}
		}else if(cell.id == 61){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(0f,0.92f,0f);
			new_GO.transform.localEulerAngles = new Vector3(0f,270f,0f);
			new_GO.GetComponent<LocationController>().enter_block_id = 36;
		}else if(cell.id == 70){
			// The orb appears only while quest 71 has a phase above 0, the first portal is still
			// off and no SPHERE is carried.
			if(int.Parse(AppPlayerPrefs.getValue("current_quest_71_phase", AppPlayerPrefs.PARAM_TYPE.INT)) > 0 && AppPlayerPrefs.getValue("first_portal_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "0" && ItemsActivity.getInstance().getInventoryNumObject("SPHERE") == 0){
				GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ORB"));
				new_GO.transform.SetParent(transform);
			}
		}else if(cell.id == 71){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_village"));
			new_GO.transform.SetParent(transform);
			if(AppPlayerPrefs.getValue("well_first_time", AppPlayerPrefs.PARAM_TYPE.INT) == "0"){
				MainActivity.getInstance().ShowTutoArrow(new Vector3(-4f,4.13f,-1.95f));
			}
		}else if(cell.id == 75){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(-4.2f,2.1f,-3f);
			new_GO.transform.localEulerAngles = Vector3.zero;
			new_GO.GetComponent<LocationController>().enter_block_id = 20;
			MainActivity.getInstance().Mine_GUI.current_mine = 75;
		}else if(cell.id == 85){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Windmill1"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 87){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp_hunter"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 82){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp_miner"));
			new_GO.transform.SetParent(transform);
			MainActivity.getInstance().Mine_GUI.current_mine = 82;
		}else if(cell.id == 89){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(0.5f,0.05f,3.45f);
			new_GO.GetComponent<LocationController>().enter_block_id = 30;
		}else if(cell.id == 95){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(-4f,0.92f,2f);
			new_GO.transform.localEulerAngles = new Vector3(0f,0f,0f);
			new_GO.GetComponent<LocationController>().enter_block_id = 21;
		}else if(cell.id == 112){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Windmill2"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 114){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_village_farmer"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 123){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_temple"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 125){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Mine"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(4.08f,1.1f,5f);
			new_GO.transform.localEulerAngles = new Vector3(0f,180f,0f);
			new_GO.GetComponent<LocationController>().enter_block_id = 53;
			MainActivity.getInstance().Mine_GUI.current_mine = 125;
		}else if(cell.id == 130){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Spaceship_fragment"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(-0.4f,-1f,6.63f);
			new_GO.transform.localEulerAngles = new Vector3(0f,187f,0f);
			new_GO.GetComponent<LocationController>().enter_block_id = 47;
		}else if(cell.id == 139){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_camp"));
			new_GO.transform.SetParent(transform);
			new_GO.transform.localPosition = new Vector3(0f,1.92f,2f);
			new_GO.transform.localEulerAngles = new Vector3(0f,90f,0f);
			new_GO.GetComponent<LocationController>().enter_block_id = 37;
		}else if(cell.id == 27){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_temple2"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 22){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_temple3"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 5){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 119){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers2"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 36){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers3"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 134){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_fishers4"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 127){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Volcano"));
			new_GO.transform.SetParent(transform);
		}else if(cell.id == 33 || cell.id == 97){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Altar"));
			new_GO.transform.SetParent(transform);
			if(cell.id == 97){
				new_GO.transform.localPosition = new Vector3(-4.98f,11.5f,-4.31f);
				new_GO.GetComponent<LocationController>().enter_block_id = 29;
			}
		}else if(cell.id == 1 || cell.id == 19 || cell.id == 105 || cell.id == 42 || cell.id == 84 || cell.id == 121 || cell.id == 64){
			GameObject new_GO = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("ANK_runes"));
			new_GO.transform.SetParent(transform);
			// Rune stones whose runes_<id>_type pref is "1" refresh their runes through
			// UpdateRunes.
			if(AppPlayerPrefs.getValue("runes_"+cell.id + "_type", AppPlayerPrefs.PARAM_TYPE.INT) == "1"){
				new_GO.GetComponent<LocationController>().UpdateRunes();
			}
			if(cell.id == 105){
				new_GO.transform.localPosition = new Vector3(1.64f,1.5f,1f);
				new_GO.transform.localEulerAngles = new Vector3(0f,-90f,0f);
				new_GO.GetComponent<LocationController>().enter_block_id = 37;
			}else if(cell.id == 42){
				new_GO.transform.localPosition = new Vector3(-0.73f,1.5f,3.5f);
				new_GO.transform.localEulerAngles = new Vector3(0f,180f,0f);
				new_GO.GetComponent<LocationController>().enter_block_id = 29;
			}else if(cell.id == 84){
				new_GO.transform.localPosition = new Vector3(5.73f,2.42f,-7.16f);
				new_GO.transform.localEulerAngles = new Vector3(0f,270f,0f);
				new_GO.GetComponent<LocationController>().enter_block_id = 48;
			}else if(cell.id == 121){
				new_GO.transform.localPosition = new Vector3(-1f,3.46f,1.22f);
				new_GO.transform.localEulerAngles = new Vector3(0f,180f,0f);
				new_GO.GetComponent<LocationController>().enter_block_id = 28;
			}else if(cell.id == 1){
				new_GO.transform.localPosition = new Vector3(1f,-0.5f,0.44f);
				new_GO.transform.localEulerAngles = new Vector3(0f,0f,0f);
				new_GO.GetComponent<LocationController>().enter_block_id = 37;
			}else if(cell.id == 19){
				new_GO.transform.localPosition = new Vector3(1.41f,2.42f,-3.28f);
				new_GO.transform.localEulerAngles = new Vector3(0f,270f,0f);
				new_GO.GetComponent<LocationController>().enter_block_id = 35;
			}else if(cell.id == 64){
				new_GO.transform.localPosition = new Vector3(3.12f,1.5f,5.58f);
				new_GO.transform.localEulerAngles = new Vector3(0f,180f,0f);
				new_GO.GetComponent<LocationController>().enter_block_id = 54;
			}
		}
		// Creates one tile object per index. Tile i sits at x = (i / SIZE) * 2 - SIZE and z = (i %
		// SIZE) * 2 - SIZE, at height h. For example, with SIZE 8, i = 19 gives x = 2*2-8 = -4 and
		// z = 3*2-8 = -2.
		for (int i = 0; i < cell.h.Length; i++){
			GameObject new_block = null;
			if (cell.h[i] != -1){
				if(!cell.isWaterBlock(i)){
					// Gaps (h -1) and bridge tiles (codes 9-16) get an empty block, water tiles
					// get a water block, and all other tiles get a ground block with its height
					// tile set.
					if(cell.structure[i] < 9 || cell.structure[i] > 16){
						new_block = Instantiate(block_prefab);
						new_block.transform.SetParent(transform);
						new_block.transform.position = new Vector3(i / cell.SIZE * 2 - cell.SIZE, cell.h[i], i % cell.SIZE * 2 - cell.SIZE);
						new_block.GetComponent<BlockController>().id = i;
						new_block.GetComponent<BlockController>().setHeightTile();
					}else{
						new_block = Instantiate(empty_block_prefab);
						new_block.transform.SetParent(transform);
						new_block.transform.position = new Vector3(i / cell.SIZE * 2 - cell.SIZE, cell.h[i], i % cell.SIZE * 2 - cell.SIZE);
						new_block.GetComponent<BlockController>().id = i;
					}
				}else{
					new_block = Instantiate(block_water_prefab);
					new_block.transform.SetParent(transform);
					// Water blocks sit 0.2 below water_level, not at h.
					new_block.transform.position = new Vector3(i / cell.SIZE * 2 - cell.SIZE, cell.water_level[i] - 0.2f, i % cell.SIZE * 2 - cell.SIZE);
					new_block.GetComponent<BlockController>().id = i;
				}
			}else{
				new_block = Instantiate(empty_block_prefab);
				new_block.transform.SetParent(transform);
				new_block.transform.position = new Vector3(i / cell.SIZE * 2 - cell.SIZE, cell.h[i], i % cell.SIZE * 2 - cell.SIZE);
				new_block.GetComponent<BlockController>().id = i;
			}
			// Structures
			if (cell.structure[i] != -1){
				// enableStructure is called for every code other than -1, including fence codes
				// above 10000.
				new_block.GetComponent<BlockController>().enableStructure(cell.structure[i]);
				// A bridge over water belongs to a block placed at water_level - 0.2, so it is
				// lifted by h - water_level + 0.2 to reach the tile height. For example, h 2 and
				// water_level 1 put the block at 0.8 and lift the bridge by 1.2.
				if(cell.isWaterBlock(i) && cell.structure[i] > 8 && cell.structure[i] < 17){
					Debug.Log("Height " + cell.h[i] + " Water level " + cell.water_level[i]);
					new_block.GetComponent<BlockController>().new_structure.transform.localPosition += new Vector3(0f,cell.h[i] - cell.water_level[i] + 0.2f,0f);
				}
			}
			// Decoration
			if (cell.decoration[i] != -1 && cell.h[i] != -1 && !cell.isWaterBlock(i)){
				GameObject new_child = Instantiate(decoration_prefabs[cell.decoration[i]]);
				new_child.transform.SetParent(new_block.transform);
				new_child.transform.localPosition = Vector3.zero;
				new_child.transform.Rotate(new Vector3(0f, UnityEngine.Random.Range(0, 4) * 90, 0f));
			}
			// Harvest
			if (cell.harvest[i] != -1 && cell.h[i] != -1 && !cell.isWaterBlock(i)){
				if(cell.harvest[i] != 0){
					cell.harvest_time[i] += time_passed;
					new_block.GetComponent<BlockController>().enableHarvest(cell.harvest[i],cell.harvest_time[i]);
				}
				new_block.GetComponent<BlockController>().enableCultivate();
			}
			// Vegetation
			SetVegetation(new_block.transform, i);
			// Rocks
			SetRocks(new_block.transform, i);
			// Outputs
			if (cell.checkOutput(i)){
				GameObject new_path = Instantiate(output_GO);
				new_path.transform.SetParent(new_block.transform);
				new_path.transform.localPosition = new Vector3(0f, 0.25f, 0f);
				int dir = cell.getOutPutDirection(i);
				if(dir == 0){
					new_path.name = "left";
					new_path.transform.localEulerAngles = new Vector3(90f,0f, 0f);
					new_path.transform.position -= transform.right;
					GameObject new_letter = Instantiate(letter_W_GO);
					new_letter.transform.SetParent(new_block.transform);
					new_letter.transform.localPosition = new Vector3(-1f, 0.65f, 0f);
				}else if(dir == 1){
					new_path.name = "up";
					new_path.transform.localEulerAngles = new Vector3(90f, 90f, 0f);
					new_path.transform.position += transform.forward;
					GameObject new_letter = Instantiate(letter_N_GO);
					new_letter.transform.SetParent(new_block.transform);
					new_letter.transform.localPosition = new Vector3(0f, 0.65f, 1f);
				}else if(dir == 2){
					new_path.name = "right";
					new_path.transform.localEulerAngles = new Vector3(90f, 180f, 0f);
					new_path.transform.position += transform.right;
					GameObject new_letter = Instantiate(letter_E_GO);
					new_letter.transform.SetParent(new_block.transform);
					new_letter.transform.localPosition = new Vector3(1f, 0.65f, 0f);
				}else{
					new_path.name = "down";
					new_path.transform.localEulerAngles = new Vector3(90f, -90f, 0f);
					new_path.transform.position -= transform.forward;
					GameObject new_letter = Instantiate(letter_S_GO);
					new_letter.transform.SetParent(new_block.transform);
					new_letter.transform.localPosition = new Vector3(0f, 0.65f, -1f);
				}
				// ExitController receives the side name and the tile index of this exit.
				new_path.GetComponent<ExitController>().direction = new_path.name;
				new_path.GetComponent<ExitController>().cell_id = i;

				// Arriving through a side puts the character on the exit that faces the way it
				// came. For example, after cellRight, entry 0 matches the west exit.
				if(entry_point == dir && entry_point < 4){
					character.transform.position = new_block.transform.position;
					selectedNode = grid[i];
					current_node = i;
					AppPlayerPrefs.recordValue("current_node",current_node.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
				}

				// For entry 1000 the first exit in index order wins. entry_point is overwritten
				// with that exit's direction, so later exits no longer match this branch.
				if(entry_point == 1000 && cell.checkOutput(i)){
					entry_point = cell.getOutPutDirection(i);
					character.transform.position = new_block.transform.position;
					selectedNode = grid[i];
					current_node = i;
					AppPlayerPrefs.recordValue("current_node",current_node.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
				}
			}
			nodes[i] = new_block;
			if(new_block != null){
				new_block.name = "Tile " + i;
			}else{
				nodes[i] = null;
			}
		}
		// CreateGrid builds the MapNav grid from the finished tile objects, one node per index.
		CreateGrid(nodes, size);
		// Water tiles take their node height from cell.h instead of from the lowered water block,
		// so paths and bridges use the terrain height.
		for (int i = 0; i < nodes.Length; i++){
			if(cell.isWaterBlock(i)){
				grid[i].localPosition = new Vector3(grid[i].localPosition.x,cell.h[i],grid[i].localPosition.z);
			}
		}
		SetWaterfalls();
		// Animals are spawned one frame later by WaitForSetAnimals.
		StartCoroutine(WaitForSetAnimals());

		// Forageables appear only on cells that Map_GUI does not mark as inhabited, and they are
		// not written to cell data, so they are rolled anew on each visit. A mushroom needs a
		// 0..water draw above 0.3 and a 1-in-4 roll, or rain and a 1-in-2 roll. A herb needs a
		// 0..lushness draw above 0.3 and a 1-in-3 roll; when that fails, a flower has a 1-in-5
		// chance.
		if(!MainActivity.getInstance().Map_GUI.isHabited(current_cell)){
			if ((UnityEngine.Random.Range(0f, cell.water) > 0.3f && mushroom!= null && (UnityEngine.Random.Range(0, 4) == 0)) || (MainActivity.getInstance().climate.b_rain && UnityEngine.Random.Range(0, 2) == 0 && mushroom!= null)){
				MapNavNode valid_node = getValidNode();
				if (valid_node != null){
					GameObject new_child = Instantiate(mushroom);
					new_child.transform.SetParent(nodes[valid_node.idx].transform);
					new_child.transform.localPosition = Vector3.zero;
					new_child.transform.Rotate(new Vector3(0f, UnityEngine.Random.Range(0, 4) * 90, 0f));
					new_child.name = "Mushroom";
				}
			}
			if ((UnityEngine.Random.Range(0f, cell.lushness) > 0.3f && herb_plant!= null && (UnityEngine.Random.Range(0, 3) == 0))){
				MapNavNode valid_node = getValidNode();
				if (valid_node != null){
					GameObject new_child = Instantiate(herb_plant);
					new_child.transform.SetParent(nodes[valid_node.idx].transform);
					new_child.transform.localPosition = Vector3.zero;
					new_child.transform.Rotate(new Vector3(0f, UnityEngine.Random.Range(0, 4) * 90, 0f));
					new_child.name = "Herb";
				}
			}else if(UnityEngine.Random.Range(0, 5) == 0){
				MapNavNode valid_node = getValidNode();
				if (valid_node != null){
					GameObject new_child = Instantiate(flower_prefabs[UnityEngine.Random.Range(0, flower_prefabs.Length)]);
					new_child.transform.SetParent(nodes[valid_node.idx].transform);
					new_child.transform.localPosition = Vector3.zero;
					new_child.name = "Flower";
				}
			}
			// Frogs
			if(current_cell == 50 || current_cell == 77 || current_cell == 43){
				if(UnityEngine.Random.Range(0,3) == 0){
					MapNavNode valid_node = getValidNode();
					if (valid_node != null){
						GameObject new_child = Instantiate(frog);
						new_child.transform.SetParent(nodes[valid_node.idx].transform);
						new_child.transform.localPosition = Vector3.zero;
						new_child.name = "Frog";
					}
				}
			}
		}
		// Final placement. An exit entry selects the node stored in cell.outputs for that
		// direction (outputs is indexed 0 to 3 like entry_point). A tile entry above 3 also moves
		// the character there and saves current_node.
		if(entry_point >= 0 && entry_point <= 3){
			selectedNode = grid[cell.outputs[entry_point]];
		}else if(entry_point > 3){
			character.transform.position = nodes[entry_point].transform.position;
			selectedNode = grid[entry_point];
			current_node = entry_point;
			AppPlayerPrefs.recordValue("current_node",current_node.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		}
		MainActivity.getInstance().UpdateNightAfraid();
		QuestActivity.getInstance().CheckQuest(current_cell);
		QuestActivity.getInstance().CheckLocationCondition();
		QuestActivity.getInstance().checkQuestEnemies();
	}

	/// <summary>
	/// The rock code packs prefab and facing: code / 4 picks the prefab and code % 4 the
	/// quarter-turn. For example, 9 gives prefab 2 turned 90 degrees. -1 means no rock.
	/// </summary>
	public void SetRocks(Transform node, int id){
		if (cell.rocks[id] != -1){
			GameObject new_child = Instantiate(rocks_prefabs[cell.rocks[id]/4]);
			new_child.transform.SetParent(node);
			new_child.transform.localPosition = Vector3.zero;
			new_child.transform.Rotate(new Vector3(0f, (cell.rocks[id]%4)*90, 0f));
			new_child.name = "Rocks";
		}
	}

	/// <summary>
	/// Counts tiles of the given structure type. Fences count per side instead, reading digits 1 to
	/// 4 of the five-digit fence code, so 10110 counts 2. Other types count one per tile.
	/// </summary>
	public int getNumStructures(Params.Structure structure){
		int num = 0;
		for (int i = 0; i < cell.structure.Length; i++){
			if(Params.getStructureType(cell.structure[i]) == structure){
				if(structure  == Params.Structure.FENCE){
					string bit_code = cell.structure[i].ToString();
					if(bit_code[1] == '1'){
						num++;
					}
					if(bit_code[2] == '1'){
						num++;
					}
					if(bit_code[3] == '1'){
						num++;
					}
					if(bit_code[4] == '1'){
						num++;
					}
				}else{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Counts tilled or planted fields, meaning harvest 0 or above.
	/// </summary>
	public int getNumFields(){
		int num = 0;
		for (int i = 0; i < cell.harvest.Length; i++){
			if(cell.harvest[i] > -1){
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Codes below 12 pack prefab and facing like rocks (code / 4 and code % 4), so 7 is prefab 1
	/// at 270 degrees. Codes of 12 and up pick prefab code - 12, unrotated, and name it Flower.
	/// b_anim grows the new object from half size with a 0.6 s spring tween.
	/// </summary>
	public void SetVegetation(Transform node, int id, bool b_anim = false){
		if (cell.vegetation[id] != -1){
			GameObject new_child;
			if(cell.vegetation[id] < 12){
				new_child = Instantiate(vegetation_prefabs[cell.vegetation[id]/4]);
				new_child.transform.SetParent(node);
				new_child.transform.localPosition = Vector3.zero;
				new_child.transform.Rotate(new Vector3(0f, (cell.vegetation[id]%4)*90, 0f));
				new_child.name = "Vegetation";
			}else{
				new_child = Instantiate(vegetation_prefabs[cell.vegetation[id]-12]);
				new_child.transform.SetParent(node);
				new_child.transform.localPosition = Vector3.zero;
				new_child.name = "Flower";
			}

			if(b_anim){
				new_child.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				LeanTween.scale(new_child, new Vector3(1f,1f,1f), 0.6f).setEase( LeanTweenType.easeSpring );
			}
		}
	}

	/// <summary>
	/// Runs one frame after defineMap. Birds show with a 1-in-5 chance in daylight without rain on
	/// rows 2 to 8, with a further 1-in-3 chance of a feather on a free tile. Each stored animal of
	/// the cell spawns on its last_block or, when that is -1, on a random free tile found in up to
	/// 11 getValidNode calls.
	/// </summary>
	IEnumerator WaitForSetAnimals(){
		yield return new WaitForEndOfFrame();
		List<Animal> animals = AnimalActivity.getInstance().getAnimals(cell.id);
		int row = current_cell / Params.WORLD_SIZE;
		if(UnityEngine.Random.Range(0, 5) == 0 && MainActivity.getInstance().climate.b_day && !MainActivity.getInstance().climate.b_rain && row > 1 &&  row < 9){
			b_birds = true;
			if(UnityEngine.Random.Range(0, 3) == 0){
				MapNavNode valid_node = getValidNode();
				if (valid_node != null){
					GameObject new_feather = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Feather"));
					new_feather.transform.SetParent(nodes[valid_node.idx].transform);
					new_feather.transform.localPosition = new Vector3(0, 0.65f, 0);
					new_feather.transform.Rotate(new Vector3(0f, 0, 0f));
					new_feather.name = "Feather";
				}
			}
		}else{
			b_birds = false;
		}
		birds.SetActive(b_birds);
		for (int i = 0; i < animals.Count; i++){
			GameObject new_animal = Instantiate(animals_prefabs[(int)animals[i].type]);
			new_animal.transform.SetParent(animals_parent);
			// last_block -1 means the animal has no stored tile yet.
			int id_node = animals[i].last_block;
			if(id_node == -1){
				MapNavNode valid_node = getValidNode();
				int while_cnt = 0;
				while(valid_node == null && while_cnt < 10){
					valid_node = getValidNode();
					while_cnt++;
				}
				// With no free tile found the animal is not placed in this visit.
				if(valid_node == null){
					Destroy(new_animal);
					continue;
				}
				id_node = valid_node.idx;
			}
			// The chosen tile is stored on the Animal record, so later loads place the animal
			// there again.
			animals[i].last_block = id_node;
			new_animal.transform.localPosition = nodes[id_node].transform.position;
			new_animal.GetComponent<AnimalController>().current_block_id = id_node;
			new_animal.GetComponent<AnimalController>().animal_ref = animals[i];
		}
	}

	/// <summary>
	/// For each water tile, turns on the waterfall of every side whose neighbour is a gap (h -1) or
	/// water with a lower level. The modulo and division checks keep left and right inside the row
	/// and down and up inside the grid. The sides are waterfall1 left (i-1), waterfall3 right
	/// (i+1), waterfall4 down (i-SIZE) and waterfall2 up (i+SIZE).
	/// </summary>
	public void SetWaterfalls(){
		for (int i = 0; i < cell.h.Length; i++){
			if(cell.isWaterBlock(i)){
				// Left
				if (i%Params.CELL_SIZE != 0){
					if((i - 1 > 0 && cell.h[i-1] == -1) || (cell.isWaterBlock(i-1) && cell.isWaterBlock(i) && cell.water_level[i-1] < cell.water_level[i])){
						nodes[i].GetComponent<BlockController>().waterfall1.SetActive(true);
					}
				}
				// Right
				if ((i+1) % Params.CELL_SIZE != 0){
					if((i+1 < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.h[i+1] == -1) || (cell.isWaterBlock(i+1) && cell.isWaterBlock(i) && cell.water_level[i+1] < cell.water_level[i])){
						nodes[i].GetComponent<BlockController>().waterfall3.SetActive(true);
					}
				}
				// Down
				if (i/Params.CELL_SIZE != 0){
					if((i - Params.CELL_SIZE > 0 && cell.h[i - Params.CELL_SIZE] == -1) || (cell.isWaterBlock(i - Params.CELL_SIZE) && cell.isWaterBlock(i) && cell.water_level[i - Params.CELL_SIZE] < cell.water_level[i])){
						nodes[i].GetComponent<BlockController>().waterfall4.SetActive(true);
					}
				}

				// Up
				if (i/Params.CELL_SIZE != (Params.CELL_SIZE-1)){
					if((i + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.h[i + Params.CELL_SIZE] == -1) || (cell.isWaterBlock(i + Params.CELL_SIZE) && cell.isWaterBlock(i) && cell.water_level[i + Params.CELL_SIZE] < cell.water_level[i])){
						nodes[i].GetComponent<BlockController>().waterfall2.SetActive(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Skips cells that MonsterActivity reports as safe, and cell 57 until quest 58 reaches phase
	/// 4. The region comes from the row, as in defineMap, with FOREST for any other row. One enemy
	/// goes on a random free tile. In cells 37, 89, 130 and 53, while their boss is undefeated,
	/// tile 36 is used when no free tile is found.
	/// </summary>
	public void setEnemies(){
		if(!MonsterActivity.getInstance().checkSafeCell(current_cell)){
			if(current_cell == 57 && int.Parse(AppPlayerPrefs.getValue("current_quest_58", AppPlayerPrefs.PARAM_TYPE.INT)) < 4){
				return;
			}
			Params.region _region = Params.region.FOREST;
			int row = cell.id/Params.WORLD_SIZE;
			if (row == 0){
				_region = Params.region.ICE;
			}else if(row == 1){
				_region = Params.region.SNOW_MOUNTAIN;
			}else if(row == 2 || row == 3){
				_region = Params.region.DARK_FOREST;
			}else if(row == 4 || row == 5){
				_region = Params.region.FOREST;
			}else if(row == 6 || row == 7){
				_region = Params.region.YELLOW_FOREST;
			}else if(row == 8 || row == 9){
				_region = Params.region.PLAINS;
			}else if(row == 10 || row == 11){
				_region = Params.region.DESERT;
			}
			MapNavNode new_block = getValidNode();
			List<int> enemy_pos = new List<int>();
			if(new_block != null || (current_cell == 37 && AppPlayerPrefs.getValue("boss3_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0") || (current_cell == 89 && AppPlayerPrefs.getValue("boss1_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0") || (current_cell == 130 && AppPlayerPrefs.getValue("boss2_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0") || (current_cell == 53 && AppPlayerPrefs.getValue("boss4_defeat", AppPlayerPrefs.PARAM_TYPE.INT) == "0")){
				if(new_block == null){
					new_block = grid[36];
				}
				enemy_pos.Add(new_block.idx);
				// Enemies stand 0.1 above the tile position, and CombatManager also receives the
				// tile index.
				combat_manager.setEnemies(_region,new_block.position + new Vector3(0f,0.1f,0f),new_block.idx);
			}
			int lv = ItemsActivity.getInstance().getStatusParam("LEVEL");
			// At level 10 and again at level 20, a 1-in-2 roll adds another enemy outside the four
			// boss cells, skipping a tile already listed in enemy_pos.
			if(lv >= 10 && UnityEngine.Random.Range(0,2) == 0 && current_cell != 37 && current_cell != 89 && current_cell != 130 && current_cell != 53){
				new_block = getValidNode();
				if(new_block != null && !enemy_pos.Contains(new_block.idx)){
					enemy_pos.Add(new_block.idx);
					combat_manager.setEnemies(_region,new_block.position + new Vector3(0f,0.1f,0f), new_block.idx);
				}
			}
			if(lv >= 20 && UnityEngine.Random.Range(0,2) == 0 && current_cell != 37 && current_cell != 89 && current_cell != 130 && current_cell != 53){
				new_block = getValidNode();
				if(new_block != null && !enemy_pos.Contains(new_block.idx)){
					combat_manager.setEnemies(_region,new_block.position + new Vector3(0f,0.1f,0f), new_block.idx);
				}
			}
		}
	}

	/// <summary>
	/// Tries up to 10 random tiles and returns the first free one: ground present, no vegetation,
	/// rocks, structure or water, not an exit and not the character's tile. It returns null when
	/// all 10 picks fail, so callers check for null.
	/// </summary>
	public MapNavNode getValidNode(){
		bool found = false;
		for(int i = 10; (!found && i > 0 ); i--){
			MapNavNode new_block = grid[UnityEngine.Random.Range(0, grid.Length)];
			if(new_block.h != -1 && cell.vegetation[new_block.idx] == -1 && cell.rocks[new_block.idx] == -1 && cell.structure[new_block.idx] == -1 && cell.water_level[new_block.idx] == -1 && !cell.checkOutput(new_block.idx) && new_block.idx != current_node){
				found = true;
				return new_block;
			}
		}
		return null;
	}

	/// <summary>
	/// Destroys everything parented to this object except the Dest_point signal, then all enemies.
	/// Animals are destroyed too, except those following the character: they save their position
	/// for next_id_cell and are kept.
	/// </summary>
	private void clearScenario(int next_id_cell){
		foreach (Transform child in transform){
			if(child.name != "Dest_point"){
				Destroy(child.gameObject);
			}
		}
		foreach(Transform child in combat_manager.enemies_parent) {
			Destroy(child.gameObject);
        }
		foreach(Transform child in  animals_parent) {
			if(child.GetComponent<AnimalController>()){
				if(child.GetComponent<AnimalController>().animal_action != AnimalController.action.FOLLOW){
					Destroy(child.gameObject);
				}else{
					child.GetComponent<AnimalController>().SavePosition(next_id_cell);
				}
			}else{
				Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// If a path marker lies nearer the character than the tile of selectedNode, selectedNode snaps
	/// to that marker's tile, parsed from "Marker &lt;idx&gt;". This way, a stop partway through a
	/// step leaves the logical tile where the character actually is.
	/// </summary>
	public void stopCharacter(){
		if(markers.Count >= 1){
			float dist = Vector3.Distance(character.transform.position,nodes[selectedNode.idx].transform.position);
			for(int i =0; i < markers.Count; i++){
				// Each closer marker shrinks dist, so the nearest marker wins.
				if(Vector3.Distance(character.transform.position,markers[i].transform.position) < dist){
					Debug.Log("Position correction!");
					string name = markers[i].name.Replace("Marker ", string.Empty);
					selectedNode = grid[int.Parse(name)];
					current_node = selectedNode.idx;
					dist = Vector3.Distance(character.transform.position,nodes[selectedNode.idx].transform.position);
				}
			}
		}
		// Only the list is emptied. The marker objects stay under PathMarkers until GeneratePath
		// destroys them.
		markers.Clear();
		dest_point_signal.SetActive(false);
		// Idle4 plays unless the character reports itself blocked; dest_point is cleared either
		// way.
		if (!character.IsBlocked()){
			character.anim.CrossFade("Idle4");
		}
		character.dest_point = null;
	}

	/// <summary>
	/// Leaves edit and structure modes. It stops walking, restores camera distance 40 when zoom is
	/// enabled, removes tile highlights and hides the fence edit block on the current tile.
	/// </summary>
	public void disableModes(){
		stopCharacter();
		b_edit_mode = false;
		b_structure_mode = false;
		if (Visor3DActivity.getInstance().b_zoom_enable){
			Visor3DActivity.getInstance().desiredDistance = 40f;
		}
		clearEditNodes();
		if(nodes[selectedNode.idx].GetComponent<BlockController>().editBlock_GO != null){
			nodes[selectedNode.idx].GetComponent<BlockController>().editBlock_GO.SetActive(false);
		}
	}

	/// <summary>
	/// Shovel edit mode. _b_up chooses raising or lowering, then the reachable tiles are
	/// highlighted and the camera moves in to distance 20.
	/// </summary>
	public void enableEditMode(bool _b_up = true){
		disableModes();
		b_up = _b_up;
		ShowEditNodes();
		b_edit_mode = true;
		Visor3DActivity.getInstance().desiredDistance = 20f;
	}

	/// <summary>
	/// Maps the structure to a placement rule and highlights tiles for it. structure_type stays set
	/// so WaitEndBuild can decide what to write. Wells and tables use the campfire rule; fences use
	/// the per-side edit block of the current tile.
	/// </summary>
	public void enableStructureMode(Params.Structure structure){
		disableModes();
		string _structure_type = string.Empty;
		if (structure == Params.Structure.WOOD_BRIDGE || structure == Params.Structure.STONE_BRIDGE){
			_structure_type = "bridge";
		}else if(structure == Params.Structure.WOOD_STAIRS || structure == Params.Structure.STONE_STAIRS){
			_structure_type = "stairs";
		}else if(structure == Params.Structure.CAMPFIRE){
			_structure_type = "campfire";
		}else if(structure == Params.Structure.WELL){
			_structure_type = "well";
		}else if(structure == Params.Structure.TABLE){
			_structure_type = "table";
		}else if(structure == Params.Structure.FENCE){
			_structure_type = "fence";
		}
		structure_type = _structure_type;
		if(_structure_type == "stairs"){
			showStairsNodes();
		}else if(_structure_type == "bridge"){
			showBridgeNodes();
		}else if(_structure_type == "campfire"){
			showCampfireNodes();
		}else if(_structure_type == "well"){
			showCampfireNodes();
		}else if(_structure_type == "table"){
			showCampfireNodes();
		}else if(_structure_type == "fence"){
			showFenceNodes();
		}
		b_structure_mode = true;
		Visor3DActivity.getInstance().desiredDistance = 20f;
	}

	/// <summary>
	/// Turns off the fence edit block on the current tile and the highlight on each listed tile,
	/// checking that a BlockController exists first, then empties the list.
	/// </summary>
	private void clearEditNodes(){
		nodes[selectedNode.idx].GetComponent<BlockController>().disableEditBlock();
		for(int i = 0; i < edit_id_nodes.Count; i++){
			if(nodes[edit_id_nodes[i]].GetComponent<BlockController>()){
				nodes[edit_id_nodes[i]].GetComponent<BlockController>().disableEdit();
			}
		}
		edit_id_nodes.Clear();
	}

	/// <summary>
	/// Highlights the tiles the shovel may change. The current tile qualifies when
	/// checkNodeStructures allows it. Side neighbours qualify when they are ground, not water, less
	/// than 2 levels apart and kept within heights 0 to 4. Raising offers only neighbours no higher
	/// than the current tile, lowering only those no lower. For example, at height 2 raising offers
	/// neighbours at 1 or 2, and lowering offers 2 or 3.
	/// </summary>
	private void ShowEditNodes(){
		clearEditNodes();
		int current_height = cell.h[selectedNode.idx];
		if(checkNodeStructures(selectedNode.idx)){
			if((!b_up && current_height > 0) || (b_up && current_height < 4)){
				nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx);
			}
		}
		// (idx + 1) % CELL_SIZE != 0 stops a right neighbour from wrapping to the next row. The
		// left check uses idx % CELL_SIZE the same way.
		if(selectedNode.idx + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && cell.h[selectedNode.idx + 1] != -1 &&  Mathf.Abs(cell.h[selectedNode.idx + 1] - current_height) < 2 ){
			if((!b_up && cell.h[selectedNode.idx + 1] > 0) || (b_up && cell.h[selectedNode.idx + 1] < 4)){
				if((b_up && current_height >= cell.h[selectedNode.idx + 1]) || (!b_up && cell.h[selectedNode.idx + 1] >= current_height) ){
					if(checkNodeStructures(selectedNode.idx + 1) && !cell.isWaterBlock(selectedNode.idx + 1)){
						nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx + 1);
					}
				}
			}
		}
		if(selectedNode.idx -  1 >= 0 && selectedNode.idx % Params.CELL_SIZE != 0 && cell.h[selectedNode.idx - 1] != -1 && Mathf.Abs(cell.h[selectedNode.idx - 1] - current_height) < 2 ){
			if((!b_up && cell.h[selectedNode.idx - 1] > 0) || (b_up && cell.h[selectedNode.idx - 1] < 4)){
				if((b_up && current_height >= cell.h[selectedNode.idx - 1]) || (!b_up && cell.h[selectedNode.idx - 1] >= current_height) ){
					if(checkNodeStructures(selectedNode.idx - 1)  && !cell.isWaterBlock(selectedNode.idx - 1)){
						nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx - 1);
					}
				}
			}
		}
		if(selectedNode.idx + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.h[selectedNode.idx + Params.CELL_SIZE] != -1 && Mathf.Abs(cell.h[selectedNode.idx + Params.CELL_SIZE] - current_height) < 2 ){
			if((!b_up && cell.h[selectedNode.idx + Params.CELL_SIZE] > 0) || (b_up && cell.h[selectedNode.idx + Params.CELL_SIZE] < 4)){
				if((b_up && current_height >= cell.h[selectedNode.idx + Params.CELL_SIZE]) || (!b_up && cell.h[selectedNode.idx + Params.CELL_SIZE] >= current_height) ){
					if(checkNodeStructures(selectedNode.idx + Params.CELL_SIZE)  && !cell.isWaterBlock(selectedNode.idx + Params.CELL_SIZE)){
						nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
					}
				}
			}
		}
		if(selectedNode.idx - Params.CELL_SIZE >= 0 && cell.h[selectedNode.idx - Params.CELL_SIZE] != -1 && Mathf.Abs(cell.h[selectedNode.idx - Params.CELL_SIZE] - current_height) < 2 ){
			if((!b_up && cell.h[selectedNode.idx - Params.CELL_SIZE] > 0) || (b_up && cell.h[selectedNode.idx - Params.CELL_SIZE] < 4)){
				if((b_up && current_height >= cell.h[selectedNode.idx - Params.CELL_SIZE]) || (!b_up && cell.h[selectedNode.idx - Params.CELL_SIZE] >= current_height) ){
					if(checkNodeStructures(selectedNode.idx - Params.CELL_SIZE)  && !cell.isWaterBlock(selectedNode.idx - Params.CELL_SIZE)){
						nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
						edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
					}
				}
			}
		}
	}

	/// <summary>
	/// Highlights side neighbours holding rocks at the same height as the current tile. The current
	/// tile itself is not offered.
	/// </summary>
	public void showRocksNodes(){
		clearEditNodes();
		if(selectedNode.idx + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && cell.rocks[selectedNode.idx + 1] != -1 && cell.h[selectedNode.idx + 1] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx + 1);
		}
		if(selectedNode.idx - 1 >= 0 && selectedNode.idx % Params.CELL_SIZE != 0 && cell.rocks[selectedNode.idx - 1] != -1 && cell.h[selectedNode.idx - 1] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx - 1);
		}
		if(selectedNode.idx + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.rocks[selectedNode.idx + Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx + Params.CELL_SIZE] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
		}
		if(selectedNode.idx - Params.CELL_SIZE >= 0 && cell.rocks[selectedNode.idx - Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx - Params.CELL_SIZE] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
		}
	}

	/// <summary>
	/// Highlights side neighbours where a campfire, well or table can stand: checkForValidBlock
	/// passes, the height matches, and the tile has no vegetation and no field.
	/// </summary>
	public void showCampfireNodes(){
		clearEditNodes();
		if(selectedNode.idx + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && checkForValidBlock(selectedNode.idx + 1) && cell.h[selectedNode.idx + 1] == cell.h[selectedNode.idx] && cell.vegetation[selectedNode.idx + 1] == -1 &&  cell.harvest[selectedNode.idx + 1] == -1){
			nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx + 1);
		}
		if(selectedNode.idx - 1 >= 0 && selectedNode.idx % Params.CELL_SIZE != 0 && checkForValidBlock(selectedNode.idx - 1) && cell.h[selectedNode.idx - 1] == cell.h[selectedNode.idx] && cell.vegetation[selectedNode.idx - 1] == -1 &&  cell.harvest[selectedNode.idx - 1] == -1){
			nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx - 1);
		}
		if(selectedNode.idx + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && checkForValidBlock(selectedNode.idx + Params.CELL_SIZE) && cell.h[selectedNode.idx + Params.CELL_SIZE] == cell.h[selectedNode.idx] && cell.vegetation[selectedNode.idx + Params.CELL_SIZE] == -1 &&  cell.harvest[selectedNode.idx + Params.CELL_SIZE] == -1){
			nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
		}
		if(selectedNode.idx - Params.CELL_SIZE >= 0 && checkForValidBlock(selectedNode.idx - Params.CELL_SIZE) && cell.h[selectedNode.idx - Params.CELL_SIZE] == cell.h[selectedNode.idx] && cell.vegetation[selectedNode.idx - Params.CELL_SIZE] == -1 &&  cell.harvest[selectedNode.idx - Params.CELL_SIZE] == -1){
			nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
		}
	}

	/// <summary>
	/// Fences are placed per side of the current tile through its edit block, whose EditSide
	/// children Update handles.
	/// </summary>
	public void showFenceNodes(){
		nodes[selectedNode.idx].GetComponent<BlockController>().enableEditBlock();
	}

	/// <summary>
	/// Offers the current tile and same-height side neighbours for tilling when they pass
	/// checkForValidBlock, have water beside them (checkWaterBlocks) and carry no vegetation or
	/// decoration. A structure is allowed only if it is a fence, meaning a code above 10000.
	/// </summary>
	public void showCultivateNodes(){
		clearEditNodes();
		if(checkForValidBlock(selectedNode.idx) && checkWaterBlocks(selectedNode.idx) && cell.vegetation[selectedNode.idx] == -1 && cell.decoration[selectedNode.idx] == -1){
			if(cell.structure[selectedNode.idx] == -1 || cell.structure[selectedNode.idx] > 10000){
				nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx);
			}
		}
		if(selectedNode.idx + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && checkForValidBlock(selectedNode.idx + 1) && cell.h[selectedNode.idx + 1] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx + 1) && cell.vegetation[selectedNode.idx + 1] == -1 && cell.decoration[selectedNode.idx + 1] == -1){
			if(cell.structure[selectedNode.idx + 1] == -1 || cell.structure[selectedNode.idx + 1] > 10000){
				nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx + 1);
			}
		}
		if(selectedNode.idx - 1 >= 0 && selectedNode.idx % Params.CELL_SIZE != 0 && checkForValidBlock(selectedNode.idx - 1) && cell.h[selectedNode.idx - 1] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx - 1) && cell.vegetation[selectedNode.idx - 1] == -1 && cell.decoration[selectedNode.idx - 1] == -1){
			if(cell.structure[selectedNode.idx - 1] == -1 || cell.structure[selectedNode.idx - 1] > 10000){
				nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx - 1);
			}
		}
		if(selectedNode.idx + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && checkForValidBlock(selectedNode.idx + Params.CELL_SIZE) && cell.h[selectedNode.idx + Params.CELL_SIZE] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx + Params.CELL_SIZE) && cell.vegetation[selectedNode.idx + Params.CELL_SIZE] == -1 && cell.decoration[selectedNode.idx + Params.CELL_SIZE] == -1){
			if(cell.structure[selectedNode.idx + Params.CELL_SIZE] == -1 || cell.structure[selectedNode.idx + Params.CELL_SIZE] > 10000){
				nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
			}
		}
		if(selectedNode.idx - Params.CELL_SIZE >= 0 && checkForValidBlock(selectedNode.idx - Params.CELL_SIZE) && cell.h[selectedNode.idx - Params.CELL_SIZE] == cell.h[selectedNode.idx] && checkWaterBlocks(selectedNode.idx - Params.CELL_SIZE) && cell.vegetation[selectedNode.idx - Params.CELL_SIZE] == -1 && cell.decoration[selectedNode.idx - Params.CELL_SIZE] == -1){
			if(cell.structure[selectedNode.idx - Params.CELL_SIZE] == -1 || cell.structure[selectedNode.idx - Params.CELL_SIZE] > 10000){
				nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
				edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
			}
		}
	}

	/// <summary>
	/// Returns true when any side neighbour supplies water. That is a water tile whose level equals
	/// this tile's height, a well (18) at the same height, or, for a tile at height 0, a gap (h
	/// -1). For example, a tile at height 1 beside water at level 1 qualifies, but beside water at
	/// level 0 it does not.
	/// </summary>
	public bool checkWaterBlocks(int id_node){
		// Right
		if(id_node + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (id_node + 1) % Params.CELL_SIZE != 0){
			if((cell.isWaterBlock(id_node + 1) && cell.h[id_node] == cell.water_level[id_node + 1]) || (cell.structure[id_node + 1] == 18 && cell.h[id_node] == cell.h[id_node + 1])){
				return true;
			}
		}
		if(id_node + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (id_node + 1) % Params.CELL_SIZE != 0 && cell.h[id_node] == 0 && cell.h[id_node + 1] == -1){
			return true;
		}

		// Left
		if(id_node - 1 >= 0 && id_node % Params.CELL_SIZE != 0){
			if((cell.isWaterBlock(id_node - 1) && cell.h[id_node] == cell.water_level[id_node - 1]) || (cell.structure[id_node - 1] == 18 && cell.h[id_node] == cell.h[id_node - 1])){
				return true;
			}
		}
		if(id_node - 1 >= 0 && id_node % Params.CELL_SIZE != 0 && cell.h[id_node] == 0 && cell.h[id_node - 1] == -1){
			return true;
		}

		// Up
		if(id_node + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE)){
			if((cell.isWaterBlock(id_node + Params.CELL_SIZE) && cell.h[id_node] == cell.water_level[id_node + Params.CELL_SIZE]) || (cell.structure[id_node + Params.CELL_SIZE] == 18 && cell.h[id_node] == cell.h[id_node + Params.CELL_SIZE])){
				return true;
			}
		}
		if(id_node + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && (id_node + Params.CELL_SIZE) % Params.CELL_SIZE != 0 && cell.h[id_node] == 0 && cell.h[id_node + Params.CELL_SIZE] == -1){
			return true;
		}

		// Down
		if(id_node - Params.CELL_SIZE >= 0){
			if((cell.isWaterBlock(id_node - Params.CELL_SIZE) && cell.h[id_node] == cell.water_level[id_node - Params.CELL_SIZE]) || (cell.structure[id_node - Params.CELL_SIZE] == 18 && cell.h[id_node] == cell.h[id_node - Params.CELL_SIZE])){
				return true;
			}
		}
		if(id_node - Params.CELL_SIZE >= 0 && id_node % Params.CELL_SIZE != 0 && cell.h[id_node] == 0 && cell.h[id_node - Params.CELL_SIZE] == -1){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Offers the current tile and same-height side neighbours that hold vegetation.
	/// </summary>
	public void showVegetationNodes(){
		clearEditNodes();
		if(cell.vegetation[selectedNode.idx] != -1){
			nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx);
		}
		if(selectedNode.idx + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && cell.vegetation[selectedNode.idx + 1] != -1 && cell.h[selectedNode.idx + 1] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx + 1);
		}
		if(selectedNode.idx - 1 >= 0 && selectedNode.idx % Params.CELL_SIZE != 0 && cell.vegetation[selectedNode.idx - 1] != -1 && cell.h[selectedNode.idx - 1] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx - 1);
		}
		if(selectedNode.idx + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.vegetation[selectedNode.idx + Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx + Params.CELL_SIZE] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
		}
		if(selectedNode.idx - Params.CELL_SIZE >= 0 && cell.vegetation[selectedNode.idx - Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx - Params.CELL_SIZE] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
		}
	}

	/// <summary>
	/// Offers tilled empty fields (harvest 0) on the current tile and on same-height side
	/// neighbours, for planting.
	/// </summary>
	public void showHarvestNodes(){
		clearEditNodes();
		if(cell.harvest[selectedNode.idx] == 0){
			nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx);
		}
		if(selectedNode.idx + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && cell.harvest[selectedNode.idx + 1] == 0 && cell.h[selectedNode.idx + 1] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx + 1);
		}
		if(selectedNode.idx - 1 >= 0 && selectedNode.idx % Params.CELL_SIZE != 0 && cell.harvest[selectedNode.idx - 1] == 0 && cell.h[selectedNode.idx - 1] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx - 1);
		}
		if(selectedNode.idx + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.harvest[selectedNode.idx + Params.CELL_SIZE] == 0 && cell.h[selectedNode.idx + Params.CELL_SIZE] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
		}
		if(selectedNode.idx - Params.CELL_SIZE >= 0 && cell.harvest[selectedNode.idx - Params.CELL_SIZE] == 0 && cell.h[selectedNode.idx - Params.CELL_SIZE] == cell.h[selectedNode.idx]){
			nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
		}
	}

	/// <summary>
	/// Structures 21, 23 to 25, 98 and 99 are never offered for destruction.
	/// </summary>
	private bool checkProtectedStructures(int idx){
		if(cell.structure[idx] == 21 || cell.structure[idx] == 98 || cell.structure[idx] == 99 || (cell.structure[idx] >= 23 && cell.structure[idx] <= 25)){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Offers structures on the current tile and on side neighbours no more than one level below
	/// it. Higher neighbours pass the height test.
	/// </summary>
	public void showStructureNodes(){
		clearEditNodes();
		if(cell.structure[selectedNode.idx] != -1 && !checkProtectedStructures(selectedNode.idx)){
			nodes[selectedNode.idx].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx);
		}
		if(selectedNode.idx + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && cell.structure[selectedNode.idx + 1] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx + 1] <= 1 && !checkProtectedStructures(selectedNode.idx + 1)){
			nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx + 1);
		}
		if(selectedNode.idx - 1 >= 0 && selectedNode.idx % Params.CELL_SIZE != 0 && cell.structure[selectedNode.idx - 1] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx - 1] <= 1 && !checkProtectedStructures(selectedNode.idx - 1)){
			nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx - 1);
		}
		if(selectedNode.idx + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.structure[selectedNode.idx + Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx + Params.CELL_SIZE] <= 1 && !checkProtectedStructures(selectedNode.idx + Params.CELL_SIZE)){
			nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
		}
		if(selectedNode.idx - Params.CELL_SIZE >= 0 && cell.structure[selectedNode.idx - Params.CELL_SIZE] != -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx - Params.CELL_SIZE] <= 1 && !checkProtectedStructures(selectedNode.idx - Params.CELL_SIZE)){
			nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
			edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
		}
	}

	/// <summary>
	/// Returns false when the tile holds a structure or a side neighbour is tied to it. That means
	/// 9 or 10 on a left or right neighbour, 11 or 12 on an up or down neighbour, or any neighbour
	/// structure whose link from this tile has data 0. ShowEditNodes uses this so such tiles keep
	/// their height.
	/// </summary>
	private bool checkNodeStructures(int id_node){
		if(cell.structure[id_node] != -1){
			return false;
		}else{
			if(id_node + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.structure[id_node + 1] != -1){
				if(cell.structure[id_node + 1] == 9 || cell.structure[id_node + 1] == 10 || (grid[id_node].GetLinkData(id_node + 1) != null && grid[id_node].GetLinkData(id_node + 1).data == 0)){
					return false;
				}
			}
			if(id_node - 1 >= 0 && cell.structure[id_node - 1] != -1){
				if(cell.structure[id_node - 1] == 9 || cell.structure[id_node - 1] == 10 || (grid[id_node].GetLinkData(id_node - 1) != null && grid[id_node].GetLinkData(id_node - 1).data == 0)){
					return false;
				}
			}
			if(id_node + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.structure[id_node + Params.CELL_SIZE] != -1){
				if(cell.structure[id_node + Params.CELL_SIZE] == 11 || cell.structure[id_node + Params.CELL_SIZE] == 12 || (grid[id_node].GetLinkData(id_node + Params.CELL_SIZE) != null && grid[id_node].GetLinkData(id_node + Params.CELL_SIZE).data == 0)){
					return false;
				}
			}
			if(id_node - Params.CELL_SIZE >= 0 && cell.structure[id_node - Params.CELL_SIZE] != -1){
				if(cell.structure[id_node - Params.CELL_SIZE] == 11 || cell.structure[id_node - Params.CELL_SIZE] == 12 || (grid[id_node].GetLinkData(id_node - Params.CELL_SIZE) != null && grid[id_node].GetLinkData(id_node - Params.CELL_SIZE).data == 0)){
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Offers side neighbours exactly one level apart that are not water. If the neighbour is
	/// higher, the stair goes on the current tile, so the current tile must be free of structure,
	/// vegetation and field. If it is lower, the stair goes on the neighbour, which must be free
	/// instead. WaitEndBuild places stairs by the same rule.
	/// </summary>
	private void showStairsNodes(){
		clearEditNodes();
		int current_height = cell.h[selectedNode.idx];
		if(selectedNode.idx + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && cell.h[selectedNode.idx + 1] != -1 && Mathf.Abs(cell.h[selectedNode.idx + 1] - current_height) == 1 && !cell.isWaterBlock(selectedNode.idx + 1)){
			if(cell.h[selectedNode.idx + 1] - current_height == 1){
				if(cell.structure[selectedNode.idx] == -1 && cell.vegetation[selectedNode.idx] == -1 &&  cell.harvest[selectedNode.idx] == -1){
					nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(selectedNode.idx + 1);
				}
			}else{
				if(cell.structure[selectedNode.idx + 1] == -1 && cell.vegetation[selectedNode.idx + 1] == -1 &&  cell.harvest[selectedNode.idx + 1] == -1){
					nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(selectedNode.idx + 1);
				}
			}
		}
		if(selectedNode.idx - 1 >= 0 && selectedNode.idx % Params.CELL_SIZE != 0 && cell.h[selectedNode.idx - 1] != -1 && Mathf.Abs(cell.h[selectedNode.idx - 1] - current_height) == 1 && !cell.isWaterBlock(selectedNode.idx - 1)){
			if(cell.h[selectedNode.idx - 1] - current_height == 1){
				if(cell.structure[selectedNode.idx] == -1 && cell.vegetation[selectedNode.idx] == -1 &&  cell.harvest[selectedNode.idx] == -1){
					nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(selectedNode.idx - 1);
				}
			}else{
				if(cell.structure[selectedNode.idx - 1] == -1 && cell.vegetation[selectedNode.idx - 1] == -1 &&  cell.harvest[selectedNode.idx - 1] == -1){
					nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(selectedNode.idx - 1);
				}
			}
		}
		if(selectedNode.idx + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.h[selectedNode.idx + Params.CELL_SIZE] != -1 && Mathf.Abs(cell.h[selectedNode.idx + Params.CELL_SIZE] - current_height) == 1 && !cell.isWaterBlock(selectedNode.idx + Params.CELL_SIZE)){
			if(cell.h[selectedNode.idx + Params.CELL_SIZE] - current_height == 1){
				if(cell.structure[selectedNode.idx] == -1 && cell.vegetation[selectedNode.idx] == -1 &&  cell.harvest[selectedNode.idx] == -1){
					nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
				}
			}else{
				if(cell.structure[selectedNode.idx + Params.CELL_SIZE] == -1 && cell.vegetation[selectedNode.idx + Params.CELL_SIZE] == -1 &&  cell.harvest[selectedNode.idx + Params.CELL_SIZE] == -1){
					nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
				}
			}
		}
		if(selectedNode.idx - Params.CELL_SIZE >= 0 && cell.h[selectedNode.idx - Params.CELL_SIZE] != -1 && Mathf.Abs(cell.h[selectedNode.idx - Params.CELL_SIZE] - current_height) == 1 && !cell.isWaterBlock(selectedNode.idx - Params.CELL_SIZE)){
			if(cell.h[selectedNode.idx - Params.CELL_SIZE] - current_height == 1){
				if(cell.structure[selectedNode.idx] == -1 && cell.vegetation[selectedNode.idx] == -1 &&  cell.harvest[selectedNode.idx] == -1){
					nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
				}
			}else{
				if(cell.structure[selectedNode.idx - Params.CELL_SIZE] == -1 && cell.vegetation[selectedNode.idx - Params.CELL_SIZE] == -1 &&  cell.harvest[selectedNode.idx - Params.CELL_SIZE] == -1){
					nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
					edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
				}
			}
		}
	}

	/// <summary>
	/// Picks one random side and returns that neighbour if it passes checkForValidBlock, has the
	/// same height and has no blocking link (no link, or data 0). Otherwise it returns -1, without
	/// trying the other sides.
	/// </summary>
	public int EnemyCheckForFreeBlock(int id_block){
		int rnd = UnityEngine.Random.Range(0,4);
		if(rnd == 0){
			if(id_block + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (id_block+ 1) % Params.CELL_SIZE != 0 && checkForValidBlock(id_block + 1) && cell.h[id_block] ==  cell.h[id_block + 1]){
				if(grid[id_block].GetLinkData(id_block + 1) == null || grid[id_block].GetLinkData(id_block + 1).data == 0){
					return id_block + 1;
				}
			}
		}else if(rnd == 1){
			if(id_block - 1 > 0 && id_block % Params.CELL_SIZE != 0 && checkForValidBlock(id_block - 1) && cell.h[id_block] ==  cell.h[id_block - 1]){
				if(grid[id_block].GetLinkData(id_block - 1) == null || grid[id_block].GetLinkData(id_block - 1).data == 0){
					return id_block - 1;
				}
			}
		}else if(rnd == 2){
			if(id_block + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && checkForValidBlock(id_block + Params.CELL_SIZE) && cell.h[id_block] ==  cell.h[id_block + Params.CELL_SIZE]){
				if(grid[id_block].GetLinkData(id_block + Params.CELL_SIZE) == null || grid[id_block].GetLinkData(id_block + Params.CELL_SIZE).data == 0){
					return id_block + Params.CELL_SIZE;
				}
			}
		}else if(rnd == 3){
			if(id_block - Params.CELL_SIZE > 0 && checkForValidBlock(id_block - Params.CELL_SIZE) && cell.h[id_block] ==  cell.h[id_block - Params.CELL_SIZE]){
				if(grid[id_block].GetLinkData(id_block - Params.CELL_SIZE) == null || grid[id_block].GetLinkData(id_block - Params.CELL_SIZE).data == 0){
					return id_block - Params.CELL_SIZE;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// A tile is usable when it has ground, no water and no rocks, and either no structure, a
	/// bridge (9-16) or a fence (above 10000).
	/// </summary>
	private bool checkForValidBlock(int id_block){
		if(cell.h[id_block] != -1 && cell.water_level[id_block] == -1 && cell.rocks[id_block] == -1){
			if(cell.structure[id_block] == -1 || (cell.structure[id_block] > 8 && cell.structure[id_block] < 17) || cell.structure[id_block] > 10000){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For each side, a bridge can span the next tile when the tile two steps away exists, is not
	/// water and has the current height. The middle tile must have no structure and be a gap, or
	/// water no higher than the current tile. A gap is lifted to the current height as a preview; a
	/// water tile's highlight is raised by the height difference, so current height 2 over water at
	/// 1 raises it by 1.
	/// </summary>
	private void showBridgeNodes(){
		clearEditNodes();
		int current_height = cell.h[selectedNode.idx];
		if((selectedNode.idx + 2) < (Params.CELL_SIZE * Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx + 2) && (selectedNode.idx + 2) % Params.CELL_SIZE != 0 && cell.structure[selectedNode.idx + 1] == -1){
			if((cell.h[selectedNode.idx + 1] == -1) || (cell.isWaterBlock(selectedNode.idx + 1) && cell.h[selectedNode.idx + 1] <= cell.h[selectedNode.idx])){
				if(cell.h[selectedNode.idx] == cell.h[selectedNode.idx + 2]){
					if(!cell.isWaterBlock(selectedNode.idx + 1)){
						// The gap tile object moves up to the current tile's y, so its highlight
						// shows level with the path.
						nodes[selectedNode.idx + 1].transform.position = new Vector3(nodes[selectedNode.idx + 1].transform.position.x,nodes[selectedNode.idx].transform.position.y,nodes[selectedNode.idx + 1].transform.position.z);
						nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit();
					}else{
						nodes[selectedNode.idx + 1].GetComponent<BlockController>().enableEdit(cell.h[selectedNode.idx] - cell.h[selectedNode.idx + 1]);
					}
					edit_id_nodes.Add(selectedNode.idx + 1);
				}
			}
		}
		if((selectedNode.idx - 2) >= 0 && !cell.isWaterBlock(selectedNode.idx - 2) && (selectedNode.idx - 1) % Params.CELL_SIZE != 0 && cell.structure[selectedNode.idx - 1] == -1){
			if((cell.h[selectedNode.idx - 1] == -1) || (cell.isWaterBlock(selectedNode.idx - 1) && cell.h[selectedNode.idx - 1] <= cell.h[selectedNode.idx])){
				if(cell.h[selectedNode.idx] == cell.h[selectedNode.idx - 2]){
					if(!cell.isWaterBlock(selectedNode.idx - 1)){
						nodes[selectedNode.idx - 1].transform.position = new Vector3(nodes[selectedNode.idx - 1].transform.position.x,nodes[selectedNode.idx].transform.position.y,nodes[selectedNode.idx - 1].transform.position.z);
						nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit();
					}else{
						nodes[selectedNode.idx - 1].GetComponent<BlockController>().enableEdit(cell.h[selectedNode.idx] - cell.h[selectedNode.idx - 1]);
					}
					edit_id_nodes.Add(selectedNode.idx - 1);
				}
			}
		}
		if((selectedNode.idx + Params.CELL_SIZE*2) < (Params.CELL_SIZE * Params.CELL_SIZE) && !cell.isWaterBlock(selectedNode.idx + Params.CELL_SIZE * 2) && cell.structure[selectedNode.idx + Params.CELL_SIZE] == -1){
			if((cell.h[selectedNode.idx + Params.CELL_SIZE] == -1) || (cell.isWaterBlock(selectedNode.idx + Params.CELL_SIZE) && cell.h[selectedNode.idx + Params.CELL_SIZE] <= cell.h[selectedNode.idx])){
				if(cell.h[selectedNode.idx] == cell.h[selectedNode.idx + Params.CELL_SIZE * 2]){
					if(!cell.isWaterBlock(selectedNode.idx + Params.CELL_SIZE)){
						nodes[selectedNode.idx + Params.CELL_SIZE].transform.position = new Vector3(nodes[selectedNode.idx + Params.CELL_SIZE].transform.position.x,nodes[selectedNode.idx].transform.position.y,nodes[selectedNode.idx + Params.CELL_SIZE].transform.position.z);
						nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
					}else{
						nodes[selectedNode.idx + Params.CELL_SIZE].GetComponent<BlockController>().enableEdit(cell.h[selectedNode.idx] - cell.h[selectedNode.idx + Params.CELL_SIZE]);
					}
					edit_id_nodes.Add(selectedNode.idx + Params.CELL_SIZE);
				}
			}
		}
		if((selectedNode.idx - Params.CELL_SIZE*2) >= 0 && !cell.isWaterBlock(selectedNode.idx - Params.CELL_SIZE * 2) && cell.structure[selectedNode.idx - Params.CELL_SIZE] == -1){
			if((cell.h[selectedNode.idx - Params.CELL_SIZE] == -1) || (cell.isWaterBlock(selectedNode.idx - Params.CELL_SIZE) && cell.h[selectedNode.idx - Params.CELL_SIZE] <= cell.h[selectedNode.idx])){
				if(cell.h[selectedNode.idx] == cell.h[selectedNode.idx - Params.CELL_SIZE * 2]){
					if(!cell.isWaterBlock(selectedNode.idx - Params.CELL_SIZE)){
						nodes[selectedNode.idx - Params.CELL_SIZE].transform.position = new Vector3(nodes[selectedNode.idx - Params.CELL_SIZE].transform.position.x,nodes[selectedNode.idx].transform.position.y,nodes[selectedNode.idx - Params.CELL_SIZE].transform.position.z);
						nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit();
					}else{
						nodes[selectedNode.idx - Params.CELL_SIZE].GetComponent<BlockController>().enableEdit(cell.h[selectedNode.idx] - cell.h[selectedNode.idx - Params.CELL_SIZE]);
					}
					edit_id_nodes.Add(selectedNode.idx - Params.CELL_SIZE);
				}
			}
		}
	}

	/// <summary>
	/// MapNav callback. A newly created grid drops both selections, clears invalid nodes and marks,
	/// and regenerates the path. A changed grid moves each valid tile object, found by its "Tile
	/// &lt;idx&gt;" name, to its node position. Either way the blocking data is rebuilt.
	/// </summary>
	public override void OnGridChanged(bool created){
		if (created){
			selectedNode = null;
			altSelectedNode = null;
			invalidNodes.Clear();
			ClearMarkedNodes();
			GeneratePath();
		}else{
			for (int i = 0; i < grid.Length; ++i){
				if (!grid[i].isValid){
					continue;
				}
				GameObject go = transform.Find("Tile " + i).gameObject;
				go.transform.position = grid[i].position;
			}
		}
		UpdateInvalidNodes();
	}

	/// <summary>
	/// Rebuilds path blocking from cell data. Link data 1 blocks a step between two nodes and 0
	/// opens it. Invalid nodes are missing tiles, rocks, water without a structure, and structures
	/// 17 to 22 and 99.
	/// </summary>
	private void UpdateInvalidNodes(){
		for (int i = 0; i < grid.Length; ++i){
			// All links are dropped first, so every rule below starts from an open grid.
			grid[i].linkData = null;
		}
		invalidNodes.Clear();
		for (int i = 0; i < nodes.Length; ++i){
			if(nodes[i] == null || cell.rocks[i] != -1 || (cell.water_level[i] != -1 && cell.structure[i] == -1) || (cell.structure[i] == 17 || cell.structure[i] == 18 || cell.structure[i] == 19 || cell.structure[i] == 20 || cell.structure[i] == 21 || cell.structure[i] == 22 || cell.structure[i] == 99)){
				invalidNodes.Add(grid[i]);
			}
			// A fence code is a leading 1 followed by four digits; digits 1 to 4 block the right,
			// left, up and down steps. For example, 10100 blocks only the left step.
			if(cell.structure[i] > 10000){
				string bit_code = cell.structure[i].ToString();
				if(bit_code[1] == '1'){
					grid[i].UpdateOrCreateLinkData(i + 1, 1, this);
				}
				if(bit_code[2] == '1'){
					grid[i].UpdateOrCreateLinkData(i - 1, 1, this);
				}
				if(bit_code[3] == '1'){
					grid[i].UpdateOrCreateLinkData(i + Params.CELL_SIZE, 1, this);
				}
				if(bit_code[4] == '1'){
					grid[i].UpdateOrCreateLinkData(i - Params.CELL_SIZE, 1, this);
				}
			}
			// Any height difference blocks a side step, unless a stair on this tile faces that way
			// and the neighbour is exactly one level higher. Stair codes by side are 1 or 5 right,
			// 2 or 6 left, 4 or 8 up, and 3 or 7 down; a stair at h 1 opens the step to h 2 but
			// not to h 3.
			int height = cell.h[i];
			// RIGHT
			if(i + 1 < Params.CELL_SIZE * Params.CELL_SIZE && Mathf.Abs(cell.h[i + 1] - height) > 0){
				if((cell.structure[i] == 1) || (cell.structure[i] == 5)){
					if(cell.h[i + 1] - height == 1){
						grid[i].UpdateOrCreateLinkData(i + 1, 0, this);
					}else{
						grid[i].UpdateOrCreateLinkData(i + 1, 1, this);
					}
				}else{
					grid[i].UpdateOrCreateLinkData(i + 1, 1, this);
				}
			}
			// LEFT
			if(i - 1 > 0 && Mathf.Abs(cell.h[i - 1] - height) > 0){
				if((cell.structure[i] == 2 || cell.structure[i] == 6) && cell.h[i - 1] - height == 1){
					grid[i].UpdateOrCreateLinkData(i - 1, 0, this);
				}else{
					if(grid[i-1].GetLinkData(i).data != 0){
						grid[i].UpdateOrCreateLinkData(i - 1, 1, this);
					}
				}
			}
			// UP
			if(i + Params.CELL_SIZE < Params.CELL_SIZE * Params.CELL_SIZE && Mathf.Abs(cell.h[i + Params.CELL_SIZE] - height) > 0){
				if((cell.structure[i] == 4) || (cell.structure[i] == 8)){
					if(cell.h[i + Params.CELL_SIZE] - height == 1){
						grid[i].UpdateOrCreateLinkData(i + Params.CELL_SIZE, 0, this);
					}else{
						grid[i].UpdateOrCreateLinkData(i + Params.CELL_SIZE, 1, this);
					}
				}else{
					grid[i].UpdateOrCreateLinkData(i + Params.CELL_SIZE, 1, this);
				}
			}
			// DOWN
			if(i - Params.CELL_SIZE > 0 && Mathf.Abs(cell.h[i - Params.CELL_SIZE] - height) > 0){
				if((cell.structure[i] == 3 || cell.structure[i] == 7) && cell.h[i - Params.CELL_SIZE] - height == 1){
					grid[i].UpdateOrCreateLinkData(i - Params.CELL_SIZE, 0, this);
				}else{
					if(grid[i - Params.CELL_SIZE].GetLinkData(i).data != 0){
						grid[i].UpdateOrCreateLinkData(i - Params.CELL_SIZE, 1, this);
					}
				}
			}
			// Diagonals
			if(i + 7 < Params.CELL_SIZE * Params.CELL_SIZE && Mathf.Abs(cell.h[i + 7] - height) > 0){
				grid[i].UpdateOrCreateLinkData(i + 7, 1, this);
			}
			if(i + 9 < Params.CELL_SIZE * Params.CELL_SIZE && Mathf.Abs(cell.h[i + 9] - height) > 0){
				grid[i].UpdateOrCreateLinkData(i + 9, 1, this);
			}
			if(i - 7 > 0 && Mathf.Abs(cell.h[i - 7] - height) > 0){
				grid[i].UpdateOrCreateLinkData(i - 7, 1, this);
			}
			if(i - 9 > 0 && Mathf.Abs(cell.h[i - 9] - height) > 0){
				grid[i].UpdateOrCreateLinkData(i - 9, 1, this);
			}
		}
	}

	/// <summary>
	/// Advances along the path. The first marker becomes the current tile, is saved and is removed.
	/// When one marker remains, a ready crop there is collected, or an interactable target is faced
	/// and used without stepping onto it. Otherwise the character heads to the next marker, and the
	/// tool highlights are refreshed around the new tile.
	/// </summary>
	public void NextNode(){
		// Marker names carry the tile index after "Marker ".
		string name = markers[0].name.Replace("Marker ", string.Empty);
		selectedNode = grid[int.Parse(name)];
		current_node = selectedNode.idx;
		AppPlayerPrefs.recordValue("current_node",current_node.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		if (markers.Count > 0)
			markers.RemoveAt(0);
		if (markers.Count > 0){
			if (markers.Count == 1){
				if (checkHarvest(int.Parse(markers[0].name.Replace("Marker ", string.Empty)))){
					return;
				}
				// An interactable destination is used from here, one tile away. Its marker is
				// dropped and the walk ends.
				if(dest_interactable){
					dest_interactable = false;
					character.transform.LookAt(markers[0].transform);
					character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
					characterInteraction(int.Parse(markers[0].name.Replace("Marker ", string.Empty)));
					markers.RemoveAt(0);
					stopCharacter();
					return;
				}
			}
			// The night check runs on every step, so fear without a lantern can halt a walk
			// partway and clears the rest of the path.
			if(MainActivity.getInstance().b_night_afraid && !MainActivity.getInstance().Main_GUI.b_lantern) {
				stopCharacter();
				markers.Clear();
				MainActivity.getInstance().TypeTextMessage(Language.Get("night_afraid", "Mun_dialog"),Params.TALK.IDEA);
				return;
			}
			character.dest_point = markers[0].transform;
		}
		// The highlights follow the character, so tool targets are the neighbours of the tile it
		// now stands on.
		if (Main_GUI.selected_tool == Params.Tool.PICKAXE){
			showRocksNodes();
		}else if (Main_GUI.selected_tool == Params.Tool.SAW){
			showVegetationNodes();
		}else if (Main_GUI.selected_tool == Params.Tool.HOE){
			if(Main_GUI.selected_hability == "till"){
				showCultivateNodes();
			}else if(Main_GUI.selected_hability == "harvest"){
				showHarvestNodes();
			}
		}else if (Main_GUI.selected_tool == Params.Tool.HAMMER){
			if(Main_GUI.selected_hability == "destroy"){
				showStructureNodes();
			}
		}
	}

	/// <summary>
	/// When the tile holds a planted crop whose block reports it ready, this stops the character,
	/// faces the tile, plays PICKUP and collects the crop once the animation ends. It returns
	/// whether that happened.
	/// </summary>
	public bool checkHarvest(int next_node_id){
		if (cell.harvest[next_node_id] > 0 && nodes[next_node_id].GetComponent<BlockController>().b_harvest_ready){
			stopCharacter();
			character.transform.LookAt(nodes[next_node_id].transform);
			character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
			character.ChangeActionTo(Character.action.PICKUP);
			StartCoroutine(WaitEndGetHarvest(next_node_id));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Structures 17 to 22 are used rather than walked onto. Once a destination is already marked
	/// interactable, this returns false.
	/// </summary>
	public bool checkInteractable(int idx){
		if(dest_interactable){
			return false;
		}else{
			if(cell.structure[idx] == 17 || cell.structure[idx] == 18 || cell.structure[idx] == 19 || cell.structure[idx] == 20 || cell.structure[idx] == 21 || cell.structure[idx] == 22) {
				return true;
			}
		}
		return false;
	}

	public void UpdateNeighbours(){
		UpdateMarked();
	}

	private void ClearMarkedNodes(){
		markedObjects.Clear();
	}

	/// <summary>
	/// Collects the tile objects of the start and target nodes into markedObjects.
	/// </summary>
	private void UpdateMarked(){
		ClearMarkedNodes();
		if (selectedNode != null){
			GameObject go = transform.FindChild("Tile " + selectedNode.idx).gameObject;
			markedObjects.Add(go);
		}
		if (altSelectedNode != null){
			GameObject go =transform.FindChild("Tile " + altSelectedNode.idx).gameObject;
			markedObjects.Add(go);
		}
	}

	/// <summary>
	/// Node filter for MapNav: a node is allowed unless it is listed in invalidNodes.
	/// </summary>
	private bool OnValidateNode(MapNavNode node){
		return !invalidNodes.Contains(node);
	}

	/// <summary>
	/// Replaces the previous route. It clears the list, destroys the marker objects under a
	/// PathMarkers root (created when absent), asks MapNav for a path from selectedNode to
	/// altSelectedNode, and spawns one marker per node named "Marker &lt;idx&gt;" so NextNode and
	/// stopCharacter can read the tile back.
	/// </summary>
	private void GeneratePath(){
		markers.Clear();
		GameObject markerRoot = GameObject.Find("PathMarkers");
		if (markerRoot == null){
			markerRoot = new GameObject("PathMarkers");
		}
		for (int c = markerRoot.transform.childCount - 1; c >= 0; --c){
			Destroy(markerRoot.transform.GetChild(c).gameObject);
		}
		path = Path(selectedNode, altSelectedNode, OnNodeCostCallback);
		for (int i = 0; i < path.Count; ++i){
			GameObject marker = Instantiate(pathMarkerFab, path[i].position, Quaternion.identity);
			marker.transform.parent = markerRoot.transform;
			marker.name = "Marker " + path[i].idx;
			markers.Add(marker);
		}
	}

	/// <summary>
	/// Returns 0 both for a step across a blocking link (data other than 0) and for entering an
	/// invalid node, and 1 for an open step.
	/// </summary>
	private float OnNodeCostCallback(MapNavNode fromNode, MapNavNode toNode){
		MapNavNodeLink link = fromNode.GetLinkData(toNode.idx);
		if (link != null && link.data != 0){
			return 0.0f;
		}
		return invalidNodes.Contains(toNode) ? 0.0f : 1.0f;
	}

	/// <summary>
	/// Handles taps. A press not over UI records the time, and a release within 0.2 s raycasts into
	/// the Tiles layer; longer presses are ignored. A tapped monster, animal or landmark replaces
	/// the tapped tile with its own tile. Outside edit modes a path is built to the target, while
	/// EditTile and EditSide hits run the selected tool.
	/// </summary>
	protected void Update () {
		if (Input.GetMouseButtonDown(0)){
			// IsPointerOverGameObject, given the first touch's fingerId, filters out presses on UI
			// elements.
			if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
				ini_time = Time.time;
			}
		}else if (Input.GetMouseButtonUp(0) && (Time.time-ini_time) < 0.2f){
			// When CanMove is false, every tap is refused with a message before any raycast.
			if(!ItemsActivity.getInstance().CanMove()){
				MainActivity.getInstance().TypeTextMessage(Language.Get("cant_move", "Mun_dialog"),Params.TALK.EXCLAMATION);
				return;
			}
			dest_interactable = false;
			Ray inputRay = cam.ScreenPointToRay(Input.mousePosition);
			location_target = null;
			RaycastHit hit;
			// Only colliders on the Tiles layer are hit, within 100 units.
			int layerMask = 1 << LayerMask.NameToLayer("Tiles");
			if (Physics.Raycast(inputRay, out hit, 100, layerMask)){
				GameObject hit_node = hit.collider.gameObject;
				// Tile objects are named "Tile <idx>", and name keeps that index unless a monster,
				// animal or landmark overrides it. Other hits leave a name that does not parse, so
				// no walk starts.
				string name = hit_node.name.Replace("Tile ", string.Empty);
				int hit_node_id = -1;
				if (!character.combat_enabled && !character.b_action_locked){
					// With the bow selected, a tapped monster is attacked from range. With any
					// other tool the character walks to the monster's tile, and combat is prepared
					// once the path is one step long.
					if(hit_node.transform.parent.GetComponent<MonsterController>() && hit_node.transform.parent.GetComponent<MonsterController>().monster_action != MonsterController.action.DEATH){
						enemy_target = hit_node.transform.parent.GetComponent<MonsterController>();
						if(MainActivity.getInstance().Main_GUI.selected_tool == Params.Tool.BOW){
							character.PrepareCombat(enemy_target);
							character.ChangeActionTo(Character.action.ATTACK);
						}else{
							name = enemy_target.current_block_id.ToString();
							enemy_target.WaitForCharacter();
						}
					}else{
						character.ChangeActionTo(Character.action.FREE);
						enemy_target = null;
					}
					// Animals following the character are not taken as targets.
					if(hit_node.transform.GetComponent<AnimalController>() && hit_node.transform.GetComponent<AnimalController>().animal_action != AnimalController.action.FOLLOW){
						animal_target = hit_node.transform.GetComponent<AnimalController>();
						name = animal_target.current_block_id.ToString();
					}

					if (hit_node.transform.GetComponent<LocationController>()){
						location_target = hit_node.transform.GetComponent<LocationController>();
						name = location_target.enter_block_id.ToString();
						// Tapping a landmark while standing on its entry tile interacts
						// immediately.
						if(location_target.enter_block_id == selectedNode.idx){
							interactLocation();
						}
					}
					// Fishing needs the signal within 2.1 units and a height difference between
					// 0.5 and 0.6, plus a fishing rod and shrimp or larva as bait. Starting to
					// fish hides the signal.
					if(hit_node.transform.name == "Fish_signal" && Vector3.Distance(character.transform.position,hit_node.transform.position) < 2.1f){
						if(Mathf.Abs(character.transform.position.y - hit_node.transform.position.y) > 0.5f){
							if(Mathf.Abs(character.transform.position.y - hit_node.transform.position.y) < 0.6f){
								character.transform.LookAt(hit_node.transform);
								character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
								SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.bubbles,0f,false,0.3f);
								if(ItemsActivity.getInstance().getInventoryNumObject("FISHINGROD") == 0) {
									MainActivity.getInstance().TypeTextMessage(Language.Get("no_fishing_rod", "Mun_dialog"),Params.TALK.EXCLAMATION);
								}else if(ItemsActivity.getInstance().getInventoryNumObject("SHRIMP") == 0 && ItemsActivity.getInstance().getInventoryNumObject("LARVA") == 0){
									MainActivity.getInstance().TypeTextMessage(Language.Get("no_bait", "Mun_dialog"),Params.TALK.EXCLAMATION);
								}else{
									MainActivity.getInstance().Actions_GUI.showAction(ActionsGUI.Action.FISHING);
									hit_node.SetActive(false);
								}
							}
						}
					}
				}else{
					// During combat or a locked action, a tap whose hit names a tile ends combat.
					// Any other hit is ignored.
					if (int.TryParse(name, out hit_node_id)){
						enemy_target = null;
						character.EndCombat();
						return;
					}
					return;
				}
				// int.TryParse fails for hits that are not tiles, so edit tiles and other objects
				// skip walking.
				if(!b_edit_mode && !b_structure_mode && int.TryParse(name, out hit_node_id)){
					ClearMarkedNodes();
					// Each flag writes a random item into the tapped tile's data and saves. The
					// tile object is not rebuilt here.
					if(b_add_rock){
						cell.rocks[hit_node_id] = UnityEngine.Random.Range(1,12);
						SaveCellData();
						Debug.Log("ROCK ADD");
					}
					if(b_add_tree){
						cell.vegetation[hit_node_id] = UnityEngine.Random.Range(1,12);
						SaveCellData();
						Debug.Log("TREE ADD");
					}
					if(b_add_decoration){
						cell.decoration[hit_node_id] = UnityEngine.Random.Range(1,2);
						SaveCellData();
						Debug.Log("deco ADD");
					}
					if(b_add_structure){
						cell.structure[hit_node_id] = 98;
						SaveCellData();
						Debug.Log("struct ADD");
					}
					if(b_add_water){
						cell.water_level[hit_node_id] = 4;
						SaveCellData();
						Debug.Log("water ADD");
					}
					if(hit_node_id == current_node){
						character.GetComponent<Collider>().enabled = false;
						character.GetComponent<Collider>().enabled = true;
					}
					// An interactable target next to the character is used at once. A farther one
					// is taken out of invalidNodes so a path can reach it, then put back after
					// GeneratePath with dest_interactable set, so the walk ends one tile short.
					if(!invalidNodes.Contains(grid[hit_node_id]) || checkInteractable(hit_node_id)){
						if(grid[hit_node_id] != altSelectedNode){
							altSelectedNode = grid[hit_node_id];
							if(checkInteractable(hit_node_id)){
								if(Distance(selectedNode.idx,hit_node_id) == 1){
									character.transform.LookAt(nodes[hit_node_id].transform);
									character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
									characterInteraction(hit_node_id);
									altSelectedNode = null;
								}else{
									invalidNodes.Remove(grid[hit_node_id]);
								}
							}
							// Tapping the exit tile the character already stands on toggles its
							// BoxCollider and returns without building a path.
							if(altSelectedNode == selectedNode && cell.checkOutput(selectedNode.idx)){
								if (!b_cell_loading){
									character.GetComponent<BoxCollider>().enabled = false;
									character.GetComponent<BoxCollider>().enabled = true;
								}
								return;
							}
						}else{
							if(checkInteractable(hit_node_id)){
								if(Distance(selectedNode.idx,hit_node_id) == 1){
									character.transform.LookAt(nodes[hit_node_id].transform);
									character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
									characterInteraction(hit_node_id);
									altSelectedNode = null;
								}else{
									invalidNodes.Remove(grid[hit_node_id]);
									altSelectedNode = grid[hit_node_id];
								}
							}
						}
					}
					// The marks and path are rebuilt on every accepted tap, so a new path replaces
					// the old one even partway through a walk.
					UpdateMarked();
					GeneratePath();
					if(checkInteractable(hit_node_id)){
						if(!invalidNodes.Contains(grid[hit_node_id])){
							invalidNodes.Add(grid[hit_node_id]);
						}
						dest_interactable = true;
					}
					// A one-marker path means the target is the next tile, so a ready crop there
					// is collected at once. An empty path stops the character and checks the
					// tapped tile itself.
					if (markers.Count > 0){
						dest_point_signal.SetActive(true);
						dest_point_signal.transform.position = hit_node.transform.position + new Vector3(0f, 0.1f, 0f);
						// For landmarks the signal goes 1.3 below their icon_position instead of
						// on the tile.
						if (hit_node.GetComponent<LocationController>()){
							dest_point_signal.transform.position = hit_node.GetComponent<LocationController>().icon_position.position - new Vector3(0f, 1.3f, 0f);
						}
						if (markers.Count == 1){
							checkHarvest(hit_node_id);
						}
					}else{
						dest_point_signal.SetActive(false);
						stopCharacter();
						checkHarvest(hit_node_id);
					}
					// An enemy one step away starts combat preparation.
					if((enemy_target != null) && (markers.Count == 1)){
						character.PrepareCombat(enemy_target);
					}
				}
				// EditTile is a child of a highlighted tile, and its parent's name gives the tile
				// index. Every tool needs PE above 0, and the shovel also needs SOIL to raise.
				// Each tool faces the tile, starts its animation and starts a WaitEnd coroutine
				// that applies the change when the action ends.
				if (hit_node.name == "EditTile"){
					name = hit_node.transform.parent.name.Replace("Tile ", string.Empty);
					if (int.TryParse(name, out hit_node_id)) {
						if(ItemsActivity.getInstance().getStatusParam("PE") == 0){
							MainActivity.getInstance().TypeTextMessage(Language.Get("no_energy", "Mun_dialog"),Params.TALK.EXCLAMATION);
						}else if (Main_GUI.selected_tool == Params.Tool.SHOVEL){
							if (b_up && ItemsActivity.getInstance().getInventoryNumObject("SOIL") == 0){
								MainActivity.getInstance().TypeTextMessage(Language.Get("no_soil", "Mun_dialog"),Params.TALK.ANGRY);
							}else{
								character.transform.LookAt(nodes[hit_node_id].transform);
								character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
								character.ChangeActionTo(Character.action.DIG);
								StartCoroutine(WaitEndDig(hit_node_id));
							}
						}else if (Main_GUI.selected_tool == Params.Tool.HAMMER){
							character.transform.LookAt(nodes[hit_node_id].transform);
							character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
							character.ChangeActionTo(Character.action.BUILD);
							StartCoroutine(WaitEndBuild(hit_node_id));
						}else if (Main_GUI.selected_tool == Params.Tool.PICKAXE){
							character.transform.LookAt(nodes[hit_node_id].transform);
							character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
							character.ChangeActionTo(Character.action.CHOP);
							StartCoroutine(WaitEndChop(hit_node_id));
						}else if (Main_GUI.selected_tool == Params.Tool.HOE){
							if(Main_GUI.selected_hability == "till"){
								character.transform.LookAt(nodes[hit_node_id].transform);
								character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
								character.ChangeActionTo(Character.action.CULTIVATE);
								StartCoroutine(WaitEndCultivate(hit_node_id));
							}else if (Main_GUI.selected_hability == "harvest"){
								character.transform.LookAt(nodes[hit_node_id].transform);
								character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
								character.ChangeActionTo(Character.action.PLANT);
								StartCoroutine(WaitEndHarvest(hit_node_id));
							}
						}else if (Main_GUI.selected_tool == Params.Tool.SAW){
							character.transform.LookAt(nodes[hit_node_id].transform);
							character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
							character.ChangeActionTo(Character.action.CUT);
							StartCoroutine(WaitEndCut(hit_node_id));
						}
					}
				}
				// EditSide<n> sits two levels below a tile, and n is the digit of the fence code
				// to set.
				if (hit_node.name.Contains("EditSide")){
					Debug.Log("Edit");
					name = hit_node.transform.parent.parent.name.Replace("Tile ", string.Empty);
					hit_node_id = int.Parse(name);
					name = hit_node.transform.name.Replace("EditSide", string.Empty);
					int id_side = int.Parse(name);
					if (Main_GUI.selected_tool == Params.Tool.HAMMER){
						character.transform.LookAt(hit_node.transform);
						character.transform.localEulerAngles = new Vector3(0f, character.transform.localEulerAngles.y, 0f);
						character.ChangeActionTo(Character.action.BUILD);
						StartCoroutine(WaitEndBuild(hit_node_id,id_side));
					}
				}
			}
		}
		// Keeps the character heading to the first marker every frame.
		if(markers.Count > 0){
			character.dest_point = markers[0].transform;
		}
	}

	/// <summary>
	/// After the CHOP action ends, lowers the rock code by 4, which is one prefab step with the
	/// same facing: 9 becomes 5, then 1, then -1, which removes the rock. It gives VOLCANIC_STONE
	/// in cell 127 and otherwise STONE equal to 1 + PICKAXE_LV, with a 1-in-20 or lucky bonus
	/// chosen by row.
	/// </summary>
	IEnumerator WaitEndChop(int idx){
		// clearEditNodes followed by enableEdit keeps only the worked tile highlighted during the
		// animation. The other WaitEnd coroutines start the same way.
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		while(character.character_action == Character.action.CHOP){
			yield return new WaitForEndOfFrame();
		}
		cell.rocks[idx] = Mathf.Clamp(cell.rocks[idx] - 4,-1,100);
		// Destroy takes effect at the end of the frame, but the old object is found by name before
		// SetRocks adds the new one.
		Destroy(nodes[idx].transform.FindChildByName("Rocks").gameObject);
		SetRocks(nodes[idx].transform,idx);
		GameObject new_particle_effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("RocksHit"));
		new_particle_effect.transform.SetParent(nodes[idx].transform);
		new_particle_effect.transform.localPosition = new Vector3(0f, 0.2f, 0f);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.rock_drop,0f,false,0.4f);
		if(current_cell == 127){
			ItemsActivity.getInstance().addInventoryNumObject("VOLCANIC_STONE", 1);
		}else{
			ItemsActivity.getInstance().addInventoryNumObject("STONE", 1 + int.Parse(AppPlayerPrefs.getValue("PICKAXE_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			if(UnityEngine.Random.Range(0,20) == 0 || character.b_luck){
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert,0f,false,0.3f);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
				int row = current_cell / Params.WORLD_SIZE;
				if(row < 2){
					ItemsActivity.getInstance().addInventoryNumObject("ICE", 1);
				}else if(row > 9){
					ItemsActivity.getInstance().addInventoryNumObject("VOLCANIC_STONE", 1);
				}else{
					// With Range(0,10), 0-4 give METAL, 5-7 give two SILVER_STONE and 8-9 give two
					// GOLD_STONE.
					int random_material = UnityEngine.Random.Range(0,10);
					if (random_material < 5){
						ItemsActivity.getInstance().addInventoryNumObject("METAL", 1);
					}else if (random_material < 8){
						ItemsActivity.getInstance().addInventoryNumObject("SILVER_STONE", 2);
					}else{
						ItemsActivity.getInstance().addInventoryNumObject("GOLD_STONE", 2);
					}
					MainActivity.getInstance().TypeTextMessage(Language.Get("rock_material", "Mun_dialog"),Params.TALK.HAPPY);
				}
			}
		}
		nodes[idx].GetComponent<BlockController>().disableEdit();
		showRocksNodes();
		SaveCellData();
		// In cell 82, clearing the rocks on tile 37 advances quest 82 to phase 2.
		if(current_cell == 82 && idx== 37 && cell.rocks[idx] == -1){
			AppPlayerPrefs.recordValue("current_quest_82_phase","2", AppPlayerPrefs.PARAM_TYPE.INT);
		}
		// Experience scales with level: 2 × LEVEL.
		Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// Works like WaitEndChop for vegetation: the code drops by 4 and the plant is rebuilt with the
	/// grow animation. Rows below 10 give WOOD (1 + SAW_LV) and, on a 1-in-6 or lucky roll,
	/// MAGIC_SEED on rows 0-1, ACORN on rows 2-7 and APPLE from row 8. Desert rows give no wood;
	/// THORNS and a drink of water each come on a 1-in-4 or lucky roll.
	/// </summary>
	IEnumerator WaitEndCut(int idx){
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		while(character.character_action == Character.action.CUT){
			yield return new WaitForEndOfFrame();
		}
		cell.vegetation[idx] = Mathf.Clamp(cell.vegetation[idx] - 4,-1,100);
		Destroy(nodes[idx].transform.FindChildByName("Vegetation").gameObject);
		SetVegetation(nodes[idx].transform,idx,true);
		GameObject new_particle_effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("LeavesHit"));
		new_particle_effect.transform.SetParent(nodes[idx].transform);
		new_particle_effect.transform.localPosition = new Vector3(0f, 0.3f, 0f);
		if(current_cell / Params.WORLD_SIZE < 10){
			ItemsActivity.getInstance().addInventoryNumObject("WOOD", 1 + int.Parse(AppPlayerPrefs.getValue("SAW_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			if(UnityEngine.Random.Range(0,6) == 0 || character.b_luck){
				if(current_cell / Params.WORLD_SIZE <= 1){
					ItemsActivity.getInstance().addInventoryNumObject("MAGIC_SEED", 1);
					SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
				}
				if(current_cell / Params.WORLD_SIZE > 1 && current_cell / Params.WORLD_SIZE < 8){
					ItemsActivity.getInstance().addInventoryNumObject("ACORN", 1);
					SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
				}else if(current_cell / Params.WORLD_SIZE >= 8){
					ItemsActivity.getInstance().addInventoryNumObject("APPLE", 1);
					SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
				}
			}
		}else{
			if(UnityEngine.Random.Range(0,4) == 0 || character.b_luck){
				ItemsActivity.getInstance().addInventoryNumObject("THORNS", 1);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
			}
			if(UnityEngine.Random.Range(0,4) == 0 || character.b_luck){
				character.drinkSomething(0,50,true,true);
				MainActivity.getInstance().TypeTextMessage(Language.Get("cactus_water", "Mun_dialog"),Params.TALK.NORMAL);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.suprise,0f,false,0.3f);
			}
		}
		nodes[idx].GetComponent<BlockController>().disableEdit();
		showVegetationNodes();
		SaveCellData();
		Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// After a 1 s delay, grows one random plant on the current tile, or says nothing can grow
	/// there.
	/// </summary>
	public void GrownOneVegetation(){
		StartCoroutine(WaitforGrownOne());
	}

	IEnumerator WaitforGrownOne(){
		yield return new WaitForSeconds(1f);
		if(cell.vegetation[selectedNode.idx] == -1 && checkForValidBlock(selectedNode.idx)){
			cell.vegetation[selectedNode.idx] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx].transform,selectedNode.idx, true);
			SaveCellData();
		}else{
			MainActivity.getInstance().TypeTextMessage(Language.Get("no_grown", "Mun_dialog"),Params.TALK.NORMAL);
		}
	}

	/// <summary>
	/// Grows random vegetation (codes 0-11) at once on the current tile and on side neighbours that
	/// are bare, pass checkForValidBlock and lie no more than one level below. One save at the end
	/// covers all of them.
	/// </summary>
	public void GrownVegetation(){
		if(cell.vegetation[selectedNode.idx] == -1 && checkForValidBlock(selectedNode.idx)){
			cell.vegetation[selectedNode.idx] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx].transform,selectedNode.idx, true);
		}
		if(selectedNode.idx + 1 < (Params.CELL_SIZE * Params.CELL_SIZE) && (selectedNode.idx + 1) % Params.CELL_SIZE != 0 && cell.vegetation[selectedNode.idx + 1] == -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx + 1] <= 1 && checkForValidBlock(selectedNode.idx + 1)){
			cell.vegetation[selectedNode.idx + 1] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx + 1].transform,selectedNode.idx + 1, true);
		}
		if(selectedNode.idx - 1 >= 0 && selectedNode.idx % Params.CELL_SIZE != 0 && cell.vegetation[selectedNode.idx - 1] == -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx - 1] <= 1 && checkForValidBlock(selectedNode.idx - 1)){
			cell.vegetation[selectedNode.idx - 1] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx - 1].transform,selectedNode.idx - 1, true);
		}
		if(selectedNode.idx + Params.CELL_SIZE < (Params.CELL_SIZE * Params.CELL_SIZE) && cell.vegetation[selectedNode.idx + Params.CELL_SIZE] == -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx + Params.CELL_SIZE] <= 1 && checkForValidBlock(selectedNode.idx + Params.CELL_SIZE)){
			cell.vegetation[selectedNode.idx + Params.CELL_SIZE] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx + Params.CELL_SIZE].transform,selectedNode.idx + Params.CELL_SIZE, true);
		}
		if(selectedNode.idx - Params.CELL_SIZE >= 0 && cell.vegetation[selectedNode.idx - Params.CELL_SIZE] == -1 && cell.h[selectedNode.idx] - cell.h[selectedNode.idx - Params.CELL_SIZE] <= 1 && checkForValidBlock(selectedNode.idx - Params.CELL_SIZE)){
			cell.vegetation[selectedNode.idx - Params.CELL_SIZE] = UnityEngine.Random.Range(0,12);
			SetVegetation(nodes[selectedNode.idx - Params.CELL_SIZE].transform,selectedNode.idx - Params.CELL_SIZE, true);
		}
		SaveCellData();
	}

	/// <summary>
	/// Toggles a field. No field becomes tilled (0), and any existing field, planted or not, is
	/// removed (-1). The crop timer is reset either way.
	/// </summary>
	IEnumerator WaitEndCultivate(int idx){
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		while(character.character_action == Character.action.CULTIVATE){
			yield return new WaitForEndOfFrame();
		}
		cell.harvest_time[idx] = 0;
		if(cell.harvest[idx] == -1){
			cell.harvest[idx] = 0;
			nodes[idx].GetComponent<BlockController>().enableCultivate();
		}else{
			cell.harvest[idx] = -1;
			nodes[idx].GetComponent<BlockController>().disableCultivate();
		}
		nodes[idx].GetComponent<BlockController>().disableEdit();
		Main_GUI.selectHability(2);
		SaveCellData();
		Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// Plants the selected seed: stores its enum value as the crop code, consumes one seed and
	/// starts the timer at 0. Highlighting continues while seeds remain.
	/// </summary>
	IEnumerator WaitEndHarvest(int idx){
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		while(character.character_action == Character.action.PLANT){
			yield return new WaitForEndOfFrame();
		}
		cell.harvest[idx] = (int)Main_GUI.selected_harvest;
		cell.harvest_time[idx] = 0;
		ItemsActivity.getInstance().removeInventoryNumObject(Main_GUI.selected_harvest.ToString(), 1);
		QuestActivity.getInstance().CheckCondition(Main_GUI.selected_harvest);
		nodes[idx].GetComponent<BlockController>().enableHarvest(cell.harvest[idx],0);
		nodes[idx].GetComponent<BlockController>().disableEdit();
		if (ItemsActivity.getInstance().getInventoryNumObject(Main_GUI.selected_harvest.ToString()) > 0){
			showHarvestNodes();
		}else{
			Main_GUI.selectHability(1);
		}
		SaveCellData();
		Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// Gives 1 + HOE_LV items named after the crop's enum value, resets the tile to a tilled empty
	/// field, and counts the harvest in n_harvest.
	/// </summary>
	IEnumerator WaitEndGetHarvest(int idx){
		while(character.character_action == Character.action.PICKUP){
			yield return new WaitForEndOfFrame();
		}
		ItemsActivity.getInstance().addInventoryNumObject(((Params.Harvest)cell.harvest[idx]).ToString(), 1 + int.Parse(AppPlayerPrefs.getValue("HOE_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
		cell.harvest[idx] = 0;
		cell.harvest_time[idx] = 0;
		nodes[idx].GetComponent<BlockController>().harvest_alert.SetActive(false);
		Destroy(nodes[idx].GetComponent<BlockController>().new_harvest);
		GameObject new_particle_effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Death_explosion"));
		new_particle_effect.transform.SetParent(nodes[idx].transform);
		new_particle_effect.transform.localPosition = new Vector3(0f, 0.1f, 0f);
		SaveCellData();
		Params.increaseExp(2*ItemsActivity.getInstance().getStatusParam("LEVEL"));
		int num_harvest = int.Parse(AppPlayerPrefs.getValue("n_harvest", AppPlayerPrefs.PARAM_TYPE.INT));
		AppPlayerPrefs.recordValue("n_harvest",(num_harvest+1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
	}

	/// <summary>
	/// After BUILD ends, either destroys or builds on tile idx. dif = selectedNode.idx - idx gives
	/// the side: -1 is right, 1 left, CELL_SIZE down and -CELL_SIZE up.
	/// </summary>
	IEnumerator WaitEndBuild(int idx,int id_side = 0){
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		// Destroying hides the tutorial arrows when one is showing.
		if(Main_GUI.selected_hability == "destroy" && MainActivity.getInstance().tuto_arrow.activeSelf){
			MainActivity.getInstance().HideTutoArrow();
			MainActivity.getInstance().Main_GUI.hideTutoArrow();
		}
		while(character.character_action == Character.action.BUILD){
			yield return new WaitForEndOfFrame();
		}
		int dif = selectedNode.idx - idx;
		int id_struct = 1;
		if (Main_GUI.selected_hability == "destroy"){
			// Destroying a bridge returns the tile to its water level, undoing the height the
			// bridge set.
			if(cell.structure[idx] > 8 && cell.structure[idx] < 17){
				cell.h[idx] = cell.water_level[idx];
			}
			// Codes below 10000 have a Structure child to destroy. Fences are removed through
			// disableFences.
			if(cell.structure[idx] < 10000){
				Destroy(nodes[idx].transform.FindChildByName("Structure").gameObject);
			}else{
				nodes[idx].GetComponent<BlockController>().disableFences();
			}
			// The refund is looked up by the block's current_structure, not by the cell code.
			Params.Structure structure = nodes[idx].GetComponent<BlockController>().current_structure;
			// Refunds half of each listed material, rounded down by integer division, so 5 wood
			// returns 2.
			ItemsActivity.getInstance().addInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)structure].materials[0].key, MainActivity.getInstance().builds_manager.builds[(int)structure].materials[0].number/2);
			if(MainActivity.getInstance().builds_manager.builds[(int)structure].materials.Count > 1){
				ItemsActivity.getInstance().addInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)structure].materials[1].key, MainActivity.getInstance().builds_manager.builds[(int)structure].materials[1].number/2);
			}
			if(MainActivity.getInstance().builds_manager.builds[(int)structure].materials.Count > 2){
				ItemsActivity.getInstance().addInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)structure].materials[2].key, MainActivity.getInstance().builds_manager.builds[(int)structure].materials[2].number/2);
			}
			// Removing a campfire or kitchen re-evaluates night fear.
			if(cell.structure[idx] == 17 || cell.structure[idx] == 20){
				MainActivity.getInstance().UpdateNightAfraid();
			}
			cell.structure[idx] = -1;
			showStructureNodes();
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.structure_break,0f,false,0.4f);
			GameObject new_particle_effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Death_explosion"));
			new_particle_effect.transform.SetParent(nodes[idx].transform);
			new_particle_effect.transform.localPosition = new Vector3(0f, 0.1f, 0f);
		}else{
			int num_structures = int.Parse(AppPlayerPrefs.getValue("n_structures", AppPlayerPrefs.PARAM_TYPE.INT));
			AppPlayerPrefs.recordValue("n_structures",(num_structures+1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
			SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.end_build,0f,false,0.3f);
			// Campfire, well and table write codes 17, 18 and 19. A campfire also clears the night
			// fear flag.
			if(structure_type == "campfire"){
				cell.structure[idx] = 17;
				nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,17,0f,true);
				QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
				MainActivity.getInstance().b_night_afraid = false;
			}else if(structure_type == "well"){
				cell.structure[idx] = 18;
				nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,18,0f,true);
				QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
			}else if(structure_type == "table"){
				cell.structure[idx] = 19;
				nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,19,0f,true);
				QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
			}else if(structure_type == "fence"){
				nodes[idx].GetComponent<BlockController>().disableEdit();
				// A fence code starts from "10000" or from the existing code, and id_side sets one
				// digit to 1. For example, 10100 with side 1 becomes 11100.
				char[] bit_codes = "10000".ToCharArray();
				if(cell.structure[idx] > 10000){
					bit_codes = cell.structure[idx].ToString().ToCharArray();
				}
				bit_codes[id_side] = '1';
				cell.structure[idx] = int.Parse(new string(bit_codes));
				QuestActivity.getInstance().CheckCondition(Main_GUI.selected_structure);
				nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,int.Parse(new string(bit_codes)),0f,true);
			}else if(structure_type == "bridge"){
				// Bridge codes 9-12 follow the side (right, left, down, up), plus 4 for stone. The
				// tile takes the current height in both cell and grid, so links rebuilt by
				// SaveCellData use the bridge height.
				if (dif == 1){
					id_struct = 2;
				}else if (dif == -1){
					id_struct = 1;
				}else if (dif == Params.CELL_SIZE){
					id_struct = 3;
				}else if (dif == -Params.CELL_SIZE){
					id_struct = 4;
				}
				cell.structure[idx] = id_struct + 8;
				if(Main_GUI.selected_structure == Params.Structure.STONE_BRIDGE){
					cell.structure[idx] += 4;
				}
				cell.h[idx] = grid[selectedNode.idx].h;
				grid[idx].h = grid[selectedNode.idx].h;
				grid[idx].localPosition = new Vector3(grid[idx].localPosition.x,grid[idx].h,grid[idx].localPosition.z);
				// Over water the bridge is lifted by h - water_level + 0.2, as in defineMap.
				if(cell.isWaterBlock(idx)){
					nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,cell.structure[idx],cell.h[idx] - cell.water_level[idx] + 0.2f,true);
				}else{
					nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,cell.structure[idx],0f,true);
				}
			}else{
				// Building stairs completes the stairs tutorial, which cellLeft checks.
				AppPlayerPrefs.recordValue("stairs_tuto","1", AppPlayerPrefs.PARAM_TYPE.INT);
				// A stair sits on the lower tile and faces the higher one. If the target is
				// higher, the stair goes on the current tile; otherwise it goes on the target. For
				// example, with current tile 20, a higher target 21 gives code 1 on tile 20, and a
				// lower target 21 gives code 2 on tile 21.
				if (grid[idx].h > grid[selectedNode.idx].h){
					if (dif == 1){
						id_struct = 2;
					}else if (dif == -1){
						id_struct = 1;
					}else if (dif == Params.CELL_SIZE){
						id_struct = 3;
					}else if (dif == -Params.CELL_SIZE){
						id_struct = 4;
					}
					cell.structure[selectedNode.idx] = id_struct;
					if(Main_GUI.selected_structure == Params.Structure.STONE_STAIRS){
						cell.structure[selectedNode.idx] += 4;
					}
					nodes[selectedNode.idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,cell.structure[selectedNode.idx],0f,true);
				}else{
					if (dif == 1){
						id_struct = 1;
					}else if (dif == -1){
						id_struct = 2;
					}else if (dif == Params.CELL_SIZE){
						id_struct = 4;
					}else if (dif == -Params.CELL_SIZE){
						id_struct = 3;
					}
					cell.structure[idx] = id_struct;
					if(Main_GUI.selected_structure == Params.Structure.STONE_STAIRS){
						cell.structure[idx] += 4;
					}
					nodes[idx].GetComponent<BlockController>().enableStructure(Main_GUI.selected_structure,cell.structure[idx],0f,true);
				}
			}
			// Building consumes the full amounts of up to three materials of the selected
			// structure.
			ItemsActivity.getInstance().removeInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[0].key, MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[0].number);
			if(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials.Count > 1){
				ItemsActivity.getInstance().removeInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[1].key, MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[1].number);
			}
			if(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials.Count > 2){
				ItemsActivity.getInstance().removeInventoryNumObject(MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[2].key, MainActivity.getInstance().builds_manager.builds[(int)Main_GUI.selected_structure].materials[2].number);
			}
		}
		nodes[idx].GetComponent<BlockController>().disableEdit();
		if (Main_GUI.selected_hability == "destroy"){
			Main_GUI.selectHability(2);
		}else{
			Main_GUI.selectHability(1);
		}
		SaveCellData();
		Main_GUI.selectHability(1);
		Main_GUI.Structures_GUI.hide();
		Params.increaseExp(3*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// Raises the tile by one level using one SOIL, or lowers it and returns one, updating the
	/// object, the cell and the grid. The character moves with the tile when it stands there.
	/// </summary>
	IEnumerator WaitEndDig(int idx){
		clearEditNodes();
		nodes[idx].GetComponent<BlockController>().enableEdit();
		while(character.character_action == Character.action.DIG){
			yield return new WaitForEndOfFrame();
		}
		if (b_up){
			nodes[idx].transform.position += new Vector3(0f,1f,0f);
			cell.h[idx] ++;
			grid[idx].h ++;
			nodes[idx].GetComponent<BlockController>().setHeightTile();
			ItemsActivity.getInstance().removeInventoryNumObject("SOIL", 1);
		}else{
			nodes[idx].transform.position -= new Vector3(0f,1f,0f);
			cell.h[idx] --;
			grid[idx].h --;
			nodes[idx].GetComponent<BlockController>().setHeightTile();
			ItemsActivity.getInstance().addInventoryNumObject("SOIL", 1);
		}

		// The grid node copies the moved tile position.
		grid[idx].localPosition = nodes[idx].transform.position;
		if(selectedNode.idx == idx){
			character.transform.position = nodes[idx].transform.position;
		}
		GameObject new_particle_effect = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("GroundHit"));
		new_particle_effect.transform.SetParent(nodes[idx].transform);
		new_particle_effect.transform.localPosition = new Vector3(0f, 0.1f, 0f);
		nodes[idx].GetComponent<BlockController>().disableEdit();
		if (b_up){
			Main_GUI.selectHability(1);
		}else{
			Main_GUI.selectHability(2);
		}
		SaveCellData();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.end_dig,0f,false,0.3f);
		Params.increaseExp(1*ItemsActivity.getInstance().getStatusParam("LEVEL"));
	}

	/// <summary>
	/// Turns a campfire (17) into a kitchen (20) and uses one CAULDRON. Other codes are left
	/// unchanged.
	/// </summary>
	public void cookPrepare(int idx){
		if(cell.structure[idx] == 17){
			cell.structure[idx] = 20;
			Destroy(nodes[idx].transform.FindChildByName("Structure").gameObject);
			nodes[idx].GetComponent<BlockController>().enableStructure(Params.Structure.KITCHEN,20,0f,false);
			SaveCellData();
			ItemsActivity.getInstance().removeInventoryNumObject("CAULDRON", 1);
		}
	}

	public void interactLocation(){
		location_target.Interaction();
	}

	/// <summary>
	/// Acts only on structures at the character's height. A well refills water, and a campfire or
	/// kitchen opens cooking unless heavy rain is active. A table opens crafting, and structure 22
	/// prompts the destroy tutorial. A portal (21) opens the portal map when lit, or is lit with a
	/// SPHERE and then teleports to cell 87.
	/// </summary>
	private void characterInteraction(int idx){
		if(cell.h[idx] == cell.h[selectedNode.idx]){
			if(cell.structure[idx] == 18){
				Debug.Log("Recargar agua");
				character.drinkSomething(0,100,true,true);
				SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.take_water,0f,false,0.3f);
				if(AppPlayerPrefs.getValue("well_first_time", AppPlayerPrefs.PARAM_TYPE.INT) == "0"){
					AppPlayerPrefs.recordValue("well_first_time","1", AppPlayerPrefs.PARAM_TYPE.INT);
					MainActivity.getInstance().TypeTextMessage(Language.Get("well_first_time", "Mun_dialog"),Params.TALK.NORMAL);
					MainActivity.getInstance().HideTutoArrow();
				}
			}else if(cell.structure[idx] == 17 || cell.structure[idx] == 20){
				if(MainActivity.getInstance().climate.rain_heavy.activeSelf) {
					MainActivity.getInstance().TypeTextMessage(Language.Get("no_campfire", "Mun_dialog"),Params.TALK.EXCLAMATION);
				}else{
					MainActivity.getInstance().Actions_GUI.showAction(ActionsGUI.Action.CAMPFIRE);
					MainActivity.getInstance().Actions_GUI.cook_idx = idx;
					// b_cauldron tells the cooking actions whether the tile is a kitchen (20)
					// rather than a plain campfire.
					if(cell.structure[idx] == 17){
						MainActivity.getInstance().Actions_GUI.b_cauldron = false;
					}else{
						MainActivity.getInstance().Actions_GUI.b_cauldron = true;
					}
				}
			}else if(cell.structure[idx] == 19){
				MainActivity.getInstance().Craft_GUI.showCraft(false);
			} else if(cell.structure[idx] == 22){
				if(MainActivity.getInstance().tuto_arrow.activeSelf) {
					MainActivity.getInstance().TypeTextMessage(Language.Get("destroy_first_time", "Mun_dialog"),Params.TALK.EXCLAMATION);
					MainActivity.getInstance().Main_GUI.showTutoArrow(Main_GUI.tool_icon.transform.position - new Vector3(110, 0), true);
				}
			}else if(cell.structure[idx] == 21){
				// An active first child of the portal's Structure object marks the portal as lit.
				if(nodes[idx].transform.FindChildByName("Structure").GetChild(0).gameObject.activeSelf){
					MainActivity.getInstance().Map_GUI.ShowMap(MapGUI.Mode.PORTAL);
				}else{
					if(ItemsActivity.getInstance().getInventoryNumObject("SPHERE") > 0){
						ItemsActivity.getInstance().removeInventoryNumObject("SPHERE",1);
						MainActivity.getInstance().TypeTextMessage(Language.Get("portal_enabled", "Mun_dialog"),Params.TALK.HAPPY);
						// Lighting the portal in cell 11 records the north portal and advances
						// quest 87. Any other portal records the first portal.
						if(current_cell == 11){
							AppPlayerPrefs.recordValue("north_portal_enabled","1", AppPlayerPrefs.PARAM_TYPE.INT);
							AppPlayerPrefs.recordValue("current_quest_87_phase","2", AppPlayerPrefs.PARAM_TYPE.INT);
						}else{
							AppPlayerPrefs.recordValue("first_portal_enabled","1", AppPlayerPrefs.PARAM_TYPE.INT);
						}
						nodes[idx].transform.FindChildByName("Structure").GetChild(0).gameObject.SetActive(true);
						Teleport(87);
					}else{
						MainActivity.getInstance().TypeTextMessage(Language.Get("no_sphere", "Mun_dialog"),Params.TALK.EXCLAMATION);
					}
				}
			}
		}
	}

	/// <summary>
	/// Stamps the visit time in Unix seconds, the same reference defineMap subtracts from, writes
	/// the cell through DataActivity and rebuilds path blocking, so each edit shows up in pathing
	/// at once.
	/// </summary>
	public void SaveCellData(){
		cell.last_time_visited = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
		DataActivity.getInstance().SaveCell(cell);
		UpdateInvalidNodes();
	}

	/// <summary>
	/// Quit and pause save the cell with its time stamp but skip the path rebuild.
	/// </summary>
	public void OnApplicationQuit(){
		cell.last_time_visited = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
		DataActivity.getInstance().SaveCell(cell);
	}

	private void OnApplicationPause(bool b_pause){
		// Only pausing (true) saves; resuming does nothing.
		if(b_pause){
			cell.last_time_visited = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
			DataActivity.getInstance().SaveCell(cell);
		}
	}
}
