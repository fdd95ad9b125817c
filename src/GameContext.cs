/*
 * Strange context for the game: on mapping its bindings it binds INIT once to the bind commands
 * for services, models, mediators and commands, then dispatches INIT so they run.
 */
using DorteTro.Shared.Extensions;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

public class GameContext : MVCSContext
{
    public GameContext(MonoBehaviour view, ContextStartupFlags flags) : base(view, flags)
    {
    }

    public GameContext(MonoBehaviour view) : base(view)
    {
    }

    protected override void mapBindings()
    {
        commandBinder.Bind(GameContextEvent.INIT).To<BindServices>().To<BindModels>().To<BindMediators>().To<BindCommands>().Once();
        dispatcher.Dispatch(GameContextEvent.INIT);
    }
}
