/*
 * Bridges hidden-object events to the item view. When a search starts, the current item is shown
 * by its id. When an item is found, the shown item is cleared. Listeners are removed when the
 * object is destroyed.
 */
using strange.extensions.mediation.impl;

public class ItemUIMediator : EventMediator
{
	[Inject] public ItemUIView view { get; set; }
	
	[Inject] public HiddenObjects hiddenObjects { get; set; }
	
	public override void OnRegister()
	{
		base.OnRegister();
		
		dispatcher.AddListener(EventId.HO_SEARCH_STARTED, OnSearchStarted);
		dispatcher.AddListener(EventId.HO_ITEM_FOUND, OnItemFound);
	}

	private void OnDestroy()
	{
		dispatcher.RemoveListener(EventId.HO_SEARCH_STARTED, OnSearchStarted);
		dispatcher.RemoveListener(EventId.HO_ITEM_FOUND, OnItemFound);
	}
	
	private void OnSearchStarted(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
	{
		view.ShowItem(hiddenObjects.currentItem.id);
	}
	
	private void OnItemFound(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
	{
		view.ClaimCurrentItem();
	}
}
