/// <summary>
/// What a vehicle button of the vehicle selection shows: its vehicle, and whether choosing it
/// plays a video ad first.
/// </summary>
public class VehicleSelectionButtonData {
	public MissionVehicleId vehicle;
	public bool useAds;
}
