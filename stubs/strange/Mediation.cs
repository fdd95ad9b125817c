/* Working replacement of StrangeIoC: views and mediators. A View registers with the context of the
   nearest ContextView on its object or above it (else the first context) on Awake, or on Start if not
   registered yet; it is injected, and the mediator bound to its type is added to its object, injected
   (the view's bound type resolving to the view) and told OnRegister. On the view's OnDestroy the
   mediator is told OnRemove and destroyed. */
using System;
using System.Collections.Generic;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.mediation.api
{
    public interface IMediationBinder
    {
        MediationBinding Bind<T>();
    }
}

namespace strange.extensions.mediation.impl
{
    using strange.extensions.mediation.api;

    public class View : MonoBehaviour
    {
        internal MVCSContext registeredContext;
        internal Mediator mediator;

        protected virtual void Awake() { Register(); }
        protected virtual void Start() { if (registeredContext == null) Register(); }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        protected virtual void OnDestroy()
        {
            var context = registeredContext;
            registeredContext = null;
            context?.mediation.Unregister(this);
        }

        void Register()
        {
            ContextView nearest = null;
            for (var t = transform; t != null && nearest == null; t = t.parent) nearest = t.GetComponent<ContextView>();
            registeredContext = (nearest != null ? nearest.context : null) ?? MVCSContext.firstContext;
            registeredContext?.mediation.Register(this);
        }
    }

    public class Mediator : MonoBehaviour
    {
        public virtual void OnRegister() { }
        public virtual void OnRemove() { }
    }

    public class EventMediator : Mediator
    {
        // The context dispatcher, set when the mediator is created (not an [Inject] member).
        public IEventDispatcher dispatcher { get; set; }
    }

    public class MediationBinding
    {
        internal Type mediator;

        public MediationBinding To<T>() where T : Mediator { mediator = typeof(T); return this; }
    }

    public class MediationBinder : IMediationBinder
    {
        readonly Dictionary<Type, MediationBinding> bindings = new Dictionary<Type, MediationBinding>();
        readonly InjectionBinder injector;
        readonly IEventDispatcher dispatcher;

        internal MediationBinder(InjectionBinder injector, IEventDispatcher dispatcher)
        {
            this.injector = injector;
            this.dispatcher = dispatcher;
        }

        public MediationBinding Bind<T>() => bindings[typeof(T)] = new MediationBinding();

        internal void Register(View view)
        {
            injector.Inject(view);
            if (!bindings.TryGetValue(view.GetType(), out var binding) || binding.mediator == null) return;
            var mediator = (Mediator)view.gameObject.AddComponent(binding.mediator);
            view.mediator = mediator;
            if (mediator is EventMediator eventMediator) eventMediator.dispatcher = dispatcher;
            injector.Inject(mediator, view.GetType(), view);
            mediator.OnRegister();
        }

        internal void Unregister(View view)
        {
            var mediator = view.mediator;
            view.mediator = null;
            if ((object)mediator == null) return;
            mediator.OnRemove();
            UnityEngine.Object.Destroy(mediator);
        }
    }
}
