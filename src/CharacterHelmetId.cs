/// <summary>
/// Names helmet choices, with implicit values from None at zero to Gold at four.
/// </summary>
public enum CharacterHelmetId
{
	None,
	Default,
	Bronze,
	Silver,
	Gold
}
