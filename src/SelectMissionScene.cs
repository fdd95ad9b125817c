/*
 * Chooses the next mission scene and stores it in the Mission model. Valid scenes are the unlocked
 * ones when no vehicle is requested, or every scene of the requested vehicle, locked or not.
 * Scenes not played recently are preferred, and when no vehicle is requested a pending suggested
 * mission overrides the random pick.
 */
using System.Linq;
using System.Collections.Generic;
using DorteTro.Shared.Extensions;
using strange.extensions.command.impl;
using UnityEngine;

public class SelectMissionScene : EventCommand
{
    [Inject]
	public House house { get; set; }

    [Inject]
    public Mission mission { get; set; }

    [Inject]
    public UserState userState { get; set; }

    [Inject]
    public Configuration configuration { get; set; }

    public override void Execute()
    {
		// && binds tighter than ||, so the filter reads as either unlocked with no vehicle
		// requested, or vehicle requested and matching.
		List<string> validSceneIds = configuration.mission.idMissionSceneMap.Keys.ToList().FindAll(obj => configuration.mission.idMissionSceneMap[obj].unlocked && mission.nextVehicle == MissionVehicleId.None || mission.nextVehicle != MissionVehicleId.None && configuration.mission.idMissionSceneMap[obj].vehicle == mission.nextVehicle);
		if (validSceneIds.Count == 0)
		{
			Debug.LogError ("[SelectMissionScene] Unable to select scene. No matching unlocked or vehicle scenes available.");
			return;
		}

		List<string> candidates = validSceneIds.FindAll(obj => !mission.recentSceneIds.Contains(obj));
		if (candidates.Count == 0) {
			// Once every valid scene is recent, the history restarts so the rotation begins again.
			mission.recentSceneIds.Clear ();
			candidates = validSceneIds;
		}
		candidates.Shuffle ();

		string newMissionSceneId = candidates [0];
        Debug.LogWarning("suggested mission count: " + mission.suggestedSceneIds.Count);
        if(mission.nextVehicle == MissionVehicleId.None && mission.suggestedSceneIds.Count > 0)
        {
            Debug.LogWarning("use suggested mission: " + mission.suggestedSceneIds[0]);
            newMissionSceneId = mission.suggestedSceneIds[0];
            mission.suggestedSceneIds.RemoveAt(0);
        }
        Debug.LogWarning("suggested mission count after: " + mission.suggestedSceneIds.Count);

		mission.selectedScene = configuration.mission.idMissionSceneMap [newMissionSceneId];
		mission.recentSceneIds.Add (newMissionSceneId);
		Debug.LogFormat("[SelectMissionScene::Execute] Selected mission with id={0} scene={1}", mission.selectedScene.id, mission.selectedScene.name);

		// A vehicle request is used for one selection only.
		mission.nextVehicle = MissionVehicleId.None;
    }
}
