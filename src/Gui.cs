using UnityEngine;

/// <summary>
/// Base of the game's screens. The first child of the GUI's GameObject is its panel: show()
/// activates it and hide() deactivates it, while the GUI's own GameObject stays active (so its
/// Start runs and its data is ready when shown). The panel child must exist before the GUI
/// component is added, since subclasses call hide() in Awake.
/// </summary>
public class Gui : MonoBehaviour {
	public void show(){
		transform.GetChild(0).gameObject.SetActive(true);
	}

	public void hide(){
		transform.GetChild(0).gameObject.SetActive(false);
	}
}
