/*
 * Registers the services for injection. Storage and config services are bound as plain singletons,
 * and the purchase service is created here. Audio, back-button and video-ad services come from the
 * Singleton helper and are set up before binding, so they are ready when first injected. The
 * video-ad service is bound under the IVideoAdsService interface, so consumers must ask for that
 * interface.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class BindServices : EventCommand
{
    public override void Execute()
    {
        Debug.Log("[BindServices::Execute] Binding services");
        injectionBinder.Bind<StorageService>().ToSingleton();
        injectionBinder.Bind<ConfigService>().ToSingleton();

        var purchaseServiceSingleton = new PurchaseService();
        injectionBinder.Bind<PurchaseService>().ToValue(purchaseServiceSingleton);

		AudioService audioServiceSingleton = Singleton.Get<AudioService> ();
		audioServiceSingleton.Setup ();
		injectionBinder.Bind<AudioService>().ToValue(audioServiceSingleton);

		BackButtonService backButtonSingleton = Singleton.Get<BackButtonService>();
		backButtonSingleton.Setup ();
		injectionBinder.Bind<BackButtonService>().ToValue(backButtonSingleton);

        // Ad services
        MediatingVideoAdsService videoAdsSingleton = Singleton.Get<MediatingVideoAdsService>();
        videoAdsSingleton.Setup();
        injectionBinder.Bind<IVideoAdsService>().ToValue(videoAdsSingleton);
    }
}
