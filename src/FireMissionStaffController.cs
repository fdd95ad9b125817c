/*
 * Moves one firefighter between truck, ladder, house and celebration spot using DOTween sequences,
 * and switches Spine animation states at each stage. Start hides the character until one of the
 * run methods shows it. HoppOffAndRunToLadder climbs from the truck to the ladder basket and calls
 * back when it arrives. HoppOffAndRunToHouse runs to the door and hides the character there.
 * LeaveHouseAndCelebrate reappears at the door, runs to a given point, takes the mask off and then
 * starts the repeating Celebrate coroutine.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class FireMissionStaffController : MonoBehaviour {
  public GameObject characterContainer;
  public CharacterSpineController spineCharacterController;
  public GameObject truckStartPosition;
  public GameObject truckGroundPosition;
  public GameObject truckBackPosition;
  public GameObject truckCornerPosition;
  public GameObject truckLadderBasketPosition;

  private bool _shouldCelebrate;

  private void Start() {
    characterContainer.SetActive(false);
  }

  public void SetSkin(CharacterSkinData data) {
    spineCharacterController.SetSkin(data);
  }

  public void HoppOffAndRunToLadder(System.Action onDestinationReached) {
    characterContainer.SetActive(true);

    Vector3 start = truckStartPosition.transform.position;
    Vector3 ground = truckGroundPosition.transform.position;
    Vector3 back = truckBackPosition.transform.position;
    Vector3 corner = truckCornerPosition.transform.position;
    Vector3 basket = truckLadderBasketPosition.transform.position;

    // Snapping to the start point first makes the tween begin on the truck, wherever the character
    // was before.
    characterContainer.transform.position = start;
    spineCharacterController.SetState(CharacterSpineController.State.StandMask,
                                      CharacterSpineController.Direction.Left);

    Sequence seq = DOTween.Sequence();
    // The 0.2 second eased drop to the ground is the hop off the truck.
    seq.Append(characterContainer.transform.DOMove(ground, 0.2f).SetEase(Ease.InOutCirc));
    seq.AppendCallback(GetSetSpineStateCallback(CharacterSpineController.State.Run,
                                                AnimationUtils.GetDirection(ground.x, back.x)));
    // The duration is computed while the sequence is built, when the container is still at the
    // start point, so it uses the start x rather than the ground x.
    seq.Append(characterContainer.transform
                 .DOMove(back, AnimationUtils.GetDuration(characterContainer.transform.position.x, back.x, 10))
                 .SetEase(Ease.Linear));
    seq.AppendCallback(GetSetSpineStateCallback(CharacterSpineController.State.Climb,
                                                CharacterSpineController.Direction.Left));
    // Climbing to the corner takes 1 second and walking to the basket takes 2, whatever the
    // distance.
    seq.Append(characterContainer.transform.DOMove(corner, 1).SetEase(Ease.Linear));
    seq.AppendCallback(GetSetSpineStateCallback(CharacterSpineController.State.Walk,
                                                CharacterSpineController.Direction.Left));
    seq.Append(characterContainer.transform.DOMove(basket, 2).SetEase(Ease.Linear));
    seq.AppendCallback(GetSetSpineStateCallback(CharacterSpineController.State.ShootWater,
                                                CharacterSpineController.Direction.Left));
    // The callback runs after ShootWater is set, so the caller's action starts with the spraying
    // pose already showing.
    seq.AppendCallback(() => onDestinationReached());
    seq.Play();
  }

  public void HoppOffAndRunToHouse(CharacterMovementPosition doorPosition) {
    characterContainer.SetActive(true);

    Vector3 start = truckStartPosition.transform.position;
    Vector3 ground = truckGroundPosition.transform.position;
    // The door comes from the caller, so every staff member can use a different house.
    Vector3 door = doorPosition.transform.position;

    characterContainer.transform.position = start;
    spineCharacterController.SetState(CharacterSpineController.State.StandMask,
                                      CharacterSpineController.Direction.Left);

    Sequence seq = DOTween.Sequence();
    seq.Append(characterContainer.transform.DOMove(ground, 0.2f).SetEase(Ease.InOutCirc));
    seq.AppendCallback(
      GetSetSpineStateCallback(CharacterSpineController.State.RunMask, AnimationUtils.GetDirection(ground.x, door.x)));
    seq.Append(characterContainer.transform
                 .DOMove(door, AnimationUtils.GetDuration(characterContainer.transform.position.x, door.x, 10))
                 .SetEase(Ease.Linear));
    // Hiding at the door makes the character look as if they went inside.
    seq.AppendCallback(() => { characterContainer.SetActive(false); });
    seq.Play();
  }

  public void LeaveHouseAndCelebrate(CharacterMovementPosition doorPosition, Vector3 endPosition) {
    // The position is set before the container is shown, so the character never appears for a
    // frame at an old spot.
    characterContainer.transform.position = doorPosition.transform.position;
    characterContainer.SetActive(true);

    // The direction is worked out once and reused for the TakeMaskOff pose, so the character keeps
    // facing the way they ran.
    CharacterSpineController.Direction direction =
      AnimationUtils.GetDirection(doorPosition.transform.position.x, endPosition.x);
    spineCharacterController.SetState(CharacterSpineController.State.RunMask, direction);

    Sequence seq = DOTween.Sequence();
    seq.Append(characterContainer.transform.DOMove(endPosition,
                                                   AnimationUtils.GetDuration(characterContainer.transform.position.x,
                                                                              endPosition.x, 5))
                 .SetEase(Ease.Linear));
    seq.AppendCallback(GetSetSpineStateCallback(CharacterSpineController.State.TakeMaskOff, direction));
    seq.AppendInterval(2);
    seq.AppendCallback(() => {
      // The flag is raised before the coroutine starts because Celebrate checks it at the top of
      // each loop. In this class nothing sets it back to false.
      _shouldCelebrate = true;
      StartCoroutine(Celebrate());
    });
    seq.Play();
  }

  private IEnumerator Celebrate() {
    while (_shouldCelebrate) {
      // Each cycle waits 0.1 to 0.5 seconds, throws the mask for 3.5 seconds, then stands for 0.5
      // to 1.5 seconds. The random waits keep the staff out of step.
      yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
      spineCharacterController.SetState(CharacterSpineController.State.ThrowMask,
                                        CharacterSpineController.Direction.Left);
      yield return new WaitForSeconds(3.5f);

      spineCharacterController.SetState(CharacterSpineController.State.StandMaskOff,
                                        CharacterSpineController.Direction.Left);

      yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
    }
  }

  private TweenCallback GetSetSpineStateCallback(CharacterSpineController.State state,
                                                 CharacterSpineController.Direction direction) {
    // The lambda captures state and direction, so the state is applied when the sequence reaches
    // the callback rather than when it is built.
    return () => spineCharacterController.SetState(state, direction);
  }
}
