/*
 * Groups one room's hidden-object locations and its optional item asker. It passes ask and clear
 * requests down to the asker and relays the asker's onSearchStarted up to the view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HiddenObjectRoomController : MonoBehaviour
{
    public Action onSearchStarted = () => {};
    
    public ItemAskerController itemAsker;
    public List<HiddenObjectLocation> locations;
    
    private void Awake()
    {
        // Inactive children are included, so locations inside closed containers are found too.
        locations = new List<HiddenObjectLocation>(GetComponentsInChildren<HiddenObjectLocation>(true));
    }

    private void OnEnable()
    {
        if (itemAsker != null)
        {
            // Subscribed only while enabled, so a disabled room does not report search starts.
            itemAsker.onSearchStarted += OnSearchStarted;
        }
    }

    private void OnDisable()
    {
        if (itemAsker != null)
        {
            itemAsker.onSearchStarted -= OnSearchStarted;
        }
    }

    public void AskForItem(HiddenObjectItem item)
    {
        Debug.LogFormat("[HiddenObjectRoomController::AskForItem] id={0}", GetComponent<RoomId>().id);
        itemAsker.AskForItem(item);
    }
    
    public void ClearAskForItem()
    {
        // Rooms without an asker are skipped.
        if (itemAsker != null)
        {
            itemAsker.Clear(); 
        }
    }
    
    
    private void OnSearchStarted()
    {
        onSearchStarted();
    }
}
