/*
 * Draws a new set of current hidden items without replacement, weighted by collection upgrade
 * level. Items in the recent history are left out unless that would leave none, in which case all
 * available items are used. Each item's weight is the draw probability for its room's upgrade
 * level, clamped to the last entry of the list.
 */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

public class InitializeNewItemSet : EventCommand
{
    [Inject]
    public HiddenObjects hiddenObjects { get; set; }
    [Inject]
    public UserState userState { get; set; }
    [Inject]
    public Configuration configuration { get; set; }

    public override void Execute()
    {
        Debug.Log("[InitializeNewItemSet::Execute] Initializing new item set");
        hiddenObjects.currentItems.Clear();
        var availableItems = new List<HiddenObjects.Item>(hiddenObjects.availableItems.FindAll(obj => !hiddenObjects.itemHistory.Contains(obj.id)));
		if (availableItems.Count == 0) {
			Debug.LogError ("[InitializeNewItemSet::Execute] Failed to filter items with history. Using all items instead.");
			availableItems = new List<HiddenObjects.Item> (hiddenObjects.availableItems);
		}
        var drawProbabilities = configuration.hiddenObject.drawProbabilities;
        int probabilityMax = 0;
        List<int> prefixSumArray = new List<int>();
        List<int> probabilityArray = new List<int>();
        foreach (var availableItem in availableItems)
        {
            int collectionUpgradeLevel = userState.GetCollectionUpgradeLevel(availableItem.roomId);
            collectionUpgradeLevel = Math.Min(collectionUpgradeLevel, drawProbabilities.Count - 1);
            int currentProbability = drawProbabilities[collectionUpgradeLevel];
            probabilityArray.Add(currentProbability);
            probabilityMax += currentProbability;
            prefixSumArray.Add(probabilityMax);
        }
        // Random.Range with ints excludes the maximum, so the count runs from the minimum up to
        // the maximum minus one.
        int itemSetCount = UnityEngine.Random.Range(configuration.hiddenObject.amountItemsSpawnMin, configuration.hiddenObject.amountItemsSpawnMax);
        var rnd = new System.Random();
        for (int i = 0; i < itemSetCount && availableItems.Count > 0; i++)
        {
            int randomNumber = rnd.Next(probabilityMax);
            // Picks the first running total above the roll: with weights 3, 1 and 2 the totals are
            // 3, 4 and 6, so rolls 0 to 2 pick the first item, 3 picks the second and 4 to 5 pick
            // the third.
            int index = prefixSumArray.FindIndex(obj => obj > randomNumber);
            hiddenObjects.currentItems.Add(availableItems[index]);
            probabilityMax -= probabilityArray[index];
            // Totals after the drawn item shrink by its weight, so they stay running sums of the
            // remaining weights.
            for (int j = index + 1; j < prefixSumArray.Count; j++) prefixSumArray[j] -= probabilityArray[index];
            availableItems.RemoveAt(index);
            prefixSumArray.RemoveAt(index);
            probabilityArray.RemoveAt(index);
        }
    }
}
