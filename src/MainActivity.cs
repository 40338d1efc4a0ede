using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game scene's hub: references to the GUIs and managers, Mûn's typed messages, recipes and
/// tools unlocked, fishing, temperature, battery, the new-game set-up and the reset.
/// </summary>
public class MainActivity : Activity {
	protected static MainActivity _instance;
	/// <summary>
	/// Set by ResetGame when it runs from the initial menu, which stays open over the new game.
	/// </summary>
	static bool b_menu_kept = false;
	static readonly string[] ANK_names = new string[]{"Aruk", "Koba", "Nuba", "Teko", "Mira", "Zuri", "Loka", "Nema", "Oru", "Sami", "Tafa", "Yeli"};

	public MainGUI Main_GUI;
	public MineGUI Mine_GUI;
	public MapGUI Map_GUI;
	public CraftGUI Craft_GUI;
	public ActionsGUI Actions_GUI;
	public QuestDetailGUI QuestDetail_GUI;
	public RateGUI Rate_GUI;
	public NotifyController notify_controller;
	public ElementCounterAnim element_counter;
	public Text mun_text;
	public ScenarioManager scenario_manager;
	public BuildsManager builds_manager;
	public DayNightCycleManager climate;
	public Character character;
	public GameObject tuto_arrow;

	public bool b_ini_menu = false;
	public bool b_night_afraid = false;
	/// <summary>
	/// The lantern's battery in percent, kept with the saved game.
	/// </summary>
	public int bat_value {
		get { return int.Parse(AppPlayerPrefs.getValue("bat_value", AppPlayerPrefs.PARAM_TYPE.INT)); }
		set { AppPlayerPrefs.recordValue("bat_value", value.ToString(), AppPlayerPrefs.PARAM_TYPE.INT); }
	}
	public int temperature;
	public int bag_size = 20;
	public float letter_time = 0.03f;
	public float message_time = 2f;

	class Message {
		public string text;
		public float delay;
	}
	Queue<Message> messages = new Queue<Message>();

	/// <summary>
	/// The intro ends with the tutorial's last step, the first stairs; weather changes only after.
	/// </summary>
	public bool b_intro_end { get { return AppPlayerPrefs.getValue("stairs_tuto", AppPlayerPrefs.PARAM_TYPE.INT) == "1"; } }

	public static MainActivity getInstance(){
		return _instance;
	}

	public override bool init(){
		if(_state == State.OPENED)
			return false;
		
		setState = State.OPENED;
		return true;
	}
	
	public override bool finish(){
		if(_state == State.CLOSED || _state == State.CLOSING)
			return false;
		
		setState = State.CLOSED;
		
		return true;
	}

	void Awake(){
		_instance = this;
		b_ini_menu = b_menu_kept;
		b_menu_kept = false;
		// Num_inits counts the starts; "0" means no game was started since the last reset.
		if(AppPlayerPrefs.getValue("Num_inits", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
			NewGame();
	}

	void Start(){
		string inits = AppPlayerPrefs.getValue("Num_inits", AppPlayerPrefs.PARAM_TYPE.INT);
		// "-1" means the player already rated or chose never; otherwise every fifth start asks.
		if(inits != "-1"){
			int n = int.Parse(inits) + 1;
			AppPlayerPrefs.recordValue("Num_inits", n.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
			if(n % 5 == 0)
				Rate_GUI.show();
		}
		if(AppPlayerPrefs.getValue("explorer_bag_purchased", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
			setBigBag();
	}

	/// <summary>
	/// What a new game starts with: three sleeps per tent, the tutorial's tools and recipes
	/// (stairs with the hammer, a campfire for the night), a full battery and full status values.
	/// </summary>
	void NewGame(){
		loadBattery();
		AppPlayerPrefs.recordValue("TENT_count", "3", AppPlayerPrefs.PARAM_TYPE.INT);
		foreach(string tool in new string[]{"SHOVEL", "HAMMER", "PICKAXE", "SAW"})
			AppPlayerPrefs.recordValue(tool + "_LV", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("WOOD_STAIRS_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("CAMPFIRE_enabled", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		foreach(string status in new string[]{"PE", "HEALTH", "HUNGRY", "THIRST"})
			ItemsActivity.getInstance().setStatusParam(status, Character.MAX_STATUS);
	}

	public void TypeTextMessage(string text, Params.TALK talk){
		TypeTextMessage(text, (int)talk, 0);
	}

	/// <summary>
	/// Queues a line for Mûn: after delay seconds it is typed letter by letter and stays
	/// message_time seconds. Main_GUI.b_typing_text is true until the queue is done.
	/// </summary>
	public void TypeTextMessage(string text, int expression, int delay = 0){
		Message message = new Message();
		message.text = text;
		message.delay = delay;
		messages.Enqueue(message);
		if(!Main_GUI.b_typing_text)
			StartCoroutine(TypeMessages());
	}

	IEnumerator TypeMessages(){
		Main_GUI.b_typing_text = true;
		while(messages.Count > 0){
			Message message = messages.Dequeue();
			if(message.delay > 0)
				yield return new WaitForSeconds(message.delay);
			mun_text.text = string.Empty;
			mun_text.gameObject.SetActive(true);
			foreach(char c in message.text){
				mun_text.text += c;
				yield return new WaitForSeconds(letter_time);
			}
			yield return new WaitForSeconds(message_time);
		}
		mun_text.gameObject.SetActive(false);
		Main_GUI.b_typing_text = false;
	}

	public void HideTutoArrow(){
		tuto_arrow.SetActive(false);
	}

	public void ShowTutoArrow(Vector3 position){
		tuto_arrow.transform.position = position;
		tuto_arrow.SetActive(true);
	}

	/// <summary>
	/// Mûn is afraid at night unless a campfire or a kitchen is in the cell.
	/// </summary>
	public void UpdateNightAfraid(){
		b_night_afraid = !climate.b_day && scenario_manager.cell != null
			&& scenario_manager.getNumStructures(Params.Structure.CAMPFIRE) == 0
			&& scenario_manager.getNumStructures(Params.Structure.KITCHEN) == 0;
	}

	public bool checkCraftRecipe(string key){
		return AppPlayerPrefs.getValue(key + "_enabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1";
	}

	public void enableCraftRecipe(string key, bool b_enabled){
		AppPlayerPrefs.recordValue(key + "_enabled", b_enabled ? "1" : "0", AppPlayerPrefs.PARAM_TYPE.INT);
		if(b_enabled)
			notify_controller.showNotify(key);
	}

	/// <summary>
	/// bait 1 spends a larva, 2 a shrimp; either catches one of the four fish.
	/// </summary>
	public void StartFishing(int bait){
		ItemsActivity.getInstance().removeInventoryNumObject(bait == 1 ? "LARVA" : "SHRIMP", 1, true);
		ItemsActivity.getInstance().addInventoryNumObject("FISH" + Random.Range(1, 5), 1, true);
	}

	/// <summary>
	/// The claimed rune site (the location tapped) turns into its village.
	/// </summary>
	public void ClaimRunes(){
		scenario_manager.location_target.UpdateRunes();
	}

	public string getANKName(int idx){
		return ANK_names[idx];
	}

	/// <summary>
	/// Degrees by the cell's row (ice in the north, desert in the south), colder at night and in
	/// the rain.
	/// </summary>
	public int getTemperature(){
		int row = scenario_manager.current_cell / Params.WORLD_SIZE;
		temperature = -15 + row * 4;
		if(!climate.b_day)
			temperature -= 8;
		if(climate.b_rain)
			temperature -= 3;
		return temperature;
	}

	public void loadBattery(){
		bat_value = 100;
	}

	public void setBigBag(){
		bag_size = 40;
	}

	/// <summary>
	/// The notice reads the level before the raise, so it shows the new level's icon.
	/// </summary>
	public void updateTool(Params.Tool tool){
		notify_controller.showNotify(tool.ToString());
		int lv = int.Parse(AppPlayerPrefs.getValue(tool + "_LV", AppPlayerPrefs.PARAM_TYPE.INT));
		AppPlayerPrefs.recordValue(tool + "_LV", (lv + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		QuestActivity.getInstance().CheckCondition(tool.ToString());
	}

	/// <summary>
	/// Clears the saved game and its cell files and loads the game scene again for a new game. The
	/// options (language, quality, music) are not part of the game and stay.
	/// </summary>
	public void ResetGame(){
		string language = AppPlayerPrefs.language;
		string quality = AppPlayerPrefs.getValue("Quality_low", AppPlayerPrefs.PARAM_TYPE.INT);
		string music = AppPlayerPrefs.getValue("Music_disabled", AppPlayerPrefs.PARAM_TYPE.INT);
		PlayerPrefs.DeleteAll();
		AppPlayerPrefs.language = language;
		AppPlayerPrefs.recordValue("Quality_low", quality, AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue("Music_disabled", music, AppPlayerPrefs.PARAM_TYPE.INT);
		DataActivity.getInstance().deleteFiles();
		b_menu_kept = b_ini_menu;
		SceneManager.LoadScene("test_scene");
	}
}
