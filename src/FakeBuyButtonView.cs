/*
 * A button view that hides itself in Init. TestPurchase dispatches BUY_CITY_PACK on the injected
 * dispatcher, and the mediator handles that event.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;


public class FakeBuyButtonView : View
{
    public static string BUY_CITY_PACK = "BUY_CITY_PACK";

	[Inject]
	public UserState userState { get; set; }

	[Inject]
	public IEventDispatcher dispatcher { get; set; }

	public void TestPurchase()
	{
		dispatcher.Dispatch(BUY_CITY_PACK);
	}


    public void Init()
    {
        gameObject.SetActive(false);
    }

}
