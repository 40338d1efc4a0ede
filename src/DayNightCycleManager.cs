/*
 * Runs a looping day/night clock and drives the sky, fog, ambient light, sun and moon from it,
 * along with per-cell weather and a dark-zone mode. Start restores the saved clock and applies the
 * matching instant look. DayNightCycle then advances current_time from Time.time, fires the day
 * and night events, and starts changeToDay or changeToNight near the start of each half. Those
 * transitions ease the shared skybox, fog and light values each frame, while AstroMovement rotates
 * the sun/moon pivot from the same current_time and Update shows it as an hour. Setting
 * b_pass_time skips to the next half, and quitting or pausing saves the clock.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DayNightCycleManager : MonoBehaviour {

	public delegate void OnDay();
	public event OnDay OnDayAction;

	public delegate void OnNight();
	public event OnNight OnNightAction;

	public Color DAY_SKYBOX_GROUND;
	public Color DAY_SKYBOX_HORIZON;

	public Color NIGHT_SKYBOX_GROUND;
	public Color NIGHT_SKYBOX_HORIZON;

	public Color DAY2NIGHT_SKYBOX_HORIZON;
	public Color NIGHT2DAY_SKYBOX_HORIZON;

	public Color DAY_AMBIENT;
	public Color DAY_RAIN_AMBIENT;
	public Color NIGHT_AMBIENT;

	/// <summary>
	/// Fog colours are derived in Start from the public horizon colours, not set in the inspector.
	/// </summary>
	private Color FOG_NIGHT;
	private Color FOG_DAY;
	private Color FOG_DAY2NIGHT;
	private Color FOG_NIGHT2DAY;

	public Transform astro;
	public Light sun_light;
	public Light moon_light;

	public Material planet_mat;

	public GameObject clouds;

	public GameObject rain_light;
	public GameObject rain_heavy;
	public GameObject snow;
	public GameObject fog;
	public GameObject ember;
	public GameObject sun;
	public GameObject dark_sun;

	public Material clouds_material;
	public Material star_sky_material;

	public Material skybox;
	public Material skybox_dark;
	public Color skybox_ground_color;
	public Color skybox_horizon_color;




	public bool b_rain;
	private bool b_cloud;

	/// <summary>
	/// Seconds into the full cycle: with the default durations, 0 to 300 is day and 300 to 600 is
	/// night.
	/// </summary>
	public float current_time;
	private int DAY_DURATION = 300;
	private int NIGHT_DURATION = 300;
	private float transitions_duration = 15f;

	/// <summary>
	/// Time.time at which the current cycle began; DayNightCycle recomputes current_time as
	/// Time.time minus this.
	/// </summary>
	private float ini_time;

	/// <summary>
	/// Set from outside to jump to the next half; DayNightCycle clears it after acting on it.
	/// </summary>
	public bool b_pass_time = false;

	public Transform moon_GO;
	public Transform sun_GO;

	public Text current_time_gui;

	private float ambient_light = 1;

	private int p_rain = 8;
	private int p_cloud = 6;

	public bool b_day = true;

	private float speed = 0.8f;

	/// <summary>
	/// Makes sure each half starts its transition coroutine at most once.
	/// </summary>
	private bool b_init_transition = false;


	void Awake() {
		skybox.SetColor ("_GroundColor", DAY_SKYBOX_GROUND);
		skybox.SetColor ("_Horizon", DAY_SKYBOX_HORIZON);

		planet_mat.color = FOG_DAY;
		RenderSettings.fogColor = FOG_DAY;

		StartCoroutine (AstroMovement ());

		star_sky_material.color = new Color (1, 1, 1, 0);
	}

	IEnumerator AstroMovement() {
		float duration = DAY_DURATION+NIGHT_DURATION;
		while(true) {
			// Maps the cycle to a full turn of the pivot: with 600 s, current_time 150 gives 90
			// degrees.
			astro.localEulerAngles = new Vector3 (0, 0, 360f * (current_time / (duration)));
			
			// Hides the moon or sun object once its light has faded below 0.1.
			if (moon_light.intensity < 0.1f) {
				moon_GO.gameObject.SetActive (false);
			} else {
				moon_GO.gameObject.SetActive (true);
			}
			
			if (sun_light.intensity < 0.1f) {
				sun_GO.gameObject.SetActive (false);
			} else {
				sun_GO.gameObject.SetActive (true);
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	// Use this for initialization
	void Start () {
		// Fog is the horizon colour brightened by 0.2 per channel, except at night, where it
		// equals the horizon colour.
		FOG_DAY = DAY_SKYBOX_HORIZON + new Color(0.2f,0.2f,0.2f);
		FOG_NIGHT = NIGHT_SKYBOX_HORIZON;
		FOG_DAY2NIGHT = DAY2NIGHT_SKYBOX_HORIZON + new Color(0.2f,0.2f,0.2f);
		FOG_NIGHT2DAY = NIGHT2DAY_SKYBOX_HORIZON + new Color(0.2f,0.2f,0.2f);

		// Resumes the clock from the saved value; shifting ini_time makes Time.time - ini_time
		// continue from it, e.g. saved 200 at Time.time 5 gives ini_time -195.
		current_time = float.Parse (AppPlayerPrefs.getValue ("climate_current_time",AppPlayerPrefs.PARAM_TYPE.INT));
		ini_time = Time.time - current_time;



		// Applies the final look at once, because the transitions only start within the first 15 s
		// of a half.
		if (current_time < DAY_DURATION) {
			setDay();
		} else {
			setNight();
		}
		StartCoroutine (DayNightCycle ());
	}


	// Update is called once per frame
	void Update () {
		// Day starts at 8h: current_time 0 gives 0 and shows 8h, 300 gives 12 and shows 20h, 450
		// gives 18 and shows 2h.
		int hour = (int)(24f * current_time / (DAY_DURATION+NIGHT_DURATION));
		if (hour < 16) {
			hour += 8;
		} else {
			hour -= 16;
		}
		current_time_gui.text = hour.ToString()+"h";
	}

	/// <summary>
	/// Each run covers one full cycle, a day loop then a night loop, and then restarts itself as a
	/// new coroutine.
	/// </summary>
	IEnumerator DayNightCycle() {
		
		b_day = true;
		MainActivity.getInstance ().UpdateNightAfraid ();
		b_init_transition = false;
		if (OnDayAction != null) {
			OnDayAction();
		}

		while (current_time < DAY_DURATION) {
			current_time = Time.time - ini_time;
			// The day transition only starts if the day is entered within its first 15 s; a
			// resumed day past that point keeps setDay's look.
			if (!b_init_transition && current_time < transitions_duration) {
				b_init_transition = true;
				StartCoroutine (changeToDay ());
			}
			if (b_pass_time) {
				// Waits one frame before clearing the flag, so the transition loops that also poll
				// it get a frame in which they can break.
				yield return new WaitForEndOfFrame();
				b_pass_time = false;
				// Moves the start back by the day time left, e.g. at 120 s by 180 s, so
				// current_time lands at about 300 and the night loop begins.
				ini_time -= DAY_DURATION-current_time;
				current_time = Time.time - ini_time;
				setNight();
				break;
			}
			yield return new WaitForEndOfFrame ();
		}

		b_day = false;
		MainActivity.getInstance ().UpdateNightAfraid ();
		b_init_transition = false;

		if (OnNightAction != null) {
			OnNightAction();
		}

		while (current_time < DAY_DURATION + NIGHT_DURATION) {
			
			current_time = Time.time - ini_time;
			// Same window rule as for the day: the transition starts only within 15 s of the night
			// beginning.
			if (!b_init_transition && current_time < DAY_DURATION+transitions_duration) {
				b_init_transition = true;
				StartCoroutine(changeToNight());
			}
			if (b_pass_time) {
				yield return new WaitForEndOfFrame();
				b_pass_time = false;
				// With equal 300 s halves this jumps to the cycle end: at 400 s, 300-(400-300)=200
				// moves current_time to about 600.
				ini_time -= NIGHT_DURATION-(current_time-NIGHT_DURATION);
				current_time = Time.time - ini_time;
				setDay();
				break;
			}

			yield return new WaitForEndOfFrame ();
		}
		// Carries the overshoot into the next cycle, e.g. 601.5 becomes 1.5, and rebases ini_time
		// to match.
		current_time = current_time - (DAY_DURATION + NIGHT_DURATION);
		ini_time = Time.time - current_time;

		

		StartCoroutine (DayNightCycle ());
	}

	/// <summary>
	/// Eases toward night in three timed stages: 2 s of dusk horizon and fog, 5 s raising the moon,
	/// then 2 s toward the full night sky, ambient and stars while the sun fades. Lerp by
	/// speed*deltaTime only approaches its target (about 1.3% of the gap per frame at 60 fps), so
	/// end values are forced after the stages.
	/// </summary>
	IEnumerator changeToNight() {
		
		float ini_time_transition = Time.time;
		while (Time.time - ini_time_transition < 2f) {
			skybox_horizon_color = Color.Lerp (skybox.GetColor ("_Horizon"), DAY2NIGHT_SKYBOX_HORIZON, speed * Time.deltaTime);
			skybox.SetColor ("_Horizon", skybox_horizon_color);
			
			
			RenderSettings.fogColor = Color.Lerp (RenderSettings.fogColor, FOG_DAY2NIGHT, speed * Time.deltaTime);
			planet_mat.color = RenderSettings.fogColor;
			// Each stage ends early while b_pass_time is set, and the assignments after each stage
			// still run.
			if (b_pass_time) {break;}
			yield return new WaitForEndOfFrame ();
		}
		ini_time_transition = Time.time;
		while (Time.time - ini_time_transition < 5f) {
			
			moon_light.intensity = Mathf.Lerp (moon_light.intensity, 0.7f, speed * 20 * Time.deltaTime);
			if (b_pass_time) {break;}
			yield return new WaitForEndOfFrame ();
		}
		moon_light.intensity = 0.7f;


		ini_time_transition = Time.time;
		while (Time.time - ini_time_transition < 2f) {
			skybox_ground_color = Color.Lerp (skybox.GetColor ("_GroundColor"), NIGHT_SKYBOX_GROUND, speed * Time.deltaTime);
			skybox_horizon_color = Color.Lerp (skybox.GetColor ("_Horizon"), NIGHT_SKYBOX_HORIZON, speed * Time.deltaTime);
			skybox.SetColor ("_GroundColor", skybox_ground_color);
			skybox.SetColor ("_Horizon", skybox_horizon_color);
			
			
			RenderSettings.fogColor = Color.Lerp (RenderSettings.fogColor, FOG_NIGHT, speed * Time.deltaTime);
			planet_mat.color = RenderSettings.fogColor;
			
			RenderSettings.ambientSkyColor = Color.Lerp (RenderSettings.ambientSkyColor, NIGHT_AMBIENT, speed * Time.deltaTime);
			
			sun_light.intensity = Mathf.Lerp (sun_light.intensity, 0f, speed*20 * Time.deltaTime);
			
			// Stars are left alone while it rains; UpdateClimate sets their alpha in that case.
			if (!b_rain) {
				star_sky_material.color = new Color (1, 1, 1, Mathf.Lerp (star_sky_material.color.a, 1, speed*2 * Time.deltaTime));
			}
			if (b_pass_time) {break;}
			yield return new WaitForEndOfFrame ();
		}
		sun_light.intensity = 0;
		if (!b_rain) {
			star_sky_material.color = new Color (1, 1, 1, 1);
		}
	}

	/// <summary>
	/// Instant night look, used on startup and when a skip lands in the night.
	/// </summary>
	void setNight() {
		skybox.SetColor ("_GroundColor", NIGHT_SKYBOX_GROUND);
		skybox.SetColor ("_Horizon", NIGHT_SKYBOX_HORIZON);
		RenderSettings.fogColor = FOG_NIGHT;
		planet_mat.color = RenderSettings.fogColor;
		
		RenderSettings.ambientSkyColor = NIGHT_AMBIENT;
		
		sun_light.intensity = 0;
		moon_light.intensity = 0.7f;
		if (!b_rain) {
			star_sky_material.color = new Color (1, 1, 1, 1);
		}
	}

	/// <summary>
	/// Instant day look; it also switches off the character's lantern through the GUI toggle if the
	/// lantern is lit.
	/// </summary>
	void setDay() {
		skybox.SetColor ("_GroundColor", DAY_SKYBOX_GROUND);
		skybox.SetColor ("_Horizon", DAY_SKYBOX_HORIZON);
		if (MainActivity.getInstance ().character.lantern.activeSelf) {
			MainActivity.getInstance ().Main_GUI.toogleLantern ();
		}
		RenderSettings.fogColor = FOG_DAY;
		planet_mat.color = RenderSettings.fogColor;
		if (b_rain) {
			RenderSettings.ambientSkyColor = DAY_RAIN_AMBIENT;
		} else {
			RenderSettings.ambientSkyColor = DAY_AMBIENT;
		}
		
		sun_light.intensity = 1;
		moon_light.intensity = 0;
		star_sky_material.color = new Color (1, 1, 1, 0);
	}

	/// <summary>
	/// Eases toward day in three stages: 3 s of rising sunlight, ambient, dawn horizon and fading
	/// stars, then a 5 s hold, then 3 s toward the day sky and fog. Unlike changeToNight, it forces
	/// no final light values; only the star alpha is snapped to 0.
	/// </summary>
	IEnumerator changeToDay() {
		float ini_time_transition = Time.time;
		while (Time.time - ini_time_transition < 3f) {
			if (b_rain) {
				RenderSettings.ambientSkyColor = Color.Lerp (RenderSettings.ambientSkyColor, DAY_RAIN_AMBIENT, speed * Time.deltaTime);
			} else {
				RenderSettings.ambientSkyColor = Color.Lerp (RenderSettings.ambientSkyColor, DAY_AMBIENT, speed * Time.deltaTime);
			}
			sun_light.intensity = Mathf.Lerp (sun_light.intensity, 1, speed * 20 * Time.deltaTime);
			moon_light.intensity = Mathf.Lerp (moon_light.intensity, 0, speed * 20 * Time.deltaTime);
			

			skybox_horizon_color = Color.Lerp (skybox.GetColor ("_Horizon"), NIGHT2DAY_SKYBOX_HORIZON, speed * Time.deltaTime);
			skybox.SetColor ("_Horizon", skybox_horizon_color);
			
			
			RenderSettings.fogColor = Color.Lerp (RenderSettings.fogColor, FOG_NIGHT2DAY, speed * Time.deltaTime);
			planet_mat.color = RenderSettings.fogColor;
			
			star_sky_material.color = new Color (1, 1, 1, Mathf.Lerp (star_sky_material.color.a, 0, speed * 2 * Time.deltaTime));
			if (b_pass_time) {break;}
			yield return new WaitForEndOfFrame ();
		}
		star_sky_material.color = new Color (1, 1, 1, 0);
		ini_time_transition = Time.time;
		while (Time.time - ini_time_transition < 5f) {
			if (b_pass_time) {break;}
			yield return new WaitForEndOfFrame ();
		}


		// The lantern is switched off only after the hold, by toggling it through the GUI.
		if (MainActivity.getInstance ().character.lantern.activeSelf) {
			MainActivity.getInstance ().Main_GUI.toogleLantern ();
		}
		ini_time_transition = Time.time;
		while (Time.time - ini_time_transition < 3f) {
			skybox_ground_color = Color.Lerp (skybox.GetColor ("_GroundColor"), DAY_SKYBOX_GROUND, speed * Time.deltaTime);
			skybox_horizon_color = Color.Lerp (skybox.GetColor ("_Horizon"), DAY_SKYBOX_HORIZON, speed * Time.deltaTime);
			skybox.SetColor ("_GroundColor", skybox_ground_color);
			skybox.SetColor ("_Horizon", skybox_horizon_color);
			
			RenderSettings.fogColor = Color.Lerp (RenderSettings.fogColor, FOG_DAY, speed * Time.deltaTime);
			planet_mat.color = RenderSettings.fogColor;
			
			moon_light.intensity = Mathf.Lerp (moon_light.intensity, 0f, speed * Time.deltaTime);
			if (b_pass_time) {break;}
			yield return new WaitForEndOfFrame ();
		}

		

	}





	/// <summary>
	/// Dark-zone mode: swaps to the dark skybox and night ambient, shows the light rain, fog object
	/// and dark sun, disables render fog, and starts the fight theme if it isn't already playing.
	/// </summary>
	public void SetDark() {
		RenderSettings.skybox = skybox_dark;
		RenderSettings.ambientSkyColor = NIGHT_AMBIENT;
		rain_light.SetActive (true);
		sun.SetActive (false);
		fog.SetActive (true);
		dark_sun.SetActive (true);

		RenderSettings.fog = false;
        if (!SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme))
        {
            SoundManagerActivity.getInstance().PlayMusic(SoundManagerActivity.Fight_theme, 0f, false, 0.5f);
        }

    }

	/// <summary>
	/// Undoes SetDark, restoring the ambient that matches b_day and b_rain, and stops the fight
	/// theme if it is playing.
	/// </summary>
	public void UnsetDark() {
		RenderSettings.skybox = skybox;
		sun.SetActive (true);
		fog.SetActive (false);
		dark_sun.SetActive (false);
		RenderSettings.fog = true;
		if (b_day) {
			if (b_rain) {
				RenderSettings.ambientSkyColor = DAY_RAIN_AMBIENT;
			} else {
				RenderSettings.ambientSkyColor = DAY_AMBIENT;
			}
		} else {
			RenderSettings.ambientSkyColor = NIGHT_AMBIENT;
		}
        if (SoundManagerActivity.getInstance().IsPlayingMusic(SoundManagerActivity.Fight_theme))
        {
            SoundManagerActivity.getInstance().StopMusic(SoundManagerActivity.Fight_theme, false);
        }
    }

	/// <summary>
	/// Refreshes the weather for the current cell: all effects are hidden first, then cells 41, 52,
	/// 53 and 54 get dark mode and every other cell loses it. Before the intro ends, nothing
	/// further changes.
	/// </summary>
	public void UpdateClimate() {
		rain_heavy.SetActive (false);
		rain_light.SetActive (false);
		snow.SetActive (false);
		ember.SetActive (false);

		if (MainActivity.getInstance ().scenario_manager.current_cell == 41 
			|| MainActivity.getInstance ().scenario_manager.current_cell == 52 
			|| MainActivity.getInstance ().scenario_manager.current_cell == 53 
			|| MainActivity.getInstance ().scenario_manager.current_cell == 54) {
			SetDark ();
		} else {
			UnsetDark ();
		}

		
		// Row of the cell in the world grid, used below to choose between snow, rain and embers.
		int row = MainActivity.getInstance ().scenario_manager.current_cell / Params.WORLD_SIZE;

		if (!MainActivity.getInstance ().b_intro_end) {
			return;
		}


		// Random.Range with ints excludes the upper bound, so rain and clouds each flip with a
		// 1-in-10 chance per call.
		if (Random.Range (0, 10) == 0) {
			b_rain = !b_rain;
		}
		if (Random.Range (0, 10) == 0) {
			b_cloud = !b_cloud;
		}
		clouds.SetActive (b_cloud);


		// At night, rain hides the stars.
		if (!b_day) {
			if (b_rain) {
				star_sky_material.color = new Color (1, 1, 1, 0);
			} else {
				star_sky_material.color = new Color (1, 1, 1, 1);
			}
		} else if (!dark_sun.activeSelf) {
			// A dark zone keeps the night ambient that SetDark gave it.
			if (b_rain) {
				RenderSettings.ambientSkyColor = DAY_RAIN_AMBIENT;
			} else {
				RenderSettings.ambientSkyColor = DAY_AMBIENT;
			}
		}

		// Rows under 10 with rain get snow (rows 0 and 1), heavy rain (1 in 5) or light rain;
		// every other case, whether dry or row 10 and up, shows embers.
		if (row < 10 && b_rain) {
			if (row < 2) {
				snow.SetActive (true);
			} else if (Random.Range (0, 5) == 0) {
				rain_heavy.SetActive (true);
			} else {
				rain_light.SetActive (true);
			}
			
		} else {
			ember.SetActive (true);
		}
	}

	void OnApplicationQuit() {
		doAtQuitPause(true);
	}

	void OnApplicationPause (bool b_pause) {
		if (b_pause) {
			doAtQuitPause(false);
		}
	}

	/// <summary>
	/// Saves the clock as an int after moving it out of a transition window: under 15 s becomes 15,
	/// and between 300 and 315 becomes 315. On reload the clock therefore starts past the window,
	/// and no transition is re-run.
	/// </summary>
	void doAtQuitPause(bool b_materials = true) {
		if (current_time < transitions_duration) {
			current_time = transitions_duration;
		} else if (current_time > DAY_DURATION && current_time < DAY_DURATION + transitions_duration) {
			current_time = DAY_DURATION + transitions_duration;
		}
		AppPlayerPrefs.recordValue ("climate_current_time", ((int)current_time).ToString(),AppPlayerPrefs.PARAM_TYPE.INT);

		// Only on quit are the shared skybox and planet material reset to the day colours; a pause
		// keeps them.
		if (b_materials) {
			skybox.SetColor ("_GroundColor", DAY_SKYBOX_GROUND);
			skybox.SetColor ("_Horizon", DAY_SKYBOX_HORIZON);
			
			planet_mat.color = FOG_DAY;
			RenderSettings.fogColor = FOG_DAY;
		}

		
	}
}
