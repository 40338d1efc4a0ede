/*
 * Animates flame images with LeanTween ping-pong tweens: the three fire images' alpha runs from
 * 255 to 0 over 5 seconds. If fireUp is assigned, its alpha runs from 0 to 255 over 3 seconds.
 * Each callback builds a tinted Color32 with a byte alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpaceShipController : MonoBehaviour {
	public Image fire1;
	public Image fire2;
	public Image fire3;
	public Image fireUp;
	
	// Use this for initialization
	void Start () {
		LeanTween.value(gameObject, setFireDownAlpha, 255, 0, 5.0f).setLoopPingPong(0);
			if(fireUp!=null){
				LeanTween.value(gameObject, setFireUpAlpha, 0, 255, 3.0f).setLoopPingPong(0);
		}
	}
	
	void setFireDownAlpha(float val){
		fire1.color = new Color32(91, 240, 255, (byte)val);
		fire2.color = new Color32(91, 240, 255, (byte)val);
		fire3.color = new Color32(91, 240, 255, (byte)val);
	}
	void setFireUpAlpha(float val){
		fireUp.color = new Color32(255, 154, 76, (byte)val);
	}
}
