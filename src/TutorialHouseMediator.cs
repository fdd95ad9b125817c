/*
 * Drives the scripted tutorial house. Init fixes the mission scene and type, then plays an intro
 * camera pan before switching to hidden-object play and zooming in. Once the house enters the
 * Alert state, a small state machine counts idle time in Update and asks the view to point at an
 * alert character not yet touched. Touches relayed by the view reset the timer and record the
 * room. On destroy, the extra unlocked rooms are rebuilt from the user's ad and vehicle-select
 * flags.
 */
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class TutorialHouseMediator : HouseMediator
{
    /// <summary>
    /// None means no hint is pending, RunningAlertHint means idle time is being counted, and
    /// ShowingAlertHint means the hint stays visible until a character is touched.
    /// </summary>
    private enum State
    {
        None,
        RunningAlertHint,
        ShowingAlertHint
    }

    private const string MISSION_SCENE_ID = "truck_default";
    private const float ALERT_HINT_IDLE_DURATION = 3f;

    public override HouseView houseView { get; set; }

    [Inject] public virtual TutorialHouseView tutorialHouseView { get; set; }

    protected override HouseView view => tutorialHouseView;
    [Inject] public UserState userState { get; set; }

    private State _state;
    private float _alertIdleDuration;
    /// <summary>
    /// Room ids of touched alert characters; ShowAlertHint skips these rooms.
    /// </summary>
    private List<string> _staffCollectedIds = new List<string>();

    public override void OnRegister()
    {
        base.OnRegister();

        tutorialHouseView.onAlertCharacterTouched += OnAlertCharacterTouched;

        // Drops the back-button action under this id, so the back button does not trigger it
        // during the tutorial.
        uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);

        dispatcher.AddListener(EventId.HOUSE_PHONE_PICKED_UP, HandlePickUpPhone);
        mission.nextVehicle = MissionVehicleId.Truck;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        tutorialHouseView.onAlertCharacterTouched -= OnAlertCharacterTouched;
        dispatcher.RemoveListener(EventId.HOUSE_PHONE_PICKED_UP, HandlePickUpPhone);

        SetUpAdditionalUnlockedRooms();
    }

    private void SetUpAdditionalUnlockedRooms()
    {
        // Cleared first, so with neither flag set no extra rooms remain. With video ads on, the
        // rooms for all three vehicles are added; otherwise only the rooms for the user's unlocked
        // vehicles are added.
        house.extraUnlockedRooms.Clear();
        if (userState.enableVideoAds || userState.enableSelectVehicle)
        {
            List<MissionVehicleId> unlockedVehicles = userState.GetUnlockedVehicles();
            var unlockableVehicles = userState.enableVideoAds
                ? new List<MissionVehicleId> { MissionVehicleId.Boat, MissionVehicleId.Truck, MissionVehicleId.Helicopter }
                : unlockedVehicles;
            foreach(var vehicleId in unlockableVehicles)
                house.extraUnlockedRooms.Add(vehicleId.GetRoomId());
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Effects are muted only around the forced OnTouch calls, so effect sounds triggered by
        // those calls are silenced.
        audioService.effectsActive = false;
        tutorialHouseView.OpenHiddenObjectContainers();
        audioService.effectsActive = true;
    }

    protected override void Init()
    {
        mission.selectedScene = configuration.mission.idMissionSceneMap[MISSION_SCENE_ID];
        // The fixed tutorial scene is recorded like any chosen scene.
        mission.recentSceneIds.Add(mission.selectedScene.id);
        mission.lastMissionType = MissionTypeId.RescueCat;

        house.Reset();
        house.state = House.State.TutorialNonInteractive;
        dispatcher.Dispatch(EventId.HOUSE_STATE_UPDATED);

        house.currentSkyBackground = SkyBackgroundId.Blue;
        audioService.PlayMusic(house.currentBackgroundMusic);

        tutorialHouseView.SetUpCameraNodeConnections();
        // Input stays off until the pan's callback moves the house to HiddenObject and sets
        // _acceptingInput.
        tutorialHouseView.RunIntroCameraPan(() =>
        {
            house.state = House.State.HiddenObject;
            dispatcher.Dispatch(EventId.HOUSE_STATE_UPDATED);
            dispatcher.Dispatch(EventId.HOUSE_ZOOM_IN);

            _acceptingInput = true;
        });
    }

    private void OnAlertCharacterTouched(string roomId)
    {
        if (_state == State.ShowingAlertHint || _state == State.RunningAlertHint)
        {
            _staffCollectedIds.Add(roomId);
            _alertIdleDuration = 0f;

            if (_state == State.ShowingAlertHint)
                tutorialHouseView.HideAlertHint();

            // Counting toward another hint continues while more than one character is busy;
            // otherwise hints stop until a new Alert state update.
            _state = house.amountCharactersBusy > 1 ? State.RunningAlertHint : State.None;
        }
    }

    protected override void OnReadyToLoadMission()
    {
        // The marker is saved before the base handling runs.
        userState.AddProgressMarker("tuth0f");
        dispatcher.Dispatch(EventId.SAVE_USER_STATE);

        base.OnReadyToLoadMission();
    }

    protected override void OnHouseStateUpdated(IEvent payload)
    {
        base.OnHouseStateUpdated(payload);

        if (house.state == House.State.Alert && _state == State.None)
        {
            _state = State.RunningAlertHint;
            // The timer starts at 2 s of the 3 s threshold, so the first hint appears about 1 s
            // after the alert. Later hints wait the full 3 s after a touch resets the timer to 0.
            _alertIdleDuration = ALERT_HINT_IDLE_DURATION - 1f;
        }
    }

    private void HandlePickUpPhone()
    {
        dispatcher.Dispatch(EventId.MISSION_SELECT_SCENE);
        dispatcher.Dispatch(EventId.HOUSE_START_ALARM);
    }

    private void Update()
    {
        if (_state == State.RunningAlertHint)
        {
            _alertIdleDuration += Time.deltaTime;
            // Because the test is strictly greater, the hint shows on the first frame past 3 s;
            // the switch to ShowingAlertHint then stops the counting.
            if (_alertIdleDuration > ALERT_HINT_IDLE_DURATION)
            {
                tutorialHouseView.ShowAlertHint(_staffCollectedIds);
                _state = State.ShowingAlertHint;
            }
        }
    }
}
