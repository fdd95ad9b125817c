/*
 * Keeps the fake buy button hidden. Registering initializes the view, which deactivates it, and a
 * BUY_CITY_PACK event from the view deactivates its game object again.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.injector.api;
using strange.extensions.dispatcher.eventdispatcher.api;


public class FakeBuyButtonMediator : EventMediator
{
	[Inject]
	public FakeBuyButtonView view { get; set; }

	[Inject]
	public Purchase purchase { get; set; }

	[Inject]
	public ConfigService config { get; set; }

	public override void OnRegister ()
	{
		view.Init();
		// The handler takes no event argument and does only one thing: it deactivates the button's
		// game object.
		view.dispatcher.AddListener(FakeBuyButtonView.BUY_CITY_PACK, OnPurchaseSuccess);
	}


	private void OnPurchaseSuccess()
	{
		view.gameObject.SetActive(false);
	}
}
