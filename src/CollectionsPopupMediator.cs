/*
 * Connects the collections popup view to the event dispatcher: the popup opens on request or after
 * a hidden item is found, each opening registers an active popup and a back-button close action,
 * closing removes both, and completion is forwarded as a staff skin update.
 */
using UnityEngine;

using strange.extensions.dispatcher.api;
using strange.extensions.mediation.impl;

public class CollectionsPopupMediator : EventMediator
{
    const string BACK_BUTTON_ACTION_ID = "collections";

    [Inject] public CollectionsPopupView view { get; set; }
    [Inject] public UIState uiState { get; set; }
    [Inject] public AudioService audioService { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();

        view.Init();

        dispatcher.AddListener(EventId.HO_ITEM_FOUND, OnHiddenItemFound);
        dispatcher.AddListener(EventId.OPEN_COLLECTION_POPUP, ShowPopup);
        view.onClose += OnClose;
        view.onCollectionCompleted += OnCollectionCompleted;
    }

    /// <summary>
    /// Undoes every subscription made in OnRegister so a destroyed mediator receives no further
    /// events.
    /// </summary>
    void OnDestroy()
    {
        dispatcher.RemoveListener(EventId.HO_ITEM_FOUND, OnHiddenItemFound);
        dispatcher.RemoveListener(EventId.OPEN_COLLECTION_POPUP, ShowPopup);
        view.onClose -= OnClose;
        view.onCollectionCompleted -= OnCollectionCompleted;
    }

    void ShowPopup()
    {
        // The request path passes false to Show; the found-item path passes true and also plays
        // the success sound.
        view.Show(false);
        uiState.AddActivePopup();
        uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID, view.OnClose);
    }

    void OnHiddenItemFound()
    {
        view.Show(true);
        audioService.PlayEffect(AudioId.UICollectionSuccess);
        uiState.AddActivePopup();
        uiState.AddBackButtonAction(BACK_BUTTON_ACTION_ID, view.OnClose);
    }

    void OnClose()
    {
        uiState.RemoveActivePopup();
        uiState.RemoveBackButtonAction(BACK_BUTTON_ACTION_ID);
    }

    void OnCollectionCompleted()
    {
        dispatcher.Dispatch(EventId.HOUSE_UPDATE_STAFF_SKIN);
    }
}
