/*
 * Plays a staff character's states as named Spine animations on one track and turns the skeleton
 * to the given direction. The figures are drawn facing left, so Right mirrors the skeleton on X,
 * Left clears the mirror and None keeps the facing. States that play once queue the loop the
 * figure settles into afterwards. A new skin reloads the skeleton, so the current state and facing
 * are applied again.
 */
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Each SetState call records the requested state and, unless the direction is None, the facing, in
/// two fields. SetSkin reads them back after reloading the skeleton, so the new figure resumes what
/// it was doing. All animation calls go to track 0, so each new state replaces whatever that track
/// was playing.
/// </summary>
public class CharacterSpineController : MonoBehaviour
{
    private const int SPINE_DEFAULT_TRACK = 0;

    public enum Direction
    {
        None,
        Left,
        Right,
    }

    public enum State
    {
        None,
        Idle,
        IdleSpecial,
        Walk,
        Run,
        RunMask,
        Panic,
        Jump,
        Slide,
        Climb,
        Wave,
        Ask,
        Cheer,
        Tickle,
        Shocked,
        StandMask,
        StandMaskOff,
        TakeMaskOff,
        ThrowMask,
        ShootWater,
        LureUp,
        LureLevel,
    }

    public SkeletonAnimation skeletonAnimation;

    /// <summary>
    /// The last state requested, kept so SetSkin can replay it; it stays None until the first
    /// SetState.
    /// </summary>
    private State _state;
    /// <summary>
    /// The last concrete facing. A None request never overwrites it, so after SetState(Run, Left)
    /// and then SetState(Idle, None) it still holds Left for a skin reload.
    /// </summary>
    private Direction _direction;

    public void SetSkin(CharacterSkinData skinData)
    {
        skeletonAnimation.Initialize(true); // Reload skeleton data.
        SpineSkineUtils.SetStaffSkin(skeletonAnimation, skinData);

        // With no state yet, the reloaded skeleton is left as the skin setup leaves it. Replaying
        // a one-shot state such as Shocked starts it again from its first frame and queues idle
        // again.
        if (_state != State.None)
        {
            SetState(_state, _direction);
        }
    }

    public void SetState(State newState, Direction newDirection)
    {
        // State.None has no case: the track keeps its current animation, but _state still becomes
        // None, so a later skin change replays nothing.
        switch (newState)
        {
            case State.Idle:
                SetAnimation("idle", true);
                break;
            case State.IdleSpecial:
                // Plays once, then the queued idle loop takes over.
                SetAnimation("idle-special", false);
                AddAnimation("idle", true);
                break;
            case State.Walk:
                SetAnimation("walk", true);
                break;
            case State.Run:
                SetAnimation("run", true);
                break;
            case State.RunMask:
                SetAnimation("run-mask", true);
                break;
            case State.Panic:
                SetAnimation("panic", true);
                break;
            case State.Jump:
                SetAnimation("jump", false);
                break;
            case State.Slide:
                SetAnimation("slide", true);
                break;
            case State.Climb:
                SetAnimation("climb", true);
                break;
            case State.Wave:
                SetAnimation("wave", true);
                break;
            case State.Ask:
                SetAnimation("ask", true);
                break;
            case State.Cheer:
                SetAnimation("cheer", true);
                break;
            case State.Tickle:
                SetAnimation("tickle", true);
                break;
            case State.Shocked:
                SetAnimation("shocked", false);
                AddAnimation("idle", true);
                break;
            case State.StandMask:
                SetAnimation("stand-mask", true);
                break;
            case State.StandMaskOff:
                SetAnimation("stand-mask-off", true);
                break;
            case State.TakeMaskOff:
                SetAnimation("take-mask-off", false);
                AddAnimation("stand-mask-off", true);
                break;
            case State.ThrowMask:
                SetAnimation("throw-mask", false);
                AddAnimation("stand-mask-off", true);
                break;
            case State.ShootWater:
                SetAnimation("shoot-water", true);
                break;
            case State.LureUp:
                SetAnimation("lure-up", true);
                break;
            case State.LureLevel:
                SetAnimation("lure-level", true);
                break;
        }

        // Recorded after the animation calls, even for None.
        _state = newState;
        SetDirection(newDirection);
    }

    private void SetDirection(Direction newDirection)
    {
        // None leaves both the mirror and _direction untouched.
        if (newDirection != Direction.None)
        {
            // Right sets the mirror and Left clears it, because the art faces left.
            skeletonAnimation.skeleton.FlipX = newDirection == Direction.Right;
            _direction = newDirection;
        }
    }

    private void SetAnimation(string id, bool loop)
    {
        // Replaces the track's current animation at once and drops anything queued behind it.
        skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, id, loop);
    }

    private void AddAnimation(string id, bool loop, float delay = 0f)
    {
        // Queues behind the current entry on the same track instead of replacing it.
        skeletonAnimation.state.AddAnimation(SPINE_DEFAULT_TRACK, id, loop, delay);
    }
}
