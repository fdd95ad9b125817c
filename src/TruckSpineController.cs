/*
 * Maps each truck State to a named Spine animation on track 0. The three driving states loop and
 * the others play once. None has no case, so SetState(None) leaves the current animation playing.
 * SetSkin reinitializes the skeleton before SpineSkineUtils applies the skin data.
 */
using Spine.Unity;
using UnityEngine;

public class TruckSpineController : MonoBehaviour
{
    /// <summary>
    /// Every animation uses this single track, so each new state replaces the previous animation
    /// rather than layering on it.
    /// </summary>
    const int SPINE_DEFAULT_TRACK = 0;

    public enum State
    {
        None,
        DriveWithWheels,
        DriveNormal,
        DriveFast,
        IdleOpen,
        HopIn,
        HopInBig,
        StopHard,
        HopOff,
        HopOffBoss,
        StandDriver,
        WaitDriver,
    }

    public SkeletonAnimation skeletonAnimation;

    public void SetSkin(CharacterSkinData skinData)
    {
        skeletonAnimation.Initialize(true); // Reload skeleton data.
        SpineSkineUtils.SetTruckSkin(skeletonAnimation, skinData);
    }

    public void SetState(State newState)
    {
        switch (newState)
        {
            case State.DriveWithWheels:
                SetAnimation("drive-driver", true);
                break;
            case State.DriveNormal:
                SetAnimation("drive-regular", true);
                break;
            case State.DriveFast:
                SetAnimation("drive-fast", true);
                break;
            case State.IdleOpen:
                SetAnimation("stand-open", false);
                break;
            case State.HopIn:
                SetAnimation("hop-in", false);
                break;
            case State.HopInBig:
                SetAnimation("hop-in-driver", false);
                break;
            case State.StopHard:
                SetAnimation("stop-hard", false);
                break;
            case State.HopOff:
                SetAnimation("hop-off", false);
                break;
            case State.HopOffBoss:
                SetAnimation("hop-off-boss", false);
                break;
            case State.StandDriver:
                SetAnimation("stand-driver", false);
                break;
            case State.WaitDriver:
                SetAnimation("wait-driver", false);
                break;
        }
    }

    void SetAnimation(string id, bool loop)
    {
        // Replaces the current animation on the track immediately and discards anything queued
        // after it.
        skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, id, loop);
    }
    
    void AddAnimation(string id, bool loop, float delay = 0)
    {
        // Queues the animation after the current entry on the track, starting after delay, instead
        // of replacing it.
        skeletonAnimation.state.AddAnimation(SPINE_DEFAULT_TRACK, id, loop, delay);
    }
}
