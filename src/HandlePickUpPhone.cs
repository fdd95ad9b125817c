using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

public class HandlePickUpPhone : EventCommand
{
	[Inject]
	public UserState userState { get; set; }

    public override void Execute()
    {
        Debug.Log("[HandlePickUpPhone]");

		// check if SelectTruck popup can be shown
		if (userState.enableSelectVehicle && (userState.enableVideoAds || userState.GetUnlockedVehicles ().Count > 1)) {
			dispatcher.Dispatch (UIEventId.UI_SCREENS_SHOW, new List<UIScreenId> { UIScreenId.SelectTransport });
		} else {
			// Start mission without opening vehicle selection popup.
			dispatcher.Dispatch (EventId.MISSION_SELECT_SCENE);
			// start phone alarm
			dispatcher.Dispatch (EventId.HOUSE_START_ALARM);
		}
    }
}
