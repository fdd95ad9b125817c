/*
 * Plays the next sound from a list, together with an active Spine animation, when touched. After
 * activeDuration it returns to idle. A touch during playback is ignored. Lock stops any playback
 * and blocks all further touches. OnDestroy stops any looping sound that is still playing.
 */
using System.Collections;
using Spine;
using Spine.Unity;
using UnityEngine;

public class VehicleIdleTouchDecoration : MonoBehaviour
{
    #region Inspector Variables
    
    public AudioId[] sounds;
    public string spineAnimationActiveId;
    public string spineAnimationIdleId;
    public SkeletonAnimation spine;
    public float activeDuration = 3.0f;
    
    #endregion Inspector Variables
    
    #region Internal Variables
    
    private int _currentIndex;

    private enum State
    {
        None,
        Idle,
        Busy,
        Locked
    }

    private State _state;
    
    #endregion Internal Variables
    
    #region Core Methods
    
    private void Awake()
    {
        // Starting at -1 makes the first touch play sounds[0].
        _currentIndex = -1;
        _state = State.Idle;
    }
    
    #endregion Core Methods
    
    #region Public Methods
    
    public void OnTouch()
    {
        // Only Idle accepts a touch, so Busy and Locked ignore it.
        if (_state == State.Idle)
        {
            StartCoroutine(PlayNext());
        }
    }

    public void Lock()
    {
        if (_state != State.Locked)
        {
            // Stops PlayNext before Reset, so Reset can return to idle without a pending
            // coroutine. Locked is then set over Idle and is never left.
            StopAllCoroutines();
            Reset();
            _state = State.Locked;
        }
    }
    
    #endregion Public Methods
    
    #region Private Methods

    private IEnumerator PlayNext()
    {
        _state = State.Busy;
        
        // Cycles in order and wraps around. With 3 sounds, touches play indices 0, 1, 2, 0 and so
        // on.
        _currentIndex = (_currentIndex + 1) % sounds.Length;
        var sound = sounds[_currentIndex];
        
        Singleton.Get<AudioService>().PlayLoop(sound);

        // Loops the active animation until Reset switches to the idle animation.
        spine.state.SetAnimation(0, spineAnimationActiveId, true);
        
        yield return new WaitForSeconds(activeDuration);
        
        Reset();
    }
    
    private void OnDestroy()
    {
        // Stops any playback still running when the object is destroyed.
        StopAllCoroutines();
        Reset();
    }
    
    private void Reset()
    {
        // Acts only when Busy, so it is harmless to call from Idle, from Locked or more than once.
        if (_state == State.Busy)
        {
            Singleton.Get<AudioService>().StopLoop(sounds[_currentIndex]);
        
            spine.state.SetAnimation(0, spineAnimationIdleId, false);

            _state = State.Idle;
        }
    }
    
    #endregion Private Methods
}
