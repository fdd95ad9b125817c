/*
 * Slides one banner onto and off the screen with DOTween, activating it before the slide-in and
 * deactivating it only after the slide-out finishes.
 */
using UnityEngine;
using DG.Tweening;

public class Banner : MonoBehaviour
{
    private const float UI_TRANSITION_DURATION = 0.75f;

   public bool checkForIAP;
   public AppId appId;

     public void Show(bool alreadyActive)
    {
        gameObject.SetActive(true);
        if (!alreadyActive)
        {
            // From() starts the banner 300 units higher and eases it down to its resting position
            // after one transition delay.
            gameObject.transform.DOMoveY(gameObject.transform.position.y + 300, UI_TRANSITION_DURATION).From().SetEase(Ease.OutBack).SetDelay(UI_TRANSITION_DURATION);
        }
    }

    public void Hide()
    {
        gameObject.transform.DOMoveY(gameObject.transform.position.y + 300, UI_TRANSITION_DURATION).SetEase(Ease.OutBack).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
