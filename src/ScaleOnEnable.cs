/*
 * On every enable, snaps the local scale to ini_scale, then LeanTween eases it after delay to the
 * scale from Awake, or to end_scale if b_set_end is set.
 */
using UnityEngine;

public class ScaleOnEnable : MonoBehaviour {
	public Vector3 ini_scale = new Vector3(0,0,0);
	public Vector3 end_scale = new Vector3(1,1,1);
	public float duration=0.5f;
	public bool b_set_end;
	public float delay;

	private Vector3 orig_scale;

	void Awake(){
		orig_scale = transform.localScale;
		if (b_set_end) {
			orig_scale = end_scale;
		}

	}

	void OnEnable () {
		gameObject.transform.localScale =ini_scale;
		LeanTween.scale (gameObject, new Vector3 (orig_scale.x, orig_scale.y, orig_scale.z), duration).setEase(LeanTweenType.easeInOutQuad).setDelay(delay);
	}
}
