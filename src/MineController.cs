/*
 * Runs a mine's extraction countdown and keeps its progress in AppPlayerPrefs under keys built
 * from Mine_GUI.current_mine. MineWait adds the saved elapsed seconds to the scenario's
 * time_passed. It then ticks once a second, saving each tick, until the target time for the chosen
 * ground is reached, and then sets b_mine_ready and shows the alert. StartExtraction saves the
 * chosen slot and resets the time, and endExtraction clears the slot after collection.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MineController : MonoBehaviour {

	public GameObject canvas;
	public GameObject alert;
	/// <summary>
	/// Seconds already spent on the current extraction, counting up toward the target.
	/// </summary>
	private int current_mine_time;
	public bool b_mine_ready;
	public Text counter_time;
	
	public Image icon;
	public int current_mine_id;


	
	public void Start () 
	{
		
		
		StartCoroutine(MineWait());
		current_mine_id = MainActivity.getInstance().Mine_GUI.current_mine;
	}

	public void StartExtraction(int id_extraction){

		// The id is saved plus one so that 0 can mean "no extraction"; MineWait subtracts one
		// again when indexing the material arrays.
		AppPlayerPrefs.recordValue("mine_"+MainActivity.getInstance().Mine_GUI.current_mine.ToString()+"_id_extraction",(id_extraction+1).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);	
		AppPlayerPrefs.recordValue("mine_"+MainActivity.getInstance().Mine_GUI.current_mine.ToString()+"_time","0",AppPlayerPrefs.PARAM_TYPE.INT);	
		// Passing true skips time_passed, so a fresh extraction counts from the zero just saved.
		StartCoroutine(MineWait(true));
	}
	
	
	private IEnumerator MineWait(bool b_extraction=false) 
	{
		alert.SetActive(false);
		counter_time.gameObject.SetActive(true);
		b_mine_ready = false;
		counter_time.text = string.Empty;
		// Waits one frame before refreshing materials and reading the saved mine data.
		yield return new WaitForEndOfFrame();
		MainActivity.getInstance().Mine_GUI.UpdateMaterials();
		
		int id_mine = MainActivity.getInstance().Mine_GUI.current_mine;
		int ini_time = int.Parse(AppPlayerPrefs.getValue("mine_"+id_mine.ToString()+"_time",AppPlayerPrefs.PARAM_TYPE.INT));
		int last_time = MainActivity.getInstance().scenario_manager.time_passed;
		if(b_extraction) last_time = 0;
		
		current_mine_time=ini_time+last_time;
		int extraction_id = int.Parse(AppPlayerPrefs.getValue("mine_"+MainActivity.getInstance().Mine_GUI.current_mine.ToString()+"_id_extraction",AppPlayerPrefs.PARAM_TYPE.INT));
		int material_type = 1;
		
		if(extraction_id!=0)
		{
		
			icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(MainActivity.getInstance().Mine_GUI.material_keys[MainActivity.getInstance().Mine_GUI.current_materials[extraction_id-1]]);
			// The target is MINE_TIME times (ground index + 1). If MINE_TIME were 60, ground 2
			// would need 180 s; with 50 s saved plus 10 passed, the counter starts at 120 s left.
			material_type = MainActivity.getInstance().Mine_GUI.current_grounds[extraction_id-1] + 1;
			while((Params.MINE_TIME*material_type - current_mine_time) > 0)
			{
				counter_time.text = Params.getTime(Params.MINE_TIME*material_type - current_mine_time);
				yield return new WaitForSeconds(1.0f);
				current_mine_time++;
				// Saved under the same mine id as the progress read above.
				AppPlayerPrefs.recordValue("mine_"+id_mine.ToString()+"_time",current_mine_time.ToString(),AppPlayerPrefs.PARAM_TYPE.INT);	
			}
		}
		counter_time.text = string.Empty;
		b_mine_ready = true;
		alert.SetActive(true);
		counter_time.gameObject.SetActive(false);
		// With no extraction the loop is skipped, but b_mine_ready is still set true; the pickaxe
		// icon shows and the alert is hidden again.
		if(extraction_id==0)
		{
			 icon.sprite = MainActivity.getInstance().Main_GUI.getToolIcon("PICKAXE");
			 alert.SetActive(false);
		}
		
	}
	
	public void endExtraction(){
		alert.SetActive(false);
		icon.sprite = MainActivity.getInstance().Main_GUI.getToolIcon("PICKAXE");
		// Only the saved id is cleared; the saved time stays until the next StartExtraction resets
		// it.
		AppPlayerPrefs.recordValue("mine_"+MainActivity.getInstance().Mine_GUI.current_mine.ToString()+"_id_extraction","0",AppPlayerPrefs.PARAM_TYPE.INT);
	}
}
