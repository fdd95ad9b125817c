/*
 * Deletes every PlayerPrefs entry, writes the change out and quits the application.
 */
using strange.extensions.command.impl;

public class ResetUserCommand : EventCommand
{
	[Inject]
    public StorageService storageService { get; set; }

	public override void Execute()
    {
        UnityEngine.PlayerPrefs.DeleteAll();
        UnityEngine.PlayerPrefs.Save();
		UnityEngine.Application.Quit();
	}
}
