/*
 * Drives the truck by tweening two values together: the motor speed of every wheel joint and the
 * camera follower's x offset. Touch speeds the truck up, release slows it, and Zero brings it to a
 * stop. Each speed change also sets the matching Spine animation and starts or stops the alarm
 * loop. The alarm sound is chosen from the current language. The ladder methods freeze the truck
 * and ladder bodies, then either animate the ladder out or set its angle and extension directly.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class TruckController : MonoBehaviour
{
    /// <summary>
    /// None and Zero both give motor speed 0. Zero is the hard stop, with the wider camera offset,
    /// a speed-scaled duration and the stop animation. None keeps the slow camera offset.
    /// </summary>
    public enum Speed
    {
        None,
        Slow,
        Fast,
        Zero
    }

    private const float CHANGE_CAMERA_OFFSET_DURATION = 3f;
    private const float CHANGE_SPEED_DURATION = 1.5f;

    public WheelJoint2D[] wheelJoints;
    public ObjectFollower objectFollower;

    public float slowSpeed = 300f;
    public float fastSpeed = 500f;
    public float cameraOffsetSlow = -5f;
    public float cameraOffsetZero = -8f;
    public TruckSpineController spineController;

    public GameObject touchTrigger;
    public GameObject fixedLadder;
    public GameObject movableLadder;
    public GameObject truck;


    /// <summary>
    /// Each is held so a new speed change can kill the running tween first; otherwise two tweens
    /// would write the same value.
    /// </summary>
    private Tween _cameraOffsetTween;
    private Tween _speedTween;


    /// <summary>
    /// Write-only: turns the touch trigger object on or off.
    /// </summary>
    public bool acceptingTouchInput
    {
        set { touchTrigger.SetActive(value); }
    }

    private void Awake()
    {
        // Starts at the slow offset directly, without a tween.
        objectFollower.offset.x = GetCameraOffsetX(Speed.None);
        acceptingTouchInput = true;
    }

    public void SetSkin(CharacterSkinData skinData)
    {
        spineController.SetSkin(skinData);
    }

    public void OnTouch()
    {
        SetSpeed(Speed.Fast);
    }

    public void OnTouchReleased()
    {
        SetSpeed(Speed.Slow);
    }

    public void SetSpeed(Speed speed)
    {
        var speedValue = GetSpeedValue(speed);

        if (_speedTween != null)
        {
            _speedTween.Kill();
        }

        var durationFactor = CHANGE_SPEED_DURATION;
        if (speed == Speed.Zero)
        {
            // Stopping time scales with the square of the current speed as a fraction of
            // fastSpeed. From 500 the stop takes 1.5 s, from 300 it takes 1.5 × 0.36 = 0.54 s, and
            // from 0 it is immediate.
            var speedFactor = wheelJoints[0].motor.motorSpeed / fastSpeed;
            durationFactor *= speedFactor * speedFactor;
        }

        // Reads the current speed from the first joint only; SetMotorSpeed writes every joint, so
        // all joints hold the same value.
        _speedTween = DOTween.To(() => wheelJoints[0].motor.motorSpeed,
                x => { SetMotorSpeed(x); },
                speedValue, durationFactor)
            .SetEase(Ease.Linear);

        if (_cameraOffsetTween != null)
        {
            _cameraOffsetTween.Kill();
        }

        var cameraOffsetValue = GetCameraOffsetX(speed);
        _cameraOffsetTween = DOTween.To(() => objectFollower.offset.x,
            x => { objectFollower.offset.x = x; },
            cameraOffsetValue,
            CHANGE_CAMERA_OFFSET_DURATION).SetEase(Ease.Linear);

        if (speed == Speed.Zero)
        {
            spineController.SetState(TruckSpineController.State.StopHard);
            Singleton.Get<AudioService>().StopLoop(GetAlarmAudioId());
        }
        else if (speed == Speed.Fast)
        {
            spineController.SetState(TruckSpineController.State.DriveFast);
            Singleton.Get<AudioService>().PlayEffect(AudioId.TruckAccelerate);
            Singleton.Get<AudioService>().PlayLoop(GetAlarmAudioId());
        }
        else
        {
            spineController.SetState(TruckSpineController.State.DriveNormal);
            Singleton.Get<AudioService>().StopLoop(GetAlarmAudioId());
        }
    }

    private AudioId GetAlarmAudioId()
    {
        return AudioIdHelper.UseEuropeanSound(Language.Instance().currentLanguage)
            ? AudioId.TruckAlarmEU
            : AudioId.TruckAlarm;
    }

    private void SetMotorSpeed(float speedValue)
    {
        foreach (var joint in wheelJoints)
        {
            // JointMotor2D is a struct, so it is copied, edited and assigned back; assigning
            // joint.motor.motorSpeed directly would not compile.
            JointMotor2D motor = joint.motor;
            motor.motorSpeed = speedValue;
            joint.motor = motor;
        }
    }

    private float GetSpeedValue(Speed speed)
    {
        // Slow and Fast use the configured speeds; None, Zero and any other value give 0.
        switch (speed)
        {
            case Speed.Slow:
                return slowSpeed;
            case Speed.Fast:
                return fastSpeed;
            case Speed.None:
            case Speed.Zero:
            default:
                return 0;
        }
    }

    private float GetCameraOffsetX(Speed speed)
    {
        // Fast centres the camera at offset 0, Zero uses cameraOffsetZero, and every other value,
        // including None, uses cameraOffsetSlow.
        switch (speed)
        {
            case Speed.Fast:
                return 0;
            case Speed.Zero:
                return cameraOffsetZero;
            case Speed.None:
            case Speed.Slow:
            default:
                return cameraOffsetSlow;
        }
    }

    public void HoppOffBoss()
    {
        spineController.SetState(TruckSpineController.State.HopOffBoss);
    }

    public void HoppOff()
    {
        spineController.SetState(TruckSpineController.State.HopOff);
    }

    public void IdleWithDriver()
    {
        spineController.SetState(TruckSpineController.State.WaitDriver);
    }

    public void MoveLadder(Action onLadderFinished)
    {
        // Kinematic bodies and a disabled spring joint keep physics from moving the truck and
        // ladder while the ladder is positioned.
        fixedLadder.GetComponent<Rigidbody2D>().isKinematic = true;
        truck.GetComponent<Rigidbody2D>().isKinematic = true;
        truck.GetComponent<SpringJoint2D>().enabled = false;

        var sequence = DOTween.Sequence();

        // Rotates the fixed ladder to −10° over 1 s, then slides the movable part to local x −1
        // over 1 s; the callback runs after both, 2 s in.
        var degree = -10f;
        var extension = -1f;
        sequence.Append(fixedLadder.transform.DOLocalRotate(new Vector3(0, 0, degree), 1f, RotateMode.Fast)
            .SetEase(Ease.Linear));
        sequence.Append(movableLadder.transform.DOLocalMoveX(extension, 1f, false)
            .SetEase(Ease.Linear));
        sequence.AppendCallback(() => { onLadderFinished(); });
    }

    public void SetLadder(float rotation, float extension)
    {
        fixedLadder.GetComponent<Rigidbody2D>().isKinematic = true;
        truck.GetComponent<Rigidbody2D>().isKinematic = true;
        truck.GetComponent<SpringJoint2D>().enabled = false;

        // Set at once through eulerAngles, a world-space rotation, whereas MoveLadder tweens the
        // local rotation.
        var fixedRotation = fixedLadder.transform.eulerAngles;
        fixedRotation.z = rotation;
        fixedLadder.transform.eulerAngles = fixedRotation;
        
        var movablePosition = movableLadder.transform.localPosition;
        movablePosition.x = extension;
        movableLadder.transform.localPosition = movablePosition;
    }
}
