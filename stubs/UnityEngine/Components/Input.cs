/* Stand-in for the Unity engine (UnityEngine): Input, KeyCode, Touch, TouchPhase, fed by the EngineHost input entries. */
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static Vector3 mouse;
        internal static GameObject over, pressed, clickTarget;   // pointer state kept for EngineHost's touch entries

        static Input()
        {
            EngineHost.EndOfFrame += EndFrame;
            EngineHost.Resetting += () => { keysDown.Clear(); touches.Clear(); mouse = Vector3.zero; over = pressed = clickTarget = null; };
        }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static Vector3 mousePosition => mouse;

        // A touch shows Began/Moved/Ended for one frame: then it rests (Stationary) or is gone.
        static void EndFrame()
        {
            keysDown.Clear();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touches.Count; i++)
            {
                Touch t = touches[i];
                t.phase = TouchPhase.Stationary;
                touches[i] = t;
            }
        }
    }
}
