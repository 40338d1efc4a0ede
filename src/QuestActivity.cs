using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The quests of Data/Quests.txt. Each giver cell gives its quests in order; the state is saved as
/// current_quest_&lt;giver cell&gt; (number of its current quest, "0" = none yet), _phase ("1" active,
/// "2" done and to be reported in the giver's cell, "3" rewarded) and _count (what BUILD, MAKE
/// and PLANT quests still need, "0" when done).
/// </summary>
public class QuestActivity : Activity {
	protected static QuestActivity _instance;
	List<Quest> quests = new List<Quest>();
	/// <summary>
	/// Besides its type, a quest may be done by: a CheckCondition key ("RADAR"), LOCATION (reaching
	/// id_cell_dest), ENEMIES (clearing id_cell_dest of monsters, its boss too) or PHASE (the game
	/// writes _phase "2" itself).
	/// </summary>
	Dictionary<Quest, string> conditions = new Dictionary<Quest, string>();
	Dictionary<Quest, string> rewards = new Dictionary<Quest, string>();

	public static QuestActivity getInstance(){
		if(_instance == null){
			_instance = new GameObject("QuestActivity").gameObject.AddComponent<QuestActivity>();
			ActivityManager.getInstance().register(_instance);
			moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList(_instance);        
		}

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

	/// <summary>
	/// Line format: orig;id;dest;character;TYPE;target;count;pre_objects;quest_objects;aux_icon;
	/// condition;reward. target is the Structure, Tool or Harvest name the type needs; object lists
	/// and rewards are comma separated, an object as KEY:n. A reward is KEY:n (items), a Tool name
	/// (the tool, or the recipe of its next level once it is owned), pref=value, or any other key
	/// (recipe enabled).
	/// </summary>
	void Awake(){
		foreach(string line in Resources.Load<TextAsset>("Quests").text.Split('\n')){
			if(line.Trim() == string.Empty || line.StartsWith("#"))
				continue;
			string[] f = line.Trim().Split(';');
			Quest quest = new Quest();
			quest.id_cell_orig = int.Parse(f[0]);
			quest.id_quest = int.Parse(f[1]);
			quest.id_cell_dest = int.Parse(f[2]);
			quest.id_character = int.Parse(f[3]);
			quest.quest_type = (Quest.Type)Enum.Parse(typeof(Quest.Type), f[4]);
			if(quest.quest_type == Quest.Type.BUILD)
				quest.structure = (Params.Structure)Enum.Parse(typeof(Params.Structure), f[5]);
			else if(quest.quest_type == Quest.Type.MAKE)
				quest.tool = (Params.Tool)Enum.Parse(typeof(Params.Tool), f[5]);
			else if(quest.quest_type == Quest.Type.PLANT)
				quest.harvest_type = (Params.Harvest)Enum.Parse(typeof(Params.Harvest), f[5]);
			quest.condition_cnt = int.Parse(f[6]);
			quest.pre_objects = ParseMats(f[7]);
			quest.quest_objects = ParseMats(f[8]);
			quest.aux_icon = f[9];
			conditions[quest] = f[10];
			rewards[quest] = f[11];
			quests.Add(quest);
		}
	}

	List<Mat> ParseMats(string text){
		List<Mat> mats = new List<Mat>();
		foreach(string mat in text.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
			mats.Add(new Mat(mat.Split(':')[0], int.Parse(mat.Split(':')[1])));
		return mats;
	}

	string getPref(Quest quest, string suffix){
		return AppPlayerPrefs.getValue("current_quest_" + quest.id_cell_orig + suffix, AppPlayerPrefs.PARAM_TYPE.INT);
	}

	void setPref(Quest quest, string suffix, string value){
		AppPlayerPrefs.recordValue("current_quest_" + quest.id_cell_orig + suffix, value, AppPlayerPrefs.PARAM_TYPE.INT);
	}

	int currentCell(){
		return MainActivity.getInstance().scenario_manager.current_cell;
	}

	/// <summary>
	/// The current quest of every giver that is active or done but not yet rewarded.
	/// </summary>
	public List<Quest> getActiveQuests(){
		return quests.FindAll(q => getPref(q, string.Empty) == q.id_quest.ToString() && (getPref(q, "_phase") == "1" || getPref(q, "_phase") == "2"));
	}

	/// <summary>
	/// On entering a cell: a giver with no quest yet gives its first; objects to get are checked,
	/// objects to give are handed over in the destination; done quests are rewarded in the giver's
	/// cell.
	/// </summary>
	public void CheckQuest(int cell){
		Quest first = quests.Find(q => q.id_cell_orig == cell && q.id_quest == 1);
		if(first != null && getPref(first, string.Empty) == "0")
			Give(first);
		foreach(Quest quest in getActiveQuests()){
			if(getPref(quest, "_phase") == "2"){
				if(cell == quest.id_cell_orig)
					Complete(quest);
			}else if(quest.quest_type == Quest.Type.GET_OBJECT && quest.quest_objects.Count > 0 && HasAll(quest.quest_objects)){
				Done(quest);
			}else if(quest.quest_type == Quest.Type.GIVE_OBJECT && quest.pre_objects.Count > 0 && cell == quest.id_cell_dest && HasAll(quest.pre_objects)){
				foreach(Mat mat in quest.pre_objects)
					ItemsActivity.getInstance().removeInventoryNumObject(mat.key, mat.number, true);
				Done(quest);
			}
		}
	}

	bool HasAll(List<Mat> mats){
		return mats.TrueForAll(m => ItemsActivity.getInstance().getInventoryNumObject(m.key) >= m.number);
	}

	/// <summary>
	/// A key happened: a tool made (MAKE quests of that tool) or a condition key such as "RADAR".
	/// </summary>
	public void CheckCondition(string key){
		foreach(Quest quest in getActiveQuests()){
			if(getPref(quest, "_phase") != "1")
				continue;
			if(quest.quest_type == Quest.Type.MAKE && quest.tool.ToString() == key)
				Count(quest);
			else if(conditions[quest] == key)
				Done(quest);
		}
	}

	public void CheckCondition(Params.Harvest harvest){
		foreach(Quest quest in getActiveQuests()){
			if(getPref(quest, "_phase") == "1" && quest.quest_type == Quest.Type.PLANT && quest.harvest_type == harvest && quest.id_cell_dest == currentCell())
				Count(quest);
		}
	}

	public void CheckCondition(Params.Structure structure){
		foreach(Quest quest in getActiveQuests()){
			if(getPref(quest, "_phase") == "1" && quest.quest_type == Quest.Type.BUILD && quest.structure == structure && quest.id_cell_dest == currentCell())
				Count(quest);
		}
	}

	public void CheckLocationCondition(){
		foreach(Quest quest in getActiveQuests()){
			if(getPref(quest, "_phase") == "1" && conditions[quest] == "LOCATION" && quest.id_cell_dest == currentCell())
				Done(quest);
		}
	}

	public void checkQuestEnemies(){
		foreach(Quest quest in getActiveQuests()){
			if(getPref(quest, "_phase") == "1" && conditions[quest] == "ENEMIES" && quest.id_cell_dest == currentCell())
				StartCoroutine(WaitEnemiesDefeated(quest));
		}
	}

	/// <summary>
	/// Waits while the player stays in the cell and a monster there is alive. The first second
	/// lets the cell's monsters be placed and the previous cell's go.
	/// </summary>
	IEnumerator WaitEnemiesDefeated(Quest quest){
		int cell = currentCell();
		yield return new WaitForSeconds(1f);
		while(currentCell() == cell && EnemiesAlive())
			yield return new WaitForSeconds(0.5f);
		if(currentCell() == cell && getPref(quest, "_phase") == "1")
			Done(quest);
	}

	bool EnemiesAlive(){
		foreach(Transform enemy in MainActivity.getInstance().scenario_manager.combat_manager.enemies_parent){
			MonsterController monster = enemy.GetComponent<MonsterController>();
			if(monster != null && monster.monster_action != MonsterController.action.DEATH)
				return true;
		}
		return false;
	}

	void Count(Quest quest){
		int count = int.Parse(getPref(quest, "_count")) - 1;
		setPref(quest, "_count", count.ToString());
		if(count <= 0)
			Done(quest);
	}

	/// <summary>
	/// A PHASE quest whose _phase the game already set to "2" is done as soon as it is given.
	/// </summary>
	void Give(Quest quest){
		bool b_done = conditions[quest] == "PHASE" && getPref(quest, "_phase") == "2";
		setPref(quest, string.Empty, quest.id_quest.ToString());
		setPref(quest, "_phase", "1");
		setPref(quest, "_count", quest.condition_cnt.ToString());
		MainActivity.getInstance().QuestDetail_GUI.showQuest(quest, true);
		if(b_done)
			Done(quest);
	}

	/// <summary>
	/// In the giver's cell the quest is rewarded at once; elsewhere it is shown done.
	/// </summary>
	void Done(Quest quest){
		setPref(quest, "_phase", "2");
		if(currentCell() == quest.id_cell_orig)
			Complete(quest);
		else
			MainActivity.getInstance().QuestDetail_GUI.showQuest(quest, false);
	}

	void Complete(Quest quest){
		setPref(quest, "_phase", "3");
		foreach(string reward in rewards[quest].Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries)){
			if(reward.Contains(":"))
				ItemsActivity.getInstance().addInventoryNumObject(reward.Split(':')[0], int.Parse(reward.Split(':')[1]), true);
			else if(reward.Contains("="))
				AppPlayerPrefs.recordValue(reward.Split('=')[0], reward.Split('=')[1], AppPlayerPrefs.PARAM_TYPE.INT);
			else if(Enum.IsDefined(typeof(Params.Tool), reward) && AppPlayerPrefs.getValue(reward + "_LV", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
				MainActivity.getInstance().updateTool((Params.Tool)Enum.Parse(typeof(Params.Tool), reward));
			else
				MainActivity.getInstance().enableCraftRecipe(reward, true);
		}
		Params.increaseExpPercent(0.2f);
		Quest next = quests.Find(q => q.id_cell_orig == quest.id_cell_orig && q.id_quest == quest.id_quest + 1);
		if(next != null)
			Give(next);
	}
}
