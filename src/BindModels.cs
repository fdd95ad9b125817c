/*
 * Registers the models for injection. Most are bound as shared singletons, UserState as the
 * instance held by the Singleton helper, and UIState as a fresh object whose popup-status callback
 * is turned into a UI_POPUP_STATUS_CHANGED dispatch.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class BindModels : EventCommand
{
	public override void Execute()
    {
        Debug.Log("[BindModels::Execute] Binding models");

		injectionBinder.Bind<Configuration>().ToSingleton();

        UserState userState = Singleton.Get<UserState>();
        injectionBinder.Bind<UserState>().ToValue(userState);

        UIState uiState = new UIState();

        uiState.onPopupStatusChanged += () => dispatcher.Dispatch(EventId.UI_POPUP_STATUS_CHANGED);

        injectionBinder.Bind<UIState>().ToValue(uiState);

        injectionBinder.Bind<Purchase>().ToSingleton();
        injectionBinder.Bind<Localization>().ToSingleton();
		injectionBinder.Bind<HiddenObjects>().ToSingleton();
		injectionBinder.Bind<House>().ToSingleton();
        injectionBinder.Bind<Mission>().ToSingleton();
    }
}
