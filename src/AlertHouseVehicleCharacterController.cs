/*
 * Moves a character to the truck or the helicopter as one DOTween sequence: it runs to
 * enterVehiclePosition and ends by boarding and calling onFinished.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class AlertHouseVehicleCharacterController : AlertVehicleCharacterController
{
	private const float RUNNING_SPEED = 10f;
	public GameObject characterContainer;
	public CharacterSpineController spineCharacterController;
	public CharacterMovementPosition enterVehiclePosition;
	public HouseVehicleController vehicle;

	public override void MoveToVehicle(Action onFinished, bool shouldEnter = true)
	{
		Sequence sequence = DOTween.Sequence();
		Vector3 startPosition = characterContainer.transform.position;
		Vector3 endPosition = enterVehiclePosition.transform.position;
		spineCharacterController.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(startPosition.x, endPosition.x));
		sequence.Append(characterContainer.transform.DOMove(endPosition, AnimationUtils.GetDuration(startPosition.x, endPosition.x, RUNNING_SPEED, 0.2f)).SetEase(Ease.Linear));
		sequence.AppendCallback(delegate
		{
			// With shouldEnter false, the character stays visible and the vehicle is not told, but
			// onFinished still fires.
			if (shouldEnter)
			{
				vehicle.CharacterEnters();
				spineCharacterController.gameObject.SetActive(false);
			}
			onFinished();
		});
		sequence.Play();
	}
}
