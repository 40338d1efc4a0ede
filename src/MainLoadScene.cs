/*
 * Runs the startup screen. Start restores the stored language, quality and music settings. A
 * coroutine then loads the main scene asynchronously while widening a loading bar, and afterwards
 * fades the title and bar out and the menu in. The public methods are UI callbacks: they swap the
 * active menu panel and save toggles through AppPlayerPrefs, which then drive quality level,
 * resolution, bloom and music. StartButton fades the whole title out and, two seconds later,
 * destroys its parent object and clears the MainActivity b_ini_menu flag that LoadScene set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class MainLoadScene : MonoBehaviour {
	/// <summary>
	/// Load percentage from 0 to 100, recomputed each frame from the async operation.
	/// </summary>
	int progress = 0;
	public RectTransform loading_bar;
	public CanvasGroup title_canvas_group;
	public CanvasGroup bar_canvas_group;
	public CanvasGroup main_title_canvas_group;
	public CanvasGroup degradado_canvas_group;
	public CanvasGroup menu_canvas_group;
	public CanvasGroup arco_canvas_group;
	public GameObject MainTitle_GO;
	public GameObject credits_canvas_group;
	public GameObject language_canvas_group;
	public GameObject options_canvas_group;
	public GameObject main_menu_canvas_group;
	public GameObject reset_GO;
	public Text start;
	public Text options;
	public Text language;
	public Text credits;
	public Text music;
	public Text hight_quality;
	public Text reset;
	public Text options_title;
	public Text language_title;
	public Text credits_title;
	public Text translate_collaboration;
	public Text yes_text;
	public Text no_text;
	public Text reset_description_text;
	public Text deiland_text;
	public RectTransform flag1;
	public RectTransform flag2;
	public RectTransform flag3;
	public RectTransform flag4;
	public RectTransform flag5;
	public RectTransform selected_flag;
	public Image quality_icon;
	public Image music_icon;
	public Sprite toogle_off;
	public Sprite toogle_on;
	void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	void Start () {

		// An empty stored language means none was chosen yet, so the device language is saved as
		// the default.
		if(AppPlayerPrefs.language == string.Empty)
		{
			AppPlayerPrefs.language = Language.CurrentLanguage().ToString();
		}

		// Keeps the title object alive through the scene replacement that LoadScene starts, so the
		// menu is still there once loading ends.
		DontDestroyOnLoad (MainTitle_GO);
		LocalizateTexts();
		StartCoroutine(LoadScene());

		// Quality_low "1" selects quality level 0 and an 800-pixel target width; any other stored
		// value selects level 1 and 1000.
		if(AppPlayerPrefs.getValue("Quality_low", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
		{
			quality_icon.sprite = toogle_off;
			QualitySettings.SetQualityLevel(0);
			setResolution(800f);
		}else{
			quality_icon.sprite = toogle_on;
			QualitySettings.SetQualityLevel(1);
			setResolution(1000f);
		}


		if(AppPlayerPrefs.getValue("Music_disabled", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
		{
			music_icon.sprite = toogle_off;
			StartCoroutine(waitForMute());
		}else{
			music_icon.sprite = toogle_on;
			SoundManagerActivity.getInstance().MuteMusic(false);
		}
	}

	/// <summary>
	/// Muting is delayed and sent twice, at 2 s and again at 3 s after Start, instead of
	/// immediately.
	/// </summary>
	IEnumerator waitForMute()
	{
		yield return new WaitForSeconds(2f);
		SoundManagerActivity.getInstance().MuteMusic(true);
		yield return new WaitForSeconds(1f);
		SoundManagerActivity.getInstance().MuteMusic(true);
	}

	IEnumerator LoadScene()
	{
		yield return new WaitForEndOfFrame();

		AsyncOperation async = Application.LoadLevelAsync("test_scene");
		while (!async.isDone) {
			yield return new WaitForEndOfFrame();
			// async.progress runs from 0 to 1; for example 0.45 gives progress 45 and a bar 0.45 ×
			// Screen.width × 1.01 wide and 10 high, so at 100 the bar slightly overshoots the
			// screen width.
			progress = Mathf.Clamp((int) (async.progress * 100f), 0, 100);
			loading_bar.sizeDelta = new Vector2((progress /100f) * Screen.width * 1.01f, 10f);
		}
		
		// All three tweens run in parallel for 1.5 s: title and bar fade out while menu and arc
		// fade in.
		LeanTween.value(this.gameObject,setTitleAlpha, 1f, 0f,1.5f);
		LeanTween.value(this.gameObject,setBarAlpha, 1f, 0f,1.5f);
		LeanTween.value(this.gameObject,setMenuAlpha, 0f, 1f,1.5f);
		MainActivity.getInstance().b_ini_menu = true;


		// Bloom on the Visor3DActivity camera is set only after loading finishes, following the
		// same Quality_low flag that Start read.
		if(AppPlayerPrefs.getValue("Quality_low", AppPlayerPrefs.PARAM_TYPE.INT) == "1")
		{
			Visor3DActivity.getInstance().cam.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = false;
		}else{
			Visor3DActivity.getInstance().cam.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = true;
		}
	}

	/// <summary>
	/// Refills every menu label from the General section in the current language; it runs at Start
	/// and after each language change, and upper-cases titles and the yes/no buttons.
	/// </summary>
	void LocalizateTexts()
	{
		start.text = Language.Get("start","General").ToUpper();
		options.text = Language.Get("options","General");
		language.text = Language.Get("language","General");
		credits.text = Language.Get("credits","General");
		music.text = Language.Get("music","General");
		hight_quality.text = Language.Get("hight_quality","General");
		reset.text = Language.Get("reset","General");
		translate_collaboration.text = Language.Get("translate_collaboration","General");
		options_title.text = Language.Get("options","General").ToUpper();
		language_title.text = Language.Get("language","General").ToUpper();
		credits_title.text = Language.Get("credits","General").ToUpper();
		yes_text.text = Language.Get("yes","General").ToUpper();
		no_text.text = Language.Get("no","General").ToUpper();
		reset_description_text.text = Language.Get("reset_confirmation","General");
		deiland_text.text = Language.Get("play_deiland","General");
	}

	void setTitleAlpha(float val)
	{
		title_canvas_group.alpha = val;
	}

	void setBarAlpha(float val)
	{
		bar_canvas_group.alpha = val;
	}

	void setMenuAlpha(float val)
	{
		menu_canvas_group.alpha = val;
		arco_canvas_group.alpha = val;
	}
	/// <summary>
	/// Used by StartButton's fade; it drives the gradient, menu and arc groups in step with the
	/// title.
	/// </summary>
	void setMainTitleAlpha(float val)
	{
		main_title_canvas_group.alpha = val;
		degradado_canvas_group.alpha = val;
		menu_canvas_group.alpha = val;
		arco_canvas_group.alpha = val;
	}

	public void showOptions()
	{
		main_menu_canvas_group.SetActive(false);
		options_canvas_group.SetActive(true);
	}

	public void hideOptions()
	{
		main_menu_canvas_group.SetActive(true);
		options_canvas_group.SetActive(false);
	}

	/// <summary>
	/// Calls setLanguage so the flag marker sits on the current language when the panel opens.
	/// </summary>
	public void showLanguage()
	{
		main_menu_canvas_group.SetActive(false);
		language_canvas_group.SetActive(true);
		setLanguage();
	}


	public void hideLanguage()
	{
		main_menu_canvas_group.SetActive(true);
		language_canvas_group.SetActive(false);
	}


	public void showCredits()
	{
		main_menu_canvas_group.SetActive(false);
		credits_canvas_group.SetActive(true);
	}

	public void hideCredits()
	{
		main_menu_canvas_group.SetActive(true);
		credits_canvas_group.SetActive(false);
	}



	public void StartButton()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.alert, 0f,false, 0.1f);
		LeanTween.value(this.gameObject,setMainTitleAlpha, 1f, 0f,1.5f);
		// Interaction and raycasts are turned off at once, so nothing on the title or menu can be
		// clicked during the fade.
		main_title_canvas_group.interactable = false;
		main_title_canvas_group.blocksRaycasts = false;
		arco_canvas_group.interactable = false;
		arco_canvas_group.blocksRaycasts = false;
		main_menu_canvas_group.GetComponent<CanvasGroup>().interactable = false;
		main_menu_canvas_group.GetComponent<CanvasGroup>().blocksRaycasts = false;
		GetComponent<Canvas>().sortingOrder = 1;
		StartCoroutine(destroyCoroutine());
	}
	/// <summary>
	/// Waits 2 s, longer than the 1.5 s fade, so the object is destroyed only after it is fully
	/// transparent.
	/// </summary>
	IEnumerator destroyCoroutine()
	{
		yield return new WaitForSeconds(2f);
		MainActivity.getInstance().b_ini_menu = false;
		Destroy(main_title_canvas_group.transform.parent.gameObject);
	}

	public void changeLanguage(string lang)
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f,false, 1f);
		AppPlayerPrefs.language = lang;
		setLanguage();
	}

	/// <summary>
	/// Moves the marker to the flag for the stored code: EN flag1, ES flag2, CA flag3, FR flag4, RU
	/// flag5. Any other code leaves the marker where it was, and the texts are re-localized in
	/// every case.
	/// </summary>
	void setLanguage()
	{
		if(AppPlayerPrefs.language == "ES")
		{
			selected_flag.anchoredPosition = flag2.anchoredPosition;
		}else if(AppPlayerPrefs.language == "EN")
		{
			selected_flag.anchoredPosition = flag1.anchoredPosition;
		}else if(AppPlayerPrefs.language == "CA")
		{
			selected_flag.anchoredPosition = flag3.anchoredPosition;
		}else if(AppPlayerPrefs.language == "FR")
		{
			selected_flag.anchoredPosition = flag4.anchoredPosition;
		}else if(AppPlayerPrefs.language == "RU")
		{
			selected_flag.anchoredPosition = flag5.anchoredPosition;
		}
		LocalizateTexts();
	}

	public void goToFacebook()
	{
		Application.OpenURL("http://social.example/studio/");
	}

	public void goToGallezo()
	{
		Application.OpenURL("https://store.example/apps/dev?id=0000000000000000000");
	}

	public void goToDeiland()
	{
		Application.OpenURL("https://store.example/apps/details?id=com.example.game");
	}

	/// <summary>
	/// Changes the resolution only when the current width exceeds val, or when going from 800 back
	/// up to 1000. The height keeps the current aspect ratio; for example 1920×1080 with val 800
	/// gives 800×450 in full screen.
	/// </summary>
	void setResolution(float val)
	{

		if(Screen.currentResolution.width > val || (Screen.currentResolution.width == 800 && val == 1000f))
		{
			float ratio = (float)Screen.currentResolution.height /(float) Screen.currentResolution.width;
			Screen.SetResolution((int)val, (int)(val * ratio), true);
			Debug.Log("Resolution: " + Screen.currentResolution.width);
		}
	}
	public void toggleQuality()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f,false, 1f);
		// Only an exact "0" counts as high quality here; any other value, including one never
		// stored, switches to high and stores "0".
		if(AppPlayerPrefs.getValue("Quality_low", AppPlayerPrefs.PARAM_TYPE.INT) == "0") // HQ
		{
			quality_icon.sprite = toogle_off;
			AppPlayerPrefs.recordValue("Quality_low","1",AppPlayerPrefs.PARAM_TYPE.INT);
			QualitySettings.SetQualityLevel(0);
			Visor3DActivity.getInstance().cam.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = false;
			setResolution(800f);
		}else{

			quality_icon.sprite = toogle_on;
			AppPlayerPrefs.recordValue("Quality_low","0",AppPlayerPrefs.PARAM_TYPE.INT);
			QualitySettings.SetQualityLevel(1);
			Visor3DActivity.getInstance().cam.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = true;
			setResolution(1000f);
		}
	}
	
	public void toggleMusic()
	{
		SoundManagerActivity.getInstance().PlaySound(SoundManagerActivity.click, 0f,false, 1f);
		// Same pattern as toggleQuality: only "0" mutes and stores "1"; any other value unmutes
		// and stores "0".
		if(AppPlayerPrefs.getValue("Music_disabled", AppPlayerPrefs.PARAM_TYPE.INT) == "0")
		{
			music_icon.sprite = toogle_off;
			AppPlayerPrefs.recordValue("Music_disabled","1",AppPlayerPrefs.PARAM_TYPE.INT);
			SoundManagerActivity.getInstance().MuteMusic(true);
		}else{
			music_icon.sprite = toogle_on;
			AppPlayerPrefs.recordValue("Music_disabled","0",AppPlayerPrefs.PARAM_TYPE.INT);
			SoundManagerActivity.getInstance().MuteMusic(false);
		}
	}
	
	public void showReset()
	{
		reset_GO.SetActive(true);
	}
	
	public void hideReset()
	{
		reset_GO.SetActive(false);
	}
	/// <summary>
	/// The reset itself is done by MainActivity.ResetGame; showReset and hideReset only toggle the
	/// confirmation object.
	/// </summary>
	public void DeleteAll()
	{
		MainActivity.getInstance().ResetGame();
	}
}
