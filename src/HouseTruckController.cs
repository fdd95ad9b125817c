/*
 * Truck variant of the house vehicle: boarding plays hop-in animations, and starting drives the
 * truck off screen over 5 s with the wheel animation while a coroutine has the boss follow.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class HouseTruckController : HouseVehicleController
{
	private const int SPINE_DEFAULT_TRACK = 0;
	private const float MOVEMENT_DURATION = 5;

	public GameObject truckContainer;
	public GameObject offScreenPosition;
	public TruckSpineController spineController;
	public BossCharacterController boss;

	public VehicleIdleTouchDecoration idleTouchDecoration;

	public override void SetSkin(CharacterSkinData skinData)
	{
		spineController.SetSkin(skinData);
	}

	public override void PreventIdle()
	{
		idleTouchDecoration.Lock();
	}

	public override void CharacterEnters()
	{
		spineController.SetState(TruckSpineController.State.HopIn);
	}
	
	public override void DriverEnters()
	{
		spineController.SetState(TruckSpineController.State.HopInBig);
	}
	
	public override void StartVehicle(Action onStarted)
	{
		// Start truck movement
		truckContainer.transform.DOMoveX(offScreenPosition.transform.position.x, MOVEMENT_DURATION).SetEase(Ease.InQuad);

		// Change truck animation
		spineController.SetState(TruckSpineController.State.DriveWithWheels);
		
		// Boss follows truck
		StartCoroutine(MoveTruckOut(onStarted));
	}
	
	private System.Collections.IEnumerator MoveTruckOut(Action onFinished)
	{
		yield return new WaitForSeconds(2);

		// The boss follows 2 s into the drive.
		boss.FollowTruck();
		
		yield return new WaitForSeconds(2);
		
		// Called at 4 s, before the 5 s drive move has ended.
		onFinished();
	}
}
