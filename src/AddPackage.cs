/*
 * Applies the package waiting in the injected Purchase model to the user state. It records the
 * package id, adds each unlocked id the user did not have yet, and queues for unveiling in the
 * House model any of those that are configured rooms. It then appends the package's suggested
 * missions, requests a save and clears the pending package.
 */
using System;
using strange.extensions.command.impl;
using UnityEngine;

public class AddPackage : EventCommand {
	[Inject]
	public Purchase purchase { get; set; }

    [Inject]
    public Configuration configuration { get; set; }

    [Inject]
    public House house { get; set; }

    [Inject]
    public UserState userState { get; set; }

    [Inject]
    public Mission mission { get; set; }

    public override void Execute () {
		if (purchase.packageToAdd == null) {
			Debug.LogErrorFormat ("[AddPackage] No package to add");
			return;
		}
		string packageId = purchase.packageToAdd.id;

		Debug.LogFormat ("[AddPackage] Adding package with id={0}", packageId);

		if (userState.purchases.boughtPackages.Contains (packageId)) {
			Debug.LogWarningFormat ("[AddPackage] User already owns package id={0}", packageId);
		}
		else{
			userState.purchases.boughtPackages.Add (packageId);
		}


		foreach (var unlockedId in purchase.packageToAdd.unlockedIds) {
			if (!userState.purchases.unlockedIds.Contains (unlockedId)) {
				userState.purchases.unlockedIds.Add (unlockedId);

				var isRoom = configuration.hiddenObject.rooms.ContainsKey (unlockedId);

				if (isRoom && !house.roomsToUnveil.Contains (unlockedId))
				{
					house.roomsToUnveil.Add (unlockedId);
				}
			}
		}

        // add new suggested missions
        foreach(var missionId in purchase.packageToAdd.suggestedMissions)
        {
            mission.suggestedSceneIds.Add(missionId);
        }

		dispatcher.Dispatch (EventId.SAVE_USER_STATE);
		// Cleared last, so dispatching again without a new package stops at the null check above.
		purchase.packageToAdd = null;
	}

}
