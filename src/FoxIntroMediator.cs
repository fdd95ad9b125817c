/*
 * Event mediator whose only member is an empty parameterless constructor.
 */
using strange.extensions.mediation.impl;

public class FoxIntroMediator : EventMediator
{

    public FoxIntroMediator()
    {
    }

}
