/// <summary>
/// A hidden-object location as data: its index in the view, the largest item size it takes and
/// its room.
/// </summary>
public class LocationData {
	public int id;
	public HiddenObjectSizeId size;
	public string roomId;
}
