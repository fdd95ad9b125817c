/*
 * Moves a character to the boat as one DOTween sequence. When a jump-off point is set, the
 * character runs there, jumps to jumpToPosition and slides down to poleEndPosition. In every case
 * it then runs right to enterBoatPosition and ends by boarding and calling onFinished.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class AlertBoatCharacterController : AlertVehicleCharacterController
{
	private const float RUNNING_SPEED = 10f;
	public GameObject characterContainer;
	public CharacterSpineController spineCharacterController;
	public CharacterMovementPosition jumpOffPosition;
	public CharacterMovementPosition jumpToPosition;
	public CharacterMovementPosition poleEndPosition;
	public CharacterMovementPosition enterBoatPosition;
	public HouseBoatController boat;

	public override void MoveToVehicle(Action onFinished, bool shouldEnter = true)
	{
		Sequence sequence = DOTween.Sequence();
		// Start of the final run. It becomes the pole end when the jump path is used, so the last
		// leg's duration is measured from where the character actually is.
		Vector3 runStart = characterContainer.transform.position;
		if (jumpOffPosition != null)
		{
			Vector3 jumpOffPoint = jumpOffPosition.transform.position;
			spineCharacterController.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(characterContainer.transform.position.x, jumpOffPoint.x));
			sequence.Append(characterContainer.transform.DOMove(jumpOffPoint, AnimationUtils.GetDuration(characterContainer.transform.position.x, jumpOffPoint.x, RUNNING_SPEED, 0.2f)).SetEase(Ease.Linear));
			Vector3 endPos = jumpToPosition.transform.position;
			sequence.AppendCallback(delegate
			{
				spineCharacterController.SetState(CharacterSpineController.State.Jump, AnimationUtils.GetDirection(jumpOffPoint.x, endPos.x));
			});
			// A single jump of height 5, lasting twice the run time for the same horizontal
			// distance.
			sequence.Append(characterContainer.transform.DOJump(endPos, 5f, 1, AnimationUtils.GetDuration(jumpOffPoint.x, endPos.x, RUNNING_SPEED, 0.2f) * 2f).SetEase(Ease.Linear));
			Vector3 poleEndPoint = poleEndPosition.transform.position;
			runStart = poleEndPoint;
			sequence.AppendCallback(delegate
			{
				spineCharacterController.SetState(CharacterSpineController.State.Slide, AnimationUtils.GetDirection(jumpOffPoint.x, endPos.x));
			});
			sequence.AppendCallback(delegate
			{
				Singleton.Get<AudioService>().PlayEffect(AudioId.StaffSlidesDown);
			});
			// The slide's duration is based on the y distance rather than x.
			sequence.Append(characterContainer.transform.DOMove(poleEndPoint, AnimationUtils.GetDuration(endPos.y, poleEndPoint.y, RUNNING_SPEED, 0.2f)).SetEase(Ease.Linear));
		}
		sequence.AppendCallback(delegate
		{
			spineCharacterController.SetState(CharacterSpineController.State.Run, CharacterSpineController.Direction.Right);
		});
		Vector3 boatEntryPoint = enterBoatPosition.transform.position;
		sequence.Append(characterContainer.transform.DOMove(boatEntryPoint, AnimationUtils.GetDuration(runStart.x, boatEntryPoint.x, RUNNING_SPEED, 0.2f)).SetEase(Ease.Linear));
		sequence.AppendCallback(delegate
		{
			// With shouldEnter false, the character stays visible and the boat is not told, but
			// onFinished still fires.
			if (shouldEnter)
			{
				boat.CharacterEnters();
				spineCharacterController.gameObject.SetActive(false);
			}
			onFinished();
		});
		sequence.Play();
	}
}
