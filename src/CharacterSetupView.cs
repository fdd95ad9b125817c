/*
 * A house staff character belonging to the room roomId. Its mediator looks up the room's
 * character skin and the player's uniform and helmet, and SetSkin dresses the figure with them.
 */
using strange.extensions.mediation.impl;

public class CharacterSetupView : View
{
	public string roomId;
	public CharacterSpineController spineCharacterController;

	public void SetSkin(CharacterSkinData skinData)
	{
		spineCharacterController.SetSkin(skinData);
	}
}
