/// <summary>
/// Constant marker ids for tutorial progress, kept as short fixed strings.
/// </summary>
public class ProgressMarkerId{
	public const string HOUSE_TUTORIAL_FINISHED = "tuth0f";
	public const string ZOOM_OUT_TUTORIAL_FINISHED = "tutz0f";
	public const string TUTORIAL_MISSION_HOUSE_BUTTON = "tutm0h";
}
