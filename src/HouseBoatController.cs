/*
 * Boat variant of the house vehicle: a character boarding makes the boat container bob, and
 * starting sails the boat off screen while the boss follows on a second boat container. The skin
 * and idle hooks do nothing here.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class HouseBoatController : HouseVehicleController
{
	private const float MOVEMENT_DURATION = 5;
	
	public GameObject boatContainer;
	public GameObject offScreenPosition;
	public GameObject container;
	
	public CharacterMovementPosition bossJumpOff;
	public CharacterMovementPosition bossJumpTo;

	public GameObject bossBoatContainer;
	
	public BossCharacterController boss;
	
	private Tweener _characterEnterTween;

	public override void SetSkin(CharacterSkinData skinData)
	{
	}

	public override void PreventIdle()
	{
	}

	public override void CharacterEnters()
	{
		// New boardings are ignored while a bob is still playing; the completion callback clears
		// the field.
		if (_characterEnterTween != null)
		{
			return;
		}
		
		Vector3 boatPosition = boatContainer.transform.localPosition;
		// Two yoyo loops drop the container to 0.2 units below the boat's local y and bring it
		// back, 0.2 s in all.
		_characterEnterTween = container.transform.DOLocalMoveY(boatPosition.y - 0.2f, 0.1f).SetEase(Ease.InOutCubic).SetLoops(2, LoopType.Yoyo).OnComplete(() => {
			_characterEnterTween = null;
		});
	}

	public override void DriverEnters()
	{
	}
	
	public override void StartVehicle(Action onStarted)
	{
		// Start boat movement
		boatContainer.transform.DOMoveX(offScreenPosition.transform.position.x, MOVEMENT_DURATION).SetEase(Ease.InQuad);
		
		// Boss follows boat
		StartCoroutine(MoveBoatOut(onStarted));
	}

	private System.Collections.IEnumerator MoveBoatOut(Action onFinished)
	{
		// The boss starts following 3 s into the 5 s boat move.
		yield return new WaitForSeconds(3);

		boss.FollowBoat(bossJumpOff, bossJumpTo, bossBoatContainer, () => {
			bossBoatContainer.transform.DOMoveX(offScreenPosition.transform.position.x, MOVEMENT_DURATION).SetEase(Ease.InQuad);
		});
		
		yield return new WaitForSeconds(4);
		
		// Reported 7 s after start; the boss boat's own move only begins when FollowBoat calls
		// back.
		onFinished();
	}
}
