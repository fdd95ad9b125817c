/*
 * Holds mission selection state: the last type, recent locations and scenes, suggested scenes, the
 * selected scene, the last cat skin and the next vehicle.
 */
using System.Linq;
using System.Collections.Generic;

public class Mission {

	public MissionTypeId lastMissionType;

	/// <summary>
	/// Builds a new list on every read, so adding to it never changes recentLocations.
	/// </summary>
	public List<string> recentLocationIds { get {
		return this.recentLocations.Select(arg => arg.id).ToList();
	} }
	public List<MissionLocationData> recentLocations = new List<MissionLocationData>();
	public List<string> recentSceneIds = new List<string>();
	public List<string> suggestedSceneIds = new List<string>();

	public Configuration.Mission.MissionScene selectedScene = new Configuration.Mission.MissionScene();

	public string lastRescuedCatSkinId;

	public MissionVehicleId nextVehicle;

}
