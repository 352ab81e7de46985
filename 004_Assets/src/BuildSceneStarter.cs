/*
 * Loads the scene at build index 0 as soon as this component starts.
 */
using UnityEngine.SceneManagement;

using UnityEngine;

public class BuildSceneStarter : MonoBehaviour
{
	private void Start()
	{
		SceneManager.LoadScene(0);
	}

	private void Update()
	{
	}
}
