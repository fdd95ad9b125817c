/*
 * Moves the decoration in a repeating hop. Start first shifts it left by half of xDistance and
 * down by half of yDistance. A looping DOTween sequence then rises and falls on Y with cubic
 * easing while X advances linearly, waits idleDuration and restarts.
 */
using DG.Tweening;
using UnityEngine;

public class FishMissionDecoration : MonoBehaviour
{
    public float yDistance;

    public float xDistance;

    public float movementDuration;

    public float idleDuration;

    private void Start()
    {
        Vector3 localPosition = base.transform.localPosition;
        localPosition.x -= this.xDistance / 2f;
        localPosition.y -= this.yDistance / 2f;
        base.transform.localPosition = localPosition;
        DG.Tweening.Sequence seq = DG.Tweening.DOTween.Sequence();
        seq.Append(base.transform.DOLocalMoveY(localPosition.y + this.yDistance, this.movementDuration / 2f, false).SetEase(DG.Tweening.Ease.OutCubic));
        // Inserting at time zero runs the first X move alongside the first Y move, so both halves
        // of the motion share movementDuration / 2.
        seq.Insert(0f, base.transform.DOLocalMoveX(localPosition.x + this.xDistance / 2f, this.movementDuration / 2f, false).SetEase(DG.Tweening.Ease.Linear));
        seq.Append(base.transform.DOLocalMoveY(localPosition.y - this.yDistance, this.movementDuration / 2f, false).SetEase(DG.Tweening.Ease.InCubic));
        seq.Insert(this.movementDuration / 2f, base.transform.DOLocalMoveX(localPosition.x + this.xDistance, this.movementDuration / 2f, false).SetEase(DG.Tweening.Ease.Linear));
        seq.AppendInterval(this.idleDuration);
        // A loop count of -1 repeats forever, and Restart rewinds every tween to its start values
        // before each pass.
        seq.SetLoops(-1, DG.Tweening.LoopType.Restart);
    }
}
