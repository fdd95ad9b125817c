/*
 * Connects HiddenObjectView to the house, configuration, hidden-object and UI models. On
 * registration it sets up the rooms, places hiddenObjects.currentItems into random fitting
 * locations and records the placement in _itemMap, then reacts to house state. One search runs
 * from StartSearchForNextItem, through the view's onSearchStarted enabling the target location, to
 * OnLocationTouched confirming the find. CurrentItemFound then starts the next item or raises the
 * phone alert. The private _state stops a second search from starting while one runs, and lets an
 * incoming phone call cancel the current one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using DorteTro.Shared.Extensions;

public class HiddenObjectMediator : EventMediator
{
    private State _state;
    
    /// <summary>
    /// Maps location id to the item hidden there; filled only by InitializeHiddenObjects.
    /// </summary>
    protected Dictionary<int, HiddenObjects.Item> _itemMap = new Dictionary<int, HiddenObjects.Item>();

    [Inject]
    public virtual HiddenObjectView hiddenObjectView { get; set; }

    [Inject]
    public House house { get; set; }

    [Inject]
    public Configuration configuration { get; set; }

    [Inject]
    public HiddenObjects hiddenObjects { get; set; }

    [Inject]
    public UserState userState { get; set; }
    
    [Inject]
    public UIState uiState { get; set; }

    protected virtual HiddenObjectView view => hiddenObjectView;

    public override void OnRegister()
    {
        base.OnRegister();
        view.onSearchStarted += OnSearchStarted;
        view.onLocationTouched += OnLocationTouched;
        
        dispatcher.AddListener(EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdated);
        
        // Called once straight away so a house already in the hidden-object state starts a search
        // without waiting for an event.
        InitializeGame();
        OnHouseStateUpdated();
    }

    private void OnDestroy()
    {
        view.onSearchStarted -= OnSearchStarted;
        view.onLocationTouched -= OnLocationTouched;
        
        dispatcher.RemoveListener(EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdated);
        // StartAlert may have left this listener registered while a popup was open.
        dispatcher.RemoveListener(EventId.UI_POPUP_STATUS_CHANGED, OnPopupStatusChanged);
    }

    protected virtual void InitializeGame()
    {
        // Rooms are set up first so locations exist before items are placed.
        view.SetUpRooms(configuration.hiddenObject.rooms);
        dispatcher.Dispatch(EventId.HO_SET_UP_AVAILABLE_ITEMS);
        dispatcher.Dispatch(EventId.HO_INITIALIZE_NEW_ITEM_SET);
        
        InitializeHiddenObjects();
    }

    protected void InitializeHiddenObjects()
    {
        _itemMap.Clear();
        view.ResetLocations();
        
        var availableLocations = new List<LocationData>(view.GetLocations());
        // Shuffling makes placement random among locations of equal size.
        availableLocations.Shuffle();

        if (availableLocations.Count < hiddenObjects.currentItems.Count)
        {
            Debug.LogWarningFormat(
                "[HiddenObjectMediator::InitializeHiddenObjects] Not enough locations ({0}) to hide all objects ({1}) -> Removing extra items",
                availableLocations.Count,
                hiddenObjects.currentItems.Count
            );
            
            // Surplus items are cut from the end of the list; with 5 items and 3 locations, the
            // last 2 are removed.
            var itemsExcess = hiddenObjects.currentItems.Count - availableLocations.Count;

            for (var i = 0; i < itemsExcess; i++)
            {
                hiddenObjects.currentItems.RemoveAt(hiddenObjects.currentItems.Count - 1);
            }
        }
        
        var remainingToDelete = new List<HiddenObjects.Item>();
        
        for (var i = 0; i < hiddenObjects.currentItems.Count; i++)
        {
            var item = hiddenObjects.currentItems[i];
            // Best fit: an item takes the smallest free location at least as large as itself. A
            // small item with free large, medium and medium spots takes a medium one and leaves
            // the large one for bigger items.
            var locationsThatFit = availableLocations.FindAll((loc) => loc.size >= item.size);
            
            if (locationsThatFit.Count > 0)
            {
                locationsThatFit.Sort((x, y) => x.size.CompareTo(y.size));
                    
                var locationToUse = locationsThatFit[0];
                view.SetItem(locationToUse.id, item.id);
                _itemMap[locationToUse.id] = item;
                // Removing the location stops a second item from using it.
                availableLocations.Remove(locationToUse);
                    
                Debug.LogFormat(
                    "[HiddenObjectMediator::InitializeHiddenObjects] Hiding {0} in {1}",
                    item.id,
                    locationToUse.id
                );
            }
            else
            {
                Debug.LogWarningFormat(
                    "[HiddenObjectMediator::InitializeHiddenObjects] Failed to find location for item={0} size={1}",
                    item.id,
                    item.size
                );
                
                // Collected and removed after the loop, since removing from currentItems during
                // the indexed loop would skip entries.
                remainingToDelete.Add(item);
            }
        }

        if (remainingToDelete.Count > 0)
        {
            foreach (var item in remainingToDelete)
            {
                hiddenObjects.currentItems.Remove(item); 
            }

            // If the current item lost its place, a new current item is requested so the search
            // does not target an item that was never hidden.
            if (remainingToDelete.Contains(hiddenObjects.currentItem))
            {
                dispatcher.Dispatch(EventId.HO_SET_NEW_CURRENT_ITEM);
            }
        }
    }

    private void OnHouseStateUpdated(IEvent payload = null)
    {
        // GameRunning keeps a repeated state update from starting a second search.
        if (house.state == House.State.HiddenObject && !GameRunning())
        {
            StartSearchForNextItem();
        }

        if (house.state == House.State.AlertAnsweringPhone)
        {
            if (_state == State.AskedToSearch || _state == State.Searching)
            {
                // A phone call cancels the running search; resetting to None lets the next
                // HiddenObject update start a new one.
                view.SetAllLocationsInactive();
                view.ClearAskForItem();
                _state = State.None;
            }
        }
    }

    private enum State
    {
        None,
        AskedToSearch,
        Searching
    }
    
    private bool GameRunning()
    {
        return _state == State.AskedToSearch || _state == State.Searching;
    }

    protected virtual void StartSearchForNextItem()
    {
        Debug.Log("[HouseMediator::StartSearchForNextItem] Starting new search");
        // The view is asked for hiddenObjects.currentItem as it stands after this event has been
        // dispatched.
        dispatcher.Dispatch(EventId.HO_SET_NEW_CURRENT_ITEM);
        view.AskForItem(hiddenObjects.currentItem.id, hiddenObjects.currentItem.roomId);
        _state = State.AskedToSearch;
    }

    protected virtual void OnSearchStarted()
    {
        Debug.LogFormat("[HouseMediator::OnSearchStarted] Search started");
        
        // Looks up the location holding the current item by item id and makes it the only
        // touchable one.
        var indexId = _itemMap.First((arg) => arg.Value.id == hiddenObjects.currentItem.id).Key;
        view.SetLocationActive(indexId);
        
        dispatcher.Dispatch(EventId.HO_SEARCH_STARTED);
        _state = State.Searching;
    }

    private void OnLocationTouched(int id)
    {
        Debug.LogFormat("[HouseMediator::OnLocationTouched] Location touched id={0}", id);
        
        // A touch counts only during Searching and only at the location holding the current item.
        if (_state == State.Searching && _itemMap[id] == hiddenObjects.currentItem)
        {
            CurrentItemFound();
        }
    }
    
    protected virtual void CurrentItemFound()
    {
        Debug.LogFormat("[HouseMediator::CurrentItemFound] Item found id={0}", hiddenObjects.currentItem.id);
        dispatcher.Dispatch(EventId.HO_COLLECT_CURRENT_ITEM);
        dispatcher.Dispatch(EventId.HO_ITEM_FOUND);
        view.SetAllLocationsInactive();
        view.ClearAskForItem();

        // If the house has left the hidden-object state, no further search starts here.
        if (house.state == House.State.HiddenObject)
        {
            // currentItems is checked after the collect and found events have been dispatched;
            // when it is empty, the alert starts instead of another search.
            if (hiddenObjects.currentItems.Count > 0)
            {
                StartSearchForNextItem();
            }
            else
            {
                StartAlert();
            }
        }
    }
    
    protected void StartAlert()
    {
        // While a popup is open the alert waits, and each popup status change retries it.
        if (uiState.popupActive)
        {
            dispatcher.AddListener(EventId.UI_POPUP_STATUS_CHANGED, OnPopupStatusChanged);
        }
        else
        {
            house.state = House.State.AlertShouldRingPhone;
            dispatcher.Dispatch(EventId.HOUSE_STATE_UPDATED);
        }
    }
    
    private void OnPopupStatusChanged()
    {
        // Removed before retrying, so StartAlert can re-register without adding a duplicate if the
        // popup is still open.
        dispatcher.RemoveListener(EventId.UI_POPUP_STATUS_CHANGED, OnPopupStatusChanged);
        StartAlert();
    }
}
