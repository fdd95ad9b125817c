/*
 * Serializes the whole user state to JSON and stores it under user_state, the key that
 * InitUserCommand loads.
 */
using LitJson;
using strange.extensions.command.impl;

public class SaveUserStateCommand : EventCommand
{
    [Inject]
    public UserState userState { get; set; }
    [Inject]
    public StorageService storageService { get; set; }

    public override void Execute()
    {
        storageService.Save("user_state", JsonMapper.ToJson(userState));
    }
}
