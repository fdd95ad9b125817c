/*
 * The game's store client over Unity IAP. Init registers the packages once as non-consumable
 * products: the package id is the product id, the store id its id in the app stores. The
 * callbacks of SetCallbacks are for what the store reports on its own: a product found already
 * owned at start (onInit), and a failure or cancel outside a purchase. BuyProductID and
 * RestorePurchases report through the callbacks they are given. A restore that ends without
 * restoring anything counts as failed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseService : IStoreListener
{
    private IStoreController _controller;
    private IExtensionProvider _extensions;
    private bool _initializing;

    private Action<string> _onInit = delegate { };
    private Action _onFail = delegate { };
    private Action _onCancel = delegate { };

    // Set while a purchase or a restore runs; each is cleared when it ends.
    private Action<string> _onPurchaseSuccess;
    private Action _onPurchaseFail;
    private Action _onPurchaseCancel;
    private Action<string> _onRestoreSuccess;
    private bool _restoredAny;

    public void Init(List<IAPStorePackageData> packages)
    {
        if (IsInitialized() || _initializing)
        {
            return;
        }

        _initializing = true;
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var package in packages)
        {
            builder.AddProduct(package.id, ProductType.NonConsumable, new IDs
            {
                { package.storeId, AppleAppStore.Name, GooglePlay.Name }
            });
        }

        Debug.LogFormat("[PurchaseService::Init] Initializing store with {0} products", packages.Count);
        UnityPurchasing.Initialize(this, builder);
    }

    public void SetCallbacks(Action<string> onInit, Action onFail, Action onCancel)
    {
        _onInit = onInit;
        _onFail = onFail;
        _onCancel = onCancel;
    }

    public bool IsInitialized()
    {
        return _controller != null && _extensions != null;
    }

    /// <summary>
    /// The store's localized price of a package, or an empty string before the store is ready.
    /// </summary>
    public string GetPrice(string id)
    {
        Product product = GetProduct(id);
        return product != null ? product.metadata.localizedPriceString : string.Empty;
    }

    public void BuyProductID(string id, Action<string> onSuccess, Action onFail, Action onCancel)
    {
        Product product = GetProduct(id);
        if (product == null || !product.availableToPurchase)
        {
            Debug.LogWarningFormat("[PurchaseService::BuyProductID] Product id={0} is not available", id);
            onFail();
            return;
        }

        _onPurchaseSuccess = onSuccess;
        _onPurchaseFail = onFail;
        _onPurchaseCancel = onCancel;
        Debug.LogFormat("[PurchaseService::BuyProductID] Buying product id={0}", id);
        _controller.InitiatePurchase(product);
    }

    public void RestorePurchases(Action<string> onSuccess, Action onFail, Action onCancel)
    {
        if (!IsInitialized())
        {
            onFail();
            return;
        }

        _onRestoreSuccess = onSuccess;
        _restoredAny = false;
        Debug.Log("[PurchaseService::RestorePurchases] Restoring purchases");
        _extensions.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
        {
            _onRestoreSuccess = null;
            Debug.LogFormat("[PurchaseService::RestorePurchases] Restore finished result={0} restoredAny={1}", result, _restoredAny);
            if (!result || !_restoredAny)
            {
                onFail();
            }
        });
    }

    private Product GetProduct(string id)
    {
        return IsInitialized() && id != null ? _controller.products.WithID(id) : null;
    }

    // IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("[PurchaseService::OnInitialized] Store initialized");
        _initializing = false;
        _controller = controller;
        _extensions = extensions;

        foreach (Product product in controller.products.all)
        {
            if (product.hasReceipt)
            {
                _onInit(product.definition.id);
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarningFormat("[PurchaseService::OnInitializeFailed] Store failed to initialize, reason={0}", error);
        _initializing = false;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        string id = args.purchasedProduct.definition.id;
        Debug.LogFormat("[PurchaseService::ProcessPurchase] Purchased product id={0}", id);

        if (_onPurchaseSuccess != null)
        {
            Action<string> onSuccess = _onPurchaseSuccess;
            ClearPurchaseCallbacks();
            onSuccess(id);
        }
        else if (_onRestoreSuccess != null)
        {
            _restoredAny = true;
            _onRestoreSuccess(id);
        }
        else
        {
            // Bought outside a request of this run, e.g. a purchase the store finishes late.
            _onInit(id);
        }

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogWarningFormat("[PurchaseService::OnPurchaseFailed] Purchase of id={0} failed, reason={1}", product != null ? product.definition.id : null, failureReason);

        Action onFail = _onPurchaseFail ?? _onFail;
        Action onCancel = _onPurchaseCancel ?? _onCancel;
        ClearPurchaseCallbacks();

        if (failureReason == PurchaseFailureReason.UserCancelled)
        {
            onCancel();
        }
        else
        {
            onFail();
        }
    }

    private void ClearPurchaseCallbacks()
    {
        _onPurchaseSuccess = null;
        _onPurchaseFail = null;
        _onPurchaseCancel = null;
    }
}
