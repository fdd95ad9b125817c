/*
 * Shows or hides three groups of scene objects by room state, and raises onUnveiled only while the
 * room is in Unveil.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

[RequireComponent( typeof( RoomId ) )]
public class RoomView : View
{
    public enum State {
        None,
        Locked,
        Unveil,
        Unlocked,
    }
    
    public GameObject[] lockedItems;
    public GameObject[] lockingItems;
    public GameObject[] unveilItems;

    public event System.Action onUnveiled = delegate {  };
    
    private State _state;

    public string id { get { return GetComponent<RoomId>().id; } }

    public void SetState( State state )
    {
        // lockedItems show in Unlocked and Unveil, unveilItems only in Unveil, lockingItems only
        // in Locked; None hides all three groups.
        foreach( var item in lockedItems ) {
            Debug.Log("roomid: " + id);
            item.gameObject.SetActive( state == State.Unlocked || state == State.Unveil );
        }

        foreach( var item in unveilItems ) {
            item.gameObject.SetActive( state == State.Unveil );
        }

        foreach( var item in lockingItems ) {
            item.gameObject.SetActive( state == State.Locked );
        }

        _state = state;
    }

    public void OnUnveiled()
    {
        // Once RoomMediator has switched the room to Unlocked, further calls do nothing.
        if (_state == State.Unveil) {
            onUnveiled();
        }
    }
}
