/*
 * The station boss in the house. It rings and answers the phone, then goes to the chosen vehicle
 * through the AlertVehicleCharacterController listed for it without getting in, and at the start
 * either runs after the leaving truck or jumps into its own boat and paddles after the fire boat.
 * ResetState drops all of this and puts the boss back to its idle pose.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class BossCharacterController : MonoBehaviour
{
	private const int SPINE_DEFAULT_TRACK = 0;
	private const float RUNNING_SPEED = 10f;

	public GameObject characterContainer;
	public CharacterSpineController spineCharacterController;
	public SkeletonAnimation skeletonAnimation;
	public List<AlertCharacterController.VehicleCharacterControllerData> vehicleController;
	public CharacterMovementPosition followTruckPosition;

	private Sequence _currentSequence;
	/// <summary>
	/// Set while the container rides in a boat, with its parent from before, so ResetState can put
	/// it back.
	/// </summary>
	private bool _inBoat;
	private Transform _containerParent;

	public void SetSkin(CharacterSkinData skinData)
	{
		skeletonAnimation.Initialize(true); // Reload skeleton data.
		SpineSkineUtils.SetBossSkin(skeletonAnimation, skinData);
		SetAnimation("idle", true);
	}

	public void ResetState()
	{
		_currentSequence.Kill();
		_currentSequence = null;

		if (_inBoat)
		{
			characterContainer.transform.SetParent(_containerParent, true);
			_inBoat = false;
		}

		skeletonAnimation.state.ClearTracks();
		skeletonAnimation.skeleton.SetToSetupPose();
		skeletonAnimation.skeleton.FlipX = false;
		SetAnimation("idle", true);
	}

	public void RingPhone()
	{
		SetAnimation("phone-ring", true);
	}

	/// <summary>
	/// onFinished runs when the answering animation has played once; the boss then idles.
	/// </summary>
	public void AnswerPhone(Action onFinished)
	{
		Singleton.Get<AudioService>().PlayEffect(AudioId.TelephonePickUp);
		Singleton.Get<AudioService>().PlayEffect(AudioId.BossAnsweringPhone);

		SetAnimation("phone-answer", false).Complete += _ => onFinished();
		AddAnimation("idle", true);
	}

	public void MoveToVehicle(MissionVehicleId vehicleId, Action onFinished)
	{
		List<AlertCharacterController.VehicleCharacterControllerData> list = vehicleController.FindAll(obj => obj.vehicle == vehicleId);

		if (list.Count != 1)
		{
			Debug.LogErrorFormat("[BossCharacterController::MoveToVehicle] Could not find controller for id={0}", vehicleId);
			onFinished();
			return;
		}

		// The boss stays outside: it follows the vehicle once it starts.
		list[0].controller.MoveToVehicle(onFinished, false);
	}

	public void FollowTruck()
	{
		RunTo(followTruckPosition.transform.position).AppendCallback(() => {
			spineCharacterController.SetState(CharacterSpineController.State.Idle, CharacterSpineController.Direction.None);
		});
	}

	/// <summary>
	/// Runs to jumpOff, jumps to jumpTo and rides on in boatContainer, paddling; onFinished runs
	/// once the boss sits in the boat.
	/// </summary>
	public void FollowBoat(CharacterMovementPosition jumpOff, CharacterMovementPosition jumpTo, GameObject boatContainer, Action onFinished)
	{
		Vector3 jumpOffPosition = jumpOff.transform.position;
		Vector3 jumpToPosition = jumpTo.transform.position;

		RunTo(jumpOffPosition).AppendCallback(() => {
			spineCharacterController.SetState(CharacterSpineController.State.Jump, AnimationUtils.GetDirection(jumpOffPosition.x, jumpToPosition.x));
		});
		_currentSequence.Append(characterContainer.transform.DOJump(jumpToPosition, 5f, 1, AnimationUtils.GetDuration(jumpOffPosition.x, jumpToPosition.x, RUNNING_SPEED, 0.2f) * 2f).SetEase(Ease.Linear));
		_currentSequence.AppendCallback(() => {
			_containerParent = characterContainer.transform.parent;
			_inBoat = true;
			characterContainer.transform.SetParent(boatContainer.transform, true);
			SetAnimation("paddle", true);
			onFinished();
		});
	}

	/// <summary>
	/// Replaces the current sequence with a new one in which the boss runs to endPosition.
	/// </summary>
	private Sequence RunTo(Vector3 endPosition)
	{
		float x = characterContainer.transform.position.x;

		_currentSequence.Kill();
		spineCharacterController.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(x, endPosition.x));

		_currentSequence = DOTween.Sequence();
		_currentSequence.Append(characterContainer.transform.DOMove(endPosition, AnimationUtils.GetDuration(x, endPosition.x, RUNNING_SPEED, 0.2f)).SetEase(Ease.Linear));
		return _currentSequence;
	}

	private TrackEntry SetAnimation(string id, bool loop)
	{
		return skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, id, loop);
	}

	private void AddAnimation(string id, bool loop, float delay = 0f)
	{
		skeletonAnimation.state.AddAnimation(SPINE_DEFAULT_TRACK, id, loop, delay);
	}
}
