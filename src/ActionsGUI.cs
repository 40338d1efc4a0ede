/*
 * Shows a popup that offers one or two choices for a context action (campfire, feeding an animal
 * or fishing) and then carries out the chosen one. showAction stores the action in current_action
 * and lays out the icons, texts and background size. The option buttons pass 1 or 2 to
 * selectAction, which reads current_action, acts through MainActivity, ItemsActivity and
 * scenario_manager, and then hides the popup. b_cauldron and cook_idx are read only when cooking
 * is chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZENRELOR;

public class ActionsGUI : Gui
{
	// Option 1
	public Image option1_icon;
	public Image option2_icon;
	public Text option1_text;
	public Text option2_text;

	public RectTransform background1;
	public RectTransform background2;

	/// <summary>
	/// Set by showAction and read by selectAction, so showAction must run first; its default value
	/// is CAMPFIRE, the enum's first member.
	/// </summary>
	private Action current_action;
	 

	public  Sprite[] Mun_expresion;
	public Image Mun_icon;

	public bool b_cauldron;
	public int cook_idx;

	public enum Action
	{
		CAMPFIRE,
		FEED_ANIMAL,
		FISHING,
		NONE
	}

	public void show()
	{	
		base.show();
	}

	public void hide()
	{
		base.hide();
	}

	void Awake()
	{		
		hide ();
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	public void showAction (Action action)
	{
		show ();
		current_action = action;
		// The default layout has a single option: option 2's parent is hidden and the backgrounds
		// use the short size. CAMPFIRE and FISHING enlarge them when a second option is shown,
		// while FEED_ANIMAL keeps this layout.
		option2_text.transform.parent.transform.gameObject.SetActive (false);
		background1.sizeDelta = new Vector2 (615, 245);
		background2.sizeDelta = new Vector2 (634, 264);

		if (action == Action.CAMPFIRE)
		{			
			option1_icon.sprite = MainActivity.getInstance ().Main_GUI.getStructureIcon ("CAMPFIRE");
			option1_text.text = Language.Get("campfire","Actions");

			option2_icon.sprite = MainActivity.getInstance ().Main_GUI.getItemIcon ("CAULDRON");
			option2_text.text = Language.Get("cook","Actions");
			option2_text.transform.parent.transform.gameObject.SetActive (true);
		
			background1.sizeDelta = new Vector2 (615, 425);
			background2.sizeDelta = new Vector2 (634, 443);

			Mun_icon.sprite = Mun_expresion [0];
		} else if (action == Action.FEED_ANIMAL)
		{			
			
			// Reads scenario_manager.animal_target, so a target animal must be set before this
			// action is shown; selectAction removes this same food key from the inventory.
			option1_icon.sprite = MainActivity.getInstance ().Main_GUI.getItemIcon (MainActivity.getInstance ().scenario_manager.animal_target.animal_ref.food);
			option1_text.text = Language.Get("feed_animal", "Actions");	
			Mun_icon.sprite = Mun_expresion [1];
		} else if (action == Action.FISHING)
		{
			option1_icon.sprite = MainActivity.getInstance ().Main_GUI.getItemIcon ("LARVA");			
			option2_icon.sprite = MainActivity.getInstance ().Main_GUI.getItemIcon ("SHRIMP");
			option1_text.text = Language.Get ("fish_with", "Actions")+" "+Language.Get("larva","Items");
			option2_text.text = Language.Get ("fish_with","Actions")+" "+Language.Get("shrimp","Items");

			// With no larva, option 1 is rewritten to shrimp and stays the only option. With larva
			// and at least one shrimp, both options appear. With larva but no shrimp, only the
			// larva option shows.
			if (ItemsActivity.getInstance ().getInventoryNumObject ("LARVA") == 0)
			{
				option1_icon.sprite = MainActivity.getInstance ().Main_GUI.getItemIcon ("SHRIMP");	
				option1_text.text = Language.Get ("fish_with", "Actions") + " " + Language.Get ("shrimp", "Items");
			} else if (ItemsActivity.getInstance ().getInventoryNumObject ("SHRIMP") > 0)
			{
				option2_text.transform.parent.transform.gameObject.SetActive (true);

				background1.sizeDelta = new Vector2 (615, 425);
				background2.sizeDelta = new Vector2 (634, 443);
			}
			Mun_icon.sprite = Mun_expresion [0];
		}
		
	}

	public void selectAction (int id_option)
	{		
		if (current_action == Action.CAMPFIRE)
		{
			if (id_option == 1)//Option warm
			{
				MainActivity.getInstance ().character.warm ();
			} else if ((ItemsActivity.getInstance ().getInventoryNumObject ("CAULDRON") > 0) || b_cauldron)//option cook
			{	
				if (!MainActivity.getInstance ().checkCraftRecipe ("BREAD"))
					MainActivity.getInstance ().enableCraftRecipe ("BREAD", true);
				
				MainActivity.getInstance ().scenario_manager.cookPrepare (cook_idx);
				MainActivity.getInstance ().Craft_GUI.showCraft (true);
			}else
			{	
				MainActivity.getInstance ().TypeTextMessage (Language.Get ("need_cauldron", "Mun_dialog"), 6);
			}
				

			
		} else if (current_action == Action.FEED_ANIMAL)
		{			
			// Spends one unit of the animal's food and switches the animal to following, then
			// clears animal_target; the clear must come after both calls, which read it.
			ItemsActivity.getInstance ().removeInventoryNumObject (MainActivity.getInstance ().scenario_manager.animal_target.animal_ref.food, 1, true);
			MainActivity.getInstance ().scenario_manager.animal_target.ChangeActionTo (AnimalController.action.FOLLOW);
			MainActivity.getInstance ().scenario_manager.animal_target = null;
		} else if (current_action == Action.FISHING)
		{
			if (id_option == 1)//Option larva
			{
				// showAction relabels option 1 to shrimp when no larva is held, so the stock is
				// checked again here, and StartFishing(2), the same call as the shrimp option, is
				// used when the larva count is 0.
				if (ItemsActivity.getInstance ().getInventoryNumObject ("LARVA") > 0)
				{	
					MainActivity.getInstance ().StartFishing (1);
				} else
				{				
					MainActivity.getInstance ().StartFishing (2);
				}
					
			} else//option shrimps 
			{	
				MainActivity.getInstance ().StartFishing (2);
			}
		}
		// Runs for every action and option, including the branch where the cauldron is missing.
		hide ();
	}

}
