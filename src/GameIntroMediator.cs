/*
 * Event mediator whose registration only defers to the base implementation.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class GameIntroMediator : EventMediator
{

    public GameIntroMediator()
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();
    }
}
