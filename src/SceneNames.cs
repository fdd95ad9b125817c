/// <summary>
/// Holds scene names as string constants, so a renamed scene needs its value changed here.
/// Front-end scenes carry two-digit prefixes, mission scenes combine a vehicle and an area, and the
/// last constant names the house tutorial.
/// </summary>
public class SceneNames
{
	public const string Init = "01_Init";
	public const string FoxIntro = "02_FoxIntro";
	public const string GameIntro = "03_GameIntro";
	public const string Home = "04_Home";
	public const string House = "05_House";
	public const string Settings = "08_Settings";
	public const string Credits = "09_Credits";
	public const string PERSISTENT_UI = "10_PersistentUI";
	public const string MISSION_TRUCK_COUNTRYSIDE = "Mission_Truck_Countryside";
	public const string MISSION_TRUCK_CITY = "Mission_Truck_City";
	public const string MISSION_TRUCK_FOREST = "Mission_Truck_Forest";
	public const string MISSION_HELI_COUNTRYSIDE = "Mission_Heli_Countryside";
	public const string MISSION_HELI_CITY = "Mission_Heli_City";
	public const string MISSION_BOAT_OCEAN = "Mission_Boat_Ocean";
	public const string TUTORIAL_HOUSE = "Tutorial_House";
}
