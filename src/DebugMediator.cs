/*
 * Event mediator with no members beyond a parameterless constructor.
 */
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using UnityEngine;

public class DebugMediator : EventMediator
{
    public DebugMediator() {
    }
}
