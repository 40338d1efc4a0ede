/*
 * Drives the tools panel. show rebuilds every element from AppPlayerPrefs strings and game state
 * before the panel appears. The handlers selectTool, sleep, wait, Teleport, TeleportMap,
 * showQuests and toogleLantern each act through MainGUI or MainActivity and then call hide. show
 * sets Time.timeScale to 0 while combat is enabled, and hide always resets it to 1. Tool levels
 * are stored under keys such as "SHOVEL_LV", where "0" means the tool's slot stays hidden. Awake
 * hides the panel when it loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolsGUI : Gui {
	public MainGUI Main_GUI;
	public QuestGUI Quest_GUI;
	public Text[] tools_names;
	public Text title;
	public Text water_text;
	public Text tent_text;
	public Text transporter_text;
	public Text teleporter_text;
	public Text lantern_text;
	public Text lantern_state_text;
	public Text wait_text;
	public InventoryGUI Inventory_GUI;
	public Image[] tool_icons;
	public RectTransform background;
	public Image water_level;
	public Image wait_icon;
	public DescriptionGUI Description_GUI;
	public GameObject tent_GO;
	public GameObject wait_GO;
	public GameObject light_GO;
	public GameObject lantern_GO;
	public GameObject transporter_GO;
	public GameObject tuto_arrow;
	public GameObject wait_arrow;
	public GameObject teleporter_GO;
	public GameObject[] battery_lv;
	public Sprite night;
	public Sprite day;
	public void show() {
		base.show ();
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click, 0, false, 1);
		// tuto_arrow is hidden once "stairs_tuto" is saved as "1"; otherwise MainGUI's arrow is
		// hidden instead, and tuto_arrow keeps whatever state it already had.
		if (AppPlayerPrefs.getValue ("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "1") {	
			tuto_arrow.SetActive (false);
		} else {
			Main_GUI.hideTutoArrow ();
		}
		if (Main_GUI.b_lantern) {
						lantern_state_text.text = "ON";
						light_GO.SetActive (true);
				} else {
						lantern_state_text.text = "OFF";
						light_GO.SetActive (false);
				}

		// The wait entry offers the opposite phase: by day it shows the night sprite and the
		// "wait_for_night" text, and by night the reverse.
		if (MainActivity.getInstance ().climate.b_day) {
			wait_icon.sprite = night;
			wait_text.text = Language.Get ("wait_for_night","General");
		} else {
			wait_icon.sprite = day;
			wait_text.text = Language.Get ("wait_for_day","General");
		}

		updateBattery ();

		LocalizateTexts ();

		Main_GUI.disableActiveHabilities ();

		// cont counts visible tool slots. It starts at 1 for the tool_icons[0] slot, which this
		// method never toggles, and each owned tool below adds 1 before it sizes the background.
		int cont = 1;

		if (ItemsActivity.getInstance ().getInventoryNumObject ("TENT") > 0) {
						tent_GO.SetActive (true);
		} else {
			tent_GO.SetActive (false);
		}

		// wait_arrow is cleared first and shown again only when the lantern is not enabled and
		// MainActivity flags b_night_afraid.
		wait_arrow.SetActive (false);

		if(AppPlayerPrefs.getValue("LANTERN_enabled",AppPlayerPrefs.PARAM_TYPE.INT)=="1"){
			lantern_GO.SetActive(true);
		}else{
			lantern_GO.SetActive(false);
			if(MainActivity.getInstance().b_night_afraid){
				wait_arrow.SetActive (true);
			}
		}

		if (ItemsActivity.getInstance ().getInventoryNumObject ("TELEPORTER") > 0) {
			teleporter_GO.SetActive (true);
		} else {
			teleporter_GO.SetActive (false);
		}


		// Every tool block follows one pattern. A level other than "0" loads the icon named
		// TOOL-level, e.g. SHOVEL_LV "2" gives "SHOVEL-2", and shows the icon's parent slot.
		// Indices 1 to 9 run shovel, hammer, pickaxe, saw, hoe, spear, bow, sickle, magic staff.
		// int.Parse throws if the stored value is not an integer.
		if (AppPlayerPrefs.getValue ("SHOVEL_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			tool_icons [1].sprite = Main_GUI.getToolIcon ("SHOVEL-" + int.Parse (AppPlayerPrefs.getValue ("SHOVEL_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			tool_icons [1].transform.parent.gameObject.SetActive (true);
			cont++;
		}else{
			tool_icons [1].transform.parent.gameObject.SetActive (false);
		}

		if (AppPlayerPrefs.getValue ("HAMMER_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			tool_icons [2].sprite = Main_GUI.getToolIcon ("HAMMER-" + int.Parse (AppPlayerPrefs.getValue ("HAMMER_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			tool_icons [2].transform.parent.gameObject.SetActive (true);
			cont++;
		}else{
			tool_icons [2].transform.parent.gameObject.SetActive (false);
		}

		if (AppPlayerPrefs.getValue ("PICKAXE_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			tool_icons [3].sprite = Main_GUI.getToolIcon ("PICKAXE-" + int.Parse (AppPlayerPrefs.getValue ("PICKAXE_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			tool_icons [3].transform.parent.gameObject.SetActive (true);
			cont++;
		}else{
			tool_icons [3].transform.parent.gameObject.SetActive (false);
		}

		if (AppPlayerPrefs.getValue ("SAW_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			tool_icons [4].sprite = Main_GUI.getToolIcon ("SAW-" + int.Parse (AppPlayerPrefs.getValue ("SAW_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			tool_icons [4].transform.parent.gameObject.SetActive (true);
			cont++;
		}else{
			tool_icons [4].transform.parent.gameObject.SetActive (false);
		}

		if (AppPlayerPrefs.getValue ("HOE_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			tool_icons [5].sprite = Main_GUI.getToolIcon ("HOE-" + int.Parse (AppPlayerPrefs.getValue ("HOE_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			tool_icons [5].transform.parent.gameObject.SetActive (true);
			cont++;
		}else{
			tool_icons [5].transform.parent.gameObject.SetActive (false);
		}

		if (AppPlayerPrefs.getValue ("SPEAR_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			tool_icons [6].sprite = Main_GUI.getToolIcon ("SPEAR-" + int.Parse (AppPlayerPrefs.getValue ("SPEAR_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			tool_icons [6].transform.parent.gameObject.SetActive (true);
			cont++;
		}else{
			tool_icons [6].transform.parent.gameObject.SetActive (false);
		}

		if (AppPlayerPrefs.getValue ("BOW_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			tool_icons [7].sprite = Main_GUI.getToolIcon ("BOW-" + int.Parse (AppPlayerPrefs.getValue ("BOW_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			tool_icons [7].transform.parent.gameObject.SetActive (true);
			cont++;
		}else{
			tool_icons [7].transform.parent.gameObject.SetActive (false);
		}

		if (AppPlayerPrefs.getValue ("SICKLE_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			tool_icons [8].sprite = Main_GUI.getToolIcon ("SICKLE-" + int.Parse (AppPlayerPrefs.getValue ("SICKLE_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			tool_icons [8].transform.parent.gameObject.SetActive (true);
			cont++;
		}else{
			tool_icons [8].transform.parent.gameObject.SetActive (false);
		}

		if (AppPlayerPrefs.getValue ("MAGIC_STAFF_LV", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			tool_icons [9].sprite = Main_GUI.getToolIcon ("MAGIC_STAFF-" + int.Parse (AppPlayerPrefs.getValue ("MAGIC_STAFF_LV", AppPlayerPrefs.PARAM_TYPE.INT)));
			tool_icons [9].transform.parent.gameObject.SetActive (true);
			cont++;
		}else{
			tool_icons [9].transform.parent.gameObject.SetActive (false);
		}

		// The panel is 750x420 with six or more slots. With five or fewer it becomes 270 high and
		// loses 120 width per slot short of five, e.g. cont 3 gives 750 - 2*120 = 510.
		int desired_width = 750;
		int desired_height = 420;
		if(cont<=5){
			desired_height = 270;
			desired_width = desired_width - (5 - cont) * 120;
		}
		background.sizeDelta = new Vector2 (desired_width, desired_height);
		// Only thirst above 50 counts. current_THIRST - 50 is clamped to 0..50, doubled into a
		// percentage and divided by 100, so 80 gives 30*2/100 = 0.6, and 50 or less gives an empty
		// bar.
		water_level.fillAmount = (Mathf.Clamp(MainActivity.getInstance ().character.current_THIRST-50,0f,50f)*2f) / 100f;

		// In combat, time freezes and the transporter, teleporter, wait and tent entries are
		// hidden, overriding the inventory checks above. Outside combat, only transporter and wait
		// are forced on, and tent and teleporter keep their inventory-based state.
		if (MainActivity.getInstance ().character.combat_enabled) {
			Time.timeScale = 0;
			transporter_GO.SetActive(false);
			teleporter_GO.SetActive(false);
			wait_GO.SetActive(false);
			tent_GO.SetActive(false);
		} else {
			transporter_GO.SetActive(true);
			wait_GO.SetActive(true);
		}
	}
	public void hide(){
		base.hide ();
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.click, 0, false, 1);
		// Resets the time scale that show may have set to 0, whether or not combat paused it.
		Time.timeScale = 1;
		// While the stairs tutorial is still "0" and the hammer is selected, the tutorial arrow
		// points 20 units left of hability1_icon.
		if (AppPlayerPrefs.getValue ("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "0" && Main_GUI.selected_tool==Params.Tool.HAMMER) {
			Main_GUI.showTutoArrow(Main_GUI.hability1_icon.transform.position-new Vector3(20,0,0),true);
		}
	}
	private void Awake() {
		// Calls the base hide directly, so the panel starts hidden without the click sound or time
		// reset of this class's hide.
		base.hide ();
	}
	public void selectTool(int id_tool){
		// The button's int is cast straight to Params.Tool, so button ids must match that enum's
		// values.
		Main_GUI.selectTool((Params.Tool)id_tool);
		hide ();
	}
	public void sleep(){
		MainActivity.getInstance ().TypeTextMessage(Language.Get("go_to_sleep","Mun_dialog"),2,0);
		MainActivity.getInstance ().character.sleep (false);
		// TENT_count counts down the sleeps left on the current tent. When it reaches 0, one TENT
		// is removed and the counter is saved as 3, e.g. a stored 1 becomes 0, removes a tent and
		// is saved as 3.
		int tents = int.Parse (AppPlayerPrefs.getValue ("TENT_count", AppPlayerPrefs.PARAM_TYPE.INT));
		tents--;
		if (tents == 0) {
			tents = 3;
			ItemsActivity.getInstance ().removeInventoryNumObject ("TENT", 1, true);
		}
		AppPlayerPrefs.recordValue ("TENT_count", tents.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		hide ();
	}
	public void wait(){
		MainActivity.getInstance ().TypeTextMessage(Language.Get("wait","Mun_dialog"),2,0);
		MainActivity.getInstance ().character.wait ();
		SoundManagerActivity.getInstance ().PlaySound(SoundManagerActivity.sleep,0,false,0.3f);
		hide ();
	}
	public void LocalizateTexts(){
		title.text  = Language.Get ("tools", "Items").ToUpper();
		tent_text.text = Language.Get ("tent", "Items");
		// Uses the same thirst mapping as water_level in show, so thirst 80 reads "60%".
		water_text.text = Language.Get("water","Items") + " " + (Mathf.Clamp (MainActivity.getInstance ().character.current_THIRST - 50, 0,50) * 2).ToString () + "%";
		transporter_text.text = Language.Get ("transporter", "Items");
		teleporter_text.text = Language.Get ("teleporter", "Items");
		// tools_names sits one index lower than tool_icons: tools_names[0] labels the shovel that
		// tool_icons[1] shows.
		tools_names [0].text = Language.Get ("shovel", "Items");
		tools_names [1].text = Language.Get ("hammer", "Items");
		tools_names [2].text = Language.Get ("pickaxe", "Items");
		tools_names [3].text = Language.Get ("saw", "Items");
		tools_names [4].text = Language.Get ("hoe", "Items");
		tools_names [5].text = Language.Get ("spear", "Items");
		tools_names [6].text = Language.Get ("bow", "Items");
		tools_names [7].text = Language.Get ("sickle", "Items");
		tools_names [8].text = Language.Get ("magic_staff", "Items");
	}
	public void ShowDescription(string key){

		// Lantern, tent, transporter and water keys pass through unchanged. Any other key gets its
		// saved level appended, e.g. "HOE" with HOE_LV "3" becomes "HOE-3".
		if(key=="LANTERN" || key=="TENT" || key=="TRANSPORTER" || key=="WATER"){
		}else{
			key = key + "-" + AppPlayerPrefs.getValue(key+"_LV",AppPlayerPrefs.PARAM_TYPE.INT);
		}
		
		Description_GUI.ShowDescription (key);
		// The eat button and the food and health titles are turned off after ShowDescription runs,
		// so this view never shows them.
		Description_GUI.eat_btn.SetActive (false);
		Description_GUI.food_value_title.gameObject.SetActive (false);
		Description_GUI.health_value_title.gameObject.SetActive (false);
	}

	public void Teleport(){
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.explorer_device, 0, false, 0.4f);
		MainActivity.getInstance ().TypeTextMessage (Language.Get ("teleport", "Mun_dialog"), 0, 0);
		MainActivity.getInstance ().scenario_manager.Teleport (56, false);
		hide ();
	}
	public void TeleportMap(){
		SoundManagerActivity.getInstance ().PlaySound (SoundManagerActivity.explorer_device, 0, false, 0.4f);
		// Opens the map in TELEPORT mode, where the destination is chosen on the map rather than
		// fixed as in Teleport.
		MainActivity.getInstance ().Map_GUI.ShowMap(MapGUI.Mode.TELEPORT,0);
		hide ();
	}
	public void showQuests(){
		Quest_GUI.show ();
		hide ();
	}

	public void toogleLantern(){
		Main_GUI.toogleLantern ();
		hide ();
	}

	public void updateBattery(){
		// Bars only turn off here: below 80 hides bar 2, below 40 also hides bar 1, and exactly 0
		// hides bar 0, so 35 leaves only bar 0 showing.
		if(MainActivity.getInstance ().bat_value<80){
			battery_lv[2].SetActive(false);
		}
		
		if(MainActivity.getInstance ().bat_value<40){
			battery_lv[1].SetActive(false);
		}
		
		if(MainActivity.getInstance ().bat_value==0){
			battery_lv[0].SetActive(false);
		}

		lantern_text.text =  Language.Get ("lantern", "Items") + " " + MainActivity.getInstance ().bat_value.ToString () + "%";

	}
}
