/*
 * Drives the rate-us screen: a like question leads to a rating or support popup, and each answer
 * either opens an external page or closes the screen. A local _acceptingInput flag, combined with
 * the base flag, is cleared before each popup change and set again in that change's callback, so
 * taps made during a transition are ignored. The back button action is registered when the screen
 * is shown and removed when it is hidden.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

public class RateUsMediator : UIScreenMediator
{
	public RateUsMediator()
	{
	}
	
	private const string SUPPORT_URL = "http://www.studio.example/help/";
	private const string BACK_BUTTON_ACTION_ID = "rateus";
	
	override public UIScreenView uiScreenView { get; set; }
	[Inject] public RateUsView rateUsView { get; set; }

	/// <summary>
	/// Starts false by default, so no input is accepted until OnShown sets it.
	/// </summary>
	private bool _acceptingInput;
	
	override public UIScreenId screenId
	{
		get
		{
			return UIScreenId.RateUs;
		}
	}

	override protected UIScreenView view
	{
		get
		{
			return rateUsView;
		}
	}

	[Inject] public UIState uiState { get; set; }
	
	override public bool acceptingInput
	{
		get { return base.acceptingInput && _acceptingInput; }
	}

	override public void OnRegister()
	{
		rateUsView.onLikeYes += OnLikeYes;
		rateUsView.onLikeNo += OnLikeNo;
		rateUsView.onRateYes += OnRateYes;
		rateUsView.onRateNo += OnRateNo;
		rateUsView.onSupportYes += OnSupportYes;
		rateUsView.onSupportNo += OnSupportNo;
		
		base.OnRegister();
	}

	override protected void OnDestroy()
	{
		rateUsView.onLikeYes -= OnLikeYes;
		rateUsView.onLikeNo -= OnLikeNo;
		rateUsView.onRateYes -= OnRateYes;
		rateUsView.onRateNo -= OnRateNo;
		rateUsView.onSupportYes -= OnSupportYes;
		rateUsView.onSupportNo -= OnSupportNo;

		base.OnDestroy();
	}

	override protected void OnShown()
	{
		base.OnShown();

		_acceptingInput = true;

		uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID, OnBackButton);
	}

	#region overridden methods
	override protected void OnHidden()
	{
		uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);

		base.OnHidden();
	}
	#endregion

	#region callbacks
	private void OnBackButton()
	{
		if (!acceptingInput)
		{
			return;
		}

		_acceptingInput = false;
		// Hide runs only after the active popup has finished hiding.
		rateUsView.HideCurrentActive(() => Hide());
	}

	private void OnLikeYes()
	{
		if (!acceptingInput)
		{
			return;
		}

		_acceptingInput = false;
		// Input reopens only when the rate popup reports that it has finished showing.
		rateUsView.ShowRatePopup(() => _acceptingInput = true);
	}

	private void OnLikeNo()
	{
		if (!acceptingInput)
		{
			return;
		}

		_acceptingInput = false;
		rateUsView.ShowSupportPopup(() => _acceptingInput = true);
	}

	private void OnRateYes()
	{
		if (!acceptingInput)
		{
			return;
		}
		
		_acceptingInput = false;
		// Opening the store requires the view's age check; on failure input is restored so the
		// user can answer again.
		rateUsView.IfSuccededAgeVerificationExecute(delegate
			{
				// The store address is built by appending the running application's identifier to
				// a fixed market prefix.
				Application.OpenURL("market://details?id=" + Application.identifier);
				rateUsView.HideCurrentActive(() => Hide());
			}, delegate
			{
				_acceptingInput = true;
			});
	}

	private void OnRateNo()
	{
		if (!acceptingInput)
		{
			return;
		}

		_acceptingInput = false;
		rateUsView.HideCurrentActive(() => Hide());
	}

	private void OnSupportYes()
	{
		if (!acceptingInput)
		{
			return;
		}

		_acceptingInput = false;
		rateUsView.IfSuccededAgeVerificationExecute(delegate
			{
				Application.OpenURL(SUPPORT_URL);
				rateUsView.HideCurrentActive(() => Hide());
			}, delegate
			{
				_acceptingInput = true;
			});
	}

	private void OnSupportNo()
	{
		if (!acceptingInput)
		{
			return;
		}

		_acceptingInput = false;
		rateUsView.HideCurrentActive(() => Hide());
	}
	#endregion
}
