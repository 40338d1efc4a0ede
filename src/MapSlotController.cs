using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell on the map: biome background and decorations, the cell's entries, a fog cover while
/// undiscovered, and a place icon whose button travels there in the map's travel modes.
/// </summary>
public class MapSlotController : MonoBehaviour {

	public int id;
	public Image background_icon;
	public Image location_icon;
	public Image[] deco_icons;
	public GameObject[] entries;
	public GameObject location_background;
	public GameObject hidden_GO;

	/// <summary>
	/// Shows the paths west, north, east and south that the cell has (Cell.outputs; which sides
	/// have one depends only on the cell id).
	/// </summary>
	public void SetEntries() {
		Cell cell = new Cell(id);
		for (int i = 0; i < entries.Length; i++) {
			entries[i].SetActive(cell.outputs[i] != -1);
		}
	}

	/// <summary>
	/// Each slot shows the decoration sprites in a pattern fixed by its row and column.
	/// </summary>
	public void setDeco(Sprite deco1, Sprite deco2, Sprite deco3, Sprite deco4, int row, int col) {
		Sprite[] decos = new Sprite[]{ deco1, deco2, deco3, deco4 };
		for (int i = 0; i < deco_icons.Length; i++) {
			deco_icons[i].sprite = decos[i];
			deco_icons[i].gameObject.SetActive((row * 7 + col * 3 + i) % 4 == 0);
		}
	}

	public void ShowCell() {
		hidden_GO.SetActive(false);
	}

	public void HideCell() {
		hidden_GO.SetActive(true);
	}

	public void setIcon(Sprite icon) {
		location_icon.sprite = icon;
		location_background.SetActive(true);
	}

	/// <summary>
	/// The location button: sails to a harbour in HARVOUR mode, teleports in PORTAL and TELEPORT
	/// modes. A disabled button does nothing, as in the scene.
	/// </summary>
	public void Click() {
		if (!location_background.GetComponent<Button>().enabled) {
			return;
		}
		MapGUI map = MainActivity.getInstance().Map_GUI;
		ScenarioManager sm = MainActivity.getInstance().scenario_manager;
		if (map.map_mode == MapGUI.Mode.HARVOUR) {
			sm.Sail(id);
			if (sm.location_target != null && sm.location_target.ship != null) {
				sm.location_target.ship.sail();
			}
		} else if (map.map_mode == MapGUI.Mode.PORTAL || map.map_mode == MapGUI.Mode.TELEPORT) {
			sm.Teleport(id);
		} else {
			return;
		}
		map.hide();
	}
}
