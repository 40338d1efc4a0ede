/*
 * Runs the merchant screen in two modes. In "buyer" mode the current cell's vendor stock is listed
 * and the player spends coins. In "seller" mode the player's own sellable inventory is listed at a
 * reduced rate and the player earns coins. Clicking a left slot calls AddItem to move one unit
 * into the basket (items_buyer), and clicking a basket line calls RemoveItem. Each change reruns
 * UpdateCoins, which totals the basket and shows the transaction button only when the deal is
 * allowed. pressButton commits through Buy or Sell and closes the screen, and both vendor tables
 * are filled in Start.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;




public class ShopGUI : Gui
{
	public GameObject seller_slot_ref, buyer_slot_ref;
	public Transform  seller_content, buyer_content;
	public Image seller_icon, buyer_icon;
	public Text seller_title, buyer_title;
	public Text coins;
	public Button transaction_btn;
	public Text transaction_btn_text;
	
	public Text mun_coins;
	public Text mun_coins_b;
	public Sprite vendor, fisher_5, fisher_36, fisher_119, fisher_134, mun_icon;
	
	public bool b_loved;
	
	/// <summary>
	/// "buyer" means the player buys from the vendor and "seller" means the player sells. showMode,
	/// UpdateCoins and pressButton test for "buyer", while AddItem and RemoveItem test for
	/// "seller".
	/// </summary>
	private string mode = "seller";
	

	
	/// <summary>
	/// Basket lines under buyer_content. Each keeps its quantity only as item_count text, which the
	/// totals, Buy and Sell parse back.
	/// </summary>
	public List<ShopSlotItem> items_buyer = new List<ShopSlotItem>();
	/// <summary>
	/// Left-side slots in sell mode only; their counts drop as units move into the basket. Buy mode
	/// leaves this list empty.
	/// </summary>
	public List<ShopSlotItem> items_seller = new List<ShopSlotItem>();
	
	/// <summary>
	/// Stock per vendor, registered in items by cell id in Start; the cells 5, 36, 119 and 134 also
	/// get their own fisher icons.
	/// </summary>
	private string[] items_vendor_15 = new string[]{"CARROT", "RICE", "MILK", "STONE", "METAL", "GOLD_STONE", "FEATHER", "ICE", "LINEN", "BREAD", "ARROW", "COAT", "THREAD", "CHOCOLATE"};
	private string[] items_vendor_32 = new string[]{"RADISH", "STRAWBERRY", "WOOD", "DIAMOND", "PEEL", "SALVIA", "FABRIC", "THREAD", "TENT", "PAINT", "RING", "EGGS", "BOTTLE"};
	private string[] items_vendor_58 = new string[]{"BREAD", "GRAPE", "STONE", "METAL", "BANDAGE", "VIOLET", "CAULDRON", "ROPE", "FRAGANCE"};
	private string[] items_vendor_61 = new string[]{"EGG", "WHEAT", "WOOD", "METAL", "LINEN", "CAULDRON", "BANDAGE", "FABRIC", "RICE", "PIE", "CHOCOLATE"};
	private string[] items_vendor_95 = new string[]{"TOMATO", "RICE", "STONE", "FEATHER", "HIBISCUS", "TENT", "BANDAGE", "FISHINGROD", "WINE", "MILK", "BOTTLE", "BROCOLLI"};
	private string[] items_vendor_139 = new string[]{"GREEN_PEPPER", "PINEAPPLE", "BANDAGE", "WOOD", "SILVER_STONE", "VOLCANIC_STONE", "ARROW", "CAULDRON", "FABRIC", "ROPE", "SALAD"};
	
	
	private string[] items_vendor_5 = new string[]{"FISH1", "FISH3", "SHRIMP", "FISHINGROD", "THREAD", "WOOD", "RICE", "GOLD", "TENT", "LAVENDER", "EGGS", "ICECREAM"};
	private string[] items_vendor_36 = new string[]{"FISH2", "FISH4", "LARVA", "FISHINGROD", "METAL", "PAINT", "WHEAT", "MILK", "THREAD", "FISH_SKEWER", "DIAMOND", "BOTTLE", "FISH_SOUP"};
	private string[] items_vendor_119 = new string[]{"FISH1", "FISH3", "SHRIMP", "FISHINGROD", "WOOD", "THREAD", "RICE", "MILK", "TENT", "WINE", "EGGS", "ARROW", "SUSHI"};
	private string[] items_vendor_134 = new string[]{"FISH2", "FISH4", "LARVA", "FISHINGROD", "METAL", "CHOCOLATE", "SILVER", "PAINT", "TENT", "BOTTLE", "MILK",  "GOLDEN_FEATHER"};
	
	/// <summary>
	/// Keyed by scenario cell id and indexed with current_cell in showMode, so current_cell must be
	/// a registered id; a Dictionary indexer throws KeyNotFoundException otherwise.
	/// </summary>
	public Dictionary<int,string[]> items = new Dictionary<int,string[]>();
	public Dictionary<int, Sprite> vendors_icon = new Dictionary<int,Sprite> ();
	
	/// <summary>
	/// Sell-rate bonus, recomputed in each showMode call and added to the 0.6 base rate.
	/// </summary>
	private float intelligence_improvement = 1.0f;
	
	#region gui methods
	public void show()
	{
		base.show();
		Analytics.GetInstance().SendScreen("merchant");
	}
	
	public void showMode(string _mode)
	{
		this.show();
		
		b_loved = MainActivity.getInstance().character.b_love;
		
		// The seller template is switched on so its clones come out active, and it is switched off
		// again near the end. The buyer template stays inactive, so AddItem activates each clone
		// itself.
		buyer_slot_ref.SetActive(false);
		seller_slot_ref.SetActive(true);
		// INTELLIGENCE / 50, clamped to 0–0.4, so sell rates run from 60% to 100%. For a 50c item,
		// intelligence 0 gives 30c, and intelligence 30 gives 0.6, clamped to 0.4, so 50c.
		intelligence_improvement = Mathf.Clamp((ItemsActivity.getInstance().getStatusParam("INTELLIGENCE")/50.0f),0.0f,0.4f);
		int id_vendor =  MainActivity.getInstance().scenario_manager.current_cell;
		
		mode = _mode;
		
		items_seller.Clear();
		items_buyer.Clear();
		
		// Only instantiated copies, whose names contain "Clone", are destroyed, so the template
		// slots under the same parents survive every rebuild.
		foreach(Transform t in buyer_content)
		{
			if(t.gameObject.name.Contains("Clone"))
			{
				Destroy(t.gameObject);
			}
		}
		
		foreach(Transform t in seller_content)
		{
			if(t.gameObject.name.Contains("Clone"))
			{
				Destroy(t.gameObject);
			}
		}
		
		if(mode == "buyer")
		{
			// Buy mode makes one slot per vendor key, with no count shown. The price is the listed
			// price, or half of it truncated when b_loved, so 15c becomes 7c. These slots are not
			// tracked in items_seller.
			string[] items_to_sell = items[id_vendor];
			
			for(int i = 0; i < items_to_sell.Length; i++)
			{			
				GameObject clon = GameObject.Instantiate(seller_slot_ref);
				clon.transform.SetParent(seller_content);		
				clon.transform.localScale=new Vector3(1,1,1);
				clon.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(items_to_sell[i]);
				clon.GetComponent<ShopSlotItem>().item_name.text= Language.Get(items_to_sell[i].ToLower(),"Items");
				clon.GetComponent<ShopSlotItem>().key = items_to_sell[i];
				clon.GetComponent<ShopSlotItem>().item_count.transform.parent.gameObject.SetActive(false);				
				
				if(b_loved)
				{
					clon.GetComponent<ShopSlotItem>().price_unit =(int) (ItemsActivity.getInstance().prices[items_to_sell[i]]*0.5f);                                                       
				}else{
					clon.GetComponent<ShopSlotItem>().price_unit = ItemsActivity.getInstance().prices[items_to_sell[i]]; 
				}
				clon.GetComponent<ShopSlotItem>().price.text= clon.GetComponent<ShopSlotItem>().price_unit.ToString()+"c";
				
			}
			seller_icon.sprite = vendors_icon[id_vendor];
			buyer_icon.sprite = mun_icon;
			seller_title.text = Language.Get("merchant","General").ToUpper();
			buyer_title.text = "MÛN";
			transaction_btn_text.text = Language.Get("buy","General").ToUpper();

			mun_coins.transform.parent.gameObject.SetActive(true);
			mun_coins_b.transform.parent.gameObject.SetActive(false);
			
			// Buy mode uses a fixed scroll height, whatever the number of stock entries.
			seller_content.GetComponent<RectTransform>().sizeDelta = new Vector2(524.0f,530.0f);
			
		}else{
			int num_items = 0;
			for(int i = 0; i < ItemsActivity.getInstance().inventory_items.Count;i++)
			{
				// Sell mode makes a slot for every inventory item except SPECIAL types and COIN.
				// Each shows the owned count and is tracked in items_seller so AddItem and
				// RemoveItem can move units.
				if(ItemsActivity.getInstance().inventory_items[i].type != Item.Type.SPECIAL)
				{				
					if(ItemsActivity.getInstance().inventory_items[i].key!= "COIN")
					{		
						GameObject clon = GameObject.Instantiate(seller_slot_ref);
						clon.transform.SetParent(seller_content);		
						clon.transform.localScale=new Vector3(1,1,1);
						clon.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(ItemsActivity.getInstance().inventory_items[i].key);
						clon.GetComponent<ShopSlotItem>().item_name.text= Language.Get(ItemsActivity.getInstance().inventory_items[i].key.ToLower(),"Items");
						clon.GetComponent<ShopSlotItem>().key = ItemsActivity.getInstance().inventory_items[i].key;
						clon.GetComponent<ShopSlotItem>().item_count.transform.parent.gameObject.SetActive(true);				
						clon.GetComponent<ShopSlotItem>().item_count.text=ItemsActivity.getInstance().getInventoryNumObject(ItemsActivity.getInstance().inventory_items[i].key).ToString();
						
						clon.GetComponent<ShopSlotItem>().price_unit = (int)(ItemsActivity.getInstance().prices[ItemsActivity.getInstance().inventory_items[i].key]*(0.6f+intelligence_improvement));             
						clon.GetComponent<ShopSlotItem>().price.text= clon.GetComponent<ShopSlotItem>().price_unit.ToString()+"c";
						
						items_seller.Add(clon.GetComponent<ShopSlotItem>());
						num_items++;
					}
					
				}
			}
			
			buyer_icon.sprite = vendors_icon[id_vendor];
			seller_icon.sprite = mun_icon;
			buyer_title.text = Language.Get("merchant","General").ToUpper();
			seller_title.text = "MÛN";
			transaction_btn_text.text = Language.Get("sell","General").ToUpper();

			mun_coins.transform.parent.gameObject.SetActive(false);
			mun_coins_b.transform.parent.gameObject.SetActive(true);

			// One 120-unit row per started group of five: 0–4 items give 120 and 5–9 give 240.
			seller_content.GetComponent<RectTransform>().sizeDelta = new Vector2(524.0f,(num_items/5+1)*120);

		}
		
		
		
		// Starts with an empty total and a hidden button; UpdateCoins then sees an empty basket
		// and keeps the button hidden.
		coins.text = "0";
		transaction_btn.gameObject.SetActive(false);
		mun_coins.text = ItemsActivity.getInstance().getInventoryNumObject("COIN").ToString();
		mun_coins_b.text = ItemsActivity.getInstance().getInventoryNumObject("COIN").ToString();
		
		seller_slot_ref.SetActive(false);
		
		// Scrolls the list back to the top on each open.
		seller_content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f,0.0f);
		
		UpdateCoins();
	}
	
	public void hide()
	{
		base.hide();
	}
	#endregion
	
	void Awake(){
		
		// Hides the panel before the first frame, so it opens only through showMode.
		base.hide();
		
		
	}
	
	void Start () {
		
		// The vendor tables exist only after Start, so showMode must not run before it.
		items.Add(5,items_vendor_5);
		
		items.Add(15,items_vendor_15);
		items.Add(32,items_vendor_32);
		items.Add(36,items_vendor_36);
		items.Add(58,items_vendor_58);
		items.Add(61,items_vendor_61);
		items.Add(95,items_vendor_95);
		items.Add(119,items_vendor_119);
		items.Add(134,items_vendor_134);
		items.Add(139,items_vendor_139);
		
		vendors_icon.Add(5,fisher_5);
		
		vendors_icon.Add(15,vendor);
		vendors_icon.Add(32,vendor);
		vendors_icon.Add(36,fisher_36);
		vendors_icon.Add(58,vendor);
		vendors_icon.Add(61,vendor);
		vendors_icon.Add(95,vendor);
		vendors_icon.Add(119,fisher_119);
		vendors_icon.Add(134,fisher_134);
		vendors_icon.Add(139,vendor);

	}
	
	public void AddItem(string key)
	{
		// If the key is already in the basket, its count goes up by one and the line price becomes
		// count × unit price. Setting i to Count stops the loop at the first match.
		bool b_existing = false;
		for(int i = 0; i < items_buyer.Count; i++)
		{
			if(items_buyer[i].key == key)
			{
				items_buyer[i].item_count.text = (int.Parse(items_buyer[i].item_count.text)+1).ToString();
				items_buyer[i].price.text = ((int.Parse(items_buyer[i].item_count.text))*items_buyer[i].price_unit).ToString()+"c";
				b_existing = true;
				i = items_buyer.Count;
			}
		}
		// New lines stop at 12 distinct items; past that the click adds nothing and the sale slot
		// is left as it is.
		if(!b_existing && items_buyer.Count < 12)
		{
			// A new basket line is priced like its left slot: sell mode uses the intelligence
			// rate, and buy mode uses the full or halved price. It is activated explicitly because
			// its template is inactive.
			GameObject clon = GameObject.Instantiate(buyer_slot_ref);
			clon.transform.SetParent(buyer_content);
			clon.transform.localScale=new Vector3(1,1,1);
			clon.GetComponent<ShopSlotItem>().item_icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(key);
			clon.GetComponent<ShopSlotItem>().item_name.text= Language.Get(key.ToLower(),"Items");
			clon.GetComponent<ShopSlotItem>().key = key;
			clon.GetComponent<ShopSlotItem>().item_count.text = "1";
			
			if(mode == "seller")
			{
				clon.GetComponent<ShopSlotItem>().price_unit =  (int)(ItemsActivity.getInstance().prices[key] * (0.6f+intelligence_improvement));
			}else
			{
				if(b_loved)
				{
				  clon.GetComponent<ShopSlotItem>().price_unit =(int)(ItemsActivity.getInstance().prices[key]*0.5f);
				}else{
					clon.GetComponent<ShopSlotItem>().price_unit = ItemsActivity.getInstance().prices[key];
				}
			}
			
			clon.GetComponent<ShopSlotItem>().price.text= clon.GetComponent<ShopSlotItem>().price_unit.ToString()+"c";
			items_buyer.Add(clon.GetComponent<ShopSlotItem>());
			clon.SetActive(true);
			// b_existing now means a unit really was added. It stays false when the 12-line cap
			// blocks a new line, so the left slot is not reduced in that case.
			b_existing = true;
		}
		
		if(mode == "seller" && b_existing)
		{
			// In sell mode the matching inventory slot loses one unit and is hidden at zero, so it
			// can no longer be clicked.
			for(int i = 0; i < items_seller.Count; i++)
			{
				if(items_seller[i].key == key)
				{
					items_seller[i].item_count.text  = (int.Parse(items_seller[i].item_count.text)-1).ToString();
					if(int.Parse(items_seller[i].item_count.text) <= 0)
					{	
						items_seller[i].gameObject.SetActive(false);	
					}
				}
			}
		}
		
		UpdateCoins();
		
	}
	
	public void RemoveItem (string key){
		// Basket keys are unique because AddItem merges repeats, so at most one line matches. At
		// zero that line is taken out of the list and its object destroyed.
		for(int i = 0; i < items_buyer.Count; i++)
		{
			if(items_buyer[i].key == key)
			{
				items_buyer[i].item_count.text = (int.Parse(items_buyer[i].item_count.text)-1).ToString();
				items_buyer[i].price.text = ((int.Parse(items_buyer[i].item_count.text))*items_buyer[i].price_unit).ToString()+"c";
				if(int.Parse(items_buyer[i].item_count.text) <= 0)
				{		
					GameObject obj_to_destroy = items_buyer[i].gameObject;
					items_buyer.Remove(items_buyer[i]);				
					GameObject.Destroy(obj_to_destroy);
				}
			}
		}
		
		// In sell mode the unit goes back to its inventory slot, which is shown again in case it
		// had been hidden at zero.
		if(mode == "seller")
		{
			for(int i = 0; i < items_seller.Count; i++)
			{
				if(items_seller[i].key == key)
				{
					items_seller[i].item_count.text  = (int.Parse(items_seller[i].item_count.text)+1).ToString();					
						items_seller[i].gameObject.SetActive(true);					
				}
			}
		}
		
		UpdateCoins();
	}
	
	public void UpdateCoins(){
		// Sums count × unit price over the basket. The total turns red and the button hides when
		// the basket is empty, or in buy mode when the player's coins fall short; two lines of 7c
		// against 10 coins is 14c, so red.
		int total_coins = 0;
		for(int i = 0; i < items_buyer.Count; i++)
		{
			total_coins+= ((int.Parse(items_buyer[i].item_count.text))*items_buyer[i].price_unit);
		}
		coins.text = total_coins.ToString();
		if((mode == "buyer" && ItemsActivity.getInstance().getInventoryNumObject("COIN")<total_coins) || total_coins==0)
		{
			coins.color = new Color32(250,72,72,255);
			transaction_btn.gameObject.SetActive(false);
		}else{
			coins.color = new Color (1, 1, 1, 1);
			transaction_btn.gameObject.SetActive(true);
		}
	}
	
	public void pressButton()
	{
		if(mode == "buyer")
		{
			Buy();
		}else{
			Sell();
		}
	}
	
	public void Buy(){
		
		// Each basket line's count is added to the inventory, then the displayed total is taken as
		// coins. That total is coins.text, the last value UpdateCoins wrote.
		for(int i = 0; i < items_buyer.Count; i++)
		{
			ItemsActivity.getInstance().addInventoryNumObject(items_buyer[i].key,int.Parse(items_buyer[i].item_count.text),false);
		}
		ItemsActivity.getInstance().removeInventoryNumObject("COIN",int.Parse(coins.text),true);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.coin_remove, 0.0f, false, 0.3f);
		
		this.hide();
	}
	
	public void Sell(){
		// Mirrors Buy: each basket line's count leaves the inventory, and the displayed total is
		// added as coins.
		for(int i = 0; i < items_buyer.Count; i++)
		{
			ItemsActivity.getInstance().removeInventoryNumObject(items_buyer[i].key,int.Parse(items_buyer[i].item_count.text),false);
		}
		ItemsActivity.getInstance().addInventoryNumObject("COIN",int.Parse(coins.text),true);
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.coin_increase, 0.0f, false, 0.3f);
		
		this.hide();
	}
	
}
