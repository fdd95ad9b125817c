/*
 * Bobs the object up and down forever. It starts yOffset below its placed position, rises back
 * over movementDuration, waits idleDuration, sinks again, then restarts the cycle.
 */
using UnityEngine;
using DG.Tweening;

public class PeriscopeMissionDecoration : MonoBehaviour
{
    public float yOffset;
    public float movementDuration;
    public float idleDuration;
    
    void Start()
    {
        var localPosition = transform.localPosition;
        localPosition.y -= yOffset;
        transform.localPosition = localPosition;

        var sequence = DOTween.Sequence();
        // localPosition already holds the lowered y, so this targets the originally placed height.
        sequence.Append(
            transform.DOLocalMoveY(localPosition.y + yOffset, movementDuration, false)
                .SetEase(Ease.InOutQuad));
        sequence.AppendInterval(idleDuration);
        sequence.Append(
            transform.DOLocalMoveY(localPosition.y, movementDuration, false)
                .SetEase(Ease.InOutQuad));
        sequence.SetLoops(-1, LoopType.Restart);
    }
}
