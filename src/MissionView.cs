/*
 * Scene-side half of the mission flow: it exposes the placed locations as data, binds to the
 * selected MissionLocation and relays that location's callbacks to the mediator through Action
 * events. Awake scales the orthographic camera size by the width scaler factor, and Start raises
 * onStart. When the mediator's timer fires, the spawners finish with the selected location's
 * scenery. Arrival raises onLocationReached; StartMission then moves the camera to the location's
 * node and starts the location's mission 3 s later. When the location finishes, the camera moves
 * to the celebration node and onMissionFinished is raised.
 */
using DG.Tweening;
using strange.extensions.mediation.impl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AspectRatioWidthScaler))]
public class MissionView : View
{
    private const float CAMERA_ZOOM_OUT_DURATION = 2f;

    public MissionLocationsController locations;

    public SceneryElementSpawner mainSpawner;

    public SceneryElementSpawner foregroundSpawner;

    public Camera mainCamera;

    private MissionLocation _selectedLocation;

    private float _missionDuration;

    /// <summary>
    /// Backing delegates start as empty delegates, so the view can invoke them with no subscribers.
    /// </summary>
    private Action _onStart = delegate
    {
    };

    private Action _onTimerFinished = delegate
    {
    };

    private Action _onLocationReached = delegate
    {
    };

    private Action _onHomeButtonPressed = delegate
    {
    };

    private Action _onMissionFinished = delegate
    {
    };

    private AspectRatioWidthScaler _cameraWidthScaler;

    private Coroutine _timer;

    /// <summary>
    /// Custom accessors combine handlers into the backing fields, which the view invokes directly.
    /// </summary>
    public event Action onStart
    {
        add
        {
            this._onStart = (Action)Delegate.Combine(this._onStart, value);
        }
        remove
        {
            this._onStart = (Action)Delegate.Remove(this._onStart, value);
        }
    }

    public event Action onTimerFinished
    {
        add
        {
            this._onTimerFinished = (Action)Delegate.Combine(this._onTimerFinished, value);
        }
        remove
        {
            this._onTimerFinished = (Action)Delegate.Remove(this._onTimerFinished, value);
        }
    }

    public event Action onLocationReached
    {
        add
        {
            this._onLocationReached = (Action)Delegate.Combine(this._onLocationReached, value);
        }
        remove
        {
            this._onLocationReached = (Action)Delegate.Remove(this._onLocationReached, value);
        }
    }

    public event Action onHomeButtonPressed
    {
        add
        {
            this._onHomeButtonPressed = (Action)Delegate.Combine(this._onHomeButtonPressed, value);
        }
        remove
        {
            this._onHomeButtonPressed = (Action)Delegate.Remove(this._onHomeButtonPressed, value);
        }
    }

    public virtual event Action onMissionFinished
    {
        add
        {
            this._onMissionFinished = (Action)Delegate.Combine(this._onMissionFinished, value);
        }
        remove
        {
            this._onMissionFinished = (Action)Delegate.Remove(this._onMissionFinished, value);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        this._cameraWidthScaler = base.GetComponent<AspectRatioWidthScaler>();
        this._cameraWidthScaler.UpdateCameraSizeScaleFactor();
        // The factor is applied once here; MoveCamera applies the same factor to each node's size,
        // so later zooms stay consistent.
        this.mainCamera.orthographicSize *= this._cameraWidthScaler.cameraSizeScaleFactor;
    }

    protected override void Start()
    {
        base.Start();
        this._onStart();
    }

    public List<MissionLocationData> GetLocations()
    {
        // Converts each scene location through ToData; the mediator selects from this list.
        return this.locations.locations.Select((MissionLocation arg) => arg.ToData()).ToList<MissionLocationData>();
    }

    public void SetLocation(MissionLocationData locationData)
    {
        // Requires exactly one match. Zero or duplicate ids log an error and leave
        // _selectedLocation as it was.
        List<MissionLocation> list = this.locations.locations.FindAll((MissionLocation obj) => obj.id == locationData.id);
        if (list.Count != 1)
        {
            UnityEngine.Debug.LogErrorFormat("[MissionView::FinishSpawningWithLocation] Failed to find location with id={0}", new object[]
            {
                locationData.id
            });
            return;
        }
        this._selectedLocation = list[0];
        // Subscribes to the location's own callback; OnLocationReached removes it again, so it
        // runs once.
        this._selectedLocation.onLocationReached = (Action)Delegate.Combine(this._selectedLocation.onLocationReached, new Action(this.OnLocationReached));
    }

    public void FinishSpawningWithSelectedLocation()
    {
        // Reads _selectedLocation, so SetLocation must have found a location before the timer
        // fires.
        this.mainSpawner.FinishWith(this._selectedLocation.scenery);
        this.foregroundSpawner.Finish();
    }

    public void SetUpCharacterSkins(List<CharacterSkinData> skinData)
    {
        this._selectedLocation.SetUpCharacterSkins(skinData);
    }

    public void StartDrive()
    {
        this._selectedLocation.StartDrive();
    }

    public void StartTimer(float duration)
    {
        // Keeps the Coroutine handle so that ClearTimer can stop it.
        this._timer = base.StartCoroutine(this.Timer(duration));
    }

    public void ClearTimer()
    {
        base.StopCoroutine(this._timer);
    }

    private IEnumerator Timer(float duration)
    {
        yield return new WaitForSeconds(duration);
        this._onTimerFinished();
        yield break;
    }

    private void OnLocationReached()
    {
        Debug.Log("[MissionView::OnLocationReached] Target location reached");
        // Unsubscribes first, then notifies the mediator. The mediator's StartMission call only
        // schedules the mission, and it runs before the location's own arrival hook.
        this._selectedLocation.onLocationReached = (Action)Delegate.Remove(this._selectedLocation.onLocationReached, new Action(this.OnLocationReached));
        this._onLocationReached();
        this._selectedLocation.OnArrivedAtMissionLocation();
    }

    public void StartMission(float missionDuration)
    {
        this._missionDuration = missionDuration;
        this.mainCamera.GetComponent<ObjectFollower>().x = false;
        this.MoveCamera(this._selectedLocation.cameraNode, CAMERA_ZOOM_OUT_DURATION);
        // Invoked by name after 3 s, longer than the 2 s camera tween, so the mission starts after
        // the move ends; renaming OnCameraZoomedOut breaks this string.
        Invoke("OnCameraZoomedOut", 3f);
    }

    private void MoveCamera(CameraNode node, float duration)
    {
        // The target size is multiplied by the aspect factor from Awake; x and y are tweened
        // separately and z is left unchanged.
        this.mainCamera.DOOrthoSize(node.cameraSize * this._cameraWidthScaler.cameraSizeScaleFactor, duration).SetEase(Ease.Linear);
        this.mainCamera.transform.DOMoveX(node.x, duration, false).SetEase(Ease.Linear);
        this.mainCamera.transform.DOMoveY(node.y, duration, false).SetEase(Ease.Linear);
    }

    private void OnCameraZoomedOut()
    {
        // Subscribes only now, so the default StartMission, which finishes at once, still reaches
        // OnMissionFinished; that method unsubscribes again.
        this._selectedLocation.onMissionFinished = (Action)Delegate.Combine(this._selectedLocation.onMissionFinished, new Action(this.OnMissionFinished));
        this._selectedLocation.StartMission(this._missionDuration);
    }

    private void OnMissionFinished()
    {
        this._selectedLocation.onMissionFinished = (Action)Delegate.Remove(this._selectedLocation.onMissionFinished, new Action(this.OnMissionFinished));
        // The mediator is notified right away, without waiting for the 2 s celebration camera
        // move.
        this.MoveCamera(this._selectedLocation.celebrationCameraNode, 2f);
        this._onMissionFinished();
    }

    public void OnHome()
    {
        // Only raises onHomeButtonPressed; the mediator decides how to exit.
        this._onHomeButtonPressed();
    }

    public void Exit()
    {
        // Loads the house scene additively before unloading this one; unused assets are freed once
        // the unload completes.
        SceneManager.LoadSceneAsync("05_House", LoadSceneMode.Additive);
        AsyncOperation asyncOperation = SceneManager.UnloadSceneAsync(base.gameObject.scene.name);
        asyncOperation.completed += delegate(AsyncOperation obj)
        {
            Resources.UnloadUnusedAssets();
        };
    }
}
