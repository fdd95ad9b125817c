/*
 * Registers each view type with the mediator type that the mediation binder creates for it when
 * such a view joins the context. The bindings come in groups: startup and menu screens, the house
 * with its hidden-object play and rooms, the vehicle, character and purchase popups, missions and
 * settings, and finally debug and tutorial views. A view type that is not listed here gets no
 * mediator.
 */
using strange.extensions.command.impl;
using strange.extensions.mediation.api;
using UnityEngine;

public class BindMediators : EventCommand
{
    /// <summary>
    /// Injected because the bindings below need the context's mediation binder.
    /// </summary>
    [Inject]
    public IMediationBinder mediationBinder { get; set; }


    public override void Execute()
    {
        Debug.Log("[BindMediators::Execute] Binding mediators");
        // Each Bind call pairs exactly one view type with one mediator type; binding the same view
        // type again here would change which mediator it receives.
        mediationBinder.Bind<InitView>().To<InitMediator>();
        mediationBinder.Bind<FoxIntroView>().To<FoxIntroMediator>();
        mediationBinder.Bind<GameIntroView>().To<GameIntroMediator>();
        mediationBinder.Bind<HomeView>().To<HomeMediator>();
        mediationBinder.Bind<CreditsView>().To<CreditsMediator>();
        mediationBinder.Bind<UITransitionView>().To<UITransitionMediator>();
        mediationBinder.Bind<BannerView>().To<BannerMediator>();
        mediationBinder.Bind<ParentAreaView>().To<ParentAreaMediator>();
        mediationBinder.Bind<RateUsView>().To<RateUsMediator>();

        mediationBinder.Bind<HouseView>().To<HouseMediator>();
        mediationBinder.Bind<HiddenObjectView>().To<HiddenObjectMediator>();
		mediationBinder.Bind<CameraControllerHouseView>().To<CameraControllerHouseMediator>();
        mediationBinder.Bind<HouseButtonsUIView>().To<HouseButtonsUIMediator>();
		mediationBinder.Bind<AlertView>().To<AlertMediator>();
        mediationBinder.Bind<HouseCatsView>().To<HouseCatsMediator>();
        mediationBinder.Bind<ItemUIView>().To<ItemUIMediator>();
        mediationBinder.Bind<PrankGuyView>().To<PrankGuyMediator>();
        mediationBinder.Bind<DynamicFloorsView>().To<DynamicFloorsMediator>();
        mediationBinder.Bind<RoomView>().To<RoomMediator>();

        mediationBinder.Bind<SelectVehicleView>().To<SelectVehicleMediator>();
        mediationBinder.Bind<CharacterSetupView>().To<CharacterSetupMediator>();
        mediationBinder.Bind<SkyBackgroundView>().To<SkyBackgroundMediator>();
        mediationBinder.Bind<CollectionsPopupView>().To<CollectionsPopupMediator>();
        mediationBinder.Bind<IAPPopupView>().To<IAPPopupMediator>();

        mediationBinder.Bind<MissionView>().To<MissionMediator>();
        mediationBinder.Bind<FinishedMissionView>().To<FinishedMissionMediator>();
        mediationBinder.Bind<SettingsView>().To<SettingsMediator>();

        // The debug and fake-buy views are bound like every other view, with no condition
        // attached.
        mediationBinder.Bind<DebugView>().To<DebugMediator>();
        mediationBinder.Bind<FakeBuyButtonView>().To<FakeBuyButtonMediator>();
		mediationBinder.Bind<TutorialHouseView>().To<TutorialHouseMediator>();

		// The tutorial views for the hidden-object screen, the zoom-out button and the hide-house
		// button each have their own mediator.
		mediationBinder.Bind<TutorialHiddenObjectView>().To<TutorialHiddenObjectMediator>();
		mediationBinder.Bind<TutorialZoomOutButtonView>().To<TutorialZoomOutMediator>();
		mediationBinder.Bind<TutorialHideHouseButtonView>().To<TutorialHideHouseButtonMediator>();
    }
}
