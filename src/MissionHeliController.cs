/*
 * Drives a helicopter across the mission scene. Each frame, Update moves the container along X by
 * _currentSpeed and eases its Y toward the touch follower, clamped between two limits. While the
 * state is Flying, touch and release switch between fast and slow flight by tweening speed, tilt
 * and camera offset, and by starting or stopping the accelerate and alarm loops.
 * MoveToMissionPosition slows to zero, stops the per-frame movement and tweens the container to
 * missionPosition, after which the state becomes Mission. Each tween helper kills its previous
 * tween first, so only the latest rotation, speed or camera-offset target is active.
 */
using System;
using DG.Tweening;

public class MissionHeliController : UnityEngine.MonoBehaviour
{
    public enum State
    {
        None,
        Flying,
        MovingToMissionPosition,
        Mission,
        Celebrating
    }

    public HeliSpineController spine;

    public UnityEngine.GameObject container;

    public UnityEngine.GameObject hooverContainer;

    public UnityEngine.GameObject touchTrigger;

    public ObjectFollower objectFollower;

    /// <summary>
    /// Units per second added to the container's x in Update; negative values move it toward -x.
    /// </summary>
    public float speedSlow = -4f;

    public float speedFast = -8f;

    public CharacterMovementPosition movementLimitTop;

    public CharacterMovementPosition movementLimitBottom;

    public TouchFollower touchFollower;

    public CharacterMovementPosition missionPosition;

    /// <summary>
    /// Written into objectFollower.offset.x: set directly in Start, then tweened by FlySlow and
    /// FlyFast over CHANGE_CAMERA_OFFSET_DURATION.
    /// </summary>
    public float cameraOffsetSlow = -6f;

    public float cameraOffsetFast;

    /// <summary>
    /// Full vertical travel of the hover bob; the hover container swings between minus half and
    /// plus half of this value.
    /// </summary>
    public float hooverDistance = 2f;

    private const float CHANGE_CAMERA_OFFSET_DURATION = 2f;

    private const float CHANGE_SPEED_DURATION = 1.5f;

    private const float STOP_FAST_DURATION = 1f;

    private const float Y_MOVEMENT_SPEED = 1f;

    /// <summary>
    /// Gates input: OnTouch and OnTouchRelease act only while the state is Flying.
    /// </summary>
    private MissionHeliController.State _state;

    private DG.Tweening.Sequence _hoverSequence;

    private DG.Tweening.Tween _rotationTween;

    private DG.Tweening.Tween _speedTween;

    private DG.Tweening.Tween _cameraOffsetTween;

    private float _currentSpeed;

    /// <summary>
    /// When false, Update leaves the container alone; it is cleared once the slowdown in
    /// MoveToMissionPosition completes.
    /// </summary>
    private bool _isMoving;

    /// <summary>
    /// Write-only switch that activates or deactivates the touch trigger object.
    /// </summary>
    public bool acceptingInput
    {
        set
        {
            this.touchTrigger.SetActive(value);
        }
    }

    private void Start()
    {
        UnityEngine.Vector3 localPosition = this.hooverContainer.transform.localPosition;
        // Places the hover container at the low end; the yoyo sequence then bobs it to plus half
        // over 1.5 s and back, forever.
        localPosition.y = -0.5f * this.hooverDistance;
        this.hooverContainer.transform.localPosition = localPosition;
        this._hoverSequence = DG.Tweening.DOTween.Sequence();
        this._hoverSequence.Append(this.hooverContainer.transform.DOLocalMoveY(0.5f * this.hooverDistance, 1.5f, false).SetEase(DG.Tweening.Ease.InOutSine));
        this._hoverSequence.SetLoops(-1, DG.Tweening.LoopType.Yoyo);
        // The bob stays paused until FlySlow plays it.
        this._hoverSequence.Pause<DG.Tweening.Sequence>();
        this.objectFollower.offset.x = this.cameraOffsetSlow;
        this.Fly();
    }

    public void SetSkin(CharacterSkinData skinData)
    {
        this.spine.SetSkin(skinData);
    }

    public void Fly()
    {
        this._state = MissionHeliController.State.Flying;
        this.FlySlow();
        this.spine.SetState(HeliSpineController.State.Fly);
    }

    public void Celebrate()
    {
        this._state = MissionHeliController.State.Celebrating;
        this.spine.SetState(HeliSpineController.State.Celebrate);
    }

    public void MoveToMissionPosition()
    {
        // Slowdown time scales with the square of current speed over fast speed. With the defaults
        // -4 and -8, flying slow gives a ratio of 0.5 and 0.25 s; at full fast speed it is 1 s.
        float ratio = this._currentSpeed / this.speedFast;
        float duration = ratio * ratio * STOP_FAST_DURATION;
        this._state = MissionHeliController.State.MovingToMissionPosition;
        this.spine.SetState(HeliSpineController.State.Fly);
        this.TweenRotation(0f, duration);
        // Only after the speed reaches zero does per-frame movement stop and the 2 s move to the
        // mission position begin; the Mission state is set when that move completes.
        this.TweenSpeed(0f, duration, delegate
        {
            this._isMoving = false;
            this.container.transform.DOMove(this.missionPosition.transform.position, 2f, false).OnComplete(delegate
            {
                this._state = MissionHeliController.State.Mission;
            }).SetEase(DG.Tweening.Ease.InOutQuad);
        });
        Singleton.Get<AudioService>().StopLoop(AudioId.HelicopterAccelerate);
        Singleton.Get<AudioService>().StopLoop(this.GetAlarmAudioId());
    }

    public void StartMission()
    {
        this.spine.SetState(HeliSpineController.State.RopeDown);
    }

    public void OnTouch()
    {
        // Touches in any other state are ignored, so input after MoveToMissionPosition cannot
        // restart fast flight.
        if (this._state == MissionHeliController.State.Flying)
        {
            this.FlyFast();
        }
    }

    public void OnTouchRelease()
    {
        if (this._state == MissionHeliController.State.Flying)
        {
            this.FlySlow();
            // Resets the follow target to the midpoint of the two limits, so Update eases the heli
            // back to the centre line.
            this.touchFollower.position = (this.movementLimitTop.transform.position + this.movementLimitBottom.transform.position) * 0.5f;
        }
    }

    private void FlySlow()
    {
        this._isMoving = true;
        this._hoverSequence.Play<DG.Tweening.Sequence>();
        this.TweenRotation(0f, 1.5f);
        this.TweenCameraOffset(this.cameraOffsetSlow);
        this.TweenSpeed(this.speedSlow, CHANGE_SPEED_DURATION, delegate
        {
        });
        Singleton.Get<AudioService>().StopLoop(AudioId.HelicopterAccelerate);
        Singleton.Get<AudioService>().StopLoop(this.GetAlarmAudioId());
    }

    private void FlyFast()
    {
        this._isMoving = true;
        // Tilts the container to 10 degrees on z while accelerating; FlySlow tilts it back to 0.
        this.TweenRotation(10f, 1.5f);
        this.TweenCameraOffset(this.cameraOffsetFast);
        this.TweenSpeed(this.speedFast, CHANGE_SPEED_DURATION, delegate
        {
        });
        Singleton.Get<AudioService>().PlayLoop(AudioId.HelicopterAccelerate);
        Singleton.Get<AudioService>().PlayLoop(this.GetAlarmAudioId());
    }

    private AudioId GetAlarmAudioId()
    {
        // Picks the European alarm when the current language calls for the European sound set.
        return (!AudioIdHelper.UseEuropeanSound(Language.Instance().currentLanguage)) ? AudioId.HelicopterAlarm : AudioId.HelicopterAlarmEU;
    }

    /// <summary>
    /// Keeps the current x and y Euler angles and tweens only z; RotateMode.Fast takes the shortest
    /// path.
    /// </summary>
    private void TweenRotation(float targetRotation, float duration = 2f)
    {
        if (this._rotationTween != null)
        {
            // Kill(false) stops the old tween where it is, without jumping to its end value, so
            // two tweens never fight over the rotation.
            this._rotationTween.Kill(false);
        }
        UnityEngine.Vector3 eulerAngles = this.container.transform.eulerAngles;
        eulerAngles.z = targetRotation;
        this._rotationTween = this.container.transform.DORotate(eulerAngles, duration, DG.Tweening.RotateMode.Fast).OnComplete(delegate
        {
            // Clearing the field on completion stops a later call from killing an already finished
            // tween.
            this._rotationTween = null;
        }).SetEase(DG.Tweening.Ease.InOutQuad);
    }

    private void TweenCameraOffset(float offset)
    {
        if (this._cameraOffsetTween != null)
        {
            this._cameraOffsetTween.Kill(false);
        }
        this._cameraOffsetTween = DG.Tweening.DOTween.To(() => this.objectFollower.offset.x, delegate(float x)
        {
            this.objectFollower.offset.x = x;
        }, offset, CHANGE_CAMERA_OFFSET_DURATION).SetEase(DG.Tweening.Ease.InOutQuad);
    }

    /// <summary>
    /// Linear tween of _currentSpeed. onFinished runs only if the tween completes, so a speed tween
    /// killed by a later call never fires its callback.
    /// </summary>
    private void TweenSpeed(float target, float duration, Action onFinished)
    {
        if (this._speedTween != null)
        {
            this._speedTween.Kill(false);
        }
        this._speedTween = DG.Tweening.DOTween.To(() => this._currentSpeed, delegate(float x)
        {
            this._currentSpeed = x;
        }, target, duration).SetEase(DG.Tweening.Ease.Linear).OnComplete(delegate
        {
            onFinished();
        });
    }

    private void Update()
    {
        if (this._isMoving)
        {
            UnityEngine.Vector3 position = this.container.transform.position;
            // The x step is speed times frame time, e.g. -8 at 60 fps moves about -0.133 units per
            // frame.
            position.x += UnityEngine.Time.deltaTime * this._currentSpeed;
            float targetY = this.touchFollower.position.y;
            // Clamps the touch target between the bottom and top limits.
            targetY = Math.Max(targetY, this.movementLimitBottom.y);
            targetY = Math.Min(targetY, this.movementLimitTop.y);
            // Exponential approach: each frame closes deltaTime * Y_MOVEMENT_SPEED of the gap,
            // e.g. a 0.5 unit gap at 60 fps shrinks by about 0.0083 units.
            position.y += UnityEngine.Time.deltaTime * Y_MOVEMENT_SPEED * (targetY - position.y);
            this.container.transform.position = position;
        }
    }
}
