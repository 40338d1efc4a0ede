using UnityEngine;

/// <summary>
/// An exit arrow on the cell's edge: the character touching it moves to the neighbouring cell.
/// </summary>
public class ExitController : MonoBehaviour {

	public string direction;
	public int cell_id;

	private float ini_time;

	void Awake() {
		ini_time = Time.time;
	}

	/// <summary>
	/// A freshly built exit ignores the character standing on it when the cell appears (for one
	/// second), so arriving through an exit does not send the character straight back.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.GetComponent<Character>() == null || Time.time - ini_time < 1f) {
			return;
		}
		ScenarioManager sm = MainActivity.getInstance().scenario_manager;
		if (direction == "left") {
			sm.cellLeft();
		} else if (direction == "up") {
			sm.cellUp();
		} else if (direction == "right") {
			sm.cellRight();
		} else if (direction == "down") {
			sm.cellDown();
		}
	}
}
