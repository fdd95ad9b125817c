/*
 * Credits the current hidden item to the collection of its room. When that collection then holds
 * every configured item, its upgrade level rises by one, capped at 3, and it is emptied for the
 * next round. The item then leaves the current set, joins the item history trimmed to the
 * configured length, and a save is requested.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class CollectCurrentItem : EventCommand
{
    [Inject]
    public HiddenObjects hiddenObjects { get; set; }
    [Inject]
    public UserState userState { get; set; }
    [Inject]
    public Configuration configuration { get; set; }

    public override void Execute()
    {
        Debug.Log("[CollectCurrentItem::Execute] Collecting current item");
        string collectionId = hiddenObjects.currentItem.roomId;
        userState.AddItemToCollection(hiddenObjects.currentItem.id, collectionId);
        var collection = userState.collections.Find(obj => obj.id == collectionId);
        var collectionItemIds = configuration.hiddenObject.collections[collectionId];
        bool collectionFinished = true;

        foreach (string itemId in collectionItemIds)
        {
            if (!collection.collectedItems.Contains(itemId))
            {
                collectionFinished = false;
                break;
            }
        }

        if (collectionFinished)
        {
            collection.upgradeLevel++;
            // A collection finished at level 3 stays at 3 but is still emptied.
            collection.upgradeLevel = Mathf.Min(collection.upgradeLevel, 3);
            collection.collectedItems.Clear();
            Debug.LogFormat("[CollectCurrentItem::Execute] Upgraded collection id={0} to level={1}", collection.id, collection.upgradeLevel);
        }

        hiddenObjects.currentItems.Remove(hiddenObjects.currentItem);
        hiddenObjects.itemHistory.Add(hiddenObjects.currentItem.id);

        // Drops the oldest entries first: with a length of 2 and a history of a, b, c, a is
        // removed, leaving b and c.
        while (hiddenObjects.itemHistory.Count > 0 && hiddenObjects.itemHistory.Count > configuration.hiddenObject.itemHistoryLength) {
           hiddenObjects.itemHistory.RemoveAt (0);
        }
        dispatcher.Dispatch(EventId.SAVE_USER_STATE);
    }
}
