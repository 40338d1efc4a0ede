using UnityEngine;

/// <summary>
/// Gives the prefab templates kept as children of the scene's root object "Templates" (they may be
/// inactive); callers instantiate them.
/// </summary>
public class TemplatesActivity : Activity {
	protected static TemplatesActivity _instance;
	Transform templates;

	public static TemplatesActivity getInstance(){
		if(_instance == null){
			_instance = new GameObject("TemplatesActivity").gameObject.AddComponent<TemplatesActivity>();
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

	public GameObject getTemplateGObyName(string name){
		// The group is inactive, so that the templates' own scripts don't run; GameObject.Find skips it.
		if(templates == null){
			foreach(Transform t in FindObjectsOfType<Transform>(true)){
				if(t.parent == null && t.name == "Templates")
					templates = t;
			}
		}
		return templates.Find(name).gameObject;
	}
}
