/// <summary>
/// Holds the Room tag name as a shared string constant.
/// </summary>
public class TagId
{
    public const string ROOM = "Room";
}
