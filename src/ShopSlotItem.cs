/*
 * A shop or pantry slot that repeats its action while held. Pointer down records the time and
 * position. Update fires action once the pointer has been held still for pause_time, and each
 * repeat cuts the wait by 0.1 s down to a 0.1 s floor. action routes by b_buyer_panel and b_pantry
 * to ShopGUI's RemoveItem or AddItem, or to PantryGUI's transfer methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ShopSlotItem : MonoBehaviour , IPointerUpHandler,	IPointerDownHandler	
{ 
	public Button button;
	public Image item_icon;
	public Text item_name, item_count;
	public Text price;
	public string key;
	public ShopGUI Shop_GUI;
	public PantryGUI Pantry_GUI;
	
	private Vector3 prev_mouse_pos;
	
	public int price_unit;
	
	private bool b_pressed;
	private float pause_time= 0.5f;
	private float last_time;
	
	public bool b_buyer_panel;
	public bool b_pantry;
	
	#region gui methods
	private void Awake()
	{
		button = GetComponent<Button>();
	}
	public void OnDown () 
	{
		// Ignores repeated downs while a hold is active, so the start time and position are kept.
		if(!b_pressed)
		{
			
			b_pressed = true;
			pause_time = 0.5f;
			last_time = Time.time;
			prev_mouse_pos = Input.mousePosition;
		}
	}	
	
	public void OnUp () 
	{
		b_pressed = false;	
		pause_time = 0.5f;
		last_time = Time.time;
	}
	
	/// <summary>
	/// Ends any hold when the slot is hidden, for example when AddItem empties it, so it won't
	/// resume repeating when shown again.
	/// </summary>
	void OnDisable(){
		OnUp();
	}	
	
	public void action(){
		
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0.0f, false, 1.0f);
		if(b_buyer_panel)
		{
			if(!b_pantry)
			{
				Shop_GUI.RemoveItem(key);
			}else{
				Pantry_GUI.AddItemtoInventory(key);
			}
			
		}else{
			if(!b_pantry)
			{
				Shop_GUI.AddItem(key);
			}else{
				Pantry_GUI.AddItemtoPantry(key);
			}
		}
	}
	
	void Update(){
		
		// Any frame without a hold, or with a non-interactable button, resets the hold. A still
		// hold fires at 0.5 s, then after 0.4, 0.3, 0.2 s, and every 0.1 s after that.
		if(b_pressed && button.interactable)
		{
			if(Time.time-last_time > pause_time)
			{				
				if(Vector2.Distance(Input.mousePosition,prev_mouse_pos) < 5)
				{	
					action();
					pause_time = Mathf.Clamp(pause_time-0.1f,0.1f,0.5f);
					last_time = Time.time;
				}else{
					// Moving 5 pixels or more, as when scrolling, drops the hold without firing.
					b_pressed = false;
				}
			}	
		}else{
			OnUp();
		}
		
		
	}
	
	public void OnPointerDown (PointerEventData eventData)
	{
		OnDown();
	}
	
	public void OnPointerUp (PointerEventData eventData)
	{
		OnUp();
	}
	
	
	#endregion
	

}
