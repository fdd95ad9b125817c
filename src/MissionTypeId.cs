/// <summary>
/// Names the kinds of mission a mission location runs; None is no mission, also the value before
/// the first mission.
/// </summary>
public enum MissionTypeId
{
	None,
	ExtinguishFire,
	RescueCat,
	BoatFireFighting,
	HeliFireFighting,
	HeliFireFightingTree
}
