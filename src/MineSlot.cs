/*
 * One slot in the mine picker. hideSlot hides its visual parts, and Click starts an extraction for
 * this slot's id through Mine_GUI and then closes the picker.
 */
using UnityEngine;
using UnityEngine.UI;


public class MineSlot : MonoBehaviour  
{ 
	public Image content_icon, ground; 
	public GameObject hide, border;	
	public Text count;
	public MineGUI Mine_GUI;
	public int id;
	
	#region gui methods
	
	public void hideSlot()
	{
		ground.gameObject.SetActive(false);
		hide.SetActive(false);
		content_icon.transform.parent.gameObject.SetActive(false);
		border.SetActive(false);
	}
	#endregion

	
	public void Click()
	{	
		Mine_GUI.IniExtraction(id);
		Mine_GUI.hide();
	}
}
