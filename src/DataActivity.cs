/*
 * Lazily created singleton activity that stores world cells as XML files named Cell<id>.xml in the
 * persistent data folder. It also copies the initial set of those files from streaming assets.
 * Saves and copies run as coroutines: b_saving_cell makes saves wait their turn, and copying_file
 * lets copyFilesCoroutine wait for each copy before starting the next.
 */
using System.Collections;
using UnityEngine;
using XMLSafeSave;
using System.IO;
using System.Collections.Generic;
using System.Text;

public class DataActivity : Activity {
	protected static DataActivity _instance;
	XmlDataStorage<Cell> cellDataStorage;
	bool b_saving_cell = false;
	public bool copying_file = false;
	List<string> file_names = new List<string>();
	public int num_files = Params.WORLD_SIZE * Params.WORLD_SIZE;

	/// <summary>
	/// The first call builds a GameObject carrying this component, registers it with
	/// ActivityManager and adds it to the manager's exception list.
	/// </summary>
	public static DataActivity getInstance(){
		if(_instance == null){
			_instance = new GameObject("DataActivity").gameObject.AddComponent<DataActivity>();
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

	void Awake () {
		cellDataStorage = new XmlDataStorage<Cell>();
	}

	//
	//Cell
	//
	public void SaveCell(Cell cell){
		StartCoroutine(SaveCellCoroutine(cell));
	}
	/// <summary>
	/// Each save waits for the previous one and then keeps the flag set for a further second, so
	/// saves start at least one second apart.
	/// </summary>
	IEnumerator SaveCellCoroutine(Cell cell){
		while(b_saving_cell){
			yield return new WaitForEndOfFrame();
		}
		b_saving_cell = true;

		cellDataStorage.Save(cell, Application.persistentDataPath + "/Cell" + cell.id + ".xml", false);

		yield return new WaitForSeconds(1.0F);
		b_saving_cell = false;
	}

	public Cell LoadCell(int id_cell){
		FileInfo fi = new FileInfo(Application.persistentDataPath + "/Cell" + id_cell + ".xml");
		
		if (fi.Exists == true) {
			return cellDataStorage.Load(Application.persistentDataPath + "/Cell" + id_cell + ".xml", false);
		}else{
			// With no saved file, a new cell is generated and returned at once, while its save
			// runs later in a coroutine.
			Cell cell = new Cell(id_cell);
			SaveCell(cell);
			return cell;
		}
		
	}

	public void copyOneCell(int id_cell){
		string path = Path.Combine(Application.streamingAssetsPath, "Cell" + id_cell + ".xml");
		StartCoroutine(CopyCoroutine(path, "Cell" + id_cell + ".xml"));
	}

	IEnumerator CopyCoroutine(string fromPath, string filename)
	{
		copying_file = true;
		WWW xmlSetUpWWW = new WWW(fromPath);
		yield return xmlSetUpWWW;
	
		// A failed read keeps the saved file as it is.
		bool b_read = string.IsNullOrEmpty(xmlSetUpWWW.error);
		if(b_read && File.Exists(Application.persistentDataPath + "/" + filename)){
			File.Delete(Application.persistentDataPath + "/" + filename);
		}

		yield return new WaitForEndOfFrame();
		string result = xmlSetUpWWW.text;      
		xmlSetUpWWW.Dispose();
		if(b_read){
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Encoding.UTF8.GetBytes(result));
		}

		// num_files counts copies still to finish. copyFilesCoroutine sets it to the list size,
		// and every copy, successful or not, lowers it by one, never going below 0.
		num_files--;
		if(num_files < 0){
			num_files = 0;
		}

		copying_file = false;
	}

	public void copyIniFiles(){
		StartCoroutine(copyFilesCoroutine());
	}

	IEnumerator copyFilesCoroutine(){
		for(int i = 0; i < num_files; i++){
			file_names.Add("Cell" + i + ".xml");
		}

		num_files = file_names.Count;

		for(int i = 0; i < file_names.Count; i++){
			string xmlSetUpPath = Path.Combine(Application.streamingAssetsPath, file_names[i]);
			// StartCoroutine runs CopyCoroutine up to its first yield, so copying_file is already
			// true when the wait loop below checks it.
			StartCoroutine(CopyCoroutine(xmlSetUpPath, file_names[i]));
			while(copying_file) yield return new WaitForEndOfFrame();
			
		}

	}

	public void deleteFiles(){
		// file_names keeps entries from earlier calls, so those names are checked again as well.
		for(int i = 0; i < num_files; i++){
			file_names.Add("Cell" + i + ".xml");
		}

		for(int i = 0; i < file_names.Count; i++){
			if(File.Exists(Application.persistentDataPath + "/" + file_names[i])){
				File.Delete(Application.persistentDataPath + "/" + file_names[i]);
			}
		}

	}


}
