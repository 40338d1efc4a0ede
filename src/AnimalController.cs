using System.Collections;
using UnityEngine;

/// <summary>
/// An animal of the cell: a tapped one is offered food when the character reaches it, and a fed
/// one (FOLLOW) follows the character, also into the next cell.
/// </summary>
public class AnimalController : MonoBehaviour {

	public enum action { IDLE, FOLLOW }

	public action animal_action = action.IDLE;
	public int current_block_id;
	public Animal animal_ref;
	public float speed = 3.5f;

	private bool b_offered;

	public void ChangeActionTo(action new_action) {
		animal_action = new_action;
	}

	void Update() {
		ScenarioManager sm = MainActivity.getInstance().scenario_manager;
		Character character = sm.character;
		Vector3 here = new Vector3(transform.position.x, 0f, transform.position.z);
		float distance = Vector3.Distance(here, new Vector3(character.transform.position.x, 0f, character.transform.position.z));
		if (animal_action == action.FOLLOW) {
			if (distance > 2f) {
				transform.LookAt(character.transform);
				transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
				transform.position += (character.transform.position - transform.position).normalized * speed * Time.deltaTime;
				current_block_id = sm.current_node;
			}
			return;
		}
		if (sm.animal_target != this) {
			b_offered = false;
		} else if (!b_offered && character.dest_point == null && distance <= 2.1f && ItemsActivity.getInstance().getInventoryNumObject(animal_ref.food) > 0) {
			b_offered = true;
			MainActivity.getInstance().Actions_GUI.showAction(ActionsGUI.Action.FEED_ANIMAL);
		}
	}

	/// <summary>
	/// Called while the next cell loads: the animal joins the character at its entry tile once the
	/// next cell has placed its own animals, a copy of it placed there is removed, and it lives in
	/// that cell from now on.
	/// </summary>
	public void SavePosition(int next_cell) {
		StartCoroutine(MoveToCell(next_cell));
	}

	IEnumerator MoveToCell(int next_cell) {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		ScenarioManager sm = MainActivity.getInstance().scenario_manager;
		transform.position = sm.character.transform.position;
		current_block_id = sm.current_node;
		foreach (Transform other in transform.parent) {
			if (other != transform && other.GetComponent<AnimalController>() && other.GetComponent<AnimalController>().animal_ref == animal_ref) {
				Destroy(other.gameObject);
			}
		}
		AnimalActivity.getInstance().moveAnimal(animal_ref, next_cell);
		animal_ref.last_block = sm.current_node;
	}
}
