/*
 * Loads the scene named by SceneName as soon as this component wakes.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	public string SceneName;		
	
	private void Awake()
	{
		Application.LoadLevel(SceneName);
	}
}
