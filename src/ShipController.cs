/*
 * Moves the ship once sailing begins. sail stops ship_animation and starts a coroutine that waits
 * until scenario_manager.b_sail is set. After that it adds translate_vector to the local position
 * every physics step, with no end condition.
 */
using UnityEngine;
using System.Collections;


public class ShipController : MonoBehaviour {
	public Animation ship_animation;

	public Vector3 translate_vector;
	
	
	
	public void sail(){
		
		ship_animation.Stop();
		StartCoroutine(sailAnimation());
	}
	
	IEnumerator sailAnimation(){
		while(!MainActivity.getInstance().scenario_manager.b_sail){
			yield return new WaitForEndOfFrame();
		}
		while(true){
			transform.localPosition+=translate_vector;
			
			yield return new WaitForFixedUpdate();
		}
	}
}
