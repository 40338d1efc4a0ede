using UnityEngine;

/// <summary>
/// A monster: wanders to free neighbour tiles, waits once tapped, fights back while the
/// character fights it, and dies when its health is gone.
/// </summary>
public class MonsterController : MonoBehaviour {

	public enum action { IDLE, WALK, WAIT, ATTACK, DEATH }

	public action monster_action = action.IDLE;
	public int current_block_id;
	public int health = 30;
	public int damage = 5;
	public int boss_id;
	public float move_time = 3f;
	public float attack_time = 1.5f;
	public float speed = 2f;

	private float timer;
	private Vector3 walk_target;

	/// <summary>
	/// The tapped monster stops and starts the fight when the character reaches a tile next to it.
	/// </summary>
	public void WaitForCharacter() {
		if (monster_action == action.WALK) {
			transform.position = walk_target;
		}
		monster_action = action.WAIT;
	}

	void Update() {
		if (monster_action == action.DEATH) {
			return;
		}
		ScenarioManager sm = MainActivity.getInstance().scenario_manager;
		Character character = sm.character;
		timer += Time.deltaTime;
		Vector3 here = new Vector3(transform.position.x, 0f, transform.position.z);
		float distance = Vector3.Distance(here, new Vector3(character.transform.position.x, 0f, character.transform.position.z));
		if (character.combat_enabled && character.combat_target == this) {
			if (monster_action != action.ATTACK) {
				monster_action = action.ATTACK;
				timer = 0f;
				transform.LookAt(character.transform);
				transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
			}
			// A monster shot at from afar with the bow cannot strike back.
			if (timer >= attack_time) {
				timer = 0f;
				if (distance <= 2.5f) {
					character.Hurt(damage);
				}
			}
			return;
		}
		if (monster_action == action.ATTACK) {
			monster_action = action.IDLE;
		}
		if (monster_action == action.WAIT) {
			if (sm.enemy_target != this) {
				monster_action = action.IDLE;
			} else if (distance <= 2.1f) {
				character.PrepareCombat(this);
			}
			return;
		}
		if (monster_action == action.WALK) {
			float step = speed * Time.deltaTime;
			if (Vector3.Distance(transform.position, walk_target) > step) {
				transform.position += (walk_target - transform.position).normalized * step;
			} else {
				transform.position = walk_target;
				monster_action = action.IDLE;
			}
			return;
		}
		if (timer >= move_time) {
			timer = 0f;
			int next = sm.EnemyCheckForFreeBlock(current_block_id);
			if (next != -1 && next != sm.current_node) {
				current_block_id = next;
				walk_target = sm.nodes[next].transform.position + new Vector3(0f, 0.1f, 0f);
				monster_action = action.WALK;
			}
		}
	}

	public void Hurt(int amount) {
		health -= amount;
		if (health <= 0) {
			Death();
		}
	}

	/// <summary>
	/// A defeated boss is recorded as boss&lt;N&gt;_defeat, so its cell gets ordinary monsters.
	/// </summary>
	void Death() {
		monster_action = action.DEATH;
		ScenarioManager sm = MainActivity.getInstance().scenario_manager;
		if (boss_id > 0) {
			AppPlayerPrefs.recordValue("boss" + boss_id + "_defeat", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		}
		GameObject explosion = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Death_explosion"));
		explosion.transform.SetParent(transform.parent);
		explosion.transform.position = transform.position;
		if (sm.enemy_target == this) {
			sm.enemy_target = null;
		}
		if (sm.character.combat_target == this) {
			sm.character.EndCombat();
		}
		Params.increaseExp(5 * ItemsActivity.getInstance().getStatusParam("LEVEL"));
		Destroy(gameObject);
	}
}
