/*
 * Opens and closes a truck door with Spine animations on touch, playing a matching sound. The door
 * starts shut. While a roll-up or roll-down is in progress, further touches are ignored.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;

public class TruckDoorDecoration : MonoBehaviour
{
    #region Inspector Variables
    
    public SkeletonAnimation spine;
    
    #endregion Inspector Variables
    
    #region Internal Variables
    
    private enum State
    {
        None,
        Closing,
        Closed,
        Opening,
        Open
    }

    private State _state;
    
    #endregion Internal Variables
    
    #region Core Methods
    
    private void Start()
    {
        spine.state.SetAnimation(0, "shut", false);
        _state = State.Closed;
    }
    
    #endregion Core Methods
    
    #region Public Methods
    
    public void OnTouched()
    {
        // Only the settled states accept a touch, so touches during Opening or Closing are
        // dropped.
        if (_state == State.Open || _state == State.Closed)
        {
            StartCoroutine(ChangeState());
        }
    }
    
    private IEnumerator ChangeState()
    {
        // From Closed this gives Opening, which plays "roll-up" and the open sound. From Open it
        // gives Closing, which plays "roll-down" and the close sound.
        _state = _state != State.Open ? State.Opening : State.Closing;
        
        string animationId = _state != State.Opening ? "roll-down" : "roll-up";
        spine.state.SetAnimation(0, animationId, false);
        
        Singleton.Get<AudioService>().PlayEffect(_state != State.Opening ?  AudioId.TruckDoorClose : AudioId.TruckDoorOpen);
        
        // The door becomes touchable again after a fixed half second, whatever the animation's
        // length.
        yield return new WaitForSeconds(0.5f);

        _state = _state != State.Opening ? State.Closed : State.Open;
    }

    #endregion Public Methods
}
