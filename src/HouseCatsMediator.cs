/*
 * When the view starts, it shows one cat in the house if the last mission was a cat rescue with a
 * recorded skin id, and passes that skin to the view.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

public class HouseCatsMediator : Mediator
{
    [Inject] public HouseCatsView view { get; set; }
    [Inject] public Mission mission { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();
        view.onStart += OnStart;
    }

    private void OnDestroy()
    {
        view.onStart -= OnStart;
    }

    private void OnStart()
    {
        // A null skin id skips activation, so every cat stays hidden from Awake.
        if (mission.lastMissionType == MissionTypeId.RescueCat && mission.lastRescuedCatSkinId != null)
        {
            Debug.LogFormat("[HouseCatsMediator::OnStart] Activating cat with skinId={0}", mission.lastRescuedCatSkinId);
            view.ActivateCatWithSkin(mission.lastRescuedCatSkinId);
        }
    }
}
