using UnityEngine;

/// <summary>
/// Base of the game's services (DataActivity, Visor3DActivity, ...): an open/closed state and the
/// modal condition that blocks camera input. Lazily created activities are gathered under one
/// "Activities" object.
/// </summary>
public abstract class Activity : MonoBehaviour {
	public enum State { OPENED, CLOSED, CLOSING }
	public enum Conditions { NONE }

	static GameObject activities_group;
	protected State _state = State.CLOSED;
	public Conditions condition = Conditions.NONE;

	public State state { get { return _state; } }
	protected State setState { set { _state = value; } }

	public abstract bool init();
	public abstract bool finish();

	public static void moveToActivitiesGroup(Activity activity){
		if(activities_group == null)
			activities_group = new GameObject("Activities");
		activity.transform.SetParent(activities_group.transform);
	}
}
