/* Stand-in for the Unity engine (UnityEngine): 2D physics holders (Rigidbody2D, colliders, joints, Collision2D) and
   Physics2D point queries against enabled BoxCollider2D bounds. Nothing is simulated: a host sends collision messages. */
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // World-space box: position plus offset, both scaled by lossyScale; rotation is ignored.
        internal bool ContainsWorldPoint(Vector2 p)
        {
            Vector3 s = transform.lossyScale, c = transform.position;
            float cx = c.x + offset.x * s.x, cy = c.y + offset.y * s.y;
            float hx = System.Math.Abs(size.x * s.x) / 2f, hy = System.Math.Abs(size.y * s.y) / 2f;
            return p.x >= cx - hx && p.x <= cx + hx && p.y >= cy - hy && p.y <= cy + hy;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
    }

    public class Joint2D : Behaviour { }

    public class WheelJoint2D : Joint2D
    {
        public JointMotor2D motor { get; set; }
    }

    public class SpringJoint2D : Joint2D { }

    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
    }

    public static class Physics2D
    {
        // Hits are ordered nearest to the camera first (smallest z), then in the order FindObjectsOfType gives.
        public static Collider2D[] OverlapPointAll(Vector2 point) =>
            Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.isActiveAndEnabled && b.ContainsWorldPoint(point))
                .OrderBy(b => b.transform.position.z).ToArray<Collider2D>();

        public static Collider2D OverlapPoint(Vector2 point) => OverlapPointAll(point).FirstOrDefault();
    }
}
