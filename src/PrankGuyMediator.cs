/*
 * Connects the prank view to game state through the strange IoC framework. When the view starts,
 * the mediator passes it a skin built from the localization's uniform and region. It listens for
 * house state updates and turns pranks off once the house enters AlertAnsweringPhone.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;

public class PrankGuyMediator : EventMediator
{
    #region Constructors
    
    [Inject] public PrankGuyView view { get; set; }
    [Inject] public House house { get; set; }
    [Inject] public Localization localization { get; set; }
    
    #endregion Constructors
    
    #region Core Methods
    
    public override void OnRegister()
    {
        base.OnRegister();
        
        view.onStart += OnStart;
        
        // Listens for every house state update. Only the AlertAnsweringPhone state is acted on.
        dispatcher.AddListener(EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdated);
    }

    private void OnDestroy()
    {
        // Removes both subscriptions so that neither the dispatcher nor the view keeps calling
        // into this destroyed mediator.
        dispatcher.RemoveListener(EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdated);
        view.onStart -= OnStart;
    }
    
    #endregion Core Methods
    
    #region Callbacks

    private void OnStart()
    {
        view.Setup(new CharacterSkinData() { uniform = localization.uniformId, region = localization.regionId });
    }

    private void OnHouseStateUpdated(IEvent payload)
    {
        if (house.state == House.State.AlertAnsweringPhone)
        {
            // Pranks are only switched off here. The mediator never turns them back on.
            view.SetPranksActive(false);
        }
    }
    
    #endregion Callbacks
}
