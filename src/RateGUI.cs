/*
 * Rating prompt panel that starts hidden and fills its texts with localized strings whenever
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateGUI : Gui {
	public Text title;
	public Text description;
	public Text yes;
	public Text never;
	public Text later;

	public void show(){
		base.show ();
		title.text = Language.Get("help_us");
		description.text = Language.Get("rate_app");
		yes.text = Language.Get("yes").ToUpper();
		never.text = Language.Get("never").ToUpper();
		later.text = Language.Get("later").ToUpper();
	}

	public void hide(){
		base.hide ();
	}

	void Awake(){
		hide ();
	}

	/// <summary>
	/// Both NeverRate and Rate store -1 under Num_inits before hiding, so either answer leaves the
	/// same recorded value.
	/// </summary>
	public void NeverRate(){
		AppPlayerPrefs.recordValue("Num_inits", "-1", AppPlayerPrefs.PARAM_TYPE.INT);
		hide ();
	}

	public void Rate(){
		Application.OpenURL("market://details?id=YOUR_APP_ID");
		AppPlayerPrefs.recordValue("Num_inits", "-1", AppPlayerPrefs.PARAM_TYPE.INT);
		hide ();
	}
}
