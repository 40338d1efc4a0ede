using UnityEngine;

/// <summary>
/// Inventory screen: one slot per owned item with its count; a slot opens the item's description.
/// </summary>
public class InventoryGUI : Gui {
	public GameObject item_slot_ref;
	public Transform item_content;
	public DescriptionGUI Description_GUI;

	void Awake() {
		hide();
	}

	public void show() {
		base.show();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0, false, 1);
		item_slot_ref.SetActive(true);
		foreach (Transform t in item_content) {
			if (t.gameObject.name.Contains("Clone")) {
				Destroy(t.gameObject);
			}
		}
		foreach (Item item in ItemsActivity.getInstance().inventory_items) {
			uint count = ItemsActivity.getInstance().getInventoryNumObject(item.key);
			if (count > 0) {
				GameObject clon = GameObject.Instantiate(item_slot_ref);
				clon.transform.SetParent(item_content);
				clon.transform.localScale = new Vector3(1, 1, 1);
				StateSlot slot = clon.GetComponent<StateSlot>();
				slot.key = item.key;
				slot.icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(item.key);
				slot.state_name.text = Language.Get(item.key.ToLower(), "Items") + " x" + count;
			}
		}
		item_slot_ref.SetActive(false);
	}

	public void hide() {
		base.hide();
	}

	/// <summary>
	/// A slot's button: shows the description of the item with that key.
	/// </summary>
	public void selectItem(string key) {
		Description_GUI.ShowDescription(key);
	}
}
