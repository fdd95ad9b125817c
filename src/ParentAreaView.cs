/*
 * Holds the parent area's panels and buttons, animates them horizontally, and turns button presses
 * into events for its mediator. Panels slide in from one screen width to the right and slide out
 * to the same offset, with an OutBack or InBack ease over 0.75 seconds. Actions that leave the
 * app, such as app store and social links, first pass through the FSGateView arithmetic gate and
 * raise their event only on success. The more apps and team panels open without the gate.
 */
using System;
using DG.Tweening;
using DorteTro;
using DranoZa;
using UnityEngine;

public class ParentAreaView : UIScreenView
{
	private const float UI_TRANSITION_DURATION = 0.75f;

	public GameObject content;
	public FSGateView parentGate;
	public AppIconView[] appIcons;

	public GameObject moreAppsScreen;
	public GameObject teamScreen;

	public AppId appId;
	public bool initializeLocalizations;

	public event Action onClose = delegate {};
	public event Action onShowRateUs = delegate {};
	public event Action<AppId> onApp = delegate {};
	public event Action onMoreApps = delegate {};
	public event Action onNewsletter = delegate {};
	public event Action onTeam = delegate {};
	public event Action onFacebook = delegate {};
	public event Action onTwitter = delegate {};
	public event Action onYoutube = delegate {};
	public event Action onTeamSite = delegate {};

	public void Setup()
	{
		if (initializeLocalizations)
		{
			DorteTro.LanguageHelper.SetUpLocalization(null);
		}

		// Replaces any inspector-assigned array with all child app icons, including inactive ones
		// because of the true argument.
		appIcons = GetComponentsInChildren<AppIconView>(true);
		foreach (AppIconView appIcon in appIcons)
		{
			appIcon.onTouch += OnApp;
		}
	}

	override protected void OnDestroy()
	{
		foreach (AppIconView appIcon in appIcons)
		{
			appIcon.onTouch -= OnApp;
		}
	}

	override public void Show()
	{
		ShowContent(() => base.Show());
	}

	override public void Hide()
	{
		HideContent(() => base.Hide());
	}

	public void ShowContent(Action onFinished)
	{
		SlideIn(content, () => onFinished());
	}
	
	public void HideContent(Action onFinished)
	{
		SlideOut(content, () => onFinished());
	}

	public void ShowTeam()
	{
		SlideIn(teamScreen, () =>
			{
			});
	}

	public void HideTeam()
	{
		SlideOut(teamScreen, () =>
			{
			});
	}

	public void ShowMoreApps()
	{
		SlideIn(moreAppsScreen, () =>
			{
			});
	}

	public void HideMoreApps()
	{
		SlideOut(moreAppsScreen, () =>
			{
			});
	}

	public void SlideIn(GameObject item, Action onFinished)
	{
		item.SetActive(true);
		// From() makes the tween start one screen width to the right and end at the item's current
		// position, so the item settles where it was placed.
		item.transform.DOMoveX(item.transform.position.x + Screen.width, UI_TRANSITION_DURATION).From().SetEase(Ease.OutBack).OnComplete(() => onFinished());
	}

	public void SlideOut(GameObject item, Action onFinished)
	{
		Vector3 pos = item.transform.position;
		item.transform.DOMoveX(item.transform.position.x + Screen.width, UI_TRANSITION_DURATION).SetEase(Ease.InBack).OnComplete(() =>
			{
				// Restoring the position after the item has moved off-screen leaves it ready for
				// the next SlideIn, which slides back to wherever the item stands.
				item.transform.position = pos;
				item.gameObject.SetActive(false);
				onFinished();
			});
	}

	public void Close()
	{
		onClose();
	}

	public void ShowRateUs()
	{
		onShowRateUs();
	}

	public void OnApp(AppId appId)
	{
		parentGate.Show(() => onApp(appId));
	}

	public void OnMoreApps()
	{
		onMoreApps();
	}

	public void OnTeam()
	{
		onTeam();
	}

	public void OnNewsletter()
	{
		parentGate.Show(() => onNewsletter());
	}

	public void OnTeamSite()
	{
		parentGate.Show(() => onTeamSite());
	}

	public void OnFacebook()
	{
		parentGate.Show(() => onFacebook());
	}

	public void OnTwitter()
	{
		parentGate.Show(() => onTwitter());
	}

	public void OnYoutube()
	{
		parentGate.Show(() => onYoutube());
	}

	public void ShowGateAndContinueWith(Action continueAction)
	{
		parentGate.Show(() => continueAction());
	}
}
