/*
 * Sets a random starting orientation, limited per axis by rotation, then moves the object along
 * its local axis at speed units per second.
 */
using UnityEngine;

public class CFX3_Demo_Translate : MonoBehaviour 
{
	public float speed = 30;
	
	//need or not, gravity
	public bool gravity = false;
	
	//directions
	public Vector3 axis = Vector3.forward;
	public Vector3 rotation = Vector3.forward;
	Vector3 dir;
	
	void Start () 
	{
		dir = new Vector3(Random.Range(0f, 360.0f), Random.Range(0f, 360.0f), Random.Range(0f, 360.0f));
		// An axis whose rotation component is 0 gets no random angle; with forward, only Z is
		// randomised.
		dir.Scale(rotation);
		transform.localEulerAngles = dir;
	}
	
	void Update () 
	{
		transform.Translate(axis * speed * Time.deltaTime, Space.Self);
	}
	
}
