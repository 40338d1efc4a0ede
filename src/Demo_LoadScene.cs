/*
 * Loads the scene named in scene, and does nothing when that name is null or empty.
 */
using UnityEngine;

public class Demo_LoadScene : MonoBehaviour 
{
	public string scene;

	public void LoadScene()
	{
		if (!string.IsNullOrEmpty(scene))
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
		}
	}
}
