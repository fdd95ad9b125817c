/*
 * Moves the object up and down by amplitudeY, centred on its placed height, easing each way over
 * duration and looping forever. Each instance jumps a random 0–1 s into its tween, so neighbouring
 * waves move out of step.
 */
using DG.Tweening;
using UnityEngine;

public class WaveMover : MonoBehaviour
{
    public float amplitudeY = 1f;
    public float duration = 3f;
    
    public void Start()
    {
        var localPosition = transform.localPosition;
        localPosition.y -= amplitudeY / 2;
        transform.localPosition = localPosition;

        var tween = transform.DOLocalMoveY(localPosition.y + amplitudeY, duration, false)
            .SetEase(Ease.InOutQuad)
            .SetLoops(-1, LoopType.Yoyo);
        tween.fullPosition = Random.Range(0f, 1f);
    }
}
