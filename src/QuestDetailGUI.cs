/*
 * Fills a quest detail panel from a Quest: the title, a localized description, the quest giver
 * when there is one, and up to three item slots. Each slot gets a check mark once its requirement
 * is met. The destination cell is kept so that showMap can open the map on it afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestDetailGUI : Gui {


	public Text title;
	public Text quest_description;
	public Text map_text;
	public Text character_name;
	public GameObject[] item_slots;
	public GameObject[] item_checks;
	public Image[] item_icons;
	public Text[] item_names;
	public Text[] item_quantities;
	public Image ANK_icon;

	public int current_id_cell_dest;

	public void show(){
		base.show();
		
	}

	public void hide(){
		base.hide();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click);
		
	}

	// Use this for initialization
	void Awake () {
		// Awake hides through the base class directly, so no click sound plays at startup as it
		// would through hide.
		base.hide();
	}

	void Start () {
	
	}

	public void showQuest(Quest quest, bool b_title = true){
		show();
		current_id_cell_dest = quest.id_cell_dest;
		if(b_title)
			title.text = Language.Get("new_quest");
		else
			title.text = string.Empty;
		
		map_text.text = Language.Get("map").ToUpper();

		// The description key is built from the origin cell and the quest id: cell 5 and quest 2
		// read quest5_2_descrip from the Quest section.
		quest_description.text = Language.Get("quest" + quest.id_cell_orig + "_" + quest.id_quest + "_descrip", "Quest");

		// id_character 0 means no character. Other ids are 1-based, so character 3 uses sprite and
		// name index 2.
		if(quest.id_character != 0){
			ANK_icon.gameObject.SetActive(true);
			character_name.transform.parent.gameObject.SetActive(true);
			ANK_icon.sprite = MainActivity.getInstance().Main_GUI.completeANK_sprites[quest.id_character - 1];
			character_name.text = MainActivity.getInstance().getANKName(quest.id_character - 1);
		}else{
			ANK_icon.gameObject.SetActive(false);
			character_name.transform.parent.gameObject.SetActive(false);
		}

		// All three slots and checks start hidden, and name and quantity are made visible again
		// because the aux_icon case hides them.
		item_slots[0].SetActive(false);
		item_slots[1].SetActive(false);
		item_slots[2].SetActive(false);

		item_checks[0].SetActive(false);
		item_checks[1].SetActive(false);
		item_checks[2].SetActive(false);

		item_names[0].gameObject.SetActive(true);
		item_quantities[0].transform.parent.gameObject.SetActive(true);

		if(quest.quest_type == Quest.Type.BUILD){
			item_icons[0].sprite = MainActivity.getInstance().Main_GUI.getStructureIcon(quest.structure.ToString());
			item_names[0].text = Language.Get(quest.structure.ToString().ToLower(), "Items");
			item_quantities[0].text = quest.condition_cnt.ToString();
			item_slots[0].SetActive(true);
			// For build, make and plant quests, the check appears when the stored
			// current_quest_<origin>_count value reads "0".
			if(AppPlayerPrefs.getValue("current_quest_" + quest.id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT) == "0"){
				item_checks[0].SetActive(true);
			}
		}else if(quest.quest_type == Quest.Type.MAKE){
			// The tool icon shows the next level: the stored _LV value plus one.
			item_icons[0].sprite = MainActivity.getInstance().Main_GUI.getToolIcon(quest.tool.ToString() + "-" + (System.Int32.Parse(AppPlayerPrefs.getValue(quest.tool.ToString() + "_LV", AppPlayerPrefs.PARAM_TYPE.INT))+1).ToString());
			item_names[0].text = Language.Get(quest.tool.ToString().ToLower(), "Items");
			item_quantities[0].text = quest.condition_cnt.ToString();
			item_slots[0].SetActive(true);
			if(AppPlayerPrefs.getValue("current_quest_" + quest.id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT) == "0"){
				item_checks[0].SetActive(true);
			}
		}else if(quest.quest_type == Quest.Type.GIVE_OBJECT && quest.pre_objects.Count > 0){
			// Each required object gets one slot, checked when the inventory holds at least that
			// number. Only slots 0 to 2 are reset above.
			for(int i = 0; i < quest.pre_objects.Count; i++){
				item_icons[i].sprite = MainActivity.getInstance().Main_GUI.getItemIcon(quest.pre_objects[i].key);
				item_names[i].text = Language.Get(quest.pre_objects[i].key.ToLower(), "Items");
				item_quantities[i].text = quest.pre_objects[i].number.ToString();
				item_slots[i].SetActive(true);
				if(ItemsActivity.getInstance().getInventoryNumObject(quest.pre_objects[i].key) >= quest.pre_objects[i].number){
					item_checks[i].SetActive(true);
					
				}
			}
			
		}else if(quest.quest_type == Quest.Type.GET_OBJECT && quest.quest_objects.Count > 0){
			for(int i = 0; i < quest.quest_objects.Count; i++){
				item_icons[i].sprite = MainActivity.getInstance().Main_GUI.getItemIcon(quest.quest_objects[i].key);
				item_names[i].text = Language.Get(quest.quest_objects[i].key.ToLower(), "Items");
				item_quantities[i].text = quest.quest_objects[i].number.ToString();
				item_slots[i].SetActive(true);
				if(ItemsActivity.getInstance().getInventoryNumObject(quest.quest_objects[i].key) >= quest.quest_objects[i].number){
					item_checks[i].SetActive(true);
				}
			}
		}else if(quest.quest_type == Quest.Type.PLANT){
			item_icons[0].sprite = MainActivity.getInstance().Main_GUI.getItemIcon(quest.harvest_type.ToString());
			item_names[0].text = Language.Get(quest.harvest_type.ToString().ToLower(), "Items");
			item_quantities[0].text = quest.condition_cnt.ToString();
			item_slots[0].SetActive(true);
			if(AppPlayerPrefs.getValue("current_quest_" + quest.id_cell_orig + "_count", AppPlayerPrefs.PARAM_TYPE.INT) == "0"){
				item_checks[0].SetActive(true);
			}

		}else if(quest.aux_icon != string.Empty){
			item_icons[0].sprite = MainActivity.getInstance().Main_GUI.getItemIcon(quest.aux_icon);
			item_names[0].gameObject.SetActive(false);
			item_quantities[0].transform.parent.gameObject.SetActive(false);
			item_slots[0].SetActive(true);
		}
	}

	public void showMap(){
		MainActivity.getInstance().Map_GUI.ShowMap(MapGUI.Mode.QUEST, current_id_cell_dest);
	}
}
