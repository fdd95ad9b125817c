/* Stand-in for the Spine runtime (namespace Spine): no skeleton assets exist, so skins and animations are blank
   placeholders; every animation lasts a fixed placeholder duration, entries complete and queue on that clock. */
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration) { Name = name; Duration = duration; }
        public string Name { get; }
        public float Duration { get; }
    }

    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
    }

    public class Event
    {
        public Event(EventData data) { Data = data; }
        public EventData Data { get; }
    }

    public class Attachment { }

    public class Skin
    {
        public struct AttachmentKeyTuple
        {
            public readonly int slotIndex;
            public readonly string name;
            public AttachmentKeyTuple(int slotIndex, string name) { this.slotIndex = slotIndex; this.name = name; }
        }

        public Skin(string name) { Name = name; }
        public string Name { get; }
        public Dictionary<AttachmentKeyTuple, Attachment> Attachments { get; } = new Dictionary<AttachmentKeyTuple, Attachment>();
    }

    public class SkeletonData
    {
        /// Length of every placeholder animation, in seconds.
        public const float PlaceholderDuration = 1f;
        private readonly Dictionary<string, Skin> _skins = new Dictionary<string, Skin>();
        private readonly Dictionary<string, Animation> _animations = new Dictionary<string, Animation>();

        /// Missing art is a blank placeholder: any name answers a blank skin of that name.
        public Skin FindSkin(string name)
        {
            // A null name gives null here, where Spine throws ArgumentNullException. An unknown
            // name gives a cached blank skin, where Spine returns null.
            if (name == null) return null;
            if (!_skins.TryGetValue(name, out var skin)) _skins[name] = skin = new Skin(name);
            return skin;
        }

        public Animation FindAnimation(string name)
        {
            // A non-null unknown name gives a cached animation lasting PlaceholderDuration, where
            // Spine returns null. Because of that, SetAnimation and AddAnimation accept any
            // non-null name, while Spine throws for an animation that is not found.
            if (name == null) return null;
            if (!_animations.TryGetValue(name, out var a)) _animations[name] = a = new Animation(name, PlaceholderDuration);
            return a;
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data) { Data = data; }
        public SkeletonData Data { get; }
        public SkeletonData data => Data;
        public bool FlipX { get; set; }
        public bool flipX { get => FlipX; set => FlipX = value; }
        public Skin Skin { get; private set; }

        /// <summary>
        /// Never fails for a non-null name, while Spine throws ArgumentException when the skin is
        /// not found.
        /// </summary>
        public void SetSkin(string skinName) => SetSkin(Data.FindSkin(skinName));
        /// <summary>
        /// Only stores the skin; Spine's SetSkin also updates the slots' attachments from it.
        /// </summary>
        public void SetSkin(Skin newSkin) { Skin = newSkin; }
        /// <summary>
        /// Does nothing here, while Spine resets every bone and slot to the setup pose.
        /// </summary>
        public void SetToSetupPose() { }
    }

    public class TrackEntry
    {
        internal TrackEntry(Animation animation, bool loop, float delay)
        {
            Animation = animation; Loop = loop; Delay = delay;
            nextComplete = animation.Duration;
        }

        public Animation Animation { get; }
        public bool Loop { get; set; }
        /// Seconds after the previous entry's start at which this queued entry starts.
        public float Delay { get; set; }
        public float TrackTime { get; set; }
        public event AnimationState.TrackEntryDelegate Complete;

        internal TrackEntry next;
        internal float nextComplete;
        internal bool completed;

        internal void OnComplete() => Complete?.Invoke(this);
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        private readonly SkeletonData _data;
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data) { _data = data; }

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < _tracks.Count ? _tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(_data.FindAnimation(animationName), loop, 0f);
            ClearTrack(trackIndex);
            while (_tracks.Count <= trackIndex) _tracks.Add(null);
            _tracks[trackIndex] = entry;
            return entry;
        }

        /// Queues after the track's last entry: delay > 0 counts from that entry's start, delay <= 0 from its end.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animationName, loop);
                first.TrackTime = -Math.Max(delay, 0f);
                return first;
            }
            while (last.next != null) last = last.next;
            var entry = new TrackEntry(_data.FindAnimation(animationName), loop,
                delay > 0 ? delay : last.Animation.Duration + delay);
            last.next = entry;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < _tracks.Count; i++) ClearTrack(i);
        }

        public void ClearTrack(int trackIndex)
        {
            var entry = GetCurrent(trackIndex);
            if (entry == null) return;
            _tracks[trackIndex] = null;
            entry.next = null;
        }

        /// Poses the skeleton: nothing to pose without assets.
        public void Apply(Skeleton skeleton) { }

        /// Advances every track by delta seconds: completions (each period for loops), then queued entries.
        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                var entry = _tracks[i];
                if (entry == null) continue;
                entry.TrackTime += delta;
                while (Step(i)) { }
            }
        }

        private bool Step(int i)
        {
            var entry = _tracks[i];
            if (entry == null) return false;
            var next = entry.next;
            float limit = next != null ? Math.Min(entry.TrackTime, next.Delay) : entry.TrackTime;
            if ((entry.Loop || !entry.completed) && entry.nextComplete <= limit)
            {
                entry.completed = true;
                entry.nextComplete += Math.Max(entry.Animation.Duration, 0.001f);
                entry.OnComplete();
                Complete?.Invoke(entry);
                return true;
            }
            if (next != null && entry.TrackTime >= next.Delay)
            {
                next.TrackTime = entry.TrackTime - next.Delay;
                entry.next = null;
                _tracks[i] = next;
                return true;
            }
            return false;
        }

        /// Stand-in only (hosts and tests): raises a Spine event keyed by name on this state, for the track's current entry.
        public void RaiseEvent(string eventName, int trackIndex = 0) =>
            Event?.Invoke(GetCurrent(trackIndex), new Event(new EventData(eventName)));
    }
}
