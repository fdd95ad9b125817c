/*
 * Connects the parent area view to the rest of the app, turning view events into screen
 * dispatches, external links, analytics and back button handling. OnRegister subscribes to the
 * view's events and registers a back button action that closes the area, and OnDestroy undoes
 * both. Closing dispatches a hide of this screen, and once it is hidden the mediator asks for the
 * Home screen. The more apps and team panels each push their own back button action, which hides
 * the panel and then removes itself.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using Fabric.Answers;

public class ParentAreaMediator : UIScreenMediator
{
	public ParentAreaMediator()
	{
	}
	
	private const string BACK_BUTTON_ACTION_ID = "parentarea";
	private const string BACK_BUTTON_ACTION_ID_MOREAPPS = "moreapps";
	private const string BACK_BUTTON_ACTION_ID_TEAM = "team";
	
	private const string NEWSLETTER_URL = "http://www.studio.example";
	private const string TEAM_URL = "http://www.studio.example/team/";
	private const string FACEBOOK_URL = "https://www.facebook.com/examplestudio";
	private const string TWITTER_URL = "https://twitter.com/examplestudio";
	private const string YOUTUBE_URL = "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID";
	
	override public UIScreenView uiScreenView { get; set; }
	[Inject] public ParentAreaView parentAreaView { get; set; }
	[Inject] public UIState uiState { get; set; }
	
	override public UIScreenId screenId
	{
		get
		{
			return UIScreenId.ParentArea;
		}
	}

	override protected UIScreenView view
	{
		get
		{
			return parentAreaView;
		}
	}

	override public void OnRegister()
	{
		base.OnRegister();

		// The back button calls the view's Close, which raises onClose and so reaches OnClose
		// below with its input check.
		uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID, parentAreaView.Close);
		parentAreaView.onClose += OnClose;
		parentAreaView.onApp += OnAppIconSelected;
		parentAreaView.onShowRateUs += OnShowRateUs;
		parentAreaView.onMoreApps += OnMoreApps;
		parentAreaView.onNewsletter += OnNewsletter;
		parentAreaView.onTeam += OnTeam;
		parentAreaView.onTeamSite += OnTeamSite;
		parentAreaView.onFacebook += OnFacebook;
		parentAreaView.onTwitter += OnTwitter;
		parentAreaView.onYoutube += OnYoutube;

		// Setup collects the app icons and hooks their touches to the view's gated OnApp.
		parentAreaView.Setup();
	}
	
	override protected void OnDestroy()
	{
		base.OnDestroy();
	
		uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);
		parentAreaView.onClose -= OnClose;
		parentAreaView.onApp -= OnAppIconSelected;
		parentAreaView.onShowRateUs -= OnShowRateUs;
		parentAreaView.onMoreApps -= OnMoreApps;
		parentAreaView.onNewsletter -= OnNewsletter;
		parentAreaView.onTeam -= OnTeam;
		parentAreaView.onTeamSite -= OnTeamSite;
		parentAreaView.onFacebook -= OnFacebook;
		parentAreaView.onTwitter -= OnTwitter;
		parentAreaView.onYoutube -= OnYoutube;
	}

	override protected void OnHidden()
	{
		base.OnHidden();

		// Showing Home waits until this screen reports that it has been hidden.
		dispatcher.Dispatch(UIEventId.UI_SCREENS_SHOW, new List<UIScreenId> {UIScreenId.Home});
	}
	
	private void OnClose()
	{
		// Ignores close requests while the base mediator reports that it is not accepting input.
		if (!acceptingInput)
		{
			return;
		}

		dispatcher.Dispatch(UIEventId.UI_SCREENS_HIDE, new List<UIScreenId> {UIScreenId.ParentArea});
	}

	private void OnAppIconSelected(AppId appId)
	{
		TrackClickedCrossLinking(appId);
		// App icon taps arrive here only after the view's parent gate was passed; the store
		// address comes from AppIdUtils.
		UnityEngine.Application.OpenURL(AppIdUtils.AppStoreURL(appId));
	}

	private void TrackClickedCrossLinking(AppId appId)
	{
		// Both the enum name and its integer value are logged, as appIdStr and appId.
		Dictionary<string, object> customParams = new Dictionary<string, object>()
		{
			{"appIdStr", appId.ToString()},
			{"appId", (int) appId}
		};
		
		Answers.LogCustom("ClickedCrossLinking", customParams);
	}

	private void OnMoreApps()
	{
		parentAreaView.ShowMoreApps();

		// The action removes its own entry after hiding the panel, so each push serves a single
		// back press.
		uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID_MOREAPPS, delegate
			{
				parentAreaView.HideMoreApps();
				uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID_MOREAPPS);
			});
	}

	private void OnTeam()
	{
		parentAreaView.ShowTeam();

		uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID_TEAM, delegate
			{
				parentAreaView.HideTeam();
				uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID_TEAM);
			});
	}

	private void OnNewsletter()
	{
		UnityEngine.Application.OpenURL(NEWSLETTER_URL);
	}

	private void OnTeamSite()
	{
		UnityEngine.Application.OpenURL(TEAM_URL);
	}

	private void OnFacebook()
	{
		UnityEngine.Application.OpenURL(FACEBOOK_URL);
	}

	private void OnYoutube()
	{
		UnityEngine.Application.OpenURL(YOUTUBE_URL);
	}

	private void OnTwitter()
	{
		UnityEngine.Application.OpenURL(TWITTER_URL);
	}

	private void OnShowRateUs()
	{
		dispatcher.Dispatch(UIEventId.UI_SCREENS_SHOW, new List<UIScreenId> { UIScreenId.RateUs });
	}
}
