/* Stand-in for the Unity engine (UnityEngine): Object with Instantiate, Destroy and the destroyed-is-null comparison. */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed, destroying;

        internal Object CloneShallow()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextId;
            return copy;
        }

        public virtual string name { get => objectName; set => objectName = value; }
        public override string ToString() => $"{name} ({GetType().FullName})";
        /// <summary>
        /// Equality here is by reference only, so a destroyed object's Equals(null) is false,
        /// whereas Unity's Equals treats a destroyed object as null, as == does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => instanceId;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// Two different destroyed objects compare equal here, whereas Unity compares them by
        /// instance and gives false.
        /// </summary>
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original) => Engine.Clone(original, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

        /// <summary>Destroys at the end of the current frame (or after t seconds).</summary>
        public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Engine.pendingDestroys.Add((obj, Time.now + t)); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.sceneData = SceneManagement.SceneData.DontDestroy;
        }

        /// <summary>Objects and components of active objects.</summary>
        public static T FindObjectOfType<T>() where T : Object => Find<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Find<T>().ToArray();
        static IEnumerable<T> Find<T>() where T : Object
        {
            foreach (var go in Engine.gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) yield return g;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && c is T t) yield return t;
            }
        }
    }
}
