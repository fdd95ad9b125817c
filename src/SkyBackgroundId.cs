/// <summary>
/// Names the house's sky backgrounds.
/// </summary>
public enum SkyBackgroundId
{
	Blue,
	Yellow,
	Pink
}
