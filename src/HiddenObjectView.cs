/*
 * Builds the list of hidden-object locations from every unlocked room tagged Room, numbering them
 * so that a location's id equals its index. It exposes index-based calls to place items, to ask
 * for an item through a room and to switch touch triggers. Location touches and the rooms' search
 * starts are relayed to the mediator through onLocationTouched and onSearchStarted. SetUpRooms
 * must run before the other calls, and running it again resets and unhooks what the previous call
 * set up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.mediation.impl;
using UnityEngine;

public class HiddenObjectView : View
{
    public Action<int> onLocationTouched = (id) => {};
    public Action onSearchStarted = () => {};

    public Dictionary<string, HiddenObjectRoomController> idRoomMap = new Dictionary<string, HiddenObjectRoomController>();
    public List<HiddenObjectLocation> locations = new List<HiddenObjectLocation>();
    
    public void SetUpRooms(Dictionary<string, RoomData> roomData)
    {
        Debug.Log("[HiddenObjectView::SetUpRooms] Setting up rooms");

        // Old locations are reset and unhooked first so repeated setup does not double the event
        // handlers.
        ClearLocations();
        ClearRooms();
        
        var gameObjects = GameObject.FindGameObjectsWithTag("Room");
        // Ids run across rooms: rooms with 3 and 2 locations get ids 0–2 and 3–4, matching their
        // indices in locations.
        var id = 0;
        var logString = "[HiddenObjectView::GetRooms] Rooms added: ";
        var separator = string.Empty;
        
        foreach (var go in gameObjects)
        {
            var roomController = go.GetComponent<HiddenObjectRoomController>();
            var roomId = go.GetComponent<RoomId>().id;
            
            if (RoomIsUnlocked(roomData, roomId))
            {
                roomController.onSearchStarted += OnSearchStarted;
                foreach (var loc in roomController.locations)
                {
                    locations.Add(loc);
                    loc.id = id;
                    loc.roomId = roomId;
                    loc.onLocationTouched += OnLocationTouched;
                    id++;
                }
                
                idRoomMap[roomId] = roomController;
                logString += separator + roomId;
                separator = ", ";
            }
        }
        
        Debug.Log(logString);
    }

    private static bool RoomIsUnlocked(Dictionary<string, RoomData> roomData, string id)
    {
        // A room missing from the configuration counts as locked.
        return roomData.ContainsKey(id) && roomData[id].unlocked;
    }

    private void ClearLocations()
    {
        ResetLocations();
        
        foreach (var location in locations)
        {
            location.onLocationTouched -= OnLocationTouched;
        }
        
        locations.Clear();
    }
    
    public void ResetLocations()
    {
        foreach (var location in locations)
        {
            location.Reset();
        }
    }

    public List<LocationData> GetLocations()
    {
        return locations.Select((obj) => obj.ToData()).ToList();
    }

    private void ClearRooms()
    {
        foreach (var controller in idRoomMap.Values)
        {
            controller.onSearchStarted -= OnSearchStarted;
        }
        
        idRoomMap.Clear();
    }

    public void SetItem(int locationId, string itemId)
    {
        // locationId is used as an index into locations, which works because SetUpRooms made ids
        // and indices equal.
        locations[locationId].SetItem(CreateItem(itemId));
    }

    private static HiddenObjectItem CreateItem(string itemId)
    {
        // Loads the prefab from Prefabs/Items/<itemId> and returns the item component of a fresh
        // instance.
        var prefab = Resources.Load(HiddenObjectItem.GetResourcePath(itemId));
        var itemGo = Instantiate(prefab) as GameObject;
        return itemGo.GetComponent<HiddenObjectItem>();
    }

    public void AskForItem(string itemId, string roomId)
    {
        // The room must be unlocked, since only unlocked rooms are in idRoomMap.
        idRoomMap[roomId].AskForItem(CreateItem(itemId));
    }
    
    public void ClearAskForItem()
    {
        foreach (var controller in idRoomMap.Values)
        {
            controller.ClearAskForItem();
        }
    }

    public void SetLocationActive(int locationIndex)
    {
        // An out-of-range index is logged, and the loop below then leaves every location inactive.
        if (locationIndex >= locations.Count)
        {
            Debug.LogWarningFormat(
                "[HiddenObjectView::SetLocationActive] Index out of range {0} >= {1}",
                locationIndex,
                locations.Count
            );
        }

        for (var i = 0; i < locations.Count; i++)
        {
            locations[i].SetTouchActive(i == locationIndex);
        }
    }

    public void SetAllLocationsInactive()
    {
        foreach (var location in locations)
        {
            location.SetTouchActive(false);
        }
    }

    public void OnLocationTouched(int id)
    {
        onLocationTouched(id);
    }

    public void OnSearchStarted()
    {
        onSearchStarted();
    }
}
