/// <summary>
/// Holds the player's region and uniform, defaulting to Uniform1.
/// </summary>
public class Localization {

	public LocalizationRegionId regionId;
	public CharacterUniformId uniformId = CharacterUniformId.Uniform1;

	
}
