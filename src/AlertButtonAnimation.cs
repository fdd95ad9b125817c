/*
 * Starts two endless tweens: this object shakes then pauses, and alertImage blinks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AlertButtonAnimation : MonoBehaviour
{
    public Image alertImage;
    
    private void Start()
    {
        var seq = DOTween.Sequence();
        seq.Append(transform.DOShakePosition(3f, 15f, 12)).AppendInterval(2);
        // -1 loops forever, so each cycle is a 3 s shake plus a 2 s pause.
        seq.SetLoops(-1);

        //Hide image
        var color = alertImage.color;
        // Zero alpha first, so the blink yoyos between 0 and 0.6.
        color.a = 0;
        alertImage.color = color;
        //Blink image
        alertImage.DOFade(0.6f, 0.3f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutCubic).SetDelay(.25f);


    }
}
