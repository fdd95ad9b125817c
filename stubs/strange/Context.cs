/* Working replacement of StrangeIoC: the MVCS context. Creating one makes its dispatcher and binders,
   binds them (and the context view) for injection, calls mapBindings() and dispatches
   ContextEvent.START. The first context serves views with no ContextView above them. */
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.api
{
    public enum ContextEvent { START }

    public enum ContextStartupFlags { AUTOMATIC }
}

namespace strange.extensions.context.impl
{
    public class ContextView : MonoBehaviour
    {
        public MVCSContext context { get; set; }

        protected virtual void OnDestroy()
        {
            if (context != null && MVCSContext.firstContext == context) MVCSContext.firstContext = null;
        }
    }

    public class MVCSContext
    {
        internal static MVCSContext firstContext;
        static MVCSContext() { EngineHost.Resetting += () => firstContext = null; }

        internal readonly MediationBinder mediation;
        public IEventDispatcher dispatcher { get; }
        public IInjectionBinder injectionBinder { get; }
        public ICommandBinder commandBinder { get; }

        public MVCSContext(MonoBehaviour view) : this(view, ContextStartupFlags.AUTOMATIC) { }

        /// <summary>
        /// The flags are ignored: bindings are always mapped and START is always dispatched inside
        /// the constructor. StrangeIoC's manual flags defer these steps.
        /// </summary>
        public MVCSContext(MonoBehaviour view, ContextStartupFlags flags)
        {
            if (firstContext == null) firstContext = this;
            if (view is ContextView contextView) contextView.context = this;
            var injector = new InjectionBinder();
            var events = new EventDispatcher();
            var commands = new CommandBinder(injector, events);
            events.trigger = commands.Trigger;
            mediation = new MediationBinder(injector, events);
            dispatcher = events;
            injectionBinder = injector;
            commandBinder = commands;
            injector.Bind<IInjectionBinder>().ToValue(injector);
            injector.Bind<ICommandBinder>().ToValue(commands);
            injector.Bind<IMediationBinder>().ToValue(mediation);
            injector.Bind<IEventDispatcher>().To<EventDispatcher>();
            injector.Bind(view.GetType()).ToValue(view);
            mapBindings();
            dispatcher.Dispatch(ContextEvent.START);
        }

        protected virtual void mapBindings() { }
    }
}
