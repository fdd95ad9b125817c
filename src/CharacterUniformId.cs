/// <summary>
/// Names uniform choices, with implicit values from None at zero to Uniform3 at three.
/// </summary>
public enum CharacterUniformId
{
	None,
	Uniform1,
	Uniform2,
	Uniform3
}
