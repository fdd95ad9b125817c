/// <summary>
/// Names the vehicles a mission can use; None means no vehicle was chosen.
/// </summary>
public enum MissionVehicleId
{
	None,
	Truck,
	Helicopter,
	Boat
}
