/*
 * Fills the transport selection screen and handles the choice. Show offers unlocked vehicles
 * plainly, and locked ones only when ads are enabled and an ad is available, marked to use ads. A
 * selection sets mission.nextVehicle, dispatches MISSION_SELECT_SCENE and may play an ad. It then
 * dispatches HOUSE_START_ALARM, which HouseMediator turns into the alarm, and hides the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectVehicleMediator : UIScreenMediator
{
    public override UIScreenView uiScreenView { get; set; }

	[Inject] public SelectVehicleView selectVehicleView { get; set; }

    public override UIScreenId screenId { get { return UIScreenId.SelectTransport; } }

    protected override UIScreenView view { get { return selectVehicleView; } }

	[Inject] public UserState userState { get; set; }

	[Inject] public Mission mission { get; set; }

	[Inject] public IVideoAdsService videoAdsService { get; set; }

	public override void OnRegister()
    {
        base.OnRegister();

		selectVehicleView.onVehicleSelected += HandleVehicleSelected;
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        selectVehicleView.onVehicleSelected -= HandleVehicleSelected;
    }

    protected override void Show()
    {
        Debug.LogFormat("[SelectVehicleMediator::Show] videoAdsService.videoAdAvailable={0}", videoAdsService.videoAdAvailable);

        List<MissionVehicleId> unlockedVehicles = userState.GetUnlockedVehicles();

        // With ads enabled all three vehicles are candidates; otherwise only the unlocked ones
        // are.
        List<MissionVehicleId> availableVehicles = userState.enableVideoAds ?
            new List<MissionVehicleId>(){
                MissionVehicleId.Boat,
                MissionVehicleId.Truck,
                MissionVehicleId.Helicopter
            } :
            unlockedVehicles;

        Dictionary<MissionVehicleId, VehicleSelectionButtonData> buttonData = new Dictionary<MissionVehicleId, VehicleSelectionButtonData>();

        foreach( var vehicle in availableVehicles )
        {
            // Example: with Truck unlocked and an ad available, Truck gets a plain button and Boat
            // and Helicopter get ad buttons; with no ad available, only Truck is listed.
            if (!unlockedVehicles.Contains( vehicle )) {
                if (!userState.enableVideoAds || !videoAdsService.videoAdAvailable) {
                    continue;
                }
            }

			buttonData.Add( vehicle, new VehicleSelectionButtonData{
				vehicle = vehicle,
				useAds = !unlockedVehicles.Contains(vehicle)
			} );
        }

        selectVehicleView.Initialize( buttonData );

        base.Show();
    }

	private void HandleVehicleSelected( MissionVehicleId vehicleId )
    {
		Debug.LogFormat("[SelectVehicleMediator] vehicleId={0}", vehicleId);

		// This is decided again at click time from current ad availability and unlock status
		// rather than from the button data.
		bool useAd = videoAdsService.videoAdAvailable && !userState.GetUnlockedVehicles().Contains( vehicleId );

        mission.nextVehicle = vehicleId;

		dispatcher.Dispatch( EventId.MISSION_SELECT_SCENE );

		if (useAd) {
			// The ad's callback continues the selection, so the alarm starts only after the ad
			// returns.
			videoAdsService.ShowAd(ContinueAfterSelection);
		} else {
			ContinueAfterSelection();
		}
    }

    private void ContinueAfterSelection()
    {
        dispatcher.Dispatch(EventId.HOUSE_START_ALARM);
        Hide();
    }
}
