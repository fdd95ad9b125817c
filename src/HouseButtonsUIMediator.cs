/*
 * Keeps the house buttons in step with dispatcher events: zooming in swaps the home button for a
 * zoom-out button and zooming out swaps back, while house state changes show or hide the alert
 * button. Listeners are added on register and removed when the object is destroyed.
 */
using strange.extensions.mediation.impl;

public class HouseButtonsUIMediator : EventMediator
{
	
	[Inject] public HouseButtonsUIView view { get; set; }

	[Inject] public House house { get; set; }
	
	public override void OnRegister()
	{
		base.OnRegister();
		
		dispatcher.AddListener(EventId.HOUSE_ZOOM_IN, OnZoomIn);
		dispatcher.AddListener(EventId.HOUSE_ZOOM_OUT, OnZoomOut);
		dispatcher.AddListener(EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdated);
	}

	private void OnDestroy()
	{
		dispatcher.RemoveListener(EventId.HOUSE_ZOOM_IN, OnZoomIn);
		dispatcher.RemoveListener(EventId.HOUSE_ZOOM_OUT, OnZoomOut);
		dispatcher.RemoveListener(EventId.HOUSE_STATE_UPDATED, OnHouseStateUpdated);
	}

	private void OnZoomIn(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
	{
		view.SetHomeButtonVisible(false);
		view.SetZoomOutButtonVisible(true);
	}


	private void OnZoomOut(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
	{
		view.SetHomeButtonVisible(true);
		view.SetZoomOutButtonVisible(false);
	}

	private void OnHouseStateUpdated(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
	{
		// Only the ringing and answering states change the alert button; any other state leaves it
		// as it is.
		if (house.state == House.State.AlertPhoneIsRinging)
		{
			view.SetAlertButtonVisible(true);
		}
		else if (house.state == House.State.AlertAnsweringPhone)
		{
			view.SetAlertButtonVisible(false);
		}
	}
}
