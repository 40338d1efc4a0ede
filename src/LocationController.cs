using UnityEngine;

/// <summary>
/// A landmark the character walks to (enter_block_id); Interaction opens what the place offers.
/// </summary>
public class LocationController : MonoBehaviour {

	public enum Type { TOMB, SHOP, MINE, RUNES, VILLAGE, HARBOUR, PORTAL, SPACESHIP, ALTAR, TEMPLE, CAMP }

	public Type type;
	public int enter_block_id;
	public Transform icon_position;
	public GameObject runes_GO, village_GO;
	public ShopGUI Shop_GUI;
	public RunesGUI Runes_GUI;
	public ShipController ship;

	/// <summary>
	/// A claimed rune site shows its village instead of the runes.
	/// </summary>
	public void UpdateRunes() {
		runes_GO.SetActive(false);
		village_GO.SetActive(true);
		type = Type.VILLAGE;
	}

	public void Interaction() {
		if (type == Type.SHOP) {
			if (AppPlayerPrefs.getValue("first_merchant", AppPlayerPrefs.PARAM_TYPE.INT) == "0") {
				AppPlayerPrefs.recordValue("first_merchant", "1", AppPlayerPrefs.PARAM_TYPE.INT);
				MainActivity.getInstance().HideTutoArrow();
			}
			Shop_GUI.showMode("buyer");
		} else if (type == Type.MINE) {
			MainActivity.getInstance().Mine_GUI.show();
		} else if (type == Type.RUNES) {
			Runes_GUI.show();
		} else if (type == Type.HARBOUR) {
			MainActivity.getInstance().Map_GUI.ShowMap(MapGUI.Mode.HARVOUR);
		} else if (type == Type.PORTAL) {
			MainActivity.getInstance().Map_GUI.ShowMap(MapGUI.Mode.PORTAL);
		} else {
			QuestActivity.getInstance().CheckLocationCondition();
		}
	}
}
