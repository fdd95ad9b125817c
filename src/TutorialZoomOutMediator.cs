/*
 * Shows the zoom-out hint on the first zoom-in that the saved user state has not yet recorded, and
 * hides it on any zoom-out.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

public class TutorialZoomOutMediator : EventMediator
{
    [Inject] public TutorialZoomOutButtonView view { get; set; }

    [Inject] public UserState userState { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();

        dispatcher.AddListener(EventId.HOUSE_ZOOM_IN, OnZoomIn);
        dispatcher.AddListener(EventId.HOUSE_ZOOM_OUT, OnZoomOut);
    }

    private void OnDestroy()
    {
        dispatcher.RemoveListener(EventId.HOUSE_ZOOM_IN, OnZoomIn);
        dispatcher.RemoveListener(EventId.HOUSE_ZOOM_OUT, OnZoomOut);
    }

    private void OnZoomIn(IEvent payload)
    {
        // The marker is added and saved before the hint is shown, so later zoom-ins leave the hint
        // hidden.
        if (!userState.HasProgressMarker("tutz0f"))
        {
            userState.AddProgressMarker("tutz0f");
            dispatcher.Dispatch(EventId.SAVE_USER_STATE);
            view.SetTutorialActive(true);
        }
    }

    private void OnZoomOut(IEvent payload)
    {
        view.SetTutorialActive(false);
    }
}
