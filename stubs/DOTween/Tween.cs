/* Working replacement of DOTween (DG.Tweening): tweens, sequences, their settings and the DOTween entry points the
   scripts use. Tweens advance once per frame on EngineHost.TweenUpdate and are all killed on EngineHost.Resetting. */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>All eases share one smooth curve except Linear (only end values and timing are observed).</summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, OutSine, InOutSine, InOutCirc, InBack, OutBack }
    /// <summary>
    /// DOTween also has LoopType.Incremental; this stub has only Restart and Yoyo.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// DOTween also offers FastBeyond360, WorldAxisAdd and LocalAxisAdd; Fast is the only rotate
    /// mode here.
    /// </summary>
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal float duration, delay, delayed, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool playing = true, started, killed;
        internal Sequence owner;
        internal UnityEngine.Object target;

        internal float Length => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Time played after the delay, over all loops; setting it moves the tween there at once.</summary>
        public float fullPosition
        {
            get => position;
            set { if (killed) return; delayed = delay; if (!started) Startup(); Goto(Math.Max(0f, value)); }
        }

        internal int LoopOf(float t)
        {
            if (duration <= 0f || t <= 0f) return 0;
            int l = (int)(t / duration);
            return loops >= 0 && l >= loops ? Math.Max(0, loops - 1) : l;
        }

        internal virtual void Startup() => started = true;
        internal abstract void Goto(float to);
        internal virtual bool TargetGone() => !ReferenceEquals(target, null) && target == null;

        /// <summary>One frame of a tween that is not inside a sequence: delay, then play, then complete.</summary>
        internal void Step(float dt)
        {
            if (killed || !playing) return;
            if (TargetGone()) { End(false); return; }
            if (delayed < delay)
            {
                delayed += dt;
                if (delayed < delay) return;
                dt = delayed - delay;
                delayed = delay;
            }
            if (!started) Startup();
            Goto(position + dt);
            if (!killed && position >= Length) { End(false); onComplete?.Invoke(); }
        }

        internal virtual void End(bool complete)
        {
            if (killed) return;
            if (complete && loops >= 0) { if (!started) Startup(); Goto(Length); }
            killed = true;
            DOTween.active.Remove(this);
            if (complete) onComplete?.Invoke();
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void Apply(float p);
        internal abstract void SwapFrom();

        internal override void Goto(float to)
        {
            position = Math.Min(Math.Max(to, 0f), Length);
            if (duration <= 0f) { Apply(1f); return; }
            int l = LoopOf(position);
            float p = Math.Min(1f, (position - l * duration) / duration);
            if (loopType == LoopType.Yoyo && l % 2 == 1) p = 1f - p;
            Apply(ease == Ease.Linear || p <= 0f || p >= 1f ? p : p * p * (3f - 2f * p));
        }
    }

    /// <summary>Tweens one value read and written through delegates, from its start value to its end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> get;
        readonly Action<T> set;
        readonly Func<T, T, float, T> lerp;
        T start, end;
        bool fromSet;

        internal ValueTweener(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target; this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp;
            DOTween.Add(this);
        }

        internal override void Startup() { started = true; if (!fromSet) start = get(); }
        internal override void Apply(float p) => set(lerp(start, end, p));

        // From(): the given value becomes the start, applied at once; the current value becomes the end.
        internal override void SwapFrom() { start = end; end = get(); fromSet = true; set(start); }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }
        readonly List<Item> items = new List<Item>();
        float lastAt;

        internal Sequence() { DOTween.Add(this); }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastAt, t);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { Add(new Item { at = duration, callback = callback }); return this; }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null) return this;
            DOTween.active.Remove(t);
            t.owner = this;
            Add(new Item { at = atPosition, tween = t });
            lastAt = atPosition;
            duration = Math.Max(duration, atPosition + t.delay + t.Length);
            return this;
        }

        void Add(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at) i--;
            items.Insert(i, item);
        }

        internal override bool TargetGone()
        {
            foreach (var it in items)
                if (!it.done && it.tween != null && !it.tween.killed && it.tween.TargetGone()) return true;
            return false;
        }

        internal override void Goto(float to)
        {
            float from = position;
            position = Math.Min(Math.Max(to, 0f), Length);
            if (duration <= 0f) { Forward(0f); return; }
            int first = LoopOf(from), last = LoopOf(position);
            for (int l = first; l <= last && !killed; l++)
            {
                if (l > first) foreach (var it in items) it.done = false;
                float a = l == first ? from - l * duration : 0f, b = l == last ? position - l * duration : duration;
                if (loopType == LoopType.Yoyo && l % 2 == 1) Backward(duration - a, duration - b);
                else Forward(b);
            }
        }

        // Plays every step not yet done up to time b of this loop: callbacks fire, tweens start when reached.
        void Forward(float b)
        {
            for (int i = 0; i < items.Count && !killed; i++)
            {
                var it = items[i];
                if (it.done) continue;
                if (b < it.at) break;
                var t = it.tween;
                if (t == null) { it.done = true; it.callback?.Invoke(); continue; }
                if (t.killed) { it.done = true; continue; }
                float local = b - it.at - t.delay;
                if (local < 0f) continue;
                if (!t.started) t.Startup();
                t.Goto(Math.Min(local, t.Length));
                if (local >= t.Length) { it.done = true; t.onComplete?.Invoke(); }
            }
        }

        // A yoyo loop played back from time a down to time b: the tweens crossed are set back (callbacks stay silent).
        void Backward(float a, float b)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var t = items[i].tween;
                if (t == null || t.killed) continue;
                float s = items[i].at + t.delay;
                if (s > a || s + t.Length < b) continue;
                if (!t.started) t.Startup();
                t.Goto(Math.Min(Math.Max(b - s, 0f), t.Length));
            }
        }

        internal override void End(bool complete)
        {
            if (killed) return;
            base.End(complete);
            foreach (var it in items) if (it.tween != null) it.tween.End(false);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static DOTween()
        {
            EngineHost.TweenUpdate += Update;
            EngineHost.Resetting += () => { foreach (var t in active.ToArray()) t.End(false); active.Clear(); };
        }

        internal static void Add(Tween t) => active.Add(t);

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => new ValueTweener<float>(null, () => getter(), v => setter(v), endValue, duration, (a, b, p) => a + (b - a) * p);

        static void Update(float deltaTime)
        {
            foreach (var t in active.ToArray())
            {
                try { t.Step(deltaTime); }
                catch (Exception e) { Debug.LogException(e); t.End(false); }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T From<T>(this T t) where T : Tweener { t.SwapFrom(); return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween where it is without its OnComplete (with complete, jumps to the end first); null is ignored.</summary>
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.End(complete); }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenWait(t);

        sealed class TweenWait : CustomYieldInstruction
        {
            readonly Tween tween;
            public TweenWait(Tween tween) { this.tween = tween; }
            public override bool keepWaiting => tween != null && !tween.killed;
        }
    }
}
