using System.Collections.Generic;

/// <summary>
/// Keeps the registered activities and the exception list of those a global close must skip.
/// </summary>
public class ActivityManager {
	static ActivityManager _instance;
	List<Activity> activities = new List<Activity>();
	List<Activity> exception_list = new List<Activity>();

	public static ActivityManager getInstance(){
		if(_instance == null)
			_instance = new ActivityManager();
		return _instance;
	}

	public void register(Activity activity){
		activities.RemoveAll(x => x == null);
		activities.Add(activity);
	}

	public void addActivityToExceptionList(Activity activity){
		exception_list.RemoveAll(x => x == null);
		exception_list.Add(activity);
	}
}
