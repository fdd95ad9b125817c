/*
 * Connects the house camera view to the event dispatcher. Zoom requests from the view are sent on
 * as dispatched zoom events. House state changes move or lock the camera, and popup status changes
 * switch the view's input lock. Handlers are attached in OnRegister and removed in OnDestroy.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;

public class CameraControllerHouseMediator : EventMediator
{
    [Inject] public CameraControllerHouseView view { get; set; }
    [Inject] public House house { get; set; }
    [Inject] public Mission mission { get; set; }
    [Inject] public UIState uiState { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        view.onZoomIn += OnZoomIn;
        view.onZoomOut += OnZoomOut;
        dispatcher.AddListener(EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdated);
        dispatcher.AddListener(EventId.UI_POPUP_STATUS_CHANGED, OnPopupStatusChanged);
    }

    void OnDestroy()
    {
        // Removing the handlers here stops the destroyed mediator from receiving view or
        // dispatcher events.
        view.onZoomIn -= OnZoomIn;
        view.onZoomOut -= OnZoomOut;
        dispatcher.RemoveListener(EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdated);
        dispatcher.RemoveListener(EventId.UI_POPUP_STATUS_CHANGED, OnPopupStatusChanged);
    }

    private void OnZoomIn()
    {
        Debug.Log("[CameraControllerHouseMediator::OnZoomIn] Zooming in");
        dispatcher.Dispatch(EventId.HOUSE_ZOOM_IN);
    }

    private void OnZoomOut()
    {
        Debug.Log("[CameraControllerHouseMediator::OnZoomOut] Zooming out");
        dispatcher.Dispatch(EventId.HOUSE_ZOOM_OUT);
    }

    private void OnHouseStateUpdated(IEvent payload)
    {
        // Answering the phone sends the camera to the alert node, while plain Alert zooms out and
        // locks input; any other state leaves the camera as it is.
        if (house.state == House.State.AlertAnsweringPhone)
        {
            view.MoveToAlertNode();
        }
        else if (house.state == House.State.Alert)
        {
            view.UpdateState(CameraControllerHouseView.State.ZoomedOut);
            view.LockInput();
        }
    }

    private void OnPopupStatusChanged(IEvent payload)
    {
        // The inputLocked checks make a call only when the lock state must change. Closing a popup
        // unlocks input whatever locked it, including the lock set for Alert.
        if (uiState.popupActive && !view.inputLocked)
        {
            view.LockInput();
        }
        else if (view.inputLocked && !uiState.popupActive)
        {
            view.UnlockInput();
        }
    }
}
