/*
 * Drives the mission boat. Wheel-joint motors and the camera follower's x offset are tweened
 * toward values picked per Speed, and holding or releasing touch switches between fast and slow.
 * SetSpeed also toggles wave motion for a stopped boat, the alarm light animation, and the alarm
 * and fast-drive audio loops. The mission location stops the boat with Speed.Zero and turns touch
 * off through acceptingTouchInput.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class MissionBoatController : MonoBehaviour
{
	const float CHANGE_CAMERA_OFFSET_DURATION = 3;
	const float CHANGE_SPEED_DURATION = 1.5f;

	public WheelJoint2D[] wheelJoints;
	public ObjectFollower objectFollower;
	public WaveMover waveMover;
	public ParticleSystem[] waterParticles;

	public SkeletonAnimation driverSkeletonAnimation;
	public SkeletonAnimation alarmLightSkeletonAnimation;

	public string baseSkinId;
	
	public float slowSpeed = -400;
	public float fastSpeed = -800;

	public float cameraOffsetSlow = 8;
	public float cameraOffsetFast = 3;
	public float cameraOffsetZero = 10;

	public GameObject touchTrigger;
	
	private Tween _cameraOffsetTween;
	private Tween _speedTween;

	#region Public
	
	public bool acceptingTouchInput
	{
		set { touchTrigger.SetActive(value); }
	}
	
	#endregion
	
	private void Awake()
	{
		// Speed.None has no case of its own, so the starting offset falls through to
		// cameraOffsetSlow.
		objectFollower.offset.x = GetCameraOffsetX(Speed.None);
		
		acceptingTouchInput = true;
		waveMover.enabled = false;
	}

	public void OnArrivedAtMissionLocation()
	{
		// Disable water particles
		for (int i = 0; i < waterParticles.Length; i++)
		{
			waterParticles[i].Stop();
		}
	}
	
	public void SetSkin(CharacterSkinData skinData)
	{
		SpineSkineUtils.SetDriverSkin(driverSkeletonAnimation, skinData, baseSkinId);
		
		driverSkeletonAnimation.skeleton.flipX = true;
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
		float newSpeedValue = GetSpeedValue(speed);
		
		if (_speedTween != null)
		{
			// Killing the running tween keeps two tweens from writing the motor speed at once.
			_speedTween.Kill();
		}

		// change speed duration depends on difference to current speed
		float changeSpeedDuration = CHANGE_SPEED_DURATION;
		// we need to stop instantly, so adjust the duration to the current speed value for quick breaking
		if( speed == Speed.Zero )
		{
			// Braking time scales with the square of the current speed relative to fastSpeed; e.g.
			// at -400 with fastSpeed -800 the ratio is 0.5 and 1.5 s becomes 0.375 s, while at
			// full speed it stays 1.5 s.
			float ratio = ( wheelJoints[ 0 ].motor.motorSpeed / fastSpeed );
			changeSpeedDuration *= ratio * ratio;
		}
		// The first joint is read as the current speed, so wheelJoints needs at least one entry;
		// SetMotorSpeed writes all joints.
		_speedTween = DOTween.To(() => wheelJoints[0].motor.motorSpeed, x => SetMotorSpeed(x), newSpeedValue, changeSpeedDuration).SetEase(Ease.Linear);
		
		if (_cameraOffsetTween != null)
		{
			_cameraOffsetTween.Kill();
		}

		float newOffset = GetCameraOffsetX(speed);
		
		_cameraOffsetTween = DOTween.To(() => objectFollower.offset.x, x => objectFollower.offset.x = x, newOffset, CHANGE_CAMERA_OFFSET_DURATION).SetEase(Ease.Linear);

		// Wave motion runs only while the boat is stopped.
		waveMover.enabled = speed == Speed.Zero;

		string alarmAnimation = "off";
		if (speed == Speed.Fast)
		{
			alarmAnimation = "on";

			Singleton.Get<AudioService>().PlayLoop(GetAlarmAudioId());

			Singleton.Get<AudioService>().PlayLoop(AudioId.BoatDriveFast);
		}
		else
		{
			Singleton.Get<AudioService>().StopLoop(GetAlarmAudioId());
			
			Singleton.Get<AudioService>().StopLoop(AudioId.BoatDriveFast);
		}
		// A looping animation on track 0 replaces whatever alarm animation was playing.
		alarmLightSkeletonAnimation.state.SetAnimation(0, alarmAnimation, true);
	}

	private AudioId GetAlarmAudioId()
	{
		return AudioIdHelper.UseEuropeanSound(Language.Instance().currentLanguage) ? AudioId.BoatAlarmEU : AudioId.BoatAlarmUS;
	}
	
	private void SetMotorSpeed(float speedValue)
	{
		foreach (var wheelJoint in wheelJoints)
		{
			// JointMotor2D is a struct, so it is copied, changed and assigned back; setting
			// wheelJoint.motor.motorSpeed directly would not compile.
			JointMotor2D motor = wheelJoint.motor;
			motor.motorSpeed = speedValue;
			wheelJoint.motor = motor;
		}
	}

	private float GetSpeedValue(Speed speed)
	{
		switch (speed)
		{
			case Speed.Slow:
				return slowSpeed;
			case Speed.Fast:
				return fastSpeed;
			default:
				// None and Zero both map to a motor speed of 0.
				return 0;
		}
	}

	private float GetCameraOffsetX(Speed speed)
	{
		switch (speed)
		{
			case Speed.Slow:
				return cameraOffsetSlow;
			case Speed.Fast:
				return cameraOffsetFast;
			case Speed.Zero:
				return cameraOffsetZero;
			default:
				return cameraOffsetSlow;
		}
	}

	public enum Speed
	{
		None,
		Slow,
		Fast,
		Zero
	}
}
