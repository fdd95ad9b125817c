/*
 * Plays the logo movie while the home scene loads additively, then activates that scene and
 * unloads this intro scene. Start creates the homeLoading operation that LoadHome and
 * CheckProgress use.
 */
using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FoxIntroView : View
{
    public GameObject dummyText;
    AsyncOperation homeLoading;
    public FoxIntroView()
    {

    }

    protected override void Start()
    {
        base.Start();
        homeLoading = SceneManager.LoadSceneAsync("04_Home", LoadSceneMode.Additive);
        // Held back so the home scene only appears once LoadHome runs.
        homeLoading.allowSceneActivation = false;
        dummyText.SetActive(false);


        Handheld.PlayFullScreenMovie("logo.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
        LoadHome();

    }

    public void OnSkipClick()
    {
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
        // Start and skip may both get here: only one check may unload the scene.
        StopAllCoroutines();
        StartCoroutine(CheckProgress());
    }

    IEnumerator CheckProgress()
    {
        // Progress stops at 0.9 until activation is allowed, so this waits for activation to
        // finish.
        while (homeLoading.progress < .98f)
        {
            yield return new WaitForEndOfFrame();
        }

        var unloadOperation = SceneManager.UnloadSceneAsync("02_FoxIntro");
        unloadOperation.completed += obj => {
            // Frees assets left unreferenced after the intro scene is gone.
            Resources.UnloadUnusedAssets();
        };



    }
}
