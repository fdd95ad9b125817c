/* Working replacement of StrangeIoC: the event dispatcher. Synchronous; listeners added or removed
   during a dispatch take effect at once (removed ones are not called, added ones wait for the next).
   The context dispatcher first runs the commands bound to the key, then the listeners. */
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.api
{
    public interface IDispatcher
    {
        void Dispatch(object eventType);
        void Dispatch(object eventType, object data);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public delegate void EventCallback(IEvent payload);
    public delegate void EmptyCallback();

    public interface IEvent
    {
        object type { get; }
        object data { get; }
    }

    public interface IEventDispatcher : IDispatcher
    {
        void AddListener(object eventType, EventCallback callback);
        void AddListener(object eventType, EmptyCallback callback);
        void RemoveListener(object eventType, EventCallback callback);
        void RemoveListener(object eventType, EmptyCallback callback);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    public class EventDispatcher : IEventDispatcher
    {
        readonly Dictionary<object, List<Delegate>> listeners = new Dictionary<object, List<Delegate>>();
        internal Action<IEvent> trigger;

        public void AddListener(object eventType, EventCallback callback) => Add(eventType, callback);
        public void AddListener(object eventType, EmptyCallback callback) => Add(eventType, callback);
        public void RemoveListener(object eventType, EventCallback callback) => Remove(eventType, callback);
        public void RemoveListener(object eventType, EmptyCallback callback) => Remove(eventType, callback);

        void Add(object eventType, Delegate callback)
        {
            if (!listeners.TryGetValue(eventType, out var list)) listeners[eventType] = list = new List<Delegate>();
            if (!list.Contains(callback)) list.Add(callback);
        }

        void Remove(object eventType, Delegate callback)
        {
            if (listeners.TryGetValue(eventType, out var list)) list.Remove(callback);
        }

        public void Dispatch(object eventType) => Dispatch(eventType, null);

        public void Dispatch(object eventType, object data)
        {
            var evt = new Event(eventType, data);
            trigger?.Invoke(evt);
            if (!listeners.TryGetValue(eventType, out var list)) return;
            foreach (var callback in list.ToArray())
            {
                if (!list.Contains(callback)) continue;
                if (callback is EventCallback withEvent) withEvent(evt);
                else ((EmptyCallback)callback)();
            }
        }

        class Event : IEvent
        {
            public Event(object type, object data) { this.type = type; this.data = data; }
            public object type { get; }
            public object data { get; }
        }
    }
}
