/*
 * Shows the purchase popup, made of package rows, a restore button and an error marker. A row
 * touch or a restore tap first goes through parentGate, and once the gate calls back it dispatches
 * BUY_PACK with the package id, or RESTORE, for the mediator. Show resets the error and restore
 * markers, replays the intro tweens and opens the content. Close hides the content and raises
 * onClose, and SwitchScene hides it and replaces the current scene with the house scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using DG.Tweening;
using UnityEngine.SceneManagement;
using DranoZa;



public class IAPPopupView : View
{
	public const string BUY_PACK = "BUY_PACK";
	public const string RESTORE = "RESTORE";

	public GameObject content;
	public IAPPackageView[] packageViews;
	public GameObject restoreButton;
	public GameObject error;
	public DOTweenAnimation[] tweenInAnimations;
	public FSGateView parentGate;
	public event Action onClose = () => {};


    [Inject]
    public IEventDispatcher dispatcher { get; set; }

	[Inject]
    public UserState userState { get; set; }


    public void Init()
	{
		restoreButton.gameObject.SetActive(false);
		error.gameObject.SetActive(false);

        // Init runs again on each Show and restore: the handler is taken off first, so that it is
        // subscribed once and OnDestroy removes it.
        foreach (var view in packageViews)
        {
            view.onPurchase -= OnBuyPackage;
            view.onPurchase += OnBuyPackage;
        }
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();

        foreach (var view in packageViews)
        {
            view.onPurchase -= OnBuyPackage;
        }
    }

    /// <summary>
    /// A row is set up only when exactly one entry carries its id. With no match or with
    /// duplicates, the error is logged and the row keeps its previous state.
    /// </summary>
    public void SetUpPackages(List<IAPPackageData> packageData)
    {
        foreach (var packageView in packageViews)
        {
            var found = packageData.FindAll((IAPPackageData obj) =>
            {
                return obj.id == packageView.id;
            });

			if (found.Count != 1)
			{
				Debug.LogErrorFormat("[IAPPopupView] Failed to find configuration for view id={0}", packageView.id);
				continue;
			}

			packageView.SetUp(found[0]);

		}
    }

    public void OnBuyPackage(string id)
    {
		Singleton.Get<AudioService>().PlayEffect(AudioId.UIButtonClickedStandard);

		// The dispatch runs only inside the callback given to parentGate, so nothing is sent
		// unless the gate invokes that callback. The other two arguments are null.
		parentGate.Show(() => {
			Debug.LogFormat("[IAPPopupView] Purchase package={0}", id);
			dispatcher.Dispatch(BUY_PACK, id);
		}, null, null);
    }


	public void Show()
	{
		Init();

		// Rewinding before the content is activated makes every opening play the tweens from their
		// start, not from where the last opening left them.
		foreach (var tweenAnimation in tweenInAnimations)
		{
			tweenAnimation.DORewind();
		}


		content.SetActive(true);

		foreach (var tweenAnimation in tweenInAnimations)
		{
			tweenAnimation.DOPlay();
		}
	}


	public void Close()
	{
		Singleton.Get<AudioService>().PlayEffect(AudioId.UIButtonClickedStandard);

		content.SetActive(false);

        // The mediator subscribes here to remove its back-button action. The event starts with an
        // empty handler, so it can be invoked without subscribers.
        onClose();
    }


    public void SwitchScene(string currentScene)
    {
        content.SetActive(false);

        StartCoroutine(SwitchToHouseScene(currentScene));
    }

    private IEnumerator SwitchToHouseScene(string currentScene)
    {
        // The unload is polled once per frame, and the house scene is loaded only after it
        // finishes. The load is additive, so other loaded scenes remain.
        var sceneChange = SceneManager.UnloadSceneAsync(currentScene);

        while (!sceneChange.isDone)
        {
            yield return null;
        }

        // stop all audio
        Singleton.Get<AudioService>().StopAllLoops();

        SceneManager.LoadSceneAsync("05_House", LoadSceneMode.Additive);
    }


	public void Restore()
	{
		Singleton.Get<AudioService>().PlayEffect(AudioId.UIButtonClickedStandard);

		parentGate.Show(() => {
			Debug.Log("Restore");
			dispatcher.Dispatch(RESTORE);
		}, null, null);
	}


	public void OnRestoreSuccess()
	{
		restoreButton.SetActive(false);
		Init();
	}


	public void OnPurchaseFail()
	{
		restoreButton.SetActive(false);

		error.gameObject.SetActive(true);
		restoreButton.SetActive(false);
	}
}
