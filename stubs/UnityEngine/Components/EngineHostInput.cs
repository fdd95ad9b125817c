/* Stand-in for the Unity engine (UnityEngine): the host's input entries (keys, one finger, taps, collision messages);
   nothing in the game calls them. */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // Touch points are screen points in pixels, as Input.GetTouch reports them. Pointer handlers are found by converting
    // the point to world space with Camera.main (with no camera the point is taken as a world point), taking the collider
    // Physics2D.OverlapPoint reports there, then the first object from its object up through its parents that has an
    // enabled handler; every enabled handler component of that object is called, at once, when the entry is called.
    public static partial class EngineHost
    {
        /// <summary>Input.GetKeyDown(key) is true until the end of the next frame.</summary>
        public static void PressKey(KeyCode key) => Input.keysDown.Add(key);

        /// <summary>Puts one finger down (phase Began for the next frame, then Stationary) and sends OnPointerDown.</summary>
        public static void TouchDown(Vector2 screenPoint) => Down(screenPoint, HitAt(screenPoint));

        /// <summary>Lifts the finger (phase Ended for the next frame), sends OnPointerUp to the object that got the
        /// OnPointerDown, and OnPointerClick when the finger is still over the object whose click handler it pressed.</summary>
        public static void TouchUp()
        {
            if (Input.touches.Count == 0) return;
            Touch t = Input.touches[0];
            t.phase = TouchPhase.Ended;
            Input.touches[0] = t;
            var data = new PointerEventData();
            if (Input.pressed != null) foreach (var h in Handlers<IPointerUpHandler>(Input.pressed)) h.OnPointerUp(data);
            if (Input.clickTarget != null && HandlerObject<IPointerClickHandler>(Input.over) == Input.clickTarget)
                foreach (var h in Handlers<IPointerClickHandler>(Input.clickTarget)) h.OnPointerClick(data);
            Input.over = Input.pressed = Input.clickTarget = null;
        }

        /// <summary>TouchDown, one Frame, TouchUp (the Ended phase shows in the host's next frame).</summary>
        public static void Tap(Vector2 screenPoint) { TouchDown(screenPoint); Frame(); TouchUp(); }

        /// <summary>As Tap(point), but the pointer goes to this object (no hit test); the touch is at its screen point.</summary>
        public static void Tap(GameObject target)
        {
            Camera cam = Camera.main;
            Vector3 p = target.transform.position;
            Down(cam != null ? (Vector2)cam.WorldToScreenPoint(p) : (Vector2)p, target);
            Frame();
            TouchUp();
        }

        /// <summary>Sends OnCollisionEnter2D(Collision2D), or OnTriggerEnter2D(Collider2D) when trigger, to both objects.</summary>
        public static void Collide(GameObject a, GameObject b, bool trigger = false) => Contact(a, b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger);

        static void Down(Vector2 p, GameObject hit)
        {
            Input.touches.Clear();
            Input.touches.Add(new Touch { position = p, phase = TouchPhase.Began });
            Input.mouse = p;
            Input.over = hit;
            Input.pressed = HandlerObject<IPointerDownHandler>(hit);
            Input.clickTarget = HandlerObject<IPointerClickHandler>(hit);
            if (Input.pressed != null) foreach (var h in Handlers<IPointerDownHandler>(Input.pressed)) h.OnPointerDown(new PointerEventData());
        }

        static GameObject HitAt(Vector2 screenPoint)
        {
            Camera cam = Camera.main;
            Collider2D hit = Physics2D.OverlapPoint(cam != null ? (Vector2)cam.ScreenToWorldPoint(screenPoint) : screenPoint);
            return hit != null ? hit.gameObject : null;
        }

        static GameObject HandlerObject<T>(GameObject go)
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }

        static IEnumerable<T> Handlers<T>(GameObject go) => go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();

        static void Contact(GameObject a, GameObject b, string message, bool trigger)
        {
            Send(a, message, trigger ? b.GetComponent<Collider2D>() : new Collision2D(b));
            Send(b, message, trigger ? a.GetComponent<Collider2D>() : new Collision2D(a));
        }

        // Calls the message (with the argument, or without one) on each MonoBehaviour of an active object, as the engine would.
        static void Send(GameObject target, string message, object arg)
        {
            if (target == null || !target.activeInHierarchy) return;
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>())
                if (!Messages.Call(mb, message, arg)) Messages.Call(mb, message);
        }
    }
}
