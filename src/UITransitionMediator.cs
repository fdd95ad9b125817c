/*
 * Runs the UI transition between scenes. UI_TRANSITION_SHOW covers the screen and, once it is
 * covered, runs and clears the pending uiState.continueAction (usually a scene switch);
 * UI_TRANSITION_HIDE uncovers it, typically sent by the next scene when it starts. The transition
 * sounds play only when the cover actually changes, so a hide while uncovered stays silent.
 */
using System;
using strange.extensions.mediation.impl;

public class UITransitionMediator : EventMediator
{
	[Inject] public UITransitionView view { get; set; }
	[Inject] public UIState uiState { get; set; }
	[Inject] public AudioService audioService { get; set; }

	public override void OnRegister()
	{
		base.OnRegister();
		dispatcher.AddListener(EventId.UI_TRANSITION_SHOW, OnShow);
		dispatcher.AddListener(EventId.UI_TRANSITION_HIDE, OnHide);
	}

	private void OnDestroy()
	{
		dispatcher.RemoveListener(EventId.UI_TRANSITION_SHOW, OnShow);
		dispatcher.RemoveListener(EventId.UI_TRANSITION_HIDE, OnHide);
	}

	private void OnShow()
	{
		if (!view.covered)
		{
			audioService.PlayEffect(AudioId.UITransitionIn);
		}

		view.Show(OnCovered);
	}

	private void OnCovered()
	{
		// Cleared before it runs, so an action that starts another transition can set a new one.
		Action action = uiState.continueAction;
		uiState.continueAction = null;

		if (action != null)
		{
			action();
		}
	}

	private void OnHide()
	{
		if (view.covered)
		{
			audioService.PlayEffect(AudioId.UITransitionOut);
		}

		view.Hide();
	}
}
