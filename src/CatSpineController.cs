/*
 * Maps the cat's logical states onto named Spine animations on a single track and mirrors the
 * skeleton to face left or right. A skin requested while the component is inactive is stored and
 * applied in Start.
 */
using UnityEngine;
using Spine.Unity;

/// <summary>
/// Responsible for controlling the cat character in the mission.
/// </summary>
public class CatSpineController : MonoBehaviour
{
    /// <summary>
    /// The track where the current animation is being played.
    /// </summary>
    private const int SPINE_DEFAULT_TRACK = 0;
    
    /// <summary>
    /// The cat directions.
    /// </summary>
    public enum Direction
    {
        None,
        Left,
        Right,
    }

    /// <summary>
    /// The cat's different behaviours.
    /// </summary>
    public enum State
    {
        None,
        Stand,
        StandIdle,
        StandBlink,
        Walk,
        Run,
        Jump,
        Scared,
        ScaredSpecial,
    }

    public SkeletonAnimation skeletonAnimation;

    public Direction direction;
    public State state;
    
    /// <summary>
    /// Skin id deferred because SetSkin was called while inactive; null means no skin is pending.
    /// </summary>
    private string _startupSkin;

    private void Start()
    {
        if (_startupSkin != null)
        {
            SetSkin(_startupSkin);
        }
    }

    public void SetSkin(string skinId)
    {
        // isActiveAndEnabled is false before activation, so in that case the skin waits for Start.
        if (isActiveAndEnabled)
        {
        	ActivateSkin(skinId);
        }
        else
        {
            _startupSkin = skinId;
        }
    }

    private void ActivateSkin(string skinId)
    {
        Debug.LogFormat("[CatSpineController::ActivateSkin] Activating skinId={0}", skinId);
        
        // Looks the skin up by name in the skeleton's shared data before assigning it.
        var skin = skeletonAnimation.skeleton.Data.FindSkin(skinId);
        skeletonAnimation.skeleton.SetSkin(skin);
    }
    
    public void SetState(State newState, Direction newDirection = Direction.None)
    {
        // Each state replaces whatever plays on track 0, and the boolean chooses looping: Jump and
        // ScaredSpecial play once, the rest loop. Only Walk, Run and Jump apply the direction
        // argument.
        switch (newState)
        {
            // Stand
            case State.None:
            // None falls back to the plain stand loop.
            case State.Stand:
                skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "stand", true);
                break;
            
            // Stand Idle
            case State.StandIdle:
                skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "stand-idle", true);
                break;

            // Stand Blink
            case State.StandBlink:
                skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "stand-blink", true);
                break;

            // Walk
            case State.Walk:
                skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "walk", true);
                SetDirection(newDirection);
                break;

            // Run
            case State.Run:
                skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "run", true);
                SetDirection(newDirection);
                break;
            
            // Jump
            case State.Jump:
                skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "jump", false);
                SetDirection(newDirection);
                break;

            // Scared
            case State.Scared:
                skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "scared", true);
                break;

            // Scared special
            case State.ScaredSpecial:
                skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, "scared-special", false);
                // Queues the looping scared animation behind the special one, so the cat returns
                // to its scared loop without another call; the mew plays every time this state is
                // set.
                skeletonAnimation.state.AddAnimation(SPINE_DEFAULT_TRACK, "scared", true, 0);
			    Singleton.Get<AudioService>().PlayEffect(AudioId.CatMewing);
                break;
        }

        // Stored in the public field for every state, including those that leave the direction
        // alone.
        state = newState;
    }

    private void SetDirection(Direction newDirection)
    {
        // None leaves both the flip and the stored direction unchanged, so callers can switch
        // animation without turning the cat. Left mirrors the skeleton on X, and Right clears the
        // mirror.
        if (newDirection != Direction.None)
        {
            skeletonAnimation.skeleton.FlipX = newDirection == Direction.Left;
            direction = newDirection;
        }
    }
}
