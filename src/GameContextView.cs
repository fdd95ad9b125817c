/*
 * The root object of the first scene (01_Init): when the engine wakes it, it creates the game's
 * context, which binds everything and starts the game.
 */
using strange.extensions.context.impl;

public class GameContextView : ContextView
{
    void Awake()
    {
        context = new GameContext(this);
    }
}
