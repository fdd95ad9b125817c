/// <summary>
/// Maps truck, helicopter and boat to fixed room ids; any other value, None included, yields an
/// empty string.
/// </summary>
public static class MissionVehicleIdExtensions
{
	public static string GetRoomId(this MissionVehicleId id)
	{
		switch (id)
		{
			case MissionVehicleId.Truck:
				return ("workshop");
			case MissionVehicleId.Helicopter:
				return ("helipad");
			case MissionVehicleId.Boat:
				return ("dock");
		}

		return string.Empty;
	}
}
