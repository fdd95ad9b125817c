/*
 * Makes the first item of the current set the current item, or logs a warning and leaves it
 * unchanged when the set is empty. CollectCurrentItem removes the collected item, so the next call
 * moves on to the following item.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class SetNewCurrentItem : EventCommand
{
    [Inject]
    public HiddenObjects hiddenObjects { get; set; }
    [Inject]
    public UserState userState { get; set; }
    [Inject]
    public ConfigService configService { get; set; }

    public override void Execute()
    {
        Debug.Log("[DrawNewCurrentItem::Execute] Drawing new current item");
        if (hiddenObjects.currentItems.Count == 0)
        {
            Debug.LogWarningFormat("[DrawNewCurrentItem::Execute] Failed to draw new item, no currentItems available");
            return;
        }
        hiddenObjects.currentItem = hiddenObjects.currentItems[0];
    }
}
