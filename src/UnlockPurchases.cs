/*
 * Marks configured rooms and mission scenes as unlocked when their ids appear among the user's
 * unlocked ids. It only ever sets these flags to true, never back to false. It must run after the
 * config and the user state have loaded, which is the order StartCommand uses.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class UnlockPurchases : EventCommand
{
    [Inject]
    public UserState userState { get; set; }
    [Inject]
    public Configuration configuration { get; set; }

    public override void Execute()
    {
        Debug.Log("[UnlockPurchases] Unlocking purchases");

        foreach (RoomData roomData in configuration.hiddenObject.rooms.Values)
        {
            if (userState.purchases.unlockedIds.Contains(roomData.id)) {
				Debug.LogFormat("[UnlockPurchases] Unlocking roomId={0}", roomData.id);
				roomData.unlocked = true;
			}
        }

        foreach (Configuration.Mission.MissionScene missionScene in configuration.mission.idMissionSceneMap.Values)
        {
			if (userState.purchases.unlockedIds.Contains(missionScene.id)) {
				Debug.LogFormat("[UnlockPurchases] Unlocking sceneId={0}", missionScene.id);
				missionScene.unlocked = true;
			}
		}
    }
}
