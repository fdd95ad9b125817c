/*
 * Holds the sky backgrounds and activates the containers whose id matches the requested one.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using UnityEngine;

public class SkyBackgroundView : View
{
	public event System.Action onStart = delegate { };
	
	public List<Background> backgrounds;

	protected override void Start()
	{
		base.Start();
		
		onStart();
	}
	
	public void SetUp(SkyBackgroundId id)
	{
		List<Background> availableBackgrounds = backgrounds.FindAll(obj => obj.id == id);

		// With no match, it falls back to the first entry's id, so the list must not be empty.
		if (availableBackgrounds.Count == 0)
		{
			Debug.LogWarningFormat("[SkyBackgroundView::SetUp] Failed to find background for id={0} -> using default", id);
			
			id = backgrounds[0].id;
		}

		foreach (Background obj in backgrounds)
		{
			// Every entry with that id is shown and all others are hidden.
			obj.container.SetActive(obj.id == id);
		}
	}
	
	[System.Serializable]
	public class Background
	{
		public SkyBackgroundId id;
		public GameObject container;
	}
}
