/*
 * Startup view that additively loads the intro and persistent UI scenes and then destroys its own
 * camera.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitView : View
{
	public GameObject cameraObject;
	
	protected override void Start()
	{
		base.Start();
		
		SceneManager.LoadSceneAsync("02_FoxIntro", LoadSceneMode.Additive);
		SceneManager.LoadSceneAsync("10_PersistentUI", LoadSceneMode.Additive);
		
		// The loads are asynchronous and not awaited, so the camera is destroyed before those
		// scenes finish loading.
		Destroy(cameraObject);
	}
}
