using System;
using UnityEngine;

/// <summary>
/// Places the monsters of a cell: one of its region, or the cell's boss while it is undefeated.
/// </summary>
public class CombatManager : MonoBehaviour {

	public GameObject[] monster_prefabs;
	public GameObject[] boss_prefabs;
	public Transform enemies_parent;

	// The cells of boss1 .. boss4.
	private int[] boss_cells = new int[]{ 89, 130, 37, 53 };

	public void setEnemies(Params.region region, Vector3 position, int id_block) {
		int boss = Array.IndexOf(boss_cells, MainActivity.getInstance().scenario_manager.current_cell) + 1;
		if (boss > 0 && AppPlayerPrefs.getValue("boss" + boss + "_defeat", AppPlayerPrefs.PARAM_TYPE.INT) != "0") {
			boss = 0;
		}
		GameObject monster = Instantiate(boss > 0 ? boss_prefabs[boss - 1] : monster_prefabs[(int)region]);
		monster.transform.SetParent(enemies_parent);
		monster.transform.position = position;
		monster.GetComponent<MonsterController>().current_block_id = id_block;
		monster.GetComponent<MonsterController>().boss_id = boss;
	}
}
