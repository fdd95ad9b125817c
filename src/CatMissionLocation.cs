/*
 * Runs the cat mission's input flow. After arrival, holding the touch trigger raises the truck
 * ladder in proportion to the time held. Once the full mission duration has been held, the lead
 * climbs to the basket, and a further touch triggers the rescue, which reports completion through
 * onMissionFinished. Update drives both phases from the flags set by OnTouch and OnTouchReleased.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatMissionLocation : MissionLocation
{
	public const string OPTIONS_CAT_SKIN = "catSkin";
	
    public TruckController truck;

    public CatMissionCharacterController characters;
    public CatController cat;

    public CharacterMovementPosition staffLeft;
    public CharacterMovementPosition staffRight;
    public CharacterMovementPosition catPosition;

    public GameObject touchTrigger;
    
    public string catSkin;

    /// <summary>
    /// _ladderActive marks the hold-to-raise phase, _waitForTouch the final-tap phase after the
    /// lead reaches the basket, and _touching mirrors the current touch.
    /// </summary>
    private bool _ladderActive;
    private bool _waitForTouch;
    private bool _touching;

    private float _missionDuration;
    private float _currentMissionDuration;

    public override void SetUpCharacterSkins(List<CharacterSkinData> data)
    {
        characters.cat = cat;
        characters.SetUpCharacters(data, catSkin);
    }

    public override void StartDrive()
    {
        truck.SetSpeed(TruckController.Speed.Slow);
    }

    public override void OnArrivedAtMissionLocation()
    {
        truck.acceptingTouchInput = false;
        truck.SetSpeed(TruckController.Speed.Zero);
    }

    public override void StartMission(float missionDuration)
    {
        _ladderActive = true;
        _missionDuration = missionDuration;
        _currentMissionDuration = 0f;
        
        touchTrigger.SetActive(true);
        characters.StartMission(staffLeft, staffRight, catPosition);
    }

    private void Update()
    {
        // Time accumulates only while the touch is held, so releasing pauses the ladder rather
        // than resetting it. For example, a 4 s duration held for 2 s gives fraction 0.5 and
        // SetLadder(-5, -1.5).
        if (_ladderActive && _touching)
        {
            _currentMissionDuration += Time.deltaTime;

            // A duration of zero or less goes straight to ContinueMission on the first touched
            // frame.
            if (_currentMissionDuration < _missionDuration)
            {
                var fraction = (_currentMissionDuration / _missionDuration);
                truck.SetLadder(fraction * -10f, fraction * -3f);
            }
            else
            {
                ContinueMission();
            }
        }
        else if (_waitForTouch && _touching)
        {
            FinishMission();
        }
    }

    private void ContinueMission()
    {
        _ladderActive = false;
        touchTrigger.SetActive(false);
        // Clearing _touching means a finger still held from the ladder phase does not count as the
        // final touch; a new OnTouch is needed.
        _touching = false;
        
        characters.ContinueMission(() =>
        {
            touchTrigger.SetActive(true);
            _waitForTouch = true;
        });
    }

    private void FinishMission()
    {
        _waitForTouch = false;
        touchTrigger.SetActive(false);
        
        characters.RescueCat(onMissionFinished);
    }

    public void OnTouch()
    {
        _touching = true;
    }

    public void OnTouchReleased()
    {
        _touching = false;
    }

    /// <summary>
    /// Converts mission location data.
    /// </summary>
    /// <returns>The mission location data.</returns>
    public override MissionLocationData ToData()
    {
        // Base data plus the cat skin, stored under the catSkin option key.
        var data = base.ToData();
        data.options[OPTIONS_CAT_SKIN] = catSkin;

        return data;
    }
}
