/*
 * Toggles a closable spot between a closed look and an open look that exposes its hidden-object
 * location. It plays an open or close sound on each touch.
 */
using UnityEngine;

public class HiddenObjectLocationContainer : MonoBehaviour
{
    public GameObject closedDecoration;
    public GameObject openDecoration;
    public HiddenObjectLocation hiddenObjectLocation;
    public AudioId audioIdOpen = AudioId.ClosetDoorOpen;
    public AudioId audioIdClose = AudioId.ClosetDoorClose;
    
    public State state { get; private set; }
    
    private void Awake()
    {
        SetState(State.Active);
    }
    
    private void SetState(State newState)
    {
        state = newState;
        closedDecoration.SetActive(state == State.Active);
        openDecoration.SetActive(state == State.Inactive);
        // The location is active in the scene only while the container is open.
        hiddenObjectLocation.gameObject.SetActive(state == State.Inactive);
    }
    
    public void OnTouch()
    {
        if (state == State.Active)
        {
            Singleton.Get<AudioService>().PlayEffect(audioIdOpen);
            SetState(State.Inactive);
        }
        else if (!hiddenObjectLocation.touchIsActive)
        {
            // Closing is refused while the inner location is touch-active as the search target, so
            // the item cannot be shut away mid-search.
            Singleton.Get<AudioService>().PlayEffect(audioIdClose);
            SetState(State.Active);
        }
    }

    public enum State
    {
        None,
        Active,
        Inactive
    }
}
