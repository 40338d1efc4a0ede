/*
 * While the shared static flag is true, orbits this object around rotationCenter on world up at
 * speed degrees per second.
 */
using UnityEngine;

public class CFX_Demo_RotateCamera : MonoBehaviour 
{
	public float speed = 30;
	public Transform rotationCenter;
	public static bool rotating = true;
	
	//Update is called once per frame
	void Update () 
	{
		if(rotating)
		{
			transform.RotateAround(rotationCenter.position, Vector3.up, speed * Time.deltaTime);
		}
	}
}
