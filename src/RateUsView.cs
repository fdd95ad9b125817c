/*
 * Drives the rate-us screen as a chain of fades. Show fades in the outer content group, then the
 * like popup, and only after both fades does it call the base Show, which raises onShown for the
 * mediator. One popup at a time is tracked in currentActive. Each ShowXPopup fades out the tracked
 * popup before fading in the next, so popups never overlap. Button handlers only forward to
 * events, and the parental gate reports its outcome through callbacks.
 */
using System;
using DranoZa;
using UnityEngine;

public class RateUsView : UIScreenView
{
    /// <summary>
    /// The popup now visible inside content, or null once it has been handed to HidePopup.
    /// HideCurrentActive relies on it to know what to fade out.
    /// </summary>
    private FadeableCanvasGroup currentActive;

    public FadeableCanvasGroup content;
    public FadeableCanvasGroup likeUsPopup;
    public FadeableCanvasGroup rateUsPopup;
    public FadeableCanvasGroup supportPopup;

    public FSGateView parentGate;
    
    // Events fired to the mediator
    public event Action onLikeYes = () => { };
    /// <summary>
    /// The empty initial handlers let the button methods below invoke these events without a null
    /// check, even when nothing has subscribed.
    /// </summary>
    public event Action onLikeNo = () => { };
    public event Action onRateYes = () => { };
    public event Action onRateNo = () => { };
    public event Action onSupportYes = () => { };
    public event Action onSupportNo = () => { };

    /// <summary>
    /// base.Show runs only after both fades finish. Because of that, the mediator's move to Shown,
    /// and so its acceptance of input, waits until the like popup is fully visible.
    /// </summary>
    public override void Show() => ShowPopup(content ,() =>
    {
        currentActive = likeUsPopup;
        ShowPopup(likeUsPopup, ()=> base.Show());
    });
    /// <summary>
    /// The parental gate's container is switched off before base.Hide raises onHidden, so the
    /// mediator sees Hidden only after the content fade has ended.
    /// </summary>
    public override void Hide() => HidePopup(content, () =>
    {
        parentGate.container.SetActive(false);
        base.Hide();
    });

    public void ShowLikePopup(Action onFinished) => HideCurrentActive(() => {
        currentActive = likeUsPopup;
        ShowPopup(likeUsPopup, onFinished);
    });
    public void ShowRatePopup(Action onFinished) => HideCurrentActive(() => {
        currentActive = rateUsPopup;
        ShowPopup(rateUsPopup, onFinished);
    });
    public void ShowSupportPopup(Action onFinished) => HideCurrentActive(() => {
        currentActive = supportPopup;
        ShowPopup(supportPopup, onFinished);
    });


    /// <summary>
    /// Continues when the tracked popup's fade-out completes, or at once if nothing is tracked.
    /// currentActive is cleared before that fade ends, so a second call during the fade continues
    /// straight away.
    /// </summary>
    public void HideCurrentActive(Action onContinue)
    {
        if (currentActive != null){
            HidePopup(currentActive, onContinue);
            currentActive = null;
        }else {
            onContinue();
        }
    }

    /// <summary>
    /// Alpha is forced to 0 before activation, so the fade always starts from fully transparent,
    /// whatever alpha the group was left at.
    /// </summary>
    private void ShowPopup(FadeableCanvasGroup popup, Action onFinished)
    {
        popup.SetAlpha(0f);
        popup.gameObject.SetActive(true);
        popup.FadeIn(onFinished);
    }
    
    /// <summary>
    /// Starts from full opacity and deactivates the object only when FadeOut completes, before
    /// continuing.
    /// </summary>
    private void HidePopup(FadeableCanvasGroup popup, Action onFinished)
    {
        popup.SetAlpha(1f);
        popup.FadeOut(() => {
            popup.gameObject.SetActive(false);
            onFinished();
        });
    }

    /// <summary>
    /// onFailure is passed for both of the gate's non-success outcomes, so callers handle either
    /// one the same way.
    /// </summary>
    public void IfSuccededAgeVerificationExecute(Action onSuccess, Action onFailure)
    {
        parentGate.Show(onSuccess, onFailure, onFailure);
    }

    // User buttons calls
    public void OnLikeYes() => onLikeYes();
    public void OnLikeNo() => onLikeNo();
    public void OnRateYes() => onRateYes();
    public void OnRateNo() => onRateNo();
    public void OnSupportYes() => onSupportYes();
    public void OnSupportNo() => onSupportNo();
}
