/*
 * Holds the house scene's runtime state: the current hidden item, a phase from State, the music
 * and sky choice, a busy-character count and lists of room ids.
 */
using System.Collections.Generic;

public class House {

	public enum State {
		None = 0,
		HiddenObject = 1,
		AlertShouldRingPhone = 2,
		AlertPhoneIsRinging = 3,
		AlertHandlePickUpPhone = 4,
		AlertAnsweringPhone = 5,
		Alert = 6,
		ReadyForMissionLaunch = 7,
		TransitionToMission = 8,
		TransitionToHome = 9,
		TutorialNonInteractive = 10,
	}

	public HiddenObjects.Item currentHiddenItem;
	public State state;
	public AudioId currentBackgroundMusic = AudioId.MusicHouse01;
	public SkyBackgroundId currentSkyBackground = SkyBackgroundId.Blue;
	public int amountCharactersBusy;

	public List<string> roomsToUnveil = new List<string>();
	public List<string> extraUnlockedRooms = new List<string>();

	/// <summary>
	/// Returns to the hidden-object phase with no busy characters. Rooms, music, sky and the
	/// current item are left as they are.
	/// </summary>
	public void Reset () {
		this.amountCharactersBusy = 0;
		this.state = State.HiddenObject;
	}
}
