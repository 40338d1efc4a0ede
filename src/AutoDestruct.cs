/*
 * Destroys its GameObject after destroy_time seconds through a coroutine started in Start.
 * Lifetimes over 5 seconds go in two stages: after 3 seconds any BoxCollider is doubled from the
 * size cached in Start. Shorter lifetimes can first spawn a "Death_explosion" template at this
 * position.
 */
using UnityEngine;
using System.Collections;

public class AutoDestruct : MonoBehaviour {
	public float destroy_time=1; 
	public bool b_explosion;
	private Vector3 box_collider_scale;
	// Use this for initialization
	void Start () {
		StartCoroutine (AutoDestruction ());
		if(GetComponent<BoxCollider>()){
			box_collider_scale = GetComponent<BoxCollider>().size;
		}
		
	}
	
	IEnumerator AutoDestruction () {
		
		if (destroy_time > 5f) {
			
						yield return new WaitForSeconds (3f);
						if (GetComponent<BoxCollider> ()) {
								GetComponent<BoxCollider> ().size = 2 * box_collider_scale;
						}
						// Waits out the rest so the total stays destroy_time, e.g. 8 gives 3 + 5.
						yield return new WaitForSeconds (destroy_time-3f);
						Destroy (gameObject);
				} else {
						yield return new WaitForSeconds(destroy_time);
						if(b_explosion){
							GameObject new_explosion = Instantiate(TemplatesActivity.getInstance().getTemplateGObyName("Death_explosion"));
							new_explosion.transform.position = transform.position;
							new_explosion.transform.up = transform.position.normalized;
							new_explosion.transform.SetParent(transform.parent);
						}
						Destroy (gameObject);
				}
	}
}
