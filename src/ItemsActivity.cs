using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The inventory and the character's status values, both saved in AppPlayerPrefs: an item count
/// as "ITEM_&lt;KEY&gt;", a status value under its own name (LEVEL, PE, HEALTH, HUNGRY, THIRST,
/// INTELLIGENCE). Item data and prices come from Data/Items.txt.
/// </summary>
public class ItemsActivity : Activity {
	protected static ItemsActivity _instance;
	/// <summary>
	/// Keys the tools menu describes whether they are owned or not.
	/// </summary>
	static readonly string[] tool_menu_keys = new string[]{"LANTERN", "TENT", "TRANSPORTER", "WATER"};

	List<Item> items = new List<Item>();
	public Dictionary<string,int> prices = new Dictionary<string,int>();
	Queue<Action> counters = new Queue<Action>();
	bool b_counting = false;

	public static ItemsActivity getInstance(){
		if(_instance == null){
			_instance = new GameObject("ItemsActivity").gameObject.AddComponent<ItemsActivity>();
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

	void Awake(){
		foreach(string line in Resources.Load<TextAsset>("Items").text.Split('\n')){
			if(line.Trim() == string.Empty || line.StartsWith("#"))
				continue;
			string[] f = line.Trim().Split(';');
			Item item = new Item(f[0], (Item.Type)Enum.Parse(typeof(Item.Type), f[1]), int.Parse(f[2]), int.Parse(f[3]), int.Parse(f[4]));
			items.Add(item);
			prices[item.key] = item.price;
		}
	}

	/// <summary>
	/// The items owned, then the SPECIAL entries the tools menu describes: each tool at its saved
	/// level ("SAW-2", "HOE-0" when not owned) and LANTERN, TENT, TRANSPORTER, WATER.
	/// </summary>
	public List<Item> inventory_items {
		get {
			List<Item> list = items.FindAll(x => getInventoryNumObject(x.key) > 0 || Array.IndexOf(tool_menu_keys, x.key) >= 0);
			foreach(Params.Tool tool in Enum.GetValues(typeof(Params.Tool))){
				if(tool != Params.Tool.NONE)
					list.Add(new Item(tool + "-" + AppPlayerPrefs.getValue(tool + "_LV", AppPlayerPrefs.PARAM_TYPE.INT), Item.Type.SPECIAL, 0, 0, 0));
			}
			return list;
		}
	}

	public uint getInventoryNumObject(string key){
		return uint.Parse(AppPlayerPrefs.getValue("ITEM_" + key, AppPlayerPrefs.PARAM_TYPE.INT));
	}

	public void addInventoryNumObject(string key, int n, bool b_show = false){
		int before = (int)getInventoryNumObject(key);
		int after = Mathf.Max(0, before + n);
		AppPlayerPrefs.recordValue("ITEM_" + key, after.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		if(b_show)
			showCounter(key, before, after - before);
	}

	public void removeInventoryNumObject(string key, int n, bool b_show = false){
		addInventoryNumObject(key, -n, b_show);
	}

	public int getStatusParam(string key){
		return int.Parse(AppPlayerPrefs.getValue(key, AppPlayerPrefs.PARAM_TYPE.INT));
	}

	public void setStatusParam(string key, int value){
		AppPlayerPrefs.recordValue(key, value.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
	}

	/// <summary>
	/// The character cannot walk while hurt to 0 health or starving (HUNGRY 0). Energy (PE) only
	/// stops the tools ("no_energy").
	/// </summary>
	public bool CanMove(){
		return getStatusParam("HEALTH") > 0 && getStatusParam("HUNGRY") > 0;
	}

	/// <summary>
	/// Counter animations play one after another.
	/// </summary>
	void showCounter(string key, int quantity, int change){
		ElementCounterAnim counter = MainActivity.getInstance().element_counter;
		counters.Enqueue(() => counter.showCounter(key, quantity, change, MainActivity.getInstance().Main_GUI.getItemIcon(key)));
		if(!b_counting)
			StartCoroutine(ShowCounters(counter));
	}

	IEnumerator ShowCounters(ElementCounterAnim counter){
		b_counting = true;
		while(counters.Count > 0){
			while(counter.b_showing)
				yield return new WaitForEndOfFrame();
			counters.Dequeue()();
		}
		b_counting = false;
	}
}
