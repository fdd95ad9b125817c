/*
 * Drives the cat in the rescue mission with a small state machine. SetIdleState picks one of three
 * looping idle coroutines, and each loop keeps running only while the private _state still matches
 * the value it started with, so writing a new _state ends the old loop at its next wake-up. If the
 * object is inactive, the requested idle is stored and applied from OnEnable. Rescue builds one
 * DOTween sequence that turns the cat, plays particles and a sound, jumps it to jumpToPosition and
 * then calls the caller back. All animation changes go through CatSpineController.SetState.
 */
using System;
using System.Collections;
using DG.Tweening;
using DorteTro.Shared.Extensions;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// Responsible for controlling the cat in the cat rescue mission.
/// Handles all idle states and the rescue animation.
/// </summary>
public class CatController : MonoBehaviour
{
	/// <summary>
    /// The different idle states that can be triggered externally.
    /// </summary>
    public enum IdleState
    {
	    None, Normal, Scared, Move
    }

    /// <summary>
    /// The internal idle states.
    /// </summary>
    private enum State
    {
        None,
        ScaredIdle,
        Idle,
        Rescue,
        MoveIdle,
    }

    /// <summary>
    /// Speed handed to AnimationUtils.GetDuration for idle walks; the rescue jump passes five times
    /// this value (10) instead.
    /// </summary>
    private const float WALKING_SPEED = 2f; // m/s

    public CatSpineController spineController;
    public GameObject container;
    
    public ParticleSystem leaf_jump_feedback_particles;

    public CharacterMovementPosition jumpToPosition;
    public CharacterMovementPosition[] idlePositions;

    /// <summary>
    /// The idle coroutines poll this on every loop and stop once it no longer matches their own
    /// state; Rescue ends a running loop this way.
    /// </summary>
    private State _state;
    /// <summary>
    /// Idle request stored while the object was inactive, for OnEnable to apply.
    /// </summary>
    private IdleState _targetIdleState;
    /// <summary>
    /// Last applied idle state; OnEnable compares it with _targetIdleState to tell whether a stored
    /// request is still pending.
    /// </summary>
    private IdleState _idleState;
    /// <summary>
    /// The running idle walk, which Rescue kills before its jump.
    /// </summary>
    private Sequence _movementSequence;

    private void OnEnable()
    {
        // Coroutines cannot be started on an inactive GameObject, so a request made while inactive
        // is applied here once the object is enabled.
        if (_idleState != _targetIdleState)
        {
            ActivateIdleState(_targetIdleState);
        }
    }

    /// <summary>
    /// Sets the cat's skin for this mission.
    /// </summary>
    /// <param name="skinId">The name of the cat skin.</param>
    public void SetSkin(string skinId)
    {
        spineController.SetSkin(skinId);
    }
    
    /// <summary>
    /// Sets the specified idle state for the cat controller.
    /// </summary>
    /// <param name="newState">The new idle state.</param>
    public void SetIdleState(IdleState newState)
    {
        // An inactive cat only records the request, because StartCoroutine needs an active object;
        // OnEnable applies it later.
        if (isActiveAndEnabled)
        {
            ActivateIdleState(newState);
        }
        else
        {
            _targetIdleState = newState;
        }
    }
    
    /// <summary>
    /// Sets the specified idle state after enabling the object.
    /// </summary>
    /// <param name="newState">The new state.</param>
    private void ActivateIdleState(IdleState newState)
    {
        // A running loop stops here; every case other than None starts a fresh coroutine loop.
        StopAllCoroutines();
        switch (newState)
        {
            case IdleState.None:
                _state = State.None;
                break;
            
            case IdleState.Normal:
                StartIdle();
                break;
            
            case IdleState.Scared:
                StartScaredIdle();
                break;
            
            case IdleState.Move:
                StartMoveIdle();
                break;
        }

        _idleState = _targetIdleState = newState;
    }

    /// <summary>
    /// Rescues the cat, with a jump to the specified position.
    /// </summary>
    public void Rescue(Action onFinished)
    {
        // Setting Rescue makes any running idle loop exit at its next check instead of overriding
        // the jump animation.
        _state = State.Rescue;
        _movementSequence.Kill();
        
        // Steps run strictly in order: set the jump pose facing the target, wait 0.5 s, play the
        // particles and the sound, jump, switch to StandBlink, and only then call onFinished.
        var rescueSequence = DOTween.Sequence();
        
        var currentPosition = container.transform.position;
        var endPosition = jumpToPosition.transform.position;

        // Set jump direction
        rescueSequence.AppendCallback(GetSetSpineStateCallback(CatSpineController.State.Jump, 
            GetDirection(currentPosition.x, endPosition.x)));
        
        // Wait a bit before jumping
        rescueSequence.AppendInterval(0.5f);
        
        // Play jump feedback particles
        rescueSequence.AppendCallback(CatJumpLeafParticleFeedback());
        rescueSequence.AppendCallback(() =>
        {
			Singleton.Get<AudioService>().PlayEffect(AudioId.CatJumping);
        });

        // Jump to paw
        rescueSequence.Append(container.transform.DOJump(endPosition,  3.0f, 1,
            AnimationUtils.GetDuration(currentPosition.x, endPosition.x, WALKING_SPEED * 5, 0.2f))
            .SetEase(Ease.Linear));
        
        rescueSequence.AppendCallback(() =>
        {
            spineController.SetState(CatSpineController.State.StandBlink);
        });
        
        rescueSequence.AppendCallback(() =>
        {
            // The callback must be non-null; it runs only after the jump tween has completed.
            onFinished.Invoke();
        });

        rescueSequence.Play();
    }

    /// <summary>
    /// Sets the cat to its corresponding idle state.
    /// </summary>
    public void StartScaredIdle()
    {
        // _state is set before the coroutine starts so that the loop condition holds on its first
        // check.
        _state = State.ScaredIdle;
        StartCoroutine(ScaredIdle());
    }

    private IEnumerator ScaredIdle()
    {
        while (_state == State.ScaredIdle)
        {
            // Integer Range excludes its upper bound, so 0 to 4 come back: four picks in five play
            // Scared, and one in five plays ScaredSpecial, which also mews. Float Range includes
            // both ends, so each pose holds 1.5 to 3 s.
            var idleState = UnityEngine.Random.Range(0, 5);
            var idleDelay = UnityEngine.Random.Range(1.5f, 3f);
    
            switch (idleState)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    spineController.SetState(CatSpineController.State.Scared);
                    break;
                
                case 4:
                    spineController.SetState(CatSpineController.State.ScaredSpecial);
                    break;
            }
            
            yield return new WaitForSeconds(idleDelay);
        }
    }

    /// <summary>
    /// Sets the cat to its corresponding idle state.
    /// </summary>
    private void StartIdle()
    {
        _state = State.Idle;
        StartCoroutine(Idle());
    }

    private IEnumerator Idle()
    {
        while (_state == State.Idle)
        {
            // Range(0, 2) yields only 0 or 1, an even choice between blinking and plain standing
            // idle.
            var idleState = UnityEngine.Random.Range(0, 2);
            var idleDelay = UnityEngine.Random.Range(1.5f, 3f);

            switch (idleState)
            {
                case 0:
                    spineController.SetState(CatSpineController.State.StandBlink);
                    break;
                case 1:
                    spineController.SetState(CatSpineController.State.StandIdle);
                    break;
            }
            
            yield return new WaitForSeconds(idleDelay);
        }
    }

    /// <summary>
    /// Sets the cat to its moving idle state.
    /// </summary>
    private void StartMoveIdle()
    {
        _state = State.MoveIdle;
        StartCoroutine(MoveIdle());
    }

    private IEnumerator MoveIdle()
    {
        while (_state == State.MoveIdle)
        {
            // Three equally likely picks. The walk case replaces the random 4–6 s delay with the
            // walk's own duration, so the next pick waits until the cat has arrived.
            var idleState = UnityEngine.Random.Range(0, 3);
            var idleDelay = UnityEngine.Random.Range(4f, 6f);

            switch (idleState)
            {
                case 0:
                    spineController.SetState(CatSpineController.State.StandIdle);
                    break;
                
                case 1:
                    spineController.SetState(CatSpineController.State.StandBlink);
                    break;
                
                case 2:
                    // Any entry may be chosen, including the node the cat already stands on;
                    // idlePositions must not be empty when this case is hit.
                    var runToDestination = UnityEngine.Random.Range(0, idlePositions.Length);
                    idleDelay = MoveTo(idlePositions[runToDestination]);
                    break;
            }
            
            yield return new WaitForSeconds(idleDelay);
        }
    }

    /// <summary>
    /// Starts a walk and returns its duration without waiting. The walk animation is set at once,
    /// the move tween follows, and StandBlink is applied when the tween ends. Facing comes from x
    /// alone, so a node straight above or below faces Right.
    /// </summary>
    private float MoveTo(CharacterMovementPosition node)
    {
        var movementSequence = _movementSequence = DOTween.Sequence();
        
        var currentPosition = container.transform.position;
        var endPosition = node.transform.position;

        var movementDuration = AnimationUtils.GetDuration(currentPosition.x, endPosition.x, WALKING_SPEED, 0.2f);
        var direction = GetDirection(currentPosition.x, endPosition.x);
        
        // Set walk direction
        spineController.SetState(CatSpineController.State.Walk, direction);
        
        // Move to node
        movementSequence.Append(container.transform.DOMove(endPosition, movementDuration)
            .SetEase(Ease.Linear));
        
        movementSequence.AppendCallback(GetSetSpineStateCallback(CatSpineController.State.StandBlink));
        
        return movementDuration;
    }

    #region Various Callbacks

    private TweenCallback CatJumpLeafParticleFeedback()
    {
        return () =>
        {
            // The particle system is optional; when it is unassigned the callback does nothing.
            if (leaf_jump_feedback_particles != null)
            {
                leaf_jump_feedback_particles.Play();
            }
        };
    }

    /// <summary>
    /// Captures state and direction so that the Spine change happens when the sequence reaches this
    /// step, not when the sequence is built; the default None keeps the current facing.
    /// </summary>
    private TweenCallback GetSetSpineStateCallback(CatSpineController.State state, 
        CatSpineController.Direction direction = CatSpineController.Direction.None)
    {
        return () =>
        {
            spineController.SetState(state, direction);
        };
    }

    #endregion

    /// <summary>
    /// Compares x only: start 4 and end 1 gives Left, while start 1 and end 4, or equal x, gives
    /// Right.
    /// </summary>
    public static CatSpineController.Direction GetDirection(float startPosition, float endPosition)
    {
        return startPosition > endPosition 
            ? CatSpineController.Direction.Left 
            : CatSpineController.Direction.Right;
    }
}
