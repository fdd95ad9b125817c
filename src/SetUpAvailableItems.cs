/*
 * Rebuilds the available item list from the configuration, keeping only items whose room exists
 * and is unlocked. It should run after UnlockPurchases has flagged purchased rooms, or the items
 * of those rooms are left out.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class SetUpAvailableItems : EventCommand
{
    [Inject]
    public HiddenObjects hiddenObjects { get; set; }
    [Inject]
    public Configuration configuration { get; set; }

    public override void Execute()
    {
        Debug.Log("[SetupAvailableItems::Execute] Setting up available items ...");
        var items = configuration.hiddenObject.items;
        var rooms = configuration.hiddenObject.rooms;
        hiddenObjects.availableItems.Clear();
        foreach (var item in items.Values)
        {
            if (rooms.ContainsKey(item.roomId) && rooms[item.roomId].unlocked)
            {
                hiddenObjects.availableItems.Add(item);
            }
        }
        Debug.LogFormat("[SetupAvailableItems::Execute] Added {0} items", hiddenObjects.availableItems.Count);
    }
}
