/* Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutines, Invoke). */
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, enabledCalled, started;

        public Component() { owner = Engine.constructingOwner; }

        public GameObject gameObject => owner;
        public Transform transform => owner?.transform;
        public override string name { get => owner?.name; set { if (owner != null) owner.name = value; } }
        public string tag { get => owner.tag; set => owner.tag = value; }
        public bool CompareTag(string t) => owner.CompareTag(t);
        internal virtual bool IsEnabled => true;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal override bool IsEnabled => isEnabled;
        internal void SetEnabledSilently(bool value) => isEnabled = value;

        /// <summary>Switching it on an active object calls OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!destroyed && owner != null && owner.activeInHierarchy) Engine.Activate(this);
            }
        }
        public bool isActiveAndEnabled => isEnabled && !destroyed && owner != null && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once; it stops when the object is deactivated or destroyed.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.Find(GetType(), methodName, 0);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return m.Invoke(this, null) is IEnumerator routine ? Coroutines.Start(this, routine, methodName) : null;
        }
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.root == routine);
        /// <summary>Stops only the coroutines started by that name.</summary>
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.startedByName == methodName);
        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time);
        public void CancelInvoke() => Invokes.Cancel(this);
    }
}
