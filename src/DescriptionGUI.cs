/*
 * Shows a detail panel for an inventory item and lets the player eat or use it. ShowDescription
 * stores the key in current_key, fills in the localized texts and icon, and picks whether the
 * action button shows and what it says from the matching inventory item's type. use later reads
 * current_key back, applies the item to the character, removes one unit and closes this panel and
 * the inventory panel. ShowDescription must therefore run before use.
 */
using UnityEngine;
using System;
using UnityEngine.UI;




public class DescriptionGUI : Gui
{

	public Text item_name,item_description,eat_btn_text, health_value_title,food_value_title, health_count, food_count;
	public Image item_icon;
	public GameObject eat_btn;
	
	public InventoryGUI Inventory_GUI;

	/// <summary>
	/// Key from the last ShowDescription call; use acts on this key, not on anything passed in.
	/// </summary>
	private string current_key=string.Empty;
	
	
	#region gui methods
	public void show()
	{
		base.show();
	}
	
	public void ShowDescription(string key)
	{	
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0.0f, false, 1.0f);
		
		current_key=key;
		// Only the lowercased part before the first '-' is used for text lookups, so a key like
		// "APPLE-3" reads the "apple" and "apple_descrip" entries. The full key is still used for
		// the icon and the inventory lookups.
		item_name.text = Language.Get(key.ToLower().Split('-')[0],"Items");
		item_description.text = Language.Get(key.ToLower().Split('-')[0]+"_descrip","Items");
		eat_btn_text.text = Language.Get("eat", "General").ToUpper();
		health_value_title.text = Language.Get("health_value", "General");
		food_value_title.text = Language.Get("food_value", "General");
		
		item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(key);
		show(); 
			
		// The button and both value titles are hidden on every call, so a previous consumable's
		// layout never carries over; only the type branches below turn them back on.
		eat_btn.SetActive(false);
		
		health_value_title.gameObject.SetActive(false);
		food_value_title.gameObject.SetActive(false);
		
		// Consumables show an eat button plus health and hunger values, utility items get a "use"
		// button only for the listed keys, and potions always get "use". Any other type leaves the
		// button hidden.
		if(ItemsActivity.getInstance().inventory_items.Find(delegate(Item x){return x.key == key;}).type == Item.Type.CONSUMIBLE)
		{
			eat_btn.SetActive(true); 
			eat_btn_text.text = Language.Get("eat", "General").ToUpper();
			health_value_title.gameObject.SetActive(true);
			food_value_title.gameObject.SetActive(true);
			health_count.text = ItemsActivity.getInstance().inventory_items.Find(delegate(Item x){return x.key == key;}).health_value.ToString() ;
			food_count.text = ItemsActivity.getInstance().inventory_items.Find(delegate(Item x){return x.key == key;}).hungry_value.ToString() ;
		}else
		if(ItemsActivity.getInstance().inventory_items.Find(delegate(Item x){return x.key == key;}).type == Item.Type.UTIL)
		{
			// Utility items outside this list get a description but no action button.
			if(key == "BANDAGE" || key == "BATTLE_FEATHER" || key == "PAINT" || key == "MUSHROOM_BLUE" || key == "SALVIA" || key == "MAGIC_SEED" )
			{
				eat_btn.SetActive(true);
				eat_btn_text.text = Language.Get("use", "General").ToUpper();
			}
			
			
		}else
		if(ItemsActivity.getInstance().inventory_items.Find(delegate(Item x){return x.key == key;}).type == Item.Type.POTION)
		{
			eat_btn.SetActive(true);
			eat_btn_text.text = Language.Get("use", "General").ToUpper();
			
		}
		
		
	}
	
	public void hide()
	{
		base.hide();
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0.0f, false, 1.0f);
	}
	
	#endregion
	
	void Awake(){

		
		
	}
	
	public void use(){		
		
		
		// Consumables split by key into drinks (drinkSomething) and food (eatSomething), and both
		// get the item's health_value and hungry_value.
		if(ItemsActivity.getInstance().inventory_items.Find(delegate(Item x){return x.key == current_key;}).type == Item.Type.CONSUMIBLE)
		{
			
			if(current_key == "MILK" || current_key == "WINE" || current_key == "JUICE" || current_key == "WATER_BOTTLE")
			{
				
				MainActivity.getInstance().character.drinkSomething(ItemsActivity.getInstance().inventory_items.Find(delegate(Item x){return x.key == current_key;}).health_value, ItemsActivity.getInstance().inventory_items.Find(delegate(Item x){return x.key == current_key;}).hungry_value,false,true);
			}else{
				
				MainActivity.getInstance().character.eatSomething(ItemsActivity.getInstance().inventory_items.Find(delegate(Item x){return x.key == current_key;}).health_value, ItemsActivity.getInstance().inventory_items.Find(delegate(Item x){return x.key == current_key;}).hungry_value);
			}
			// These extra effects stack on top of the eat call: the yellow mushroom also poisons,
			// and either soup also warms the character.
			if(current_key == "MUSHROOM_YELLOW")
			{
				MainActivity.getInstance().character.PoisonCharacter();
			}
			if(current_key == "VEGETABLES_SOUP" || current_key == "FISH_SOUP"){
				MainActivity.getInstance().character.warm();
			}
			// One unit is removed only after all effects have been applied.
			ItemsActivity.getInstance().removeInventoryNumObject(current_key,1,true);
			
			Inventory_GUI.hide();
			this.hide();
		}else{
			
			// Every non-consumable goes to character.useItem by key, which decides the effect
			// there.
			MainActivity.getInstance().character.useItem(current_key);
			ItemsActivity.getInstance().removeInventoryNumObject(current_key,1,true);
			
			Inventory_GUI.hide();
			this.hide();
		}
		
	}
	
	

	void Start () {
		
		// Hides the panel at scene start so it opens only through ShowDescription.
		base.hide();	
		

	}
	

}
