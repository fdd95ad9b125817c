/*
 * Runs a scripted two-item tutorial on top of HiddenObjectMediator. InitializeGame offers items
 * only from the first room, then passes both rooms to the view and picks the first item placed in
 * each room, with the first room's item first. Finding the first item advances the search and
 * waits for a popup status change before the ask-hint timer starts; any later find clears the
 * hints and starts the alert. Clearing stops all of the view's coroutines, so it must come before
 * a new hint timer starts, not after.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using static HiddenObjects;

public class TutorialHiddenObjectMediator : HiddenObjectMediator
{
    const string INITIAL_ROOM_ID = "workshop";
    const string SECOND_ROOM_ID = "controlroom";
    const float ITEM_ASK_HINT_DURATION = 2f;
    const float ITEM_FIND_HINT_DURATION = 5f;

    [Inject]
    public virtual TutorialHiddenObjectView tutorialHiddenObjectView { get; set; }

    public override HiddenObjectView hiddenObjectView { get; set; }
    protected override HiddenObjectView view { get { return tutorialHiddenObjectView; } }

    /// <summary>
    /// Counts the items found so far: 0 means the first item is being sought and 1 means the
    /// second.
    /// </summary>
    int _amountItemsFound = 0;

    protected override void InitializeGame()
    {
        var rooms = new Dictionary<string, RoomData>();
        rooms[INITIAL_ROOM_ID] = configuration.hiddenObject.rooms[INITIAL_ROOM_ID];
        // At this point rooms holds only the first room, so availableItems gets only unlocked
        // first-room items before the new item set event is dispatched.
        SetUpItems(rooms);
        hiddenObjects.itemHistory.Clear();
        dispatcher.Dispatch(EventId.HO_INITIALIZE_NEW_ITEM_SET);
        // The second room is added after the dispatch, so the view sets up both rooms without
        // widening the available items.
        rooms[SECOND_ROOM_ID] = configuration.hiddenObject.rooms[SECOND_ROOM_ID];

        view.SetUpRooms(rooms);
        InitializeHiddenObjects();

        var locations = view.GetLocations();
        var locationItemsMap = new Dictionary<string, List<string>>();
        locationItemsMap[INITIAL_ROOM_ID] = new List<string>();
        locationItemsMap[SECOND_ROOM_ID] = new List<string>();
        foreach(var entry in _itemMap) {
            // Each _itemMap key is a location id, and every key is expected to match a location in
            // one of the two rooms.
            var location = locations.FindAll(obj => obj.id == entry.Key)[0];
            locationItemsMap[location.roomId].Add(entry.Value.id);
        }
        Debug.LogFormat("[TutorialHiddenObjectMediator::InitializeGame] locationItemsMap[INITIAL_ROOM_ID]={0}, locationItemsMap[SECOND_ROOM_ID]={1}", locationItemsMap[INITIAL_ROOM_ID].Count, locationItemsMap[SECOND_ROOM_ID].Count);
 
        // If either room ended up with no placed item, the tutorial cannot pick its two items, and
        // the current items are left untouched.
        if (locationItemsMap[INITIAL_ROOM_ID].Count == 0 || locationItemsMap[SECOND_ROOM_ID].Count == 0) {
            Debug.LogError("[TutorialHiddenObjectMediator::InitializeGame] Failed to set up tutorial hidden object game");
            return;
        }
        hiddenObjects.currentItems.Clear();
        hiddenObjects.currentItems.Add(configuration.hiddenObject.items[locationItemsMap[INITIAL_ROOM_ID][0]]);
        hiddenObjects.currentItems.Add(configuration.hiddenObject.items[locationItemsMap[SECOND_ROOM_ID][0]]);
        hiddenObjects.currentItem = hiddenObjects.currentItems[0];
    }

    void SetUpItems(Dictionary<string, RoomData> rooms)
    {
        var items = configuration.hiddenObject.items;
        hiddenObjects.availableItems.Clear();
        foreach (var item in items.Values) {
            if (rooms.ContainsKey(item.roomId) && rooms[item.roomId].unlocked) {
                hiddenObjects.availableItems.Add(item);
            }
        }
    }

    protected override void CurrentItemFound()
    {
        tutorialHiddenObjectView.ClearAllHints();
        tutorialHiddenObjectView.ClearAllTimers();
        _amountItemsFound++;
        dispatcher.Dispatch(EventId.HO_COLLECT_CURRENT_ITEM);
        dispatcher.Dispatch(EventId.HO_ITEM_FOUND);
        view.SetAllLocationsInactive();
        view.ClearAskForItem();

        // Here the count is already 1, so StartSearchForNextItem skips its own ask-hint timer and
        // the timer starts in OnPopupClose instead.
        if (_amountItemsFound == 1) {
            StartSearchForNextItem();
            dispatcher.AddListener(EventId.UI_POPUP_STATUS_CHANGED,OnPopupClose);
        } else {
            ClearHints();
            StartAlert();
        }
    }

    protected override void StartSearchForNextItem()
    {
        base.StartSearchForNextItem();
        if (_amountItemsFound == 0) {
            StartItemAskHintTimer();
        }
    }

    void StartItemAskHintTimer()
    {
        Debug.LogFormat("[TutorialHiddenObjectMediator] Initializing item ask hint delay={0}", ITEM_ASK_HINT_DURATION);
        ClearHints();
        tutorialHiddenObjectView.StartAskerHintTimer(ITEM_ASK_HINT_DURATION, tutorialHiddenObjectView.ShowAskerHint);
    }

    void OnPopupClose()
    {
        // The listener removes itself first, so later popup status changes do not restart the
        // timer.
        dispatcher.RemoveListener(EventId.UI_POPUP_STATUS_CHANGED, OnPopupClose);
        StartItemAskHintTimer();
    }

    protected override void OnSearchStarted()
    {
        base.OnSearchStarted();

        Debug.LogFormat("[TutorialHiddenObjectMediator] Initializing item find hint delay={0}", ITEM_FIND_HINT_DURATION);
        // The matching key is the location id that ShowFindHint needs; First throws if the current
        // item has no placed location.
        var itemMapPair = _itemMap.First((KeyValuePair<int,HiddenObjects.Item> arg) => arg.Value.id == hiddenObjects.currentItem.id);
        ClearHints();
        tutorialHiddenObjectView.StartTimer(ITEM_FIND_HINT_DURATION, () => {
            tutorialHiddenObjectView.ShowFindHint(itemMapPair.Key);
        });
        // The second item comes from the second room, so camera input is unlocked and the swipe
        // hint shown only for it.
        if (_amountItemsFound == 1) {
            tutorialHiddenObjectView.SetCameraInput(true);
            tutorialHiddenObjectView.ShowSwipingHint();
        }
    }

    void ClearHints()
    {
        tutorialHiddenObjectView.ClearAllHints();
        tutorialHiddenObjectView.ClearAllTimers();
    }
}
