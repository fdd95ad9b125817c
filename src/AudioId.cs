/// <summary>
/// Gives each sound effect and music track a fixed number, grouped by hundreds; a member with no
/// explicit value takes the previous member's value plus one.
/// </summary>
public enum AudioId
{
	/// <summary>
	/// Zero is also the default value of any unset AudioId variable or field.
	/// </summary>
	None = 0,
	
	MusicHouse01 = 50,
	MusicHouse02 = 51,
	MusicHouse03 = 52,
	MusicMission01 =  60,
	
	UIButtonClickedStandard = 100,
	UICollectionSuccess = 110,
	UICollectionComplete = 120,
	UITransitionIn = 130,
	/// <summary>
	/// No explicit value, so this becomes 131, one above UITransitionIn.
	/// </summary>
	UITransitionOut,
	
	ClosetDoorOpen = 200,
	ClosetDoorClose,
	KitchenClosetDoorOpen = 205,
	KitchenClosetDoorClose,
	FridgeDoorOpen = 210,
	FridgeDoorClose,
	OvenDoorOpen = 220,
	OvenDoorClose,
	LockerDoorOpen = 230,
	LockerDoorClose,
	
	LightOn = 300,
	LightOff,
	
	ToiletFlushing = 320,
	ShowerOn = 350,
	
	ChangeRadioStation = 400,

	StaffTickle = 430,
	StaffGettingAttention = 450,
	StaffAskForItem = 500,
	
	BossScreaming = 510,
	BossAnsweringPhone = 520,
	
	TelephoneRings = 600,
	TelephonePickUp,
	TelephonePutDown,
	
	StationAlert = 700,
	StaffSlidesDown = 710,
	
	TruckDoorOpen = 1000,
	TruckDoorClose,
	TruckDriving,
	TruckAccelerate,
	/// <summary>
	/// This counts on from 1000 to become 1004, leaving 1005 unused before 1006.
	/// </summary>
	TruckAlarm,
	
	TruckAlarmSilly = 1006,
	TruckAlarmEU,
	
	TruckPuddleWet = 1020,
	TruckTrunkDoorOpen = 1030,
	TruckTrunkDoorClose,
	
	TruckLifting = 1050,
	
	HelicopterTakeOff = 1500,
	HelicopterAccelerate = 1510,
	HelicopterAlarm = 1520,
	HelicopterAlarmEU,
	
	BoatAlarm = 1700,
	BoatAlarmUS,
	/// <summary>
	/// BoatAlarmUS and BoatAlarmEU count on to 1701 and 1702.
	/// </summary>
	BoatAlarmEU,
	BoatDriveFast = 1710,
	
	FireBurning = 2000,
	FireBurningStart = 2010,
	WaterHoseSpraying = 2020,
	CatMewing = 2030,
	/// <summary>
	/// This becomes 2031.
	/// </summary>
	CatJumping,
	
	Break = 2040,
	
	KidsCheer = 2050,
	
	PrankPlaceFartPillow = 2060,
	PrankTriggerFartPillow = 2070,
	PrankPlaceMouse = 2080,
	PrankTriggerMouse = 2090,
	PrankPlaceRubberDuck = 2100,
	PrankTriggerRubberDuck = 2110,
}
