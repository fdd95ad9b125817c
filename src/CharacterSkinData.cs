/// <summary>
/// Plain mutable data holder with public fields, no constructor and no validation.
/// </summary>
public class CharacterSkinData {
    public string character;
    public CharacterUniformId uniform;
    public CharacterHelmetId helmet;
    public LocalizationRegionId region;
}
