/*
 * When enabled, counts down effectDuration seconds, then stops the particle system and its
 * children and disables any CFX3_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX3_AutoStopLoopedEffect : MonoBehaviour 
{
	public float effectDuration = 2.5f;
	
	private float currentDuration;
	
	void OnEnable()
	{
		currentDuration = effectDuration;
	}
	
	void Update() 
	{
		if (currentDuration > 0)
		{
			currentDuration -= Time.deltaTime;
			
			// Fires only once per enable, because afterwards the outer check stays false.
			if (currentDuration <= 0)
			{
				GetComponent<ParticleSystem>().Stop(true);
				var translate = gameObject.GetComponent<CFX3_Demo_Translate>();
				if (translate != null)
				{
					translate.enabled = false;
				}
			}
		}
	}
}
