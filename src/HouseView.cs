/*
 * A scene view that turns UI and animation callbacks into plain events for its mediator and
 * carries out the mediator's requests. A coroutine counts down to the alert, and the view drives
 * the boss's phone calls, the chosen vehicle and its driver, and the camera. It loads the next
 * scene additively while unloading the house scene. AlarmStarted picks the vehicle entry that
 * StartTruck later uses, so it has to run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using strange.extensions.mediation.impl;

public class HouseView : View
{
	/// <summary>
	/// One per vehicle in the scene; AlarmStarted matches the mission vehicle against id.
	/// </summary>
	[System.Serializable]
	public class VehicleDriverData
	{
		public MissionVehicleId id;
		public HouseVehicleController vehicle;
		public DriverCharacterController driver;
		public CameraNode zoomOutNode;
		public CameraNode zoomInNode;
	}

	public BossCharacterController boss;

	public List<VehicleDriverData> vehicles;

    public CameraControllerHouseView cameraController;

    /// <summary>
    /// Scene that LoadScene unloads; it is virtual so a subclass view can name a different scene.
    /// </summary>
    protected virtual string sceneToUnload { get { return "05_House"; } }

    /// <summary>
    /// The empty default delegates let each event be invoked without a null check when nothing is
    /// subscribed.
    /// </summary>
    public event System.Action onStart = delegate {  };
	public event System.Action onAlertTimerFinished = delegate {  };
	public event System.Action onHomeButtonPressed = delegate {  };
    public event System.Action onPickUpPhone = delegate {  };
    public event System.Action onReadyToLoadMission = delegate {  };
    public event System.Action onSwitchBackgroundMusic = delegate {  };
    public event System.Action onShowIAPPopUp = delegate {  };

    /// <summary>
    /// Set only by AlarmStarted, and stays null until then; StartTruck depends on it.
    /// </summary>
    private VehicleDriverData _currentVehicleDriver;

    /// <summary>
    /// The handle is kept so that ClearAlertTimer can stop the countdown before it fires.
    /// </summary>
    private Coroutine _alertTimer;

    protected override void Start()
    {
        base.Start();
		onStart();
    }

    public void Setup( CharacterSkinData skinData )
    {
        boss.SetSkin( skinData );

        foreach( VehicleDriverData vhd in vehicles )
        {
            vhd.driver.SetSkin( skinData );
            vhd.vehicle.SetSkin( skinData );
        }
    }

	public void StartAlertTimer( float duration )
    {
        _alertTimer = StartCoroutine( AlertTimer( duration ) );
    }

	public void ClearAlertTimer()
    {
        if (_alertTimer != null) {
            StopCoroutine( _alertTimer );
            _alertTimer = null;
        }
    }

	private IEnumerator AlertTimer( float duration )
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds( duration );

        onAlertTimerFinished();
    }

    public void RingPhone()
    {
        Singleton.Get<AudioService>().PlayLoop( AudioId.TelephoneRings );

        boss.RingPhone();
    }

    public void OnPickUpPhone()
    {
        // The ringing loop stops on any tap, even if the mediator then ignores the pickup because
        // of the state.
        Singleton.Get<AudioService>().StopLoop( AudioId.TelephoneRings );

        onPickUpPhone();
    }

    public void AnswerPhone( System.Action onFinished )
    {
        boss.AnswerPhone( onFinished );
    }

    public void AlarmStarted( MissionVehicleId vehicleId )
    {
        // Exactly one entry must match; zero or duplicate ids log an error and leave
        // _currentVehicleDriver as it was.
        List<VehicleDriverData> matching = vehicles.FindAll(obj => obj.id == vehicleId);

        if (matching.Count != 1) {
            Debug.LogErrorFormat("[HouseView::AlarmStarted] Failed to find vehicle/driver for vehicleId={0}", vehicleId);
            return;
        }

        _currentVehicleDriver = matching[0];

        _currentVehicleDriver.vehicle.PreventIdle();
        _currentVehicleDriver.driver.EnterVehicle( _currentVehicleDriver.vehicle );

        boss.MoveToVehicle( vehicleId, delegate {} );

        // The boss heads to the vehicle while the camera zooms out to that vehicle's node; both
        // completion callbacks are empty.
        cameraController.MoveToNode( _currentVehicleDriver.zoomOutNode, 1, delegate  {} );
    }

    public void StartTruck()
    {
        cameraController.MoveToNode( _currentVehicleDriver.zoomInNode, 1, delegate  {} );
        // The vehicle's start callback raises onReadyToLoadMission, which makes the mediator load
        // the mission.
        _currentVehicleDriver.vehicle.StartVehicle( OnVehicleStarted );
    }

    private void OnVehicleStarted()
    {
        onReadyToLoadMission();
    }

    public void LoadScene( string sceneId )
    {
        // The next scene is loaded on top and the house scene unloaded; unused assets are freed
        // only once the unload completes.
        SceneManager.LoadSceneAsync( sceneId, LoadSceneMode.Additive );

        AsyncOperation ao = SceneManager.UnloadSceneAsync( sceneToUnload );
        ao.completed += delegate (AsyncOperation obj) {
            Resources.UnloadUnusedAssets();
        };
    }

    /// <summary>
    /// Public entry points for buttons, each forwarding to an event the mediator handles.
    /// </summary>
    public void OnHome()
    {
        onHomeButtonPressed();
    }

    public void OnSwitchBackgroundMusic()
    {
        onSwitchBackgroundMusic();
    }

    public void ShowIAPPopUp()
    {
        onShowIAPPopUp();
    }
}
