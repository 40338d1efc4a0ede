using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The farm animals of the world, read from Data/Animals.txt ("cell;TYPE;food" a line, # comments).
/// The Animal objects are kept, so the tile the scenario writes into last_block stays for the next
/// visit; it is saved as "animal_&lt;n&gt;_block" (tile + 1, "0" = not placed) and "animal_&lt;n&gt;_cell" (cell + 1)
/// on quit and pause.
/// </summary>
public class AnimalActivity : Activity {
	protected static AnimalActivity _instance;
	List<Animal> animals = new List<Animal>();
	List<int> animal_cells = new List<int>();

	public static AnimalActivity getInstance(){
		if(_instance == null){
			_instance = new GameObject("AnimalActivity").gameObject.AddComponent<AnimalActivity>();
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
		foreach(string line in Resources.Load<TextAsset>("Animals").text.Split('\n')){
			if(line.Trim() == string.Empty || line.StartsWith("#"))
				continue;
			string[] f = line.Trim().Split(';');
			Animal animal = new Animal();
			animal.type = (Animal.Type)Enum.Parse(typeof(Animal.Type), f[1]);
			animal.food = f[2];
			animal.last_block = int.Parse(AppPlayerPrefs.getValue("animal_" + animals.Count + "_block", AppPlayerPrefs.PARAM_TYPE.INT)) - 1;
			int saved_cell = int.Parse(AppPlayerPrefs.getValue("animal_" + animals.Count + "_cell", AppPlayerPrefs.PARAM_TYPE.INT)) - 1;
			animals.Add(animal);
			animal_cells.Add(saved_cell >= 0 ? saved_cell : int.Parse(f[0]));
		}
	}

	public List<Animal> getAnimals(int cell){
		List<Animal> list = new List<Animal>();
		for(int i = 0; i < animals.Count; i++){
			if(animal_cells[i] == cell)
				list.Add(animals[i]);
		}
		return list;
	}

	/// <summary>
	/// A following animal that comes along into another cell lives there from now on.
	/// </summary>
	public void moveAnimal(Animal animal, int cell){
		animal_cells[animals.IndexOf(animal)] = cell;
	}

	void SavePositions(){
		for(int i = 0; i < animals.Count; i++){
			AppPlayerPrefs.recordValue("animal_" + i + "_block", (animals[i].last_block + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
			AppPlayerPrefs.recordValue("animal_" + i + "_cell", (animal_cells[i] + 1).ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		}
	}

	void OnApplicationQuit(){
		SavePositions();
	}

	void OnApplicationPause(bool b_pause){
		if(b_pause)
			SavePositions();
	}
}
