/// <summary>
/// Names the regions whose characters look different: Asia for the Asian languages, World for the
/// rest.
/// </summary>
public enum LocalizationRegionId
{
	World,
	Asia
}
