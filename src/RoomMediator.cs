/*
 * Gives each room its state when it registers: Unveil if it waits to be revealed, Unlocked if the
 * configuration or the house unlocks it, and Locked otherwise. When the view reports the unveil
 * finished, the room leaves the unveil list and becomes Unlocked.
 */
using System.Linq;
using UnityEngine;
using strange.extensions.mediation.impl;

public class RoomMediator : EventMediator
{
	[Inject] public RoomView view { get; set; }

	[Inject] public House house { get; set; }

    [Inject] public Configuration configuration { get; set; }

	public override void OnRegister()
    {
        base.OnRegister();

		view.onUnveiled += OnUnveiled;

        RoomView.State state = RoomView.State.Locked;

        string id = view.id;

        if (house.roomsToUnveil.Contains( id )) {
            state = RoomView.State.Unveil;    
        } else if (configuration.hiddenObject.rooms.ContainsKey(id) && configuration.hiddenObject.rooms[id].unlocked || house.extraUnlockedRooms.Contains( id )) {
            state = RoomView.State.Unlocked;
        }

        view.SetState( state );

        Debug.LogFormat("[RoomMediator] Setting up room wiht id={0} and state={1} debug={2}", view.id, state, house.extraUnlockedRooms.Contains( id ));
    }

    public void OnDestroy()
    {
        view.onUnveiled -= OnUnveiled;
    }

	private void OnUnveiled()
    {
        string id = view.id;

        // Removing the id means the next registration treats the room as unlocked instead of
        // unveiling it again.
        if (house.roomsToUnveil.Contains( id )) {
            house.roomsToUnveil.Remove( id );
        }

        view.SetState( RoomView.State.Unlocked );
	}
}
