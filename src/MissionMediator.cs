/*
 * Coordinates the mission scene between MissionView and the shared mission data. On registration
 * it picks a location, avoiding recent ids and the last mission type, hands it to the view and
 * starts a random travel timer. View events then drive the flow: start sets up skins and the
 * drive, the timer spawns the chosen location, arrival starts the mission with a per-type
 * duration, and finishing dispatches MISSION_FINISHED. Both the home button and the back button
 * store a continue action that stops audio and exits the scene, then dispatch a transition.
 */
using DorteTro.Shared.Extensions;
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using System.Linq;

public class MissionMediator : EventMediator
{
    /// <summary>
    /// Key for the home handler in the back-button actions; it is removed on destroy and on a home
    /// press.
    /// </summary>
    private const string BACK_BUTTON_ACTION_ID = "mission";

    /// <summary>
    /// Set in SelectLocation; later read to choose the mission duration.
    /// </summary>
    private MissionLocationData _selectedLocation;

    [Inject]
    public MissionView view
    {
        get;
        set;
    }

    [Inject]
    public Mission mission
    {
        get;
        set;
    }

    [Inject]
    public Configuration configuration
    {
        get;
        set;
    }

    [Inject]
    public ConfigService configurationService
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
    public Localization localization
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

    public override void OnRegister()
    {
        base.OnRegister();
        this.view.onStart += new Action(this.OnStart);
        this.view.onTimerFinished += new Action(this.OnTimerFinished);
        this.view.onLocationReached += new Action(this.OnLocationReached);
        this.view.onMissionFinished += new Action(this.OnMissionFinished);
        this.view.onHomeButtonPressed += new Action(this.OnHomeButtonPressed);
        this.SelectLocation();
        // SelectLocation runs before the timer starts, so the view already holds a location when
        // the timer fires FinishSpawningWithSelectedLocation.
        this.InitializeTimer();
        this.uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID, new Action(this.OnHomeButtonPressed));
    }

    private void OnDestroy()
    {
        this.view.ClearTimer();
        // Removing with a new delegate works because delegates for the same method and target
        // compare equal.
        this.view.onStart -= new Action(this.OnStart);
        this.view.onTimerFinished -= new Action(this.OnTimerFinished);
        this.view.onLocationReached -= new Action(this.OnLocationReached);
        this.view.onMissionFinished -= new Action(this.OnMissionFinished);
        this.view.onHomeButtonPressed -= new Action(this.OnHomeButtonPressed);
        this.uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);
    }

    private void SelectLocation()
    {
        List<MissionLocationData> locations = this.view.GetLocations();
        List<string> recentLocationIds = this.mission.recentLocationIds;
        // Candidates exclude ids listed in recentLocationIds and locations of the last mission
        // type.
        List<MissionLocationData> list = locations.FindAll((MissionLocationData obj) => !recentLocationIds.Contains(obj.id) && obj.type != this.mission.lastMissionType);
        // When every location is excluded, recentLocations entries matching this scene's ids are
        // dropped and all locations become candidates again.
        if (list.Count == 0)
        {
            IEnumerable<string> ids = from obj in locations
            select obj.id;
            IEnumerable<MissionLocationData> recentOfTheseLocations = from obj in this.mission.recentLocations
            where ids.Contains(obj.id)
            select obj;
            // ToList copies the deferred query first, so removing from recentLocations does not
            // change the sequence being enumerated.
            foreach (MissionLocationData recentLocation in recentOfTheseLocations.ToList<MissionLocationData>())
            {
                this.mission.recentLocations.Remove(recentLocation);
            }
            list = locations;
        }
        // After the shuffle, the first entry serves as a random pick.
        list.Shuffle();
        // The list can still be empty only when the view reports no locations at all.
        if (list.Count == 0)
        {
            UnityEngine.Debug.LogError("[MissionMediator::SelectLocation] Failed to select location. Available locations count is zero.");
            return;
        }
        this._selectedLocation = list[0];
        this.mission.recentLocations.Add(this._selectedLocation);
        // Stores the type so the next selection skips locations of the same type.
        this.mission.lastMissionType = this._selectedLocation.type;
        if (this._selectedLocation.type == MissionTypeId.RescueCat)
        {
            // Cat missions also record the cat skin taken from the location's options.
            this.mission.lastRescuedCatSkinId = this._selectedLocation.options[CatMissionLocation.OPTIONS_CAT_SKIN];
        }
        this.view.SetLocation(this._selectedLocation);
        UnityEngine.Debug.LogFormat("[MissionMediator::SelectLocation] Selected location id={0}, type={1}", new object[]
        {
            this._selectedLocation.id,
            this._selectedLocation.type
        });
    }

    private void OnStart()
    {
        this.SetUpCharacters();
        this.view.StartDrive();
        base.dispatcher.Dispatch(EventId.UI_TRANSITION_HIDE, null);
    }

    private void SetUpCharacters()
    {
        List<CharacterSkinData> list = new List<CharacterSkinData>();
        // Only unlocked rooms with a non-empty characterSkin contribute; each gets the current
        // localization uniform and region.
        foreach (RoomData room in this.configuration.hiddenObject.rooms.Values)
        {
            if (room.unlocked)
            {
                if (!string.IsNullOrEmpty(room.characterSkin))
                {
                    list.Add(new CharacterSkinData
                    {
                        character = room.characterSkin,
                        uniform = this.localization.uniformId,
                        region = this.localization.regionId
                    });
                }
            }
        }
        this.view.SetUpCharacterSkins(list);
    }

    private void InitializeTimer()
    {
        // The travel time is a random float between the configured minimum and maximum.
        float duration = UnityEngine.Random.Range(this.configuration.mission.missionTravelTimeoutMin, this.configuration.mission.missionTravelTimeoutMax);
        UnityEngine.Debug.LogFormat("[MissionMediator::InitializeTimer] Starting timer with duration={0}", new object[]
        {
            duration
        });
        this.view.StartTimer(duration);
    }

    private void OnLocationReached()
    {
        this.view.StartMission(this.GetMissionDuration(this._selectedLocation.type));
    }

    private float GetMissionDuration(MissionTypeId missionType)
    {
        switch (missionType)
        {
            case MissionTypeId.BoatFireFighting:
                return this.configuration.mission.boatFireFightDuration;
            case MissionTypeId.HeliFireFighting:
            case MissionTypeId.HeliFireFightingTree:
                return this.configuration.mission.heliFireFightDuration;
            case MissionTypeId.ExtinguishFire:
                return this.configuration.mission.fireFightDuration;
            case MissionTypeId.RescueCat:
                return this.configuration.mission.catRescueDuration;
        }
        return 0f;
    }

    private void OnTimerFinished()
    {
        UnityEngine.Debug.Log("[MissionMediator::OnTimerFinished] Spawning mission location");
        this.view.FinishSpawningWithSelectedLocation();
    }

    private void OnMissionFinished()
    {
        UnityEngine.Debug.Log("[MissionMediator::OnMissionFinished] Mission finished");
        base.dispatcher.Dispatch(EventId.MISSION_FINISHED, null);
    }

    private void OnHomeButtonPressed()
    {
        // Unregisters both entry points first, so a second back or home press cannot dispatch
        // another transition.
        this.uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);
        this.view.onHomeButtonPressed -= new Action(this.OnHomeButtonPressed);
        UnityEngine.Debug.Log("[MissionMediator::OnHomeButtonPressed] OnHomeButtonPressed");
        // Stored rather than run here: stopping loops and music and exiting the scene are left to
        // whoever runs uiState.continueAction.
        this.uiState.continueAction = delegate
        {
            this.audioService.StopAllLoops();
            this.audioService.StopMusic();
            this.view.Exit();
        };
        base.dispatcher.Dispatch(EventId.UI_TRANSITION_SHOW, null);
    }
}
