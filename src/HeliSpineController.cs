/*
 * Maps helicopter states to Spine animation names on track 0 and applies skins through
 * SpineSkineUtils. Most states replace the track; RopeDown and Start also queue a looping
 * follow-up animation.
 */
using Spine.Unity;
using UnityEngine;

public class HeliSpineController : MonoBehaviour {
  private const int SPINE_DEFAULT_TRACK = 0;

  public enum State {
    None,
    Fly,
    HopIn,
    HopInPilot,
    RopeDown,
    RopeWater,
    Stand,
    StandPilot,
    Start,
    Celebrate
  };

  public SkeletonAnimation skeletonAnimation;

  public void SetSkin(CharacterSkinData skinData) {
    // The skeleton is reinitialized with overwrite before the skin helper runs on it.
    skeletonAnimation.Initialize(true);
    SpineSkineUtils.SetHelicopterSkin(skeletonAnimation, skinData);
  }

  public void SetState(State newState) {
    switch (newState) {
      case State.Fly:
        SetAnimation("fly", true);
        break;
      case State.HopIn:
        SetAnimation("hop-in", false);
        break;
      case State.HopInPilot:
        SetAnimation("hop-in-pilot", false);
        break;
      case State.RopeDown:
        // rope-down plays once, then the queued rope-water loops after it without a further call.
        SetAnimation("rope-down", false);
        AddAnimation("rope-water", true);
        break;
      case State.RopeWater:
        SetAnimation("rope-water", true);
        break;
      case State.Stand:
        SetAnimation("stand", false);
        break;
      case State.StandPilot:
        SetAnimation("stand-pilot", false);
        break;
      case State.Start:
        // The one-shot start animation is followed by a looping fly, so the helicopter keeps
        // flying after takeoff.
        SetAnimation("start", false);
        AddAnimation("fly", true);
        break;
      case State.Celebrate:
        SetAnimation("celebrate", true);
        // State.None has no case, so setting it leaves the current animation playing.
        break;
    }
  }

  private void SetAnimation(string id, bool loop) {
    skeletonAnimation.state.SetAnimation(SPINE_DEFAULT_TRACK, id, loop);
  }

  private void AddAnimation(string id, bool loop, float delay = 0f) {
    skeletonAnimation.state.AddAnimation(SPINE_DEFAULT_TRACK, id, loop, delay);
  }
}
