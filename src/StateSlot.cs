/*
 * Plain data holder pairing a key with a name label and an icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateSlot : MonoBehaviour 
{
	public string key;
	public Text state_name;
	public Image icon;
}
