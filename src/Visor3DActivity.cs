/*
 * Singleton activity for the orbit camera. Each LateUpdate the pivot eases toward the character, a
 * one-finger horizontal drag turns the pivot around the vertical axis, and a two-finger pinch
 * changes the camera's field of view. enableZoom, enableRot and blockInteractions gate those
 * gestures, while Fade and FadeOut animate a black screen overlay with LeanTween. init and finish
 * only move the activity state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Visor3DActivity : Activity
{
	// static pointer to instance
	protected static Visor3DActivity _instance;

	public bool b_zoom_enable = true;

	public GameObject cam;
	public Transform target;
	private float maxDistance = 50f;
	private float minDistance = 20f;
	private float dampening = 10;

	/// <summary>
	/// Used as the camera's field of view in degrees, clamped to the range 20 to 50.
	/// </summary>
	public float desiredDistance = 40;

	private float xDeg;
	private float currentDistance;
	private Quaternion currentRotation;
	private Quaternion desiredRotation;
	private Quaternion rotation;
	private Vector3 position;

	private float peso = 80000;
	private float p_screen = 2000f;

	private float ini_touch_x;
	private float ini_touch_y;

	private float this_touch_x;
	private float this_touch_y;

	public bool b_active_rot;

	public bool b_first_touch = true;
	public GameObject character;

	public GameObject FadeGUI;
	public Camera main_camera;

	private float distance_prev;
	private float zoom_value;

	public bool b_active_zoom = true;

	private bool b_mouse_down;
	private float ini_mouse_down;


	private int touch_id;

	// singleton pattern
	public static Visor3DActivity getInstance()
	{
		// Created on first request as a new GameObject, registered with ActivityManager, moved
		// into the activities group and added to the manager's exception list.
		if (_instance == null) {
			_instance = new GameObject ("Visor3DActivity").gameObject.AddComponent<Visor3DActivity> ();

			ActivityManager.getInstance ().register (_instance);
			
			Activity.moveToActivitiesGroup(_instance);
			
			ActivityManager.getInstance ().addActivityToExceptionList(_instance);

		}
		
		
		
		return _instance;
	}



	public override bool init()
	{
		// Refuses a second open and returns false.
		if(_state == State.OPENED )
		{
			return false;
		}
		
		setState = State.OPENED;
		
		return true;
	}



	public override bool finish()
	{
		// Returns false when the activity is already closed or closing.
		if(_state == State.CLOSED || _state == State.CLOSING)
		{
			return false;
		}
		
		setState = State.CLOSED;
		
		return true;
		
	}


	public void enableZoom(bool is_active)
	{
		b_active_zoom = is_active;
	}

	public void enableRot(bool is_active)
	{
		b_active_rot = is_active;
	}

	public void disableAllInteractions()
	{
		enableZoom (false);
		enableRot (false);
	}

	public void enableAllInteractions()
	{
		enableZoom (true);
		enableRot (true);
	}

	/// <summary>
	/// Snaps the pivot onto the character with zero rotation and field of view 40, then re-reads
	/// the rotation state through Init.
	/// </summary>
	public void resetCamera()
	{
		if (!target) {
			target = GameObject.Find ("/CameraPivot").transform;
		}
		target.transform.localPosition = character.transform.position;
		target.transform.localEulerAngles = new Vector3(0,0,0);
		desiredDistance = 40;
		Init ();
	}


	/// <summary>
	/// Wraps by a single 360 only: -370 becomes -10, but -800 becomes -440.
	/// </summary>
	private static float limitAngle(float angle)
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return angle;
	}
	private void Init()
	{
		position = this.cam.transform.position;
		rotation = target.transform.rotation;
		currentRotation = target.transform.rotation;
		desiredRotation = target.transform.rotation;
		
		// Vector3.Angle is unsigned, so the starting yaw is 0 to 180 degrees whichever way the
		// pivot faces.
		xDeg = Vector3.Angle(Vector3.right, target.transform.right);

	}

	void Awake()
	{
		cam = GameObject.Find ("/CameraPivot/Camera");
		character = GameObject.Find ("/Character");

		FadeGUI = GameObject.Find ("/Canvas/Fade");

		main_camera = cam.GetComponent<Camera> ();
	}
	void Start()
	{
		resetCamera ();

	}

	public void Fade()
	{
		// Alpha goes from 0 to 1 over 0.5 s, then from the 1 s mark back to 0 over 0.5 s, leaving
		// the screen fully black for about 0.5 s.
		FadeGUI.GetComponent<UnityEngine.UI.Image> ().color = new Color (0, 0, 0, 0);
		LeanTween.value (FadeGUI, alphaAnim, 0, 1, 0.5f);
		LeanTween.value (FadeGUI, alphaAnim, 1, 0, 0.5f).setDelay (1f);

	}

	public void FadeOut()
	{
		FadeGUI.GetComponent<UnityEngine.UI.Image> ().color = new Color (0, 0, 0, 0);
		LeanTween.value (FadeGUI, alphaAnim, 0, 1, 0.5f);
	}


	void alphaAnim( float value )
	{
		FadeGUI.GetComponent<UnityEngine.UI.Image> ().color = new Color (0, 0, 0, value);
	}


	/// <summary>
	/// True only when at least one touch exists and the first finger is not over a UI element.
	/// </summary>
	bool checkTouchConditions()
	{
		if (Input.touchCount != 0) {
			if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId)) {
				return true;
			}
		}
		return false;
	}


	public void blockInteractions(float _time)
	{
		// There is nothing to block when both zoom and rotation are already off.
		if (b_active_zoom || b_active_rot) {
			StartCoroutine (blockInteractionsWait(_time));
		}
	}

	IEnumerator blockInteractionsWait(float _time)
	{
		// Only what was on before the wait is switched back on.
		bool b_zoom = b_active_zoom, b_rot = b_active_rot;
		disableAllInteractions ();
		yield return new WaitForSeconds (_time);
		enableZoom (b_zoom);
		enableRot (b_rot);
	}


	float time_button_down;
	void LateUpdate()
	{
		// Follows the character with a smoothed step: each frame the pivot covers deltaTime*5 of
		// the gap, about 8% at 60 fps.
		Vector3 ini_pos = target.transform.position;
		target.transform.position = character.transform.position;
		target.transform.position = Vector3.Lerp (ini_pos, target.transform.position, Time.deltaTime * 5);


		if (!checkTouchConditions ()) {
			b_first_touch = true;
		}
		if (Input.GetMouseButtonDown (0)) {
			if (checkTouchConditions ()) {
				ini_touch_x = 0;
				enableRot (true);
				time_button_down = Time.time;
			} else {
				enableRot (false);
			}
		}

		if (Input.touchCount == 0) {
			if (b_active_zoom) {
				enableRot (false);
			}
		}
		if (state == State.OPENED) {
			if (Input.touchCount == 0 || Input.touchCount == 2) {
				b_first_touch = true;
				ini_touch_x = 0;
			}
			if (Input.touchCount <= 1) {
				zoom_value = 0;
				distance_prev = 0;
			}
			
			if (Input.touchCount == 1 || Input.GetMouseButton (0)) {
				if (condition == Conditions.NONE) {
					// Rotation begins 0.15 s after the press, and the first frame's delta is
					// zeroed so the view doesn't jump.
					if (b_active_rot && Time.time - time_button_down > 0.15f) {
						Touch this_touch = Input.GetTouch (0);
						this_touch_x = this_touch.deltaPosition.x;
						if (b_first_touch) {
							this_touch_x = 0;
							b_first_touch = false;
						}
						peso = 1.5f;
						
						// The yaw step scales with screen width: on a 2048-pixel screen, a
						// 10-pixel drag adds 10*1.5*1024/2048 = 7.5 degrees.
						xDeg += this_touch_x * peso * 1024f / Screen.width;
						desiredRotation = Quaternion.Euler(0, xDeg, 0);
					}
				}
			}

			
			
			if (b_zoom_enable && Input.touchCount == 2 && condition == Conditions.NONE && b_active_zoom) {
				Touch touchZero = Input.GetTouch (0);
				Touch touchOne = Input.GetTouch (1);
				
				// On a 1000-pixel screen this is 0.0006*2000/1000 = 0.0012 per pixel of pinch
				// change.
				float peso = 0.0006f * p_screen / Screen.width;

				// The first pinch frame only records the finger distance; later frames use its
				// change, which is positive when the fingers spread.
				if (distance_prev != 0) {
					if (Vector2.Distance (touchZero.position, touchOne.position) - distance_prev > 0) {
						zoom_value = (Vector2.Distance (touchZero.position, touchOne.position) - distance_prev) * peso;
					} else if (Vector2.Distance (touchZero.position, touchOne.position) - distance_prev < 0) {
						zoom_value = (Vector2.Distance (touchZero.position, touchOne.position) - distance_prev) * peso;
					} else {
						zoom_value = 0;
					}
					
				} else {
					zoom_value = 0;
				}
				distance_prev = Vector2.Distance (touchZero.position, touchOne.position);
			
			} else {
				// No pinch this frame, so no zoom step is left to apply.
				zoom_value = 0;
				distance_prev = 0;
			}
			
			if (b_zoom_enable) {
				// Spreading the fingers lowers the field of view in proportion to its current
				// value: a 0.012 step at 60 fps from 40 gives 40 - 0.012*1*40 = 39.52.
				desiredDistance -= zoom_value * Time.deltaTime * 60 * Mathf.Abs (desiredDistance);

				
				desiredDistance = Mathf.Clamp (desiredDistance, minDistance, maxDistance);
			}
			// The field of view eases toward the target at deltaTime*10 per frame.
			cam.GetComponent<Camera>().fieldOfView = Mathf.Lerp(cam.GetComponent<Camera>().fieldOfView, desiredDistance, Time.deltaTime * dampening);
			
			
			currentRotation = target.transform.localRotation;
			
			
			// Turns the pivot toward the drag yaw at deltaTime*15 per frame.
			rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * 15);
			target.transform.localRotation = rotation;
			
		}
	}
}
