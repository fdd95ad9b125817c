/*
 * Runs a looping tutorial swipe: Awake puts the object at local y 2, eases it to y -2 in 0.5 s,
 * waits 1.5 s, then repeats.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialFingerSwipeView : MonoBehaviour
{
   public TrailRenderer trail;

   private Sequence sequence;

   private void Awake()
   {
       trail.sortingLayerName = "Overlay";
       trail.sortingOrder = 2000;

       var position = transform.localPosition;
       position.y = 2f;
       transform.localPosition = position;
       sequence = DOTween.Sequence();
       sequence.Append(transform.DOLocalMoveY(-2f, 0.5f).SetEase(Ease.InOutQuad));
       sequence.AppendInterval(1.5f);
       // A loop count of -1 repeats forever, so OnDestroy must kill the sequence.
       sequence.SetLoops(-1);
   }

   private void OnDestroy()
   {
       sequence.Kill();
   }
}
