/*
 * Vehicle choice screen: Initialize shows only the buttons for vehicles on offer, each with its ad
 * overlay flag, and any button selection is forwarded through onVehicleSelected. Show and Hide
 * wrap the base screen calls in fades and run them after the fade completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectVehicleView : UIScreenView
{
	/// <summary>
	/// Starts with an empty delegate so it can be raised without a null check.
	/// </summary>
	public event Action<MissionVehicleId> onVehicleSelected = delegate {};
	
	public List<SelectVehicleButton> vehicleButtons;
	public FadeableCanvasGroup fadeableContent;
	
	protected override void OnEnable()
	{
		base.OnEnable();

		foreach (SelectVehicleButton vehicleButton in vehicleButtons)
		{
			// Subscribed on enable and removed on disable, so repeated enabling does not stack
			// duplicate handlers.
			vehicleButton.onSelected += HandleVehicleSelected;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		foreach (SelectVehicleButton vehicleButton in vehicleButtons)
		{
			vehicleButton.onSelected -= HandleVehicleSelected;
		}
	}

	public override void Show()
	{
		// Alpha is reset first so the fade always starts from transparent.
		fadeableContent.SetAlpha(0);
		fadeableContent.gameObject.SetActive(true);

		// Fade in
		fadeableContent.FadeIn(() => { base.Show(); });
	}

	public override void Hide()
	{
		fadeableContent.FadeOut(() => {
			fadeableContent.gameObject.SetActive(false);
			
			base.Hide();
		});
	}

	public void Initialize(Dictionary<MissionVehicleId, VehicleSelectionButtonData> availableVehicles)
	{
		foreach (SelectVehicleButton vehicleButton in vehicleButtons)
		{
			if (availableVehicles.ContainsKey(vehicleButton.vehicle))
			{
				VehicleSelectionButtonData data = availableVehicles[vehicleButton.vehicle];

				vehicleButton.gameObject.SetActive(true);
				vehicleButton.SetVideoAdsOverlay(data.useAds);
			}
			else
			{
				// Buttons for vehicles missing from the dictionary are hidden.
				vehicleButton.gameObject.SetActive(false);
			}
		}
	}

	private void HandleVehicleSelected(MissionVehicleId vehicle)
	{
		onVehicleSelected(vehicle);
	}
}
