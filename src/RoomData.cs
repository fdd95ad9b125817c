/*
 * One room of the house from the rooms configuration: its id, whether it is open from the start
 * (UnlockPurchases opens bought ones) and the skin of the staff character who works there.
 */
using LitJson;

public class RoomData {
	public string id;
	public bool unlocked;
	public string characterSkin;

	public static RoomData FromJson (JsonData data) {
		RoomData room = new RoomData();
		room.id = (string) data["id"];
		room.unlocked = (bool) data["unlocked"];
		room.characterSkin = (string) data["characterSkin"];

		return room;
	}
}
