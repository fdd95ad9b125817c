/*
 * Sets up the sky background when the view reports its Start, using the house's current background
 * id.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

public class SkyBackgroundMediator : EventMediator
{
	
	[Inject] public SkyBackgroundView view { get; set; }
	[Inject] public Mission mission { get; set; }
	[Inject] public House house { get; set; }
	
	public override void OnRegister()
	{
		base.OnRegister();
		
		view.onStart += OnStart;
	}
	
	private void OnStart()
	{
		Debug.LogFormat("[SkyBackgroundMediator::OnStart] Setting up sky background for id={0}", house.currentSkyBackground);

		view.SetUp(house.currentSkyBackground);
	}
}
