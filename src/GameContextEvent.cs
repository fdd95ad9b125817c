/*
 * The context's own start event: GameContext binds its binding commands to INIT and dispatches
 * it once from mapBindings.
 */
public enum GameContextEvent
{
    INIT
}
