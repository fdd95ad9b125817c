/*
 * Mediator for the init view with no behavior beyond EventMediator's own.
 */
using strange.extensions.mediation.impl;

public class InitMediator : EventMediator
{
}
