/*
 * Runs the house scene as a state machine over house.state, driven by HOUSE_STATE_UPDATED. Init
 * starts a random countdown on the view, resets the house and dispatches a first state update.
 * When the countdown ends during the hidden-object game, the phone rings, and picking it up
 * dispatches HOUSE_PHONE_PICKED_UP. A later HOUSE_START_ALARM has the boss answer the phone and
 * then sends the selected vehicle off. When the state becomes ReadyForMissionLaunch the truck
 * starts, and its start callback loads the mission scene. _acceptingInput lets only one scene
 * change begin, either going home or loading the mission.
 */
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class HouseMediator : EventMediator
{
    /// <summary>
    /// OnRegister registers OnHome under this key, and OnDestroy uses the same key to remove it.
    /// </summary>
    protected const string BACK_BUTTON_ACTION_ID = "house";

    /// <summary>
    /// Set true at the end of Init and cleared by whichever of OnHome or OnReadyToLoadMission runs
    /// first, so a second press cannot start another scene load.
    /// </summary>
    protected bool _acceptingInput;

    /// <summary>
    /// OnSwitchBackgroundMusic steps through these tracks in this order and wraps from the last
    /// back to the first.
    /// </summary>
    private readonly List<AudioId> _backgroundMusic = new List<AudioId>{
        AudioId.MusicHouse01,
        AudioId.MusicHouse02,
        AudioId.MusicHouse03
    };

    /// <summary>
    /// UpdateSkyBackground moves one step along this list each time Init runs, wrapping at the end.
    /// </summary>
    private readonly List<SkyBackgroundId> _skyBackgrounds = new List<SkyBackgroundId>{
        SkyBackgroundId.Blue,
        SkyBackgroundId.Yellow,
        SkyBackgroundId.Pink
    };

    [Inject]
    public virtual HouseView houseView { get; set; }

    /// <summary>
    /// Virtual so that a subclass can supply its view through this property; all view access below
    /// goes through it.
    /// </summary>
    protected virtual HouseView view { get { return houseView; } }

    [Inject]
    public House house { get; set; }

    [Inject]
    public Configuration configuration { get; set; }

    [Inject]
    public Mission mission { get; set; }

    [Inject]
    public AudioService audioService { get; set; }

    [Inject]
    public Localization localization { get; set; }

    [Inject]
    public UIState uiState { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();

        uiState.currentScene = "05_House";

        dispatcher.AddListener( EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdated );

        dispatcher.AddListener( EventId.HOUSE_START_ALARM, HandleStartAlarm );

        view.onStart += OnStart;
        view.onAlertTimerFinished += OnAlertTimerFinished;
        view.onPickUpPhone += OnPickUpPhone;
        view.onReadyToLoadMission += OnReadyToLoadMission;
        view.onSwitchBackgroundMusic += OnSwitchBackgroundMusic;
        view.onShowIAPPopUp += OnShowIAPPopUp;
        view.onHomeButtonPressed += OnHome;

        // Init runs after the listeners and view events are wired, so the HOUSE_STATE_UPDATED it
        // dispatches already reaches OnHouseStateUpdated.
        Init();

        uiState.AddBackButtonAction( BACK_BUTTON_ACTION_ID, OnHome );
    }

    protected virtual void OnDestroy()
    {
        // Stops the countdown so that AlertTimer cannot raise onAlertTimerFinished after this
        // mediator is gone.
        view.ClearAlertTimer();

        dispatcher.RemoveListener( EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdated );

        dispatcher.RemoveListener( EventId.HOUSE_START_ALARM, HandleStartAlarm );

        // The popup listener is only added while an alert waits for a popup, so it is removed here
        // in case the scene closes during that wait.
        dispatcher.RemoveListener( EventId.UI_POPUP_STATUS_CHANGED, OnPopupStatusChanged );

        view.onStart -= OnStart;
        view.onAlertTimerFinished -= OnAlertTimerFinished;
        view.onPickUpPhone -= OnPickUpPhone;
        view.onReadyToLoadMission -= OnReadyToLoadMission;
        view.onSwitchBackgroundMusic -= OnSwitchBackgroundMusic;
        view.onShowIAPPopUp -= OnShowIAPPopUp;
        view.onHomeButtonPressed -= OnHome;

        uiState.RemoveBackButtonAction( BACK_BUTTON_ACTION_ID );
    }

    protected virtual void Init()
    {
        // Random.Range with floats can return any value between both bounds inclusive; with bounds
        // of 20 and 40 the alert could fire after 31.7 seconds.
        float alertDelay = Random.Range(
            configuration.hiddenObject.timeoutMin,
            configuration.hiddenObject.timeoutMax
        );

        Debug.LogFormat("[HouseMediator::OnRegister] Setting hidden object game timeout to {0}s", alertDelay);

        view.StartAlertTimer( alertDelay );

        // The reset happens before the state-updated dispatch below, so OnHouseStateUpdated works
        // on the reset model.
        house.Reset();

        dispatcher.Dispatch( EventId.MISSION_SELECT_SCENE );

        // At the beginning of the mission, let the entire state of the view/UI
        // be configured according to the current state of the model; and then
        // transition from there
        dispatcher.Dispatch( EventId.HOUSE_STATE_UPDATED );

        // This advances the sky once per visit: Blue becomes Yellow, and Pink wraps to Blue.
        UpdateSkyBackground();

        audioService.PlayMusic( house.currentBackgroundMusic );

        _acceptingInput = true;
    }

    protected virtual void OnStart()
    {
        // Both boss and drivers are skinned from the current localization uniform and region.
        view.Setup( new CharacterSkinData{
            uniform = localization.uniformId,
            region = localization.regionId
        } );

        // The transition is hidden only after the view has started and been skinned.
        dispatcher.Dispatch( EventId.UI_TRANSITION_HIDE );
    }

    protected void UpdateSkyBackground()
    {
        // IndexOf returns -1 for a value not in the list, so after the increment the first entry,
        // Blue, is chosen.
        int i = _skyBackgrounds.IndexOf( house.currentSkyBackground );

        i++;

        i = i < _skyBackgrounds.Count ? i : 0;

        house.currentSkyBackground = _skyBackgrounds[i];
    }

    private void OnAlertTimerFinished()
    {
        // Outside the hidden-object state the timeout is ignored, and the timer is not restarted.
        if (house.state != House.State.HiddenObject) {
            return;
        }

        Debug.Log("[HouseMediator::OnAlertTimerFinished] Triggering alert");
    
        // While a popup is open the alert waits for the next popup status change and starts on
        // that change whatever the new status is.
        if ( uiState.popupActive ) {
            dispatcher.AddListener(EventId.UI_POPUP_STATUS_CHANGED, OnPopupStatusChanged);
        } else {
            StartAlert();
        }
    }

    private void StartAlert()
    {
        // Setting the state and dispatching leads OnHouseStateUpdated to ring the phone.
        house.state = House.State.AlertShouldRingPhone;

        dispatcher.Dispatch(EventId.HOUSE_STATE_UPDATED);
    }

    private void OnPopupStatusChanged()
    {
        // This is a one-shot wait, so the listener is removed before starting the alert; later
        // popup changes cannot start it again.
        dispatcher.RemoveListener(EventId.UI_POPUP_STATUS_CHANGED, OnPopupStatusChanged);

        StartAlert();
    }

    private void OnPickUpPhone()
    {
        // Taps are ignored unless the phone is ringing, so a repeated tap cannot handle the pickup
        // twice.
        if (house.state != House.State.AlertPhoneIsRinging) {
            return;
        }

        house.state = House.State.AlertHandlePickUpPhone;

        dispatcher.Dispatch(EventId.HOUSE_STATE_UPDATED);
        dispatcher.Dispatch(EventId.HOUSE_PHONE_PICKED_UP);
    }

    private void HandleStartAlarm(IEvent payload)
    {
        // This handler receives the HOUSE_START_ALARM that SelectVehicleMediator dispatches once a
        // vehicle is chosen.
        house.state = House.State.AlertAnsweringPhone;

        dispatcher.Dispatch(EventId.HOUSE_STATE_UPDATED);

        // The callback runs after the boss finishes answering. It then plays the hang-up sound and
        // alert loop, and switches to Alert so OnHouseStateUpdated moves the vehicle.
        view.AnswerPhone(() => {
            audioService.PlayEffect( AudioId.TelephonePutDown );
            audioService.PlayLoop( AudioId.StationAlert );

            house.state = House.State.Alert;
            dispatcher.Dispatch(EventId.HOUSE_STATE_UPDATED);
        });
    }

    protected virtual void OnHouseStateUpdated(IEvent payload)
    {
        if (house.state == House.State.Alert) {
            view.AlarmStarted( mission.selectedScene.vehicle );
        } else if (house.state == House.State.ReadyForMissionLaunch) {
            Debug.Log("[HouseMediator::OnHouseStateUpdated] Launching truck");

            // The state moves to TransitionToMission before the truck starts, so a repeated state
            // update matches no branch and cannot launch the truck twice.
            house.state = House.State.TransitionToMission;

            audioService.PlayMusic( AudioId.MusicMission01 );

            view.StartTruck();

        } else if (house.state == House.State.AlertShouldRingPhone) {
            // This rings and switches to AlertPhoneIsRinging, then re-dispatches; the nested call
            // matches no branch here.
            view.RingPhone();
            house.state = House.State.AlertPhoneIsRinging;
            dispatcher.Dispatch(EventId.HOUSE_STATE_UPDATED);
        }
    }

    protected virtual void OnReadyToLoadMission()
    {
        if (_acceptingInput) {
            _acceptingInput = false;

            // The scene name comes from mission.selectedScene, the same entry whose vehicle was
            // passed to AlarmStarted.
            UITransitionAndLoadScene(mission.selectedScene.name);
        }
    }

    private void UITransitionAndLoadScene(string sceneName)
    {
        // The load is stored in uiState.continueAction instead of run here, and UI_TRANSITION_SHOW
        // is dispatched only after it is set; the loops are stopped before the scene changes.
        uiState.continueAction = () => {
            Singleton.Get<AudioService>().StopAllLoops();
            view.LoadScene( sceneName );
        };

        dispatcher.Dispatch( EventId.UI_TRANSITION_SHOW );
    }

    private void OnSwitchBackgroundMusic()
    {
        // Same wrap-around stepping as the sky, so MusicHouse03 goes back to MusicHouse01 and an
        // unknown track picks MusicHouse01.
        int i = _backgroundMusic.IndexOf( house.currentBackgroundMusic );

        i++;

        i = i < _backgroundMusic.Count ? i : 0;

        house.currentBackgroundMusic = _backgroundMusic[i];

        audioService.PlayMusic( house.currentBackgroundMusic );

        audioService.PlayEffect( AudioId.ChangeRadioStation );

        Debug.LogFormat("[HouseMediator::OnSwitchBackgroundMusic] Switching background music to {0}", house.currentBackgroundMusic);
    }

    private void OnShowIAPPopUp()
    {
        dispatcher.Dispatch( EventId.OPEN_IAP_POPUP );
    }

    private void OnHome()
    {
        // The click sound plays only for an accepted press.
        if (_acceptingInput) {
            audioService.PlayEffect( AudioId.UIButtonClickedStandard );

            _acceptingInput = false;

            UITransitionAndLoadScene( "04_Home" );
        }
    }
}
