/*
 * Copies the id and store id of each configured package into store package data and initializes
 * the purchase service with that list. Configuration must already be loaded, since
 * configuration.purchases is read directly.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

public class InitPurchases : EventCommand {
	[Inject]
	public Configuration configuration { get; set; }

    [Inject]
    public PurchaseService purchaseService { get; set; }

    [Inject]
    public UserState userState { get; set; }

    public override void Execute () {
		Debug.Log ("[InitPurchases] Init purchases");

        var packages = new List<IAPStorePackageData>();

        foreach (Configuration.Purchase.Package package in configuration.purchases.packages) {
			packages.Add (new IAPStorePackageData{id = package.id, storeId= package.storeId});
        }
        purchaseService.Init(packages);
    }
}
