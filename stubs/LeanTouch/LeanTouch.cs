/* Stand-in for Lean Touch (namespace Lean.Touch): the swipe event the scripts listen to; a host raises swipes. */
using System;
using UnityEngine;

namespace Lean.Touch
{
    public class LeanFinger
    {
        public Vector2 SwipeScreenDelta { get; set; }
    }

    public static class LeanTouch
    {
        public static event Action<LeanFinger> OnFingerSwipe;

        static LeanTouch()
        {
            EngineHost.Resetting += () => OnFingerSwipe = null;
        }

        /// Stand-in only (hosts and tests): a finger swiped by this screen delta.
        public static void RaiseSwipe(Vector2 screenDelta)
        {
            OnFingerSwipe?.Invoke(new LeanFinger { SwipeScreenDelta = screenDelta });
        }
    }
}
