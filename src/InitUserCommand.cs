/*
 * Restores the user state from the stored user_state JSON, or creates a fresh user. On a
 * successful parse the saved values are merged into the injected UserState and passed on to the
 * audio service and localization. A parse failure clears the stored entry and falls through to
 * creating a new user.
 */
using LitJson;
using strange.extensions.command.impl;
using UnityEngine;

public class InitUserCommand : EventCommand
{
    [Inject]
    public UserState userState { get; set; }
    [Inject]
    public StorageService storageService { get; set; }
    [Inject]
    public ConfigService config { get; set; }
    [Inject]
    public AudioService audioService { get; set; }
	[Inject]
	public Localization localization { get; set; }

    public override void Execute()
    {

		Debug.Log("[InitUserCommand] Initializing user");
		string userDataString = storageService.Load("user_state");

		Debug.LogFormat("[InitUserCommand] userDataString={0}", userDataString);
		if (!string.IsNullOrEmpty(userDataString))
		{
			try
			{
				var userDataObject = JsonMapper.ToObject<UserState>(userDataString);
				userState.Update(userDataObject);

                audioService.musicActive = userState.musicActive;
                audioService.effectsActive = userState.sfxActive;

                localization.uniformId = userState.uniform;

			}
			catch (System.Exception ex)
			{
				Debug.LogErrorFormat("[InitUserCommand] Failed to parse userState ({0})", ex);
				storageService.Save("user_state", string.Empty);
				// Set to null so the check below creates a new user after a failed parse.
				userDataString = null;
			}
		}
		if (userDataString == null)
		{
			CreateNewUser();
		}
	}

	private void CreateNewUser()
	{
		Debug.Log("[InitUserCommand] Creating new user");
		userState.sessions = 0;
		userState.gameStarts = 0;

        // New users start with video ads and vehicle selection enabled; HandlePickUpPhone checks
        // both flags.
        userState.enableVideoAds = true;
        userState.enableSelectVehicle = true;

		// Saved at once, so the next start finds stored data.
		storageService.Save("user_state", JsonMapper.ToJson(userState));
	}
}
