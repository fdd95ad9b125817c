/*
 * Loads the home scene additively in the background, then after four seconds or a skip click
 * activates it and unloads this intro scene. Start creates the homeLoading operation shared by
 * LoadHome and CheckProgress.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameIntroView : View
{
    AsyncOperation homeLoading;
    public GameIntroView() 
    {
        
    }

    protected override void Start() {
        base.Start();
        homeLoading = SceneManager.LoadSceneAsync("04_Home", LoadSceneMode.Additive);
        // Stops the home scene from appearing until LoadHome allows it.
        homeLoading.allowSceneActivation = false;
        StartCoroutine(OpenHome());
    }

    public void OnSkipClick() {
        LoadHome();

    }

    IEnumerator OpenHome()
    {
        yield return new WaitForSeconds(4f);
        LoadHome();
    }

    private void LoadHome()
    {
        homeLoading.allowSceneActivation = true;
        // Skip and the timer may both get here: only one check may unload the scene.
        StopAllCoroutines();
        StartCoroutine(CheckProgress());
    }

    IEnumerator CheckProgress()
    {
        // Progress pauses at 0.9 while activation is disallowed, so this exits only after
        // LoadHome.
        while (homeLoading.progress < .98f)
        {
            yield return new WaitForEndOfFrame();
        }

        var unloadOperation = SceneManager.UnloadSceneAsync("03_GameIntro");
        unloadOperation.completed += obj => {
            Resources.UnloadUnusedAssets();
        };

        

    }
}
