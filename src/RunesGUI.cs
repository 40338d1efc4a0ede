/*
 * Lists the structure requirements of the rune site at the player's current cell and lets the
 * player claim the site once all are built. Awake fills the runes table, keyed by cell index, with
 * each site's structure list and then hides the panel. show looks up the current cell, compares
 * built counts from scenario_manager against each requirement and sets b_ready. hide speaks a
 * first-visit message or a ready or not-ready message based on that flag. ClaimAction records the
 * claim in AppPlayerPrefs and closes the panel without those messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZENRELOR;

public class RunesGUI : Gui
{
	public Text title;
	public Text claim_text;
	public Image character_icon;
	public GameObject claim_btn;

	/// <summary>
	/// Keys are cell indices. show indexes this table with current_cell, so opening the panel on a
	/// cell with no entry throws KeyNotFoundException.
	/// </summary>
	public Dictionary<int, Runes> runes =new Dictionary<int, Runes>();

	/// <summary>
	/// These four arrays are three fixed UI slots; show fills as many slots as the site has
	/// requirements and hides the rest.
	/// </summary>
	public Image[] structures_icon = new Image[3];
	public Text[] structures_descrip = new Text[3];
	public GameObject[] structures_slots = new GameObject[3];
	public GameObject[] checks = new GameObject[3];

	/// <summary>
	/// Set in show and read in hide to choose the closing message.
	/// </summary>
	public bool b_ready;//All structures ready to build?

	public void show()
	{
		base.show ();
		b_ready = false;
		title.text = Language.Get ("runes_place", "General").ToUpper ();
		claim_text.text = Language.Get ("claim", "General").ToUpper ();
		claim_btn.SetActive (false);
		// The icon starts as a black silhouette with its first child shown; both are undone only
		// when every requirement is met.
		character_icon.color = new Color (0, 0, 0, 1);
		character_icon.transform.GetChild (0).gameObject.SetActive (true);
		//Load
		 
		Runes selected_runes = runes [MainActivity.getInstance ().scenario_manager.current_cell];

		character_icon.sprite = MainActivity.getInstance ().Main_GUI.completeANK_sprites [selected_runes.ANK_id];

		int num_done = 0;

		//Iterate Mats
		for (int i = 0; i < 3; i ++)
		{
			if (i < selected_runes.structures.Count)
			{
				structures_icon [i].sprite = MainActivity.getInstance ().Main_GUI.getStructureIcon (selected_runes.structures [i].key);
				structures_descrip [i].text = Language.Get ("build_"+selected_runes.structures [i].key.ToLower(), "Actions");
				structures_slots [i].SetActive (true);
				// FIELD is counted with getNumFields. Every other key is parsed by name into
				// Params.Structure, so a key that is not a member makes Enum.Parse throw
				// ArgumentException.
				if (selected_runes.structures [i].key == "FIELD")
				{
					if (MainActivity.getInstance ().scenario_manager.getNumFields () >= selected_runes.structures [i].number)
					{
						checks [i].SetActive (true);
						num_done++;
					} else
					{
						checks [i].SetActive (false);
					}
				} else
				{
					if (MainActivity.getInstance ().scenario_manager.getNumStructures ((Params.Structure)Enum.Parse (typeof(Params.Structure), selected_runes.structures [i].key)) >= selected_runes.structures [i].number)
					{					
						checks [i].SetActive (true);
						num_done++;
					} else
					{
						checks [i].SetActive (false);
					}
				}

			}
			else
			{				
				structures_slots [i].SetActive (false);
			}

			// A requirement is done when the built count is at least the required number. Cell 42
			// needs WELL 1, CAMPFIRE 1 and FIELD 2: with one well, no campfire and three fields,
			// num_done is 2, which is below 3, so the site stays locked. The test runs on every
			// pass, but num_done only grows, so the result after the loop is the same.
			if (num_done >= selected_runes.structures.Count)
			{
				character_icon.color = new Color (1, 1, 1, 1);
				character_icon.transform.GetChild (0).gameObject.SetActive (false);
				claim_btn.SetActive (true);
				b_ready = true;
			}
		}
	}

	public void hide()
	{
		base.hide ();
		// The first close while first_runes_found is 0 queues four introductory messages and sets
		// the flag. Later closes show the claim message or the description message, chosen by the
		// b_ready value left by show.
		if (AppPlayerPrefs.getValue ("first_runes_found", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
		{
			MainActivity.getInstance ().TypeTextMessage (Language.Get ("first_runes1", "Mun_dialog"), 6);
			MainActivity.getInstance ().TypeTextMessage (Language.Get ("first_runes2", "Mun_dialog"), 5);
			MainActivity.getInstance ().TypeTextMessage (Language.Get ("first_runes3", "Mun_dialog"), 5);
			MainActivity.getInstance ().TypeTextMessage (Language.Get ("first_runes4", "Mun_dialog"), 1);

			AppPlayerPrefs.recordValue ("first_runes_found", "1", AppPlayerPrefs.PARAM_TYPE.INT);
		} else
		{
			if (b_ready)
				MainActivity.getInstance ().TypeTextMessage (Language.Get ("runes_claim", "Mun_dialog"), 5);
			else
				MainActivity.getInstance ().TypeTextMessage (Language.Get ("runes_descrip", "Mun_dialog"), 5);
		}

	}

	void Awake()
	{		
		// Seven sites with their required structures, keyed by the same cells as MapGUI's
		// runes_id; a new site needs an entry here under its cell index.
		List<Mat> structures = new List<Mat> ();
		structures.Add (new Mat ("CAMPFIRE", 1));
		structures.Add (new Mat ("WELL", 1));
		Runes runes_aux = new Runes (1, 3, structures);
		runes.Add (1, runes_aux);

		structures = new List<Mat> ();
		structures.Add (new Mat ("TABLE", 1));
		structures.Add (new Mat ("CAMPFIRE", 1));
		runes_aux = new Runes (19, 4, structures);
		runes.Add (19, runes_aux);

		structures = new List<Mat> ();
		structures.Add (new Mat ("WELL", 1));
		structures.Add (new Mat ("CAMPFIRE", 1));
		structures.Add (new Mat ("FIELD", 2));
		runes_aux = new Runes (42, 10, structures);
		runes.Add (42, runes_aux);

		structures = new List<Mat> ();
		structures.Add (new Mat ("KITCHEN", 1));
		structures.Add (new Mat ("WOOD_STAIRS", 1));
		structures.Add (new Mat ("WOOD_BRIDGE", 1));
		runes_aux = new Runes (64, 2, structures);
		runes.Add (64, runes_aux);

		structures = new List<Mat> ();
		structures.Add (new Mat ("WELL", 1));
		structures.Add (new Mat ("FENCE", 5));
		structures.Add (new Mat ("FIELD", 4));
		runes_aux = new Runes (84, 11, structures);
		runes.Add (84, runes_aux);

		structures = new List<Mat> ();
		structures.Add (new Mat ("WELL", 1));
		structures.Add (new Mat ("KITCHEN", 1));
		structures.Add (new Mat ("WOOD_STAIRS", 1));
		runes_aux = new Runes (105, 5, structures);
		runes.Add (105, runes_aux);

		structures = new List<Mat> ();
		structures.Add (new Mat ("CAMPFIRE", 1));
		structures.Add (new Mat ("STONE_BRIDGE", 1));
		structures.Add (new Mat ("STONE_STAIRS", 2));
		runes_aux = new Runes (121, 8, structures);
		runes.Add (121, runes_aux);

		// Uses base.hide so the dialogue in hide does not run at startup.
		base.hide ();
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	public void ClaimAction ()
	{
		// int.Parse throws if the stored value is not a number. The runes_<cell>_type value of 1
		// written next is what MapGUI.SetPOI reads to draw the site as a village.
		int n_claimed = int.Parse (AppPlayerPrefs.getValue ("n_claimed_runes", AppPlayerPrefs.PARAM_TYPE.INT));
		AppPlayerPrefs.recordValue ("n_claimed_runes", (n_claimed + 1).ToString (), AppPlayerPrefs.PARAM_TYPE.INT);
		AppPlayerPrefs.recordValue ("runes_" + MainActivity.getInstance ().scenario_manager.current_cell + "_type", "1", AppPlayerPrefs.PARAM_TYPE.INT);

		MainActivity.getInstance ().ClaimRunes ();
		Params.increaseExpPercent (0.3f);
		// Uses base.hide instead of hide, so the closing messages are skipped after a claim.
		base.hide ();

	}

}
