/*
 * Sets up the Koba location at scene start from saved quest values. Once current_quest_71 is above
 * 2, the location becomes a tomb; otherwise the smoke shows only when current_quest_82 is at least
 * 2.
 */
using UnityEngine;

public class KobaController : MonoBehaviour {

	public GameObject icon_position;



	public GameObject smoke;

	void Start () {
		if(int.Parse(AppPlayerPrefs.getValue("current_quest_71",AppPlayerPrefs.PARAM_TYPE.INT))>2){
			disableKoba();
		}else if(int.Parse(AppPlayerPrefs.getValue("current_quest_82",AppPlayerPrefs.PARAM_TYPE.INT))<2){
			smoke.SetActive(false);
		}else{
			smoke.SetActive(true);
		}

	}

	public void disableKoba(){
		// disableKoba retypes the location and hides each current child. It then parents a new
		// "Koba_tomb" copy, which is added after the loop and so stays active.
		GetComponent<LocationController>().type = LocationController.Type.TOMB;
		foreach(Transform t in transform){
			t.gameObject.SetActive(false);
		}
		
		GameObject clon = GameObject.Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Koba_tomb"));
		clon.transform.SetParent(transform);

	}
	
}
