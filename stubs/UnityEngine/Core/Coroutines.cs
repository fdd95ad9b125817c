/* Stand-in for the Unity engine (UnityEngine): yield instructions, AsyncOperation, the coroutine runner and Invoke timers. */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A yield that holds the coroutine while keepWaiting is true (checked at once, then each frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string startedByName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal double waitStart;
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> onCompleted;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>Raised when the operation finishes; a handler added afterwards is called at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else onCompleted += value; }
            remove => onCompleted -= value;
        }
        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            var handlers = onCompleted;
            onCompleted = null;
            try { handlers?.Invoke(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string byName)
        {
            // A null routine is logged and gives null here, whereas Unity's StartCoroutine throws
            // a NullReferenceException.
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null."); return null; }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, startedByName = byName };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in running.Where(c => c.owner == owner && which(c)).ToList()) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
        }

        /// <summary>Advances the coroutine until it waits on something.</summary>
        static void Step(Coroutine co)
        {
            co.wait = null;
            while (!co.done)
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); return; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = top.Current;
                co.waitFrame = Time.frameCount;
                co.waitStart = Time.now;
                return;
            }
        }

        /// <summary>Resumes the coroutines whose wait is over (endOfFrame: those waiting for WaitForEndOfFrame).</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                bool ready = co.wait switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    _ when endOfFrame || co.waitFrame >= Time.frameCount => false,
                    WaitForSeconds w => Time.now + 1e-6 >= co.waitStart + w.seconds,
                    AsyncOperation op => op.isDone,
                    Coroutine other => other.done,
                    _ => true,
                };
                if (ready) Step(co);
            }
        }
    }

    internal static class Invokes
    {
        internal sealed class Entry { internal MonoBehaviour target; internal string method; internal double due; internal int frame; }
        internal static readonly List<Entry> list = new List<Entry>();

        internal static void Add(MonoBehaviour target, string method, float time)
        {
            if (Messages.Find(target.GetType(), method, 0) == null) { Debug.LogError($"Trying to Invoke method: {target.GetType().Name}.{method} couldn't be called."); return; }
            list.Add(new Entry { target = target, method = method, due = Time.now + time, frame = Time.frameCount });
        }

        internal static void Cancel(MonoBehaviour target) => list.RemoveAll(e => e.target == target);

        internal static void Run()
        {
            foreach (var e in list.OrderBy(e => e.due).ToList())
            {
                if (!list.Contains(e) || e.frame >= Time.frameCount || e.due > Time.now + 1e-6) continue;
                if (e.target.destroyed) { list.Remove(e); continue; }
                list.Remove(e);
                Messages.Call(e.target, e.method);
            }
        }
    }
}
