/*
 * Pins a UI icon over a location by projecting its icon_position through cam into screen space.
 * This runs in LateUpdate, after the frame's movement.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationIconController : MonoBehaviour {

	public LocationController location_controller;
	
	public Image icon;
	public Camera cam;
	
	
	
	void LateUpdate () {

		if(location_controller!=null){
			transform.position = cam.WorldToScreenPoint(location_controller.icon_position.position);
		}

	}
}
