/*
 * Decides at startup whether to show a promotional banner and passes its button presses on as
 * events. Setup calls CheckPopups to choose banner[bannerIndex] and shows it if one was chosen.
 * Each button handler raises its event and then calls Close, which hides the same activeBanner.
 * Outside links pass through parentGate first. AppIdUtils maps each AppId to an Android store
 * link.
 */
using System;
using strange.extensions.mediation.impl;
using UnityEngine;
using DranoZa;

public class BannerView : View
{
	public Banner[] banner;
	[HideInInspector]
	public int bannerIndex;
	public FSGateView parentGate;
    
	/// <summary>
	/// Each event starts with an empty delegate, so it can be raised without a null check when
	/// nothing has subscribed.
	/// </summary>
	public event Action onMoreApps = delegate {};
	public event Action onShowRateUs = delegate {};
	public event Action onIAP = delegate {};
	public event Action onClose = delegate {};
	public event Action onShowBanner = delegate {};
	public event Action onSkipIAPBanner = delegate {};
	public event Action<AppId> onOpenStoreForAppID = delegate {};
	
	private Banner activeBanner;
    /// <summary>
    /// Shared by all instances. With 5, starts 5, 10 and 15 show the banner, and so does start 0,
    /// since 0 % 5 is 0.
    /// </summary>
    private static int GAMESTARTS_FOR_APPS_POPUP = 5;
    public AppId appId;
    public bool initializeLocalizations;
	
    public void Setup(int gameStarts, bool alreadyActive, bool hasBoughtAllIAP)
    {
        if (initializeLocalizations)
        {
            DorteTro.LanguageHelper.SetUpLocalization(null);
        }
        CheckPopups(gameStarts, alreadyActive, hasBoughtAllIAP);
		
        if(activeBanner != null)
        {
            activeBanner.Show(alreadyActive);
            onShowBanner();
        }
    }

    void CheckPopups(int gameStarts, bool alreadyActive, bool hasBoughtAllIAP)
    {
		activeBanner = null;
		
		if( gameStarts % GAMESTARTS_FOR_APPS_POPUP == 0 || alreadyActive)
        {
			// bannerIndex must be a valid index into banner, otherwise this line throws.
			activeBanner = banner[bannerIndex];
			if (activeBanner.checkForIAP)
			{
				if (hasBoughtAllIAP)
				{
					activeBanner = null;
					// No other banner takes its place, so Setup shows nothing and listeners are
					// only told that the banner was skipped.
					onSkipIAPBanner();
				}
			}
		}
    }

    public void Close()
    {
        onClose();
        // Needs an activeBanner chosen by Setup. onClose is raised before the banner is hidden.
        activeBanner.Hide();
    }

    public void OnMoreApps()
    {
        // The first of the three callbacks raises onMoreApps and then closes. The other two only
        // close the banner.
        parentGate.Show(() =>
        {
            onMoreApps();
            Close();
		},()=>{
			Close();
		},()=>{
			Close();
		});
	}
    public void OnRateUS()
    {
        onShowRateUs();
        Close();
	}
	
	public void OnIAP()
	{
		onIAP();
		Close();
	}
	public void HandleOpenWithBanner(Banner banner)
	{
		// Only passes on the banner's app and does not close the banner.
		onOpenStoreForAppID(banner.appId);
	}
	
	public void ShowGateAndContinueWith(Action continueAction)
	{
		
	        // Follows the same gate pattern as OnMoreApps, but runs the caller's action where
	        // OnMoreApps raises onMoreApps.
	        parentGate.Show(() =>
	        {
	            continueAction();
	            Close();
			},()=>{
				Close();
			},()=>{
				Close();
			});
	}
	
}


public static class AppIdUtils
{
	private const string IOS_URL_START = "itms-apps://itunes.apple.com/app/";
	private const string IOS_URL_END = "?mt=8&at=AFFILIATE_TOKEN&ct=cl_firestation";
	
	/// <summary>
	/// Ids are matched one case at a time, so a new AppId needs its own case. Any id without one
	/// falls back to the developer store page.
	/// </summary>
	public static string AppStoreURL(this AppId appId)
	{
		switch(appId)
		{
			case(AppId.LittleFireStation):
				return "market://details?id=com.dortetro.firestation";
			case(AppId.LittleBuilders):
				return "market://details?id=com.dortetro.littlebuilders";
			case(AppId.NightyNight):
				return "market://details?id=com.dortetro.nightynight";
			case(AppId.AnimalDoctor):
				return "market://details?id=com.dortetro.animaldoctor";
			case(AppId.Chomp):
				return "market://details?id=air.com.dortetro.chomp";
			case(AppId.Dinotrux):
				return "market://details?id=com.dortetro.Dinotrux2";
			case(AppId.DreamworksFriends):
				return "market://details?id=com.dortetro.wakeup";
			case(AppId.MovieCreator):
				return "market://details?id=com.dortetro.moviestudio";
			case(AppId.NightyNightForrest):
				return "market://details?id=com.dortetro.nightynight3";	
			case(AppId.LittleFoxMusicBox):
				return "market://details?id=com.dortetro.littlefox";
			case(AppId.NighyNightCircus):
				return "market://details?id=com.qualevia.NightyNightCircus";
			case(AppId.Orchard):
				return "market://details?id=com.fentedor.obstgarten";
			case(AppId.PettingZoo):
				return "market://details?id=air.dortetro.pettingzoo";
			case(AppId.PonyStyleBox):
				return "market://details?id=com.fenralia.PonyStyleBox";
			case(AppId.RhinoHero):
				return "market://details?id=com.dortetro.rhinohero";
			case(AppId.Unicorn):
				return "market://details?id=com.fentedor.Unicorn";
			case(AppId.LittlePolicestation):
				return "market://details?id=com.dortetro.littlepolicestation"; 
			case(AppId.LittleFoxTrain):
				return "market://details?id=com.dortetro.train"; 
			case(AppId.LittleHospital):
				return "market://details?id=com.dortetro.hospital"; 
			default:
				return "https://play.google.com/store/apps/dev?id=DEVELOPER_ID";
		}
	}
}
