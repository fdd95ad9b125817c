/*
 * Connects the in-app purchase popup view to the purchase service, the configuration and the
 * user's state. Opening the popup rebuilds each package's price and purchased flag and registers a
 * back-button action. A buy or restore request from the view goes to the purchase service with
 * callbacks into this mediator. The buy listener is taken off while a purchase is pending and is
 * added back by the cancel, failure and success paths. A completed purchase updates the purchase
 * model, refreshes the rows and starts a UI transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;


using UnityEngine.Purchasing;



/// Mediator for the IAPPopupView
public class IAPPopupMediator : EventMediator
{

    private const string BACK_BUTTON_ACTION_ID = "iap";

	[Inject] public IAPPopupView view { get; set; }

	[Inject]
	public PurchaseService purchaseService { get; set; }

	[Inject]
	public Purchase purchase { get; set; }

	[Inject]
	public ConfigService config { get; set; }

	[Inject]
	public Configuration configuration { get; set; }

    [Inject]
    public UIState uiState { get; set; }

    [Inject]
    public UserState userState { get; set; }

    /// Register event and view listeners here
    override public void OnRegister()
    {
		// The purchase callbacks are set before INIT_PURCHASES is dispatched, so they are in place
		// when that event is handled.
		base.OnRegister();
		// native UnityPurchasing callbacks
		purchaseService.SetCallbacks(OnPurchaseInit, OnPurchaseFail, OnCancel);

		// initialize Purchasing service
		dispatcher.Dispatch(EventId.INIT_PURCHASES);


		view.Init();
		dispatcher.AddListener(EventId.OPEN_IAP_POPUP, OnOpenPopup);
		view.dispatcher.AddListener(IAPPopupView.BUY_PACK, OnBuyPack);
		view.dispatcher.AddListener(IAPPopupView.RESTORE, OnRestore);
        view.onClose += OnClose;

        // update view with current purchase states
        UpdatePackages();
    }

	void OnDestroy()
	{
		dispatcher.RemoveListener(EventId.OPEN_IAP_POPUP, OnOpenPopup);
		view.dispatcher.RemoveListener(IAPPopupView.RESTORE, OnRestore);
		view.dispatcher.RemoveListener(IAPPopupView.BUY_PACK, OnBuyPack);
		view.onClose -= OnClose;
	}


    private void OnClose()
    {
        uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);
    }

    private void OnOpenPopup()
	{
        UpdatePackages();

		view.Show();

		// If the purchase service is not initialized, the popup opens already showing its error
		// state.
		if (!purchaseService.IsInitialized())
		{
			view.OnPurchaseFail();
		}

        uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID, view.Close);
    }


    private void UpdatePackages()
    {
        // Makes two passes over the configured packages. The first gathers the ids unlocked by
        // packages the user bought, and the second marks a package purchased if it was bought or
        // is in that list. Example: with A bought and A.unlockedPackages = [B], B shows as
        // purchased, but a package that only B unlocks does not, because unlocks are followed one
        // level deep.
        List<IAPPackageData> packageData = new List<IAPPackageData>();

        // there might be other packages unlocked by currently bought packages
        var unlockedPackageIds = new List<string>();

        foreach (var package in configuration.purchases.packages)
        {
            if (userState.purchases.boughtPackages.Contains(package.id))
            {
                foreach (var unlockedPackage in package.unlockedPackages)
                {
                    unlockedPackageIds.Add(unlockedPackage);
                }
            }
        }

        foreach (var package in configuration.purchases.packages)
        {
            var id = package.id;
            var price = purchaseService.GetPrice(package.id);
            var purchased = userState.purchases.boughtPackages.Contains(id) || unlockedPackageIds.Contains(id);

			var data = new IAPPackageData()
			{
				id = id,
				price = price,
				purchased = purchased,
			};

			packageData.Add(data);
		}

        view.SetUpPackages(packageData);
    }


	private void OnBuyPack(IEvent evt)
	{
		// With the listener removed, further BUY_PACK events are ignored until OnCancel,
		// OnPurchaseFail or UpdatePurchaseModel adds it back, so only one purchase request runs at
		// a time.
		view.dispatcher.RemoveListener(IAPPopupView.BUY_PACK, OnBuyPack);

        // The event data is the package id that the view dispatched with BUY_PACK.
        var id = (string) evt.data;

		purchaseService.BuyProductID(id, OnPurchaseSuccess, OnPurchaseFail, OnCancel);
    }


	private void OnCancel()
	{
		view.dispatcher.AddListener(IAPPopupView.BUY_PACK, OnBuyPack);
	}


	private void OnPurchaseInit(string productID)
	{
		UnityEngine.Debug.Log("OnPurchaseInit " + productID);

		UpdatePurchaseModel(productID);
	}



	private void OnPurchaseSuccess(string productID)
	{
		UnityEngine.Debug.Log("OnPurchaseSuccess " + productID);

		UpdatePurchaseModel(productID);
        StartUITransition();
	}


	private void UpdatePurchaseModel(string productID)
	{
		view.dispatcher.AddListener(IAPPopupView.BUY_PACK, OnBuyPack);

		// The model is updated only when the product id matches exactly one configured package.
		// With zero or several matches nothing is dispatched, but the rows are still refreshed and
		// the restore button hidden.
		var packages = config.GetPurchasePackages().FindAll(item => {
			return item.id == productID;
		});

		if (packages.Count == 1)
		{
			// packageToAdd is set before PURCHASE_ADD_PACKAGE is dispatched, so it is in place
			// when that event is handled.
			purchase.packageToAdd = packages[0];
			dispatcher.Dispatch(EventId.PURCHASE_ADD_PACKAGE);

			dispatcher.Dispatch(EventId.PURCHASE_UNLOCK_PURCHASES);
		}

		UpdatePackages();
		view.restoreButton.gameObject.SetActive(false);
	}


    private void StartUITransition()
    {
        // The action is stored here, not run. Whatever later invokes continueAction makes the view
        // unload uiState.currentScene and load the house scene.
        uiState.continueAction = () => { view.SwitchScene(uiState.currentScene); };

        // remove back button action to avoid premature closing of the purchase popup
        uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);

        dispatcher.Dispatch(EventId.UI_TRANSITION_SHOW);
    }


	private void OnPurchaseFail()
	{
		view.OnPurchaseFail();
		view.dispatcher.AddListener(IAPPopupView.BUY_PACK, OnBuyPack);
	}


	private void OnRestore()
	{
		view.dispatcher.RemoveListener(IAPPopupView.RESTORE, OnRestore);
		// Restore passes OnPurchaseSuccess as its success callback, so a restored product goes
		// through the same model update and transition as a new purchase. OnRestoreFail adds the
		// RESTORE listener back.
		purchaseService.RestorePurchases(OnPurchaseSuccess, OnRestoreFail, OnCancel);
	}

	private void OnRestoreFail()
	{
		view.OnPurchaseFail();
		view.dispatcher.AddListener(IAPPopupView.RESTORE, OnRestore);
	}



}
