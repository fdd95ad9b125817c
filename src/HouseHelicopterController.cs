/*
 * Helicopter variant of the house vehicle. It drives a spine animation for skins and boarding,
 * locks the idle touch decoration on request, and flies up and out of view on start.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class HouseHelicopterController : HouseVehicleController
{
	public HeliSpineController spineController;
	public GameObject container;
	
	public CharacterMovementPosition heliUp;
	public CharacterMovementPosition heliOut;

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
		spineController.SetState(HeliSpineController.State.HopIn);
	}
	
	public override void DriverEnters()
	{
		spineController.SetState(HeliSpineController.State.HopInPilot);
	}

	public override void StartVehicle(Action onStarted)
	{
		// Timeline: start animation at 0 s, a 2 s wait, climb to heliUp.y until 3.5 s, then fly to
		// heliOut.x until 5.5 s. The move to heliOut.y is inserted over that same stretch, so the
		// exit is diagonal. onStarted fires after 5.5 s.
		Sequence sequence = DOTween.Sequence();
		
		sequence.AppendCallback(() => {
			spineController.SetState(HeliSpineController.State.Start);
		});
		
		sequence.AppendInterval(2);
		sequence.Append(container.transform.DOMoveY(heliUp.y, 1.5f));
		sequence.Append(container.transform.DOMoveX(heliOut.x, 2).SetEase(Ease.Linear));
		sequence.Insert(3.5f, container.transform.DOMoveY(heliOut.y, 2).SetEase(Ease.Linear));
		
		sequence.AppendCallback(() => {
			onStarted();	
		});
		
		sequence.Play();

		// The take-off sound plays at once, not when the climb begins.
		Singleton.Get<AudioService>().PlayEffect(AudioId.HelicopterTakeOff);
	}
}
