/*
 * A vehicle's driver in the house. EnterVehicle stops its idling for good, runs it to the
 * vehicle's door and hides it as the vehicle plays the driver getting in. The skin is the player's
 * uniform on the driver's own base figure.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class DriverCharacterController : MonoBehaviour
{
	private const float RUNNING_SPEED = 10f;

	public GameObject characterContainer;
	public CharacterSpineController spineCharacterController;
	public IdleCharacterController idleCharacterController;
	public CharacterMovementPosition enterVehiclePosition;
	public string baseSkinId = "figure-big1";

	public void SetSkin(CharacterSkinData skinData)
	{
		SkeletonAnimation skeletonAnimation = spineCharacterController.skeletonAnimation;
		skeletonAnimation.Initialize(true); // Reload skeleton data.
		SpineSkineUtils.SetDriverSkin(skeletonAnimation, skinData, baseSkinId);
	}

	public void EnterVehicle(HouseVehicleController vehicle)
	{
		idleCharacterController.StopIdleAnimation(true);

		Vector3 endPosition = enterVehiclePosition.transform.position;
		float x = characterContainer.transform.position.x;

		spineCharacterController.SetState(CharacterSpineController.State.Run, AnimationUtils.GetDirection(x, endPosition.x));
		characterContainer.transform.DOMove(endPosition, AnimationUtils.GetDuration(x, endPosition.x, RUNNING_SPEED, 0.2f)).SetEase(Ease.Linear).OnComplete(() => {
			vehicle.DriverEnters();
			characterContainer.SetActive(false);
		});
	}
}
