/*
 * Finds Sphere1, rotates it −90° about forward in 1 s, then endlessly repeats a 1 s move after a 1
 * s delay.
 */
using UnityEngine;

public class TestingRigidbodyCS : MonoBehaviour {
	
	GameObject ball1;

	void Start () {

	ball1 = GameObject.Find("Sphere1");

	LeanTween.rotateAround(ball1, Vector3.forward, -90f, 1f);

	LeanTween.move(ball1, new Vector3(2f,0,7f), 1f).setDelay(1f).setRepeat(-1);

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
