/* Working replacement of StrangeIoC: commands. A dispatch of a bound key on the context dispatcher runs
   the bound commands in order, each new and injected (evt, dispatcher, binders, its [Inject] members);
   a binding marked Once() is removed when it first runs. */
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;

namespace strange.extensions.command.api
{
    public interface ICommandBinder
    {
        CommandBinding Bind(object key);
    }
}

namespace strange.extensions.command.impl
{
    using strange.extensions.command.api;

    public abstract class Command
    {
        public IInjectionBinder injectionBinder { get; set; }
        public ICommandBinder commandBinder { get; set; }
        /// <summary>
        /// Unlike StrangeIoC's Command, there is no Retain, Release or Fail, so a command ends when
        /// Execute returns and the next one runs at once.
        /// </summary>
        public abstract void Execute();
    }

    public abstract class EventCommand : Command
    {
        public IEvent evt { get; set; }
        public IEventDispatcher dispatcher { get; set; }
    }

    public class CommandBinding
    {
        internal readonly List<Type> commands = new List<Type>();
        internal bool once;

        public CommandBinding To<T>() where T : Command { commands.Add(typeof(T)); return this; }
        public CommandBinding Once() { once = true; return this; }
    }

    public class CommandBinder : ICommandBinder
    {
        readonly Dictionary<object, CommandBinding> bindings = new Dictionary<object, CommandBinding>();
        readonly InjectionBinder injector;
        readonly IEventDispatcher dispatcher;

        internal CommandBinder(InjectionBinder injector, IEventDispatcher dispatcher)
        {
            this.injector = injector;
            this.dispatcher = dispatcher;
        }

        public CommandBinding Bind(object key)
        {
            if (!bindings.TryGetValue(key, out var binding)) bindings[key] = binding = new CommandBinding();
            return binding;
        }

        internal void Trigger(IEvent evt)
        {
            if (!bindings.TryGetValue(evt.type, out var binding)) return;
            if (binding.once) bindings.Remove(evt.type);
            foreach (var type in binding.commands.ToArray())
            {
                var command = (Command)Activator.CreateInstance(type);
                command.injectionBinder = injector;
                command.commandBinder = this;
                if (command is EventCommand eventCommand) { eventCommand.evt = evt; eventCommand.dispatcher = dispatcher; }
                injector.Inject(command);
                command.Execute();
            }
        }
    }
}
