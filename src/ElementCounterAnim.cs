/*
 * Animates a resource counter. showCounter sets the current quantity, the change and an icon, then
 * a coroutine fades the panel in, slides the change label, adds the change into the shown value,
 * pulses it and fades out after about 2.4 seconds. b_showing stays true for that whole run.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ElementCounterAnim : MonoBehaviour {

	public Text value;
	public Text change_value;
	public Image icon;
	public GameObject icon_background;
	CanvasGroup canvas_group;

	public bool b_showing = false;
	// Use this for initialization
	void Awake () {
		canvas_group = GetComponent<CanvasGroup>();
		value.gameObject.SetActive(false);
		change_value.gameObject.SetActive(false);
		icon_background.SetActive(false);
	}

	public void showCounter(string key, int quantity, int quantity_to_add, Sprite sprite){
		b_showing = true;
		value.text = quantity.ToString();
		change_value.text = quantity_to_add.ToString();
		icon.sprite = sprite;
		
		// Positive changes get a leading plus sign, which int.Parse accepts later, so a change of
		// 5 shows as +5 and parses back to 5.
		if(quantity_to_add > 0){
			change_value.text = "+" + quantity_to_add.ToString();
		}
		
		StartCoroutine(showCounterAnimation());
		
		
	}
	
	IEnumerator showCounterAnimation(){
		canvas_group.alpha = 0;
		LeanTween.value(gameObject, setAlpha, 0F, 1F, 0.3F);
		value.gameObject.SetActive(true);
		icon_background.SetActive(true);
		
		yield return new WaitForSeconds(0.3F);
		
		change_value.gameObject.SetActive(true);
		
		// A gain slides upward from y -100 to -65; a loss or zero slides down from -65 to -100.
		if(int.Parse(change_value.text) > 0){
			change_value.GetComponent<RectTransform>().localPosition = new Vector2(20, -100);
			LeanTween.move(change_value.GetComponent<RectTransform>(), new Vector2(20, -65), 0.5F).setEase(LeanTweenType.easeInSine);
		}else{
			change_value.GetComponent<RectTransform>().localPosition = new Vector2(20, -65);
			LeanTween.move(change_value.GetComponent<RectTransform>(), new Vector2(20, -100), 0.5F).setEase(LeanTweenType.easeInSine);
		}
		
		
		yield return new WaitForSeconds(0.5F);
		
		// For example, a value of 10 and a change of -3 end as 7.
		value.text = (int.Parse(value.text) + int.Parse(change_value.text)).ToString();
		change_value.gameObject.SetActive(false);
		LeanTween.scale(value.gameObject, new Vector3(1.1F,1.1F, 1.1F), 0.2F).setLoopPingPong().setLoopCount(2);
		
		yield return new WaitForSeconds(1F);
		
		LeanTween.value(gameObject, setAlpha, 1F, 0F, 0.3F);
		yield return new WaitForSeconds(0.3F);
		
		value.gameObject.SetActive(false);
		icon_background.SetActive(false);
		b_showing = false;
	}
	
	void setAlpha(float val){
		canvas_group.alpha = val;
	}
}
