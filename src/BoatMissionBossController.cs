/*
 * Brings a boss character on screen to celebrate. It is hidden at Start; Celebrate flips it, shows
 * it paddling while it eases along x to finalPosition over three seconds, and then loops random
 * cheering animations.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using Spine.Unity;

public class BoatMissionBossController : MonoBehaviour
{
    private const int SPINE_DEFAULT_TRACK = 0;

    private const float MOVEMENT_DURATION = 3.0f;

    public GameObject characterContainer;
    public Spine.Unity.SkeletonAnimation skeletonAnimation;
    public GameObject finalPosition;

    private void Start()
    {
        characterContainer.SetActive(false);
    }

    public void SetSkin(CharacterSkinData data)
    {
        // Reinitializes the skeleton before applying the boss skin.
        skeletonAnimation.Initialize(true);
        SpineSkineUtils.SetBossSkin(skeletonAnimation, data);
    }

    public void Celebrate()
    {
        skeletonAnimation.skeleton.FlipX = true;
        characterContainer.SetActive(true);
        var sequence = DOTween.Sequence();

        skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "paddle", true);
        sequence.Append(characterContainer.transform.DOMoveX(finalPosition.transform.position.x, MOVEMENT_DURATION).SetEase(Ease.OutQuad));
        sequence.AppendCallback(() =>
        {
            StartCoroutine(RunCelebration());
        });

        sequence.Play();
    }

    private IEnumerator RunCelebration()
    {
        // The loop has no exit condition and runs until the coroutine is stopped or the object is
        // disabled. Each pass picks "happy" or "megaphone-happy" with even odds and holds it 2 to
        // 5 s.
        while (true)
        {
            var duration = UnityEngine.Random.Range(2f, 5f);

            var rand = UnityEngine.Random.Range(0, 2);
	        string animationId = "happy";
            switch (rand)
            {
                // Celebrate with megaphone
                case 1:
	                animationId = "megaphone-happy";
                    break;
                default:
                    break;
            }

            skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, animationId, true);
            yield return new WaitForSeconds(duration);
        }
    }
}
