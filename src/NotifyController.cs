/*
 * Shows unlock notifications one at a time. Each request waits while b_notify is set, then slides
 * a panel with a localized message and an icon in from x 350 to x 25 and back out. b_notify stays
 * set for three seconds in all.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NotifyController : MonoBehaviour {
	public Image icon;
	public Text notify_text;
	public RectTransform notify_panel;

	private Vector2 dest_position = new Vector2(25, -100);
	private Vector2 orig_position;

	private bool b_notify = false;
	// Use this for initialization
	void Awake () {
		orig_position = new Vector2(350, -100);
		notify_panel.anchoredPosition = orig_position;
	}

	public void showNotify(string key){
		StartCoroutine(waitForNotify(key));
		
	}

	IEnumerator waitForNotify(string key){
		while(b_notify){
			yield return new WaitForEndOfFrame();
		}
		// hideNotify sets b_notify before its first yield, so other waiting requests see it set on
		// their next check and keep waiting.
		StartCoroutine(hideNotify(key));
	}

	IEnumerator hideNotify(string key){
		b_notify = true;
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.impact, 0, false, 0.5F);

		if(System.Enum.IsDefined(typeof(Params.Tool), key)){
			notify_text.text = Language.Get("unlock_tool");
			// Tool icons use the stored level plus one, so a stored _LV of 1 gives the icon key +
			// "-2".
			int lv = System.Int32.Parse(AppPlayerPrefs.getValue(key + "_LV", AppPlayerPrefs.PARAM_TYPE.INT)) + 1;
			icon.sprite = MainActivity.getInstance().Main_GUI.getToolIcon(key + "-" + lv.ToString());
		}else if(System.Enum.IsDefined(typeof(Params.Structure), key)){
			notify_text.text = Language.Get("unlock_structure");
			icon.sprite = MainActivity.getInstance().Main_GUI.getStructureIcon(key);
		}else{
			if(key == "LANTERN")
				notify_text.text = Language.Get("unlock_tool");
			else
				notify_text.text = Language.Get("unlock_recipe");
			icon.sprite = MainActivity.getInstance().Main_GUI.getItemIcon(key);
		}

		notify_panel.anchoredPosition = orig_position;

		LeanTween.move(notify_panel, dest_position, 0.7F).setEase(LeanTweenType.easeInOutQuad);
		yield return new WaitForSeconds(2.0F);
		LeanTween.move(notify_panel, orig_position, 0.5F).setEase(LeanTweenType.easeInOutQuad);
		yield return new WaitForSeconds(1.0F);

		b_notify = false;
	}

}
