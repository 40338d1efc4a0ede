using System.Collections;
using UnityEngine;

/// <summary>
/// The explorer: walks toward dest_point, plays timed actions that return to FREE by themselves,
/// fights a monster, and keeps health, food, thirst and energy (PE) in ItemsActivity.
/// </summary>
public class Character : MonoBehaviour {

	public enum action { FREE, ATTACK, TELEPORTING, PICKUP, DIG, BUILD, CHOP, CULTIVATE, PLANT, CUT }

	public const int MAX_STATUS = 100;
	public const float STATUS_TICK = 10f;
	public const float EFFECT_TIME = 120f;
	public const float WARM_TIME = 300f;

	// Seconds and clip of each action, in the enum's order.
	private float[] action_length = new float[]{ 0f, 1f, 1.5f, 0.8f, 1f, 1.5f, 1f, 1f, 1f, 1f };
	private string[] action_clip = new string[]{ "Idle4", "Attack", "Teleport", "Pickup", "Dig", "Build", "Chop", "Cultivate", "Plant", "Cut" };

	public Animation anim;
	public Transform dest_point;
	public float speed = 4f;
	public GameObject transporter_glow, character_GO, lantern;
	public action character_action = action.FREE;
	public bool b_action_locked, combat_enabled, b_luck, b_love, b_battle;
	public int current_THIRST;
	public MonsterController combat_target;

	private int action_count;
	private bool b_walking, b_fight_music;
	private float status_time, luck_until, love_until, battle_until, warm_until, poison_until;

	void Start() {
		current_THIRST = ItemsActivity.getInstance().getStatusParam("THIRST");
	}

	void Update() {
		b_luck = Time.time < luck_until;
		b_love = Time.time < love_until;
		b_battle = Time.time < battle_until;
		status_time += Time.deltaTime;
		if (status_time >= STATUS_TICK) {
			status_time = 0f;
			StatusTick();
		}
		if (dest_point != null && character_action == action.FREE) {
			Walk();
		}
	}

	/// <summary>
	/// One step toward dest_point; on arrival ScenarioManager.NextNode moves dest_point on, and at
	/// the end of the path a tapped location opens.
	/// </summary>
	void Walk() {
		Vector3 target = dest_point.position;
		float step = speed * Time.deltaTime;
		if (!b_walking) {
			b_walking = true;
			anim.CrossFade("Walk");
		}
		if (Vector3.Distance(transform.position, target) > step) {
			transform.LookAt(dest_point);
			transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
			transform.position += (target - transform.position).normalized * step;
			return;
		}
		transform.position = target;
		ScenarioManager sm = MainActivity.getInstance().scenario_manager;
		Transform reached = dest_point;
		if (sm.markers.Count > 0) {
			sm.NextNode();
		}
		if (dest_point == reached) {
			dest_point = null;
		}
		if (dest_point == null) {
			b_walking = false;
			if (character_action == action.FREE) {
				anim.CrossFade("Idle4");
			}
			if (sm.location_target != null && sm.location_target.enter_block_id == sm.current_node) {
				sm.interactLocation();
			}
		}
	}

	/// <summary>
	/// Reaching what lies on the ground takes it: the ORB gives a sphere, a mushroom a yellow or a
	/// blue one, a herb salvia, a feather a feather.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		string key = other.name == "ORB(Clone)" ? "SPHERE" : other.name == "Herb" ? "SALVIA" : other.name == "Feather" ? "FEATHER"
			: other.name == "Mushroom" ? (Random.Range(0, 2) == 0 ? "MUSHROOM_YELLOW" : "MUSHROOM_BLUE") : null;
		if (key != null) {
			ItemsActivity.getInstance().addInventoryNumObject(key, 1, true);
			Destroy(other.gameObject);
		}
	}

	public bool IsBlocked() {
		return character_action != action.FREE;
	}

	public void ChangeActionTo(action new_action) {
		character_action = new_action;
		action_count++;
		b_walking = false;
		b_action_locked = new_action != action.FREE && new_action != action.ATTACK;
		if (new_action == action.FREE) {
			anim.CrossFade("Idle4");
			return;
		}
		// Work with a tool (DIG and the actions after it) costs one point of energy.
		if (new_action >= action.DIG) {
			changeStatus("PE", -1);
		}
		StartCoroutine(PlayAction(new_action, action_count));
	}

	/// <summary>
	/// Plays the action for its length, then goes back to FREE unless another action replaced it.
	/// ATTACK hits the target at the end of each swing and repeats while the combat lasts.
	/// </summary>
	IEnumerator PlayAction(action current, int count) {
		do {
			anim.CrossFade(action_clip[(int)current]);
			yield return new WaitForSeconds(action_length[(int)current]);
			if (count == action_count && current == action.ATTACK) {
				Hit();
			}
		} while (current == action.ATTACK && combat_enabled && count == action_count);
		if (count == action_count) {
			character_action = action.FREE;
			b_action_locked = false;
			anim.CrossFade("Idle4");
		}
	}

	public void PrepareCombat(MonsterController monster) {
		combat_target = monster;
		combat_enabled = true;
		MainActivity.getInstance().scenario_manager.stopCharacter();
		transform.LookAt(monster.transform);
		transform.localEulerAngles = new Vector3(0f, transform.localEulerAngles.y, 0f);
		if (!SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme)) {
			SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Fight_theme, 0f, false, 0.5f);
			b_fight_music = true;
		}
		ChangeActionTo(action.ATTACK);
	}

	public void EndCombat() {
		combat_enabled = false;
		combat_target = null;
		if (b_fight_music) {
			SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Fight_theme, false);
			b_fight_music = false;
		}
		ChangeActionTo(action.FREE);
	}

	void Hit() {
		if (combat_target == null || combat_target.monster_action == MonsterController.action.DEATH) {
			EndCombat();
			return;
		}
		int damage = 10 + 2 * ItemsActivity.getInstance().getStatusParam("LEVEL");
		combat_target.Hurt(b_battle ? damage * 2 : damage);
	}

	public void Hurt(int damage) {
		changeStatus("HEALTH", -damage);
	}

	/// <summary>
	/// With no health left the explorer wakes up at the spaceship with half health.
	/// </summary>
	void Die() {
		ItemsActivity.getInstance().setStatusParam("HEALTH", MAX_STATUS / 2);
		if (combat_enabled) {
			EndCombat();
		}
		MainActivity.getInstance().scenario_manager.Teleport(56, true);
	}

	void changeStatus(string key, int delta) {
		int value = Mathf.Clamp(ItemsActivity.getInstance().getStatusParam(key) + delta, 0, MAX_STATUS);
		ItemsActivity.getInstance().setStatusParam(key, value);
		if (key == "THIRST") {
			current_THIRST = value;
		}
		if (key == "HEALTH" && value == 0) {
			Die();
		}
	}

	/// <summary>
	/// Thirst and hunger fall with time; an empty need, poison or the cold of the snow rows without
	/// warmth cost health.
	/// </summary>
	void StatusTick() {
		changeStatus("THIRST", -1);
		changeStatus("HUNGRY", -1);
		int loss = 0;
		if (current_THIRST == 0 || ItemsActivity.getInstance().getStatusParam("HUNGRY") == 0) {
			loss++;
		}
		if (Time.time < poison_until) {
			loss += 5;
		}
		if (MainActivity.getInstance().scenario_manager.current_cell / Params.WORLD_SIZE < 2 && Time.time >= warm_until) {
			loss++;
		}
		if (loss > 0) {
			changeStatus("HEALTH", -loss);
		}
	}

	/// <summary>
	/// Plain water (b_water) heals nothing; b_thirst puts the amount into thirst, otherwise into food.
	/// </summary>
	public void drinkSomething(float health, float amount, bool b_water, bool b_thirst) {
		if (!b_water) {
			changeStatus("HEALTH", (int)health);
		}
		changeStatus(b_thirst ? "THIRST" : "HUNGRY", (int)amount);
	}

	public void eatSomething(float health, float food) {
		changeStatus("HEALTH", (int)health);
		changeStatus("HUNGRY", (int)food);
	}

	public void PoisonCharacter() {
		poison_until = Time.time + EFFECT_TIME / 4f;
		changeStatus("HEALTH", -5);
	}

	public void warm() {
		warm_until = Time.time + WARM_TIME;
		changeStatus("HEALTH", 5);
	}

	public void useItem(string key) {
		if (key == "BANDAGE") {
			changeStatus("HEALTH", 30);
		} else if (key == "SALVIA") {
			poison_until = 0f;
			changeStatus("HEALTH", 10);
		} else if (key == "MUSHROOM_BLUE") {
			changeStatus("PE", 30);
		} else if (key == "BATTLE_FEATHER") {
			battle_until = Time.time + EFFECT_TIME;
		} else if (key == "PAINT") {
			love_until = Time.time + EFFECT_TIME;
		} else if (key == "MAGIC_SEED") {
			MainActivity.getInstance().scenario_manager.GrownOneVegetation();
		} else if (key == "HEALTH_POTION") {
			poison_until = 0f;
			changeStatus("HEALTH", MAX_STATUS);
		} else if (key == "ENERGY_POTION") {
			changeStatus("PE", MAX_STATUS);
		} else if (key == "ADVENTURE_POTION") {
			luck_until = Time.time + EFFECT_TIME;
		}
	}

	/// <summary>
	/// Sleeping restores energy and some health; it passes the night (or, with b_any_time, the day
	/// too) through the climate's b_pass_time.
	/// </summary>
	public void sleep(bool b_any_time) {
		Visor3DActivity.getInstance().Fade();
		if (!MainActivity.getInstance().climate.b_day || b_any_time) {
			MainActivity.getInstance().climate.b_pass_time = true;
		}
		changeStatus("PE", MAX_STATUS);
		changeStatus("HEALTH", 20);
		changeStatus("THIRST", -10);
		changeStatus("HUNGRY", -10);
	}

	/// <summary>
	/// Waiting skips to the next day or night; the time spent costs thirst and food.
	/// </summary>
	public void wait() {
		MainActivity.getInstance().climate.b_pass_time = true;
		changeStatus("THIRST", -10);
		changeStatus("HUNGRY", -10);
	}
}
