/*
 * A lazily created singleton: getInstance builds a GameObject that carries it, registers it with
 * ActivityManager and puts it on that manager's exception list. PlaySound and PlayMusic hand their
 * work to the AfterDelay coroutine, so a positive delay postpones the log line or the change of
 * current_music. StopMusic and IsPlayingMusic only compare names with current_music.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The game's sounds and music. There is no audio output: a sound is a console line when it
/// plays; it keeps the music playing and whether music is muted (muted music still plays, it is
/// only not audible).
/// </summary>
public class SoundManagerActivity : Activity {
	protected static SoundManagerActivity _instance;

	public const string Fight_theme = "Fight_theme";
	public const string click = "click";
	public const string alert = "alert";
	public const string impact = "impact";
	public const string explorer_device = "explorer_device";
	public const string bubbles = "bubbles";
	public const string rock_drop = "rock_drop";
	public const string suprise = "suprise";
	public const string structure_break = "structure_break";
	public const string end_build = "end_build";
	public const string end_dig = "end_dig";
	public const string take_water = "take_water";
	public const string coin_remove = "coin_remove";
	public const string coin_increase = "coin_increase";
	public const string sleep = "sleep";

	public string current_music = string.Empty;
	public bool b_music_muted = false;

	public static SoundManagerActivity getInstance(){
		if(_instance == null){
			_instance = new GameObject("SoundManagerActivity").gameObject.AddComponent<SoundManagerActivity>();
			ActivityManager.getInstance().register(_instance);
			moveToActivitiesGroup(_instance);
			ActivityManager.getInstance().addActivityToExceptionList(_instance);        
		}

		return _instance; 
	}

	/// <summary>
	/// Returns false without changing state when already OPENED; finish does the same when CLOSED
	/// or CLOSING.
	/// </summary>
	public override bool init(){
		if(_state == State.OPENED)
			return false;
		
		setState = State.OPENED;
		return true;
	}
	
	public override bool finish(){
		if(_state == State.CLOSED || _state == State.CLOSING)
			return false;
		
		setState = State.CLOSED;
		
		return true;
	}

	/// <summary>
	/// loop and volume are ignored; PlaySound(click, 2f) logs "Sound: click" two seconds later.
	/// </summary>
	public void PlaySound(string sound, float delay = 0f, bool loop = false, float volume = 1f){
		StartCoroutine(AfterDelay(delay, () => Debug.Log("Sound: " + sound)));
	}

	/// <summary>
	/// loop and volume are ignored; a StopMusic made before the delay ends doesn't cancel the later
	/// assignment.
	/// </summary>
	public void PlayMusic(string music, float delay, bool loop, float volume){
		StartCoroutine(AfterDelay(delay, () => current_music = music));
	}

	/// <summary>
	/// fade is ignored; stopping a name that isn't current changes nothing.
	/// </summary>
	public void StopMusic(string music, bool fade){
		if(current_music == music)
			current_music = string.Empty;
	}

	public bool IsPlayingMusic(string music){
		return current_music == music;
	}

	public void MuteMusic(bool b_mute){
		b_music_muted = b_mute;
	}

	/// <summary>
	/// With no positive delay nothing is yielded, so the action runs without waiting.
	/// </summary>
	IEnumerator AfterDelay(float delay, System.Action action){
		if(delay > 0f)
			yield return new WaitForSeconds(delay);
		action();
	}
}
