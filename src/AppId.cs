/// <summary>
/// Names each app by an implicit value from zero in declaration order, so inserting a member
/// renumbers every member after it.
/// </summary>
public enum AppId
{
	None,
	AnimalDoctor,
	Chomp,
	Dinotrux,
	DreamworksFriends,
	HatMonkey,
	LittleBuilders,
	LittleFarmers,
	LittleFoxMusicBox,
	LittleFriendsPopstars,
	LittleKitten,
	LittleKittenAdventure,
	LucyPogo,
	MovieCreator,
	NightyNight,
	NighyNightCircus,
	NightyNightForrest,
	Orchard,
	PettingZoo,
	PonyStyleBox,
	RhinoHero,
	ShakeTheTree,
	Unicorn,

	LittleFireStation,
	LittleHospital,
	LittlePolicestation,
	LittleFoxTrain,
}
