/*
 * Keeps the staff character's look in sync with configuration and user progress. On registration
 * and on every HOUSE_UPDATE_STAFF_SKIN event it builds a skin from the room's configured
 * character, the localization's uniform and a helmet from the user's collections, then passes it
 * to the view.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;


public class CharacterSetupMediator : EventMediator
{
	[Inject] public CharacterSetupView view {get;set;}
	[Inject] public ConfigService configurationService {get;set;}
    [Inject] public UserState userState { get; set; }
    [Inject] public Localization localization {get;set;}

    public override void OnRegister()
	{
        base.OnRegister();
        dispatcher.AddListener(EventId.HOUSE_UPDATE_STAFF_SKIN, OnUpdateSkin);

        SetSkin();
    }
	/// <summary>
	/// Removes the listener so a destroyed mediator receives no further skin updates.
	/// </summary>
	private void OnDestroy()
	{
        dispatcher.RemoveListener(EventId.HOUSE_UPDATE_STAFF_SKIN, OnUpdateSkin);
    }

    private void OnUpdateSkin(IEvent payload)
    {
        SetSkin();
    }

	private void SetSkin()
	{
		var rooms = configurationService.GetRooms();
		if (rooms.ContainsKey(view.roomId))
		{
			string skinId = rooms[view.roomId].characterSkin;

            // The helmet is taken from the collection only when exactly one entry matches the room
            // id; zero or several matches keep the default helmet.
            var collections = userState.collections.FindAll(obj => obj.id == view.roomId);
            var helmetId = CharacterHelmetId.Default;
            if (collections.Count == 1)
            {
                helmetId = collections[0].GetHelmetId();
            }
            
			view.SetSkin(new CharacterSkinData() { character = skinId, uniform = localization.uniformId, helmet = helmetId});
			Debug.LogFormat("[CharacterSetupMediator::SetSkin] Setting skinId={0}/helmetId={2} for roomId={1}", skinId, view.roomId, helmetId);
		}
		else
		{
			Debug.LogErrorFormat("[CharacterSetupMediator::SetSkin] Failed to setup character skin for roomId={0}", view.roomId);
		}
	}
}
