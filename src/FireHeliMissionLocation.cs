/*
 * Runs a helicopter fire mission in which water from the hose puts out a random subset of the
 * fires. Awake chooses the active fires and gives the helicopter its mission position.
 * OnArrivedAtMissionLocation subscribes to the hose's water events, and StartMission sets the
 * duration. While water flows, Update turns spraying time into progress, and SetProgress spends
 * that progress on the fire nearest the touch. When spraying time reaches the duration,
 * OnMissionFinished unhooks and hides the hose, puts out all fires and makes the helicopter
 * celebrate.
 */
using System;
using System.Collections.Generic;
using DorteTro.Shared.Extensions;
using UnityEngine;

public class FireHeliMissionLocation : MissionLocation {
  public LocationFireView[] fires;
  public MissionHeliController heli;
  public HoseController hose;
  public CharacterMovementPosition missionPosition;

  public int amountFiresActiveMin = 2;
  public int amountFiresActiveMax = 5;

  private bool _hoseActive;
  private float _missionDuration;
  private float _currentMissionDuration;
  private float _lastProgress;

  private List<LocationFireView> _activeFires = new List<LocationFireView>();

  private void Awake() {
    _activeFires.Clear();
    List<int> fireIndices = new List<int>();

    for (int i = 0; i < fires.Length; i++) {
      fireIndices.Add(i);
    }

    fireIndices.Shuffle();

    // Random.Range on ints excludes its upper bound, hence the +1. With min 2, max 5 and 7 fires
    // the count is 2 to 5; with 3 fires it is 2 to 3.
    int amountOfFires = UnityEngine.Random.Range(amountFiresActiveMin, Math.Min(amountFiresActiveMax, fires.Length) + 1);
    // The indices left after Shuffle decide which fires burn, and the loop below hides every other
    // fire.
    fireIndices = fireIndices.GetRange(0, amountOfFires);

    for (int i = 0; i < fires.Length; i++) {
      LocationFireView fire = fires[i];
      bool active = fireIndices.Contains(i);

      if (active) {
        _activeFires.Add(fire);
      }

      fire.gameObject.SetActive(active);
    }

    heli.missionPosition = missionPosition;
  }

  private void Update() {
    if (_hoseActive) {
      // Time only counts while water flows, so a 10 second duration needs 10 seconds of spraying
      // rather than of play.
      _currentMissionDuration += Time.deltaTime;

      if (_currentMissionDuration < _missionDuration) {
        SetProgress(_currentMissionDuration / _missionDuration);
      }
      else {
        OnMissionFinished();
      }
    }
  }

  public override void SetUpCharacterSkins(List<CharacterSkinData> skinData) {
    if (skinData.Count > 0) {
      // Only the first skin's uniform and region reach the helicopter; the other entries are not
      // used here.
      heli.SetSkin(new CharacterSkinData() { uniform = skinData[0].uniform, region = skinData[0].region });
    }
  }

  public override void OnArrivedAtMissionLocation() {
    hose.onWaterStarted += OnWaterStarted;
    hose.onWaterStopped += OnWaterStopped;

    heli.acceptingInput = false;
    heli.MoveToMissionPosition();
    Singleton.Get<AudioService>().PlayLoop(AudioId.FireBurning);
  }

  public override void StartMission(float missionDuration) {
    heli.StartMission();
    _missionDuration = missionDuration;
    _currentMissionDuration = 0;

    // Invoke finds the method by its name string, so renaming ActivateHose stops the hose from
    // appearing after the 1.5 second delay.
    Invoke("ActivateHose", 1.5f);
  }

  private void ActivateHose() {
    hose.SetActive(true);
  }

  public void SetProgress(float progress) {
    float deltaProgress = progress - _lastProgress;

    float closestDist = float.MaxValue;
    int closestFireIndex = 0;
    for (int i = 0; i < _activeFires.Count; i++) {
      LocationFireView fire = _activeFires[i];
      float dist = hose.TouchDistanceTo(fire.transform.position.x, fire.transform.position.y);

      if (fire.progress < 1 && dist < closestDist) {
        closestDist = dist;
        closestFireIndex = i;
      }
    }

    LocationFireView closestRelevantFire = _activeFires[closestFireIndex];
    // The step is multiplied by the fire count so the fires together can reach 1 each. With 4
    // fires, a step from 0.1 to 0.2 adds 0.4 to the nearest fire.
    float newProgress = closestRelevantFire.progress + deltaProgress * _activeFires.Count;

    closestRelevantFire.SetProgress(newProgress);

    if (newProgress >= 1.0f) {
      closestRelevantFire.Extinguish();
    }

    _lastProgress = progress;
  }

  private void OnWaterStarted() {
    _hoseActive = true;
  }

  private void OnWaterStopped() {
    _hoseActive = false;
  }

  public void OnMissionFinished() {
    _hoseActive = false;
    hose.onWaterStarted -= OnWaterStarted;
    hose.onWaterStopped -= OnWaterStopped;
    hose.StopWater();
    hose.SetActive(false);

    Singleton.Get<AudioService>().StopLoop(AudioId.FireBurning);

    foreach (LocationFireView fire in fires) {
      fire.Extinguish();
    }

    heli.Celebrate();
    onMissionFinished();
  }
}
