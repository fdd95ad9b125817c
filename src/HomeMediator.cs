/*
 * Mediates the home screen. On registration it wires the view's buttons, starts the fire loop and
 * house music, hides the UI transition, registers a back-button action and asks the Android
 * activity to show its prompt, and on destroy it undoes most of this. Settings and start both
 * clear the shared _acceptingInput flag, so only the first of those taps gets through. Starting
 * picks the tutorial or the normal house, and for the normal house it first fills the house's
 * extra unlocked rooms.
 */
using System.Collections.Generic;
using DG.Tweening;
using strange.extensions.mediation.impl;
using UnityEngine;

public class HomeMediator : global::strange.extensions.mediation.impl.EventMediator
{
	private const string BACK_BUTTON_ACTION_ID = "home";
	private bool _acceptingInput;
	/// <summary>
	/// Static, so every instance shares the current Android activity and it is looked up only once.
	/// </summary>
	protected static AndroidJavaObject _activity;
	[Inject]
	public HomeView view
	{
		get;
		set;
	}

	[Inject]
	public UserState userState
	{
		get;
		set;
	}

	[Inject]
	public AudioService audioService
	{
		get;
		set;
	}

	[Inject]
	public UIState uiState
	{
		get;
		set;
	}

	[Inject]
	public Localization localization
	{
		get;
		set;
	}

	[Inject]
	public House house
	{
		get;
		set;
	}

	public override void OnRegister()
	{
		base.OnRegister();
		uiState.currentScene = "04_Home";
		view.onOpenRewards += OnOpenRewards;
		view.onOpenIAP += OnOpenIAP;
		view.onStart += OnStart;
		view.onSettings += OnSettings;
		view.onParentArea += OnParentArea;
		audioService.PlayLoop(AudioId.FireBurningStart);
		dispatcher.Dispatch(EventId.UI_TRANSITION_HIDE);
		_acceptingInput = true;
		view.SetTutorialLockedItems(true);
		view.SetUniforms(localization.uniformId);
		audioService.PlayMusic(AudioId.MusicHouse01);
		uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID, view.LeaveApplication);
		showPrompt(true);
	}

	private void OnDestroy()
	{
		view.onOpenRewards -= OnOpenRewards;
		view.onOpenIAP -= OnOpenIAP;
		view.onStart -= OnStart;
		view.onSettings -= OnSettings;
		audioService.StopLoop(AudioId.FireBurningStart);
		uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);
		showPrompt(false);
	}

	private void OnOpenRewards()
	{
		audioService.PlayEffect(AudioId.UIButtonClickedStandard);
		dispatcher.Dispatch(EventId.OPEN_COLLECTION_POPUP);
	}

	private void OnOpenIAP()
	{
		audioService.PlayEffect(AudioId.UIButtonClickedStandard);
		dispatcher.Dispatch(EventId.OPEN_IAP_POPUP);
	}

	private void OnSettings()
	{
		if (_acceptingInput)
		{
			audioService.PlayEffect(AudioId.UIButtonClickedStandard);
			_acceptingInput = false;
			view.SwitchToScene("08_Settings");
		}
	}

	private void OnParentArea()
	{
		if (_acceptingInput)
		{
			// The parent area leaves _acceptingInput set, so it can be opened repeatedly and does
			// not block start or settings.
			dispatcher.Dispatch(UIEventId.UI_SCREENS_SHOW, new List<UIScreenId>
			{
				UIScreenId.ParentArea
			});
		}
	}

	private void OnStart()
	{
		if (_acceptingInput)
		{
			audioService.PlayEffect(AudioId.UIButtonClickedStandard);
			_acceptingInput = false;
			bool needsTutorial = !userState.HasProgressMarker("tuth0f");
			// Without the marker the tutorial house is chosen and the extra rooms from any earlier
			// start are left as they were.
			string targetScene = (!needsTutorial) ? "05_House" : "Tutorial_House";
			if (!needsTutorial)
			{
				SetUpAdditionalUnlockedRooms();
			}
			// The scene switch is stored rather than run here, and the transition is requested
			// only after it is set, so the action is in place when the event goes out.
			uiState.continueAction = delegate
			{
				view.SwitchToScene(targetScene);
			};

			dispatcher.Dispatch(EventId.UI_TRANSITION_SHOW);
		}
	}

	private void SetUpAdditionalUnlockedRooms()
	{
		// The set is cleared first so rooms from an earlier start don't pile up. With video ads
		// on, all three vehicles' rooms are added whatever the user owns. Otherwise, with vehicle
		// selection on, only the user's unlocked vehicles count: owning just the Boat gives one
		// room. With both off the set stays empty.
		house.extraUnlockedRooms.Clear();
		if (userState.enableVideoAds || userState.enableSelectVehicle)
		{
			List<MissionVehicleId> unlockedVehicles = userState.GetUnlockedVehicles();
			List<MissionVehicleId> list = (!userState.enableVideoAds) ? unlockedVehicles : new List<MissionVehicleId>
			{
				MissionVehicleId.Boat,
				MissionVehicleId.Truck,
				MissionVehicleId.Helicopter
			};
			foreach (MissionVehicleId item in list)
			{
				house.extraUnlockedRooms.Add(item.GetRoomId());
			}
		}
	}

    public void showPrompt(bool show)
    {
	    if(_activity == null)
	    {
		    _activity = new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity").GetStatic<AndroidJavaObject>("currentActivity");
	    }
	    // The bool is boxed into the argument array passed to the Java method.
	    _activity.Call("showPromptFromUnity",new object[]{show});
    }
}
