/*
 * Start keeps the screen awake, sends an "ini_app" analytics screen, then calls init on
 * SoundManagerActivity, Visor3DActivity, MonsterActivity, AnimalActivity and QuestActivity in that
 * order. While Escape is held, the app quits if MainActivity's b_ini_menu is set, and otherwise
 * QuitWindow opens with localized texts. Quit exits, and CloseQuit hides that window.
 */
using UnityEngine;
using System.Collections;

public class Main : MonoBehaviour {
	public GameObject QuitWindow;
	
	public UnityEngine.UI.Text quit_yes;
	public UnityEngine.UI.Text quit_no;
	public UnityEngine.UI.Text quit_text;
	
	// Use this for initialization
	void Start () {

       	Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Analytics.GetInstance ().SendScreen ("ini_app");
		
		SoundManagerActivity.getInstance().init();
		
		Visor3DActivity.getInstance().init ();
		
		MonsterActivity.getInstance ().init ();

		AnimalActivity.getInstance ().init ();

		QuestActivity.getInstance ().init ();
		
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKey (KeyCode.Escape)) {
			if(MainActivity.getInstance().b_ini_menu){
				Application.Quit();
			}else{
				QuitWindow.SetActive(true);
				quit_yes.text = Language.Get("yes","General").ToUpper();
				quit_no.text = Language.Get("no","General").ToUpper();
				quit_text.text = Language.Get("quit_confirmation","General");
			}
		}
	}
	
	/// <summary>
	/// Waits one second, then saves a screenshot named from num and the screen size, e.g.
	/// Screenshot2_1920x1080.png.
	/// </summary>
	IEnumerator takeCaptures(int num){
	
		yield return new WaitForSeconds(1.0f);
		
		Application.CaptureScreenshot("Screenshot"+num+"_"+Screen.width+"x"+Screen.height+".png");
	}
	
	
	public void Quit(){
	
		Application.Quit();
	
	}
	public void CloseQuit(){
	
		QuitWindow.SetActive(false);
	
	}
}
