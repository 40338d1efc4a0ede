/*
 * Lists the active quests as slots built from a template. show takes a fresh list from
 * QuestActivity, clears old clones and makes one clone per quest. The list is kept in a field, so
 * a slot's index still finds its quest when selectQuest runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Quest list: one slot per active quest, each opening the quest's detail panel.
/// </summary>
public class QuestGUI : Gui {
	public GameObject quest_slot_ref;
	public Transform quest_content;
	public QuestDetailGUI Quest_Detail_GUI;

	private List<Quest> quests = new List<Quest>();

	void Awake() {
		hide();
	}

	public void show() {
		base.show();
		quests = QuestActivity.getInstance().getActiveQuests();
		// The template is activated so its clones start active. It is hidden again once cloning is
		// done.
		quest_slot_ref.SetActive(true);
		foreach (Transform t in quest_content) {
			if (t.gameObject.name.Contains("Clone")) {
				Destroy(t.gameObject);
			}
		}
		for (int i = 0; i < quests.Count; i++) {
			GameObject clon = GameObject.Instantiate(quest_slot_ref);
			clon.transform.SetParent(quest_content);
			clon.transform.localScale = new Vector3(1, 1, 1);
			StateSlot slot = clon.GetComponent<StateSlot>();
			// The key is the quest's index in the stored list, which selectQuest uses.
			slot.key = i.ToString();
			slot.state_name.text = Language.Get("quest" + quests[i].id_cell_orig + "_" + quests[i].id_quest + "_descrip", "Quest");
			if (quests[i].id_character != 0) {
				// id_character is 1-based, so character 1 uses sprite 0. A value of 0 falls back
				// to the generic quest icon.
				slot.icon.sprite = MainActivity.getInstance().Main_GUI.completeANK_sprites[quests[i].id_character - 1];
			} else {
				slot.icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon("QUEST");
			}
		}
		quest_slot_ref.SetActive(false);
	}

	public void hide() {
		base.hide();
	}

	/// <summary>
	/// A slot's button, with the slot's index in the list.
	/// </summary>
	public void selectQuest(int idx) {
		Quest_Detail_GUI.showQuest(quests[idx], false);
	}
}
