/*
 * Counts a home-screen visit each time it registers, then links BannerView's button events to
 * handlers that play sounds, dispatch events, open store pages or update BannerModel. Every change
 * to the rotation state is written back through BannerModel.Save right away. The visit count and
 * the result of HasBoughtAllIAP go to the view's Setup, so the view can choose whether and which
 * banner to show.
 */
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using System;
using Fabric.Answers;

public class BannerMediator : EventMediator
{
    [Inject]
    public BannerView view { get; set; }
    [Inject]
    public AudioService audioService { get; set; }
    [Inject]
    public UserState userState { get; set; }
    [Inject]
    public Configuration configuration { get; set; }
    public BannerModel bannerModel;


    public override void OnRegister()
    {
        base.OnRegister();

        bannerModel = new BannerModel();
        bannerModel.Load();
        bannerModel.homeScreenVisits++;

        UnityEngine.Debug.Log("Homescreen visits: " + bannerModel.homeScreenVisits);
        // If a banner was already marked at this exact visit count and then dismissed, the method
        // returns before linking handlers, setting up the view or saving.
        if (bannerModel.bannerAt == bannerModel.homeScreenVisits && !bannerModel.showBanner)
        {
          return;
        }
        view.bannerIndex = bannerModel.bannerIndex;
        view.onMoreApps += OnMoreApps;
        view.onShowRateUs += OnShowRateUs;
        view.onIAP += OnIAP;
        view.onClose += OnClose;
        view.onShowBanner += OnShowBanner;
        view.onSkipIAPBanner += OnSkipIAPBanner;
        view.onOpenStoreForAppID += HandleOpenStoreForAppId;

        // Save must come after the increment so the new visit count is persisted for the next
        // registration.
        view.Setup(bannerModel.homeScreenVisits, bannerModel.showBanner, HasBoughtAllIAP());
        bannerModel.Save();
    }

    private void OnDestroy()
    {
        view.onMoreApps -= OnMoreApps;
        view.onShowRateUs -= OnShowRateUs;
        view.onIAP -= OnIAP;
        view.onClose -= OnClose;
        view.onShowBanner -= OnShowBanner;
        view.onSkipIAPBanner -= OnSkipIAPBanner;
        view.onOpenStoreForAppID -= HandleOpenStoreForAppId;
    }

    void OnShowBanner()
    {
        bannerModel.showBanner = true;
        // Records the visit count at which the banner appeared, which the registration check above
        // compares against.
        bannerModel.bannerAt = bannerModel.homeScreenVisits;
        bannerModel.Save();
    }

     void OnClose()
    {
        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        // Advances the rotation and wraps it, so with three banners, index 2 becomes 0.
        bannerModel.bannerIndex= (bannerModel.bannerIndex+1) % view.banner.Length;
        view.bannerIndex = bannerModel.bannerIndex;
        bannerModel.showBanner = false;
        bannerModel.Save();
    }
    /// <summary>
    /// Same rotation step as OnClose, but without the click sound.
    /// </summary>
    void OnSkipIAPBanner()
    {
        bannerModel.bannerIndex= (bannerModel.bannerIndex+1) % view.banner.Length;
        view.bannerIndex = bannerModel.bannerIndex;
        bannerModel.showBanner = false;
        bannerModel.Save();
    }

    void OnMoreApps()
    {
        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        TrackClickedCrossLinking(AppId.None);
        UnityEngine.Application.OpenURL(AppIdUtils.AppStoreURL(AppId.None));
    }

    void OnIAP()
    {
        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        dispatcher.Dispatch(EventId.OPEN_IAP_POPUP);
    }

    void OnShowRateUs()
    {
        audioService.PlayEffect(AudioId.UIButtonClickedStandard);
        dispatcher.Dispatch(UIEventId.UI_SCREENS_SHOW, new List<UIScreenId>
        {
          UIScreenId.RateUs
        });
    }

    void TrackClickedCrossLinking(AppId appId)
    {
        var eventName = "ClickedCrossLinking";
        var dict = new Dictionary<string, object>();
        dict.Add("appIdStr", appId.ToString());
        dict.Add("appId", (int)appId);
        Answers.LogCustom(eventName, dict);
    }

    void HandleOpenStoreForAppId(AppId appId)
    {
        // The store URL opens only when the view's gate runs this continuation.
        view.ShowGateAndContinueWith(() =>
        {
            UnityEngine.Application.OpenURL(AppIdUtils.AppStoreURL(appId));
        });
    }

    /// <summary>
    /// Works in two passes: it first gathers every package unlocked by a bought package, then
    /// requires each configured package to be bought or unlocked. For example, if bought package A
    /// unlocks B, both count as owned. With no configured packages, the result is true.
    /// </summary>
    bool HasBoughtAllIAP()
    {
        var boughtAll = true;

        var unlockedPacks = new List<string>();
        foreach (var pack in configuration.purchases.packages){
            if(userState.purchases.boughtPackages.Contains(pack.id))
            {
                foreach (var unlockedId in pack.unlockedPackages){
                    unlockedPacks.Add(unlockedId);
                }
            }
        }

        foreach (var pack in configuration.purchases.packages) {
           var purchased = userState.purchases.boughtPackages.Contains(pack.id) || unlockedPacks.Contains(pack.id);
            if(!purchased){
                boughtAll = false;
                break;
            }
        }
        return boughtAll;
    }
}
