/*
 * Runs a fire-extinguishing mission at a boat location. On wake it randomly shows a subset of the
 * fire views. While hose water runs, elapsed time becomes an overall 0..1 progress, and each step
 * of it goes to the still-burning fire nearest the hose touch point. OnArrivedAtMissionLocation
 * must come first so the hose water events are hooked; StartMission then sets the duration and
 * swaps the static hose for the usable one. When the accumulated water time reaches the duration,
 * OnMissionFinished tears everything down and reports completion.
 */
using DorteTro.Shared.Extensions;
using UnityEngine;

public class FireBoatMissionLocation : MissionLocation
{
	public LocationFireView[] fires;

	public int amountFiresActiveMin = 2;
	public int amountFiresActiveMax = 5;

	public MissionBoatController boat;
	public HoseController hose;
	public GameObject staticHose;
	public BoatMissionBossController boss;

	private bool _hoseActive;
	private float _missionDuration;
	private float _currentMissionDuration;
	private float _lastProgress;
	
	private System.Collections.Generic.List<LocationFireView> _activeFires = new System.Collections.Generic.List<LocationFireView>();
		
	private void Awake()
	{
		_activeFires.Clear();

		// random pick of active fires
		var fireInds = new System.Collections.Generic.List<int>();
		for( int i = 0; i < fires.Length; i++ )
			fireInds.Add( i );
		fireInds.Shuffle();
		// Random.Range with ints excludes the upper bound, hence the +1; e.g. 4 fires with min 2
		// and max 5 gives Range(2, 5), so 2 to 4 fires.
		int numActiveFires = UnityEngine.Random.Range( amountFiresActiveMin, System.Math.Min( amountFiresActiveMax, fires.Length ) + 1 );
		// After the shuffle, the first numActiveFires indices are the chosen fires.
		fireInds = fireInds.GetRange( 0, numActiveFires );

		for( int i = 0; i < fires.Length; i++ )
		{
			var fire = fires[ i ];
			bool is_active = fireInds.Contains( i );

			if( is_active )
				_activeFires.Add( fire );
			// Fires not chosen are disabled and never enter _activeFires, so the progress logic
			// ignores them.
			fires[ i ].gameObject.SetActive( is_active );
		}
	}

	private void Update()
	{
		if (_hoseActive)
		{
			// The timer only advances while water runs, so releasing the hose pauses the mission.
			_currentMissionDuration += Time.deltaTime;
		
			if (_currentMissionDuration < _missionDuration)
			{
				SetProgress(_currentMissionDuration / _missionDuration);
			}
			else
			{
				OnMissionFinished();
			}
		}
	}

	public override void SetUpCharacterSkins(System.Collections.Generic.List<CharacterSkinData> skinData)
	{
		// Only the first skin entry is used, for both the boat driver and the boss; an empty list
		// keeps their current skins.
		if (skinData.Count > 0)
		{
			boat.SetSkin(new CharacterSkinData {
				uniform = skinData[0].uniform,
				region = skinData[0].region
			});
			boss.SetSkin(new CharacterSkinData
			{
				uniform = skinData[0].uniform,
				region = skinData[0].region
			});
		}
	}
	
	public override void OnArrivedAtMissionLocation()
	{
		// These subscriptions drive _hoseActive and are removed again in OnMissionFinished.
		hose.onWaterStarted += OnWaterStarted;
		hose.onWaterStopped += OnWaterStopped;

		boat.acceptingTouchInput = false;
		boat.SetSpeed(MissionBoatController.Speed.Zero);

		boat.OnArrivedAtMissionLocation();
		
		// Start fire loop
		Singleton.Get<AudioService>().PlayLoop(AudioId.FireBurning);
	}

	public override void StartMission(float missionDuration)
	{
		_missionDuration = missionDuration;
		_currentMissionDuration = 0;

		ActivateHose();
	}

	private void ActivateHose()
	{
		hose.SetActive(true);
		staticHose.SetActive(false);
	}

	public void SetProgress(float progress)
	{
		// Get difference since last progress setting
		float diff = progress - _lastProgress;

		// Determine nearest fire in relation to hose 
		float closestDistance = float.MaxValue;
		int closestFireIndex = 0;
		for (int i = 0; i < _activeFires.Count; i++)
		{
			LocationFireView fire = _activeFires[i];
			// Fires already at progress 1 or more are skipped so the water goes to one still
			// burning.
			if (fire.progress >= 1)
			{
			}
			else
			{
				float distance = hose.TouchDistanceTo(fire.transform.position.x, fire.transform.position.y);

				if (distance < closestDistance)
				{
					closestDistance = distance;
					closestFireIndex = i;
				}
			}
		}
		
		LocationFireView closestFire = _activeFires[closestFireIndex];

		// Scaling by the active-fire count means each fire needs 1/count of the overall progress;
		// e.g. with 3 fires, an overall step of 0.1 adds 0.3 to the nearest fire.
		float newProgress = closestFire.progress + diff * _activeFires.Count;

		closestFire.SetProgress(newProgress);

		if (newProgress >= 1)
		{
			closestFire.Extinguish();
		}
		
		_lastProgress = progress;
	}

	private void OnWaterStarted()
	{
		_hoseActive = true;
	}

	private void OnWaterStopped()
	{
		_hoseActive = false;
	}

	public void OnMissionFinished()
	{
		_hoseActive = false;

		// Unhooked before StopWater so any stop event it raises no longer reaches this class.
		hose.onWaterStarted -= OnWaterStarted;
		hose.onWaterStopped -= OnWaterStopped;

		hose.StopWater();
		
		hose.SetActive(false);
		staticHose.SetActive(true);

		Singleton.Get<AudioService>().StopLoop(AudioId.FireBurning);
		
		// Iterates every fire, including the inactive ones, not just _activeFires.
		foreach (LocationFireView fire in fires)
		{
			fire.Extinguish();
		}
		
		boss.Celebrate();

		onMissionFinished();
	}
}
