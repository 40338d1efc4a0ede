/*
 * Moves items one unit at a time between the inventory, held by ItemsActivity, and the pantry
 * counts kept in "PANTRY_<KEY>" preferences. show rebuilds both panels from scratch and gives each
 * qualifying key a pair of slots, one per panel. setPantryNum writes the count and then refreshes
 * every slot with that key, so both sides of a pair stay in step after each move.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pantry screen: food (consumibles) kept apart from the inventory, saved as "PANTRY_<KEY>". Left panel lists the
/// inventory, right panel the pantry; each slot moves one unit to the other side.
/// </summary>
public class PantryGUI : Gui {
	public GameObject inventory_slot_ref, pantry_slot_ref;
	public Transform inventory_content, pantry_content;

	private List<ShopSlotItem> slots = new List<ShopSlotItem>();

	void Awake() {
		hide();
	}

	public void show() {
		base.show();
		slots.Clear();
		foreach (Transform t in inventory_content) {
			// Only clones are destroyed, so the template objects under the same parent survive for
			// the next show.
			if (t.gameObject.name.Contains("Clone")) {
				Destroy(t.gameObject);
			}
		}
		foreach (Transform t in pantry_content) {
			if (t.gameObject.name.Contains("Clone")) {
				Destroy(t.gameObject);
			}
		}
		List<Item> owned = ItemsActivity.getInstance().inventory_items;
		foreach (string key in ItemsActivity.getInstance().prices.Keys) {
			// Only keys in the price table are listed. A key appears when the pantry holds some of
			// it or the inventory has a consumable item with that key.
			if (getPantryNum(key) > 0 || owned.Exists(delegate(Item x) { return x.key == key && x.type == Item.Type.CONSUMIBLE; })) {
				addSlot(inventory_slot_ref, inventory_content, key, false);
				addSlot(pantry_slot_ref, pantry_content, key, true);
			}
		}
		// Templates are hidden after cloning. Clones made on later calls from a hidden template
		// still show, because updateSlot sets each clone's active state.
		inventory_slot_ref.SetActive(false);
		pantry_slot_ref.SetActive(false);
	}

	public void hide() {
		base.hide();
	}

	private void addSlot(GameObject slot_ref, Transform content, string key, bool b_pantry_panel) {
		GameObject clon = GameObject.Instantiate(slot_ref);
		clon.transform.SetParent(content);
		clon.transform.localScale = new Vector3(1, 1, 1);
		ShopSlotItem slot = clon.GetComponent<ShopSlotItem>();
		slot.key = key;
		slot.Pantry_GUI = this;
		// Both panels set b_pantry. b_buyer_panel alone tells the pantry side (true) from the
		// inventory side.
		slot.b_pantry = true;
		slot.b_buyer_panel = b_pantry_panel;
		slot.item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(key);
		slot.item_name.text = Language.Get(key.ToLower(), "Items");
		slot.price.text = string.Empty;
		slots.Add(slot);
		updateSlot(slot);
	}

	/// <summary>
	/// Shows the slot's count on its side, and hides the slot when there is none.
	/// </summary>
	private void updateSlot(ShopSlotItem slot) {
		uint n = slot.b_buyer_panel ? getPantryNum(slot.key) : ItemsActivity.getInstance().getInventoryNumObject(slot.key);
		slot.item_count.text = n.ToString();
		slot.gameObject.SetActive(n > 0);
	}

	private uint getPantryNum(string key) {
		return uint.Parse(AppPlayerPrefs.getValue("PANTRY_" + key, AppPlayerPrefs.PARAM_TYPE.INT));
	}

	private void setPantryNum(string key, uint n) {
		AppPlayerPrefs.recordValue("PANTRY_" + key, n.ToString(), AppPlayerPrefs.PARAM_TYPE.INT);
		// Both slots of the key's pair are refreshed, so the unit leaving one side and arriving on
		// the other show together.
		foreach (ShopSlotItem slot in slots) {
			if (slot.key == key) {
				updateSlot(slot);
			}
		}
	}

	public void AddItemtoPantry(string key) {
		if (ItemsActivity.getInstance().getInventoryNumObject(key) > 0) {
			ItemsActivity.getInstance().removeInventoryNumObject(key, 1, false);
			setPantryNum(key, getPantryNum(key) + 1);
		}
	}

	public void AddItemtoInventory(string key) {
		if (getPantryNum(key) > 0) {
			ItemsActivity.getInstance().addInventoryNumObject(key, 1, false);
			// The guard at the line above keeps this subtraction from wrapping the unsigned count
			// below zero.
			setPantryNum(key, getPantryNum(key) - 1);
		}
	}
}
