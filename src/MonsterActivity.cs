/*
 * A singleton component created on the first getInstance call, which registers it with
 * ActivityManager and adds it to the exception list. Unity runs Awake inside AddComponent, so the
 * safe-cell list is loaded before getInstance returns. checkSafeCell then answers by a plain
 * lookup in that list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Knows the cells where monsters never appear (villages, camps, the ship), read from
/// Data/Monsters.txt: one cell id a line, # comments.
/// </summary>
public class MonsterActivity : Activity {
	protected static MonsterActivity _instance;
	List<int> safe_cells = new List<int>();

	public static MonsterActivity getInstance(){
		if(_instance == null){
			_instance = new GameObject("MonsterActivity").gameObject.AddComponent<MonsterActivity>();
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
		// Splitting on '\n' leaves any '\r' at line ends. Trim removes it before the empty test
		// and before int.Parse.
		foreach(string line in Resources.Load<TextAsset>("Monsters").text.Split('\n')){
			if(line.Trim() != string.Empty && !line.StartsWith("#"))
				safe_cells.Add(int.Parse(line.Trim()));
		}
	}

	public bool checkSafeCell(int cell){
		return safe_cells.Contains(cell);
	}
}
