/*
 * Stages a boss character that stays hidden until MoveToFinalPosition shows it at the hop-off
 * point and runs it linearly to the final point with DOTween. On arrival it queues a megaphone
 * pull on the Spine track, and when that finishes a coroutine repeats random yell or growl clips
 * with screaming audio until Celebrate clears _shouldYell.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class TruckMissionBossController : MonoBehaviour {
    private const int SPINE_DEFAULT_TRACK = 0;

    public GameObject characterContainer;
    public CharacterSpineController spineCharacterController;
    public Spine.Unity.SkeletonAnimation skeletonAnimation;

    public GameObject hopOffPosition;
    public GameObject finalPosition;

    private bool _shouldYell;

    private void Start() {
        characterContainer.SetActive(false);
    }

    public void SetSkin(CharacterSkinData data) {
        skeletonAnimation.Initialize(true);
        SpineSkineUtils.SetBossSkin(skeletonAnimation, data);
    }

    public void MoveToFinalPosition() {
        characterContainer.SetActive(true);
        // Snapping to the hop-off point first makes the run direction and tween duration below
        // depend only on the two anchors' x positions.
        characterContainer.transform.position = hopOffPosition.transform.position;
        var sequence = DOTween.Sequence();

        var finalPos = finalPosition.transform.position;
        spineCharacterController.SetState(CharacterSpineController.State.Run,
                AnimationUtils.GetDirection(characterContainer.transform.position.x, finalPos.x));
        sequence.Append(characterContainer.transform.DOMove(finalPos,
                AnimationUtils.GetDuration(characterContainer.transform.position.x, finalPos.x), false).SetEase(Ease.Linear));
        sequence.AppendCallback(ShoutInMegaphone);
    }

    private void ShoutInMegaphone() {
        // The flag is set right after queuing, so it is already true when the pull completes and
        // the loop makes its first check.
        skeletonAnimation.state.AddAnimation(SPINE_DEFAULT_TRACK, "megaphone-pull", false, 0).Complete += _ => StartCoroutine(YellInMegaphoneLoop());
        _shouldYell = true;
    }

    private IEnumerator YellInMegaphoneLoop() {
        while (_shouldYell) {
            Singleton.Get<AudioService>().PlayLoop(AudioId.BossScreaming);
            var megaphoneAnimation = RandomUtils.TrueOrFalse() ? "megaphone-yell" : "megaphone-growl";
            // The screaming loop stops when this one clip completes, and the looping stand pose
            // then fills the pause.
            skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, megaphoneAnimation, false).Complete +=
                    _ => Singleton.Get<AudioService>().StopLoop(AudioId.BossScreaming);
            skeletonAnimation.state.AddAnimation(SPINE_DEFAULT_TRACK, "megaphone-stand", true, 0);
            // The integer overload excludes its maximum, so the pause is 4 or 5 seconds.
            var pause = Random.Range(4, 6);
            yield return new WaitForSeconds(pause);
        }
    }

    public void Celebrate() {
        // The coroutine exits only at its next check after the current wait, and the happy pose is
        // queued behind whatever clip is playing.
        _shouldYell = false;
        skeletonAnimation.state.AddAnimation(SPINE_DEFAULT_TRACK, "megaphone-happy", true, 0);
    }
}
