/*
 * Drives the home screen by turning UI callbacks into events, showing or hiding tutorial-locked
 * objects, setting character uniforms and swapping scenes. Each public On* method invokes a
 * private handler field, and the matching event's add/remove accessors change that field. Scene
 * changes load the target scene additively before unloading the scene this view belongs to.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.mediation.impl;

public class HomeView : View
{
    public GameObject[] tutorialLockedItems;
    public UniformAwareView characters;

    public event Action onOpenRewards
    {
        add { openRewardsHandler += value; }
        remove { openRewardsHandler -= value; }
    }

    public event Action onOpenIAP
    {
        add { openIAPHandler += value; }
        remove { openIAPHandler -= value; }
    }

    public event Action onStart
    {
        add { startHandler += value; }
        remove { startHandler -= value; }
    }

    public event Action onSettings
    {
        add { settingsHandler += value; }
        remove { settingsHandler -= value; }
    }

    public event Action onParentArea
    {
        add { parentAreaHandler += value; }
        remove { parentAreaHandler -= value; }
    }

    public void SetUniforms(CharacterUniformId id)
    {
        characters.SetUniform(id);
    }

    public void OnStart()
    {
        // The handler starts as an empty lambda and remove only takes off delegates that were
        // added, so this call does nothing when nothing subscribed.
        startHandler();
    }

    public void OnSettings()
    {
        settingsHandler();
    }

    public void OnRewards()
    {
        openRewardsHandler();
    }

    public void OnOpenIAP()
    {
        openIAPHandler();
    }

    public void OnParentArea()
    {
        parentAreaHandler();
    }

    public void SwitchToScene(string sceneId)
    {
        // Loading the new scene additively before unloading this one keeps a scene loaded
        // throughout the switch.
        SceneManager.LoadSceneAsync(sceneId, LoadSceneMode.Additive);
        var task = SceneManager.UnloadSceneAsync(gameObject.scene.name);
        // Unused assets are freed only after the unload completes, so objects from the old scene
        // can be released.
        task.completed += delegate{ Resources.UnloadUnusedAssets();};
    }

    public void SetTutorialLockedItems(bool locked)
    {
        // Passing true hides every item and passing false shows every item.
        foreach (var t in tutorialLockedItems)
            t.SetActive(!locked);
    }

    public void LeaveApplication()
    {
        Application.Quit();
    }

    public void TestOnMission()
    {
        SceneManager.LoadSceneAsync("Mission_Heli_Countryside", LoadSceneMode.Additive);
        // Unlike SwitchToScene, these test methods unload a fixed scene name and never free unused
        // assets.
        SceneManager.UnloadSceneAsync("04_Home");
    }
    public void TestOnHeliMission()
    {
        SceneManager.LoadSceneAsync("Mission_Heli_Countryside", LoadSceneMode.Additive);
        SceneManager.UnloadSceneAsync("04_Home");
    }
    public void TestOnTutorial()
    {
        SceneManager.LoadSceneAsync("Tutorial_House", LoadSceneMode.Additive);
        SceneManager.UnloadSceneAsync("04_Home");
    }

    /// <summary>
    /// Each handler starts as a no-op, so the On* methods can invoke it without a null check.
    /// </summary>
    Action openRewardsHandler = () => {};
    Action openIAPHandler = () => {};
    Action startHandler = () => {};
    Action settingsHandler = () => {};
    Action parentAreaHandler = () => {};
}
