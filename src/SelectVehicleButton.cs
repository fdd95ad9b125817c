/*
 * A button bound to one vehicle: a click raises onSelected with that vehicle, and
 * SetVideoAdsOverlay shows exactly one of its two overlays.
 */
using UnityEngine;

public class SelectVehicleButton : MonoBehaviour
{
    public MissionVehicleId vehicle;

    public GameObject videoAdsOverlay;

    public GameObject noVideoAdsOverlay;
    
	public event System.Action<MissionVehicleId> onSelected = delegate {};

	public void SetVideoAdsOverlay(bool isActive)
    {
        videoAdsOverlay.SetActive(isActive);
        noVideoAdsOverlay.SetActive(!isActive);
    }

	public void HandleClick()
    {
		onSelected(vehicle);
	}
}
