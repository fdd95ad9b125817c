/*
 * Maps event ids to the commands that handle them, so each later dispatch of an event creates and
 * runs its bound command. The START binding is marked Once, so StartCommand runs on the first
 * START only, while the other bindings stay in place. This must run before any of these events is
 * dispatched, or that dispatch runs no command.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;

public class BindCommands : EventCommand
{
    public override void Execute()
    {
       Debug.Log("[BindCommands::Execute] Binding commands");
       // StartCommand in turn dispatches the INIT_CONFIG, INIT_USER, INIT_LANGUAGES and
       // PURCHASE_UNLOCK_PURCHASES events bound below.
       commandBinder.Bind(ContextEvent.START).To<StartCommand>().Once();
       commandBinder.Bind(EventId.INIT_USER).To<InitUserCommand>();
       commandBinder.Bind(EventId.INIT_LANGUAGES).To<InitLanguagesCommand>();
       commandBinder.Bind(EventId.INIT_CONFIG).To<InitConfigCommand>();
        commandBinder.Bind(EventId.INIT_PURCHASES).To<InitPurchases>();
        commandBinder.Bind(EventId.RESET_USER).To<ResetUserCommand>();
       commandBinder.Bind(EventId.SAVE_USER_STATE).To<SaveUserStateCommand>();
       commandBinder.Bind(EventId.LANGUAGE_CHANGED).To<ChangeLanguage>();
       commandBinder.Bind(EventId.HO_SET_UP_AVAILABLE_ITEMS).To<SetUpAvailableItems>();
       commandBinder.Bind(EventId.HO_INITIALIZE_NEW_ITEM_SET).To<InitializeNewItemSet>();
       commandBinder.Bind(EventId.HO_SET_NEW_CURRENT_ITEM).To<SetNewCurrentItem>();
       commandBinder.Bind(EventId.HO_COLLECT_CURRENT_ITEM).To<CollectCurrentItem>();
       commandBinder.Bind(EventId.HOUSE_PHONE_PICKED_UP).To<HandlePickUpPhone>();
       commandBinder.Bind(EventId.MISSION_SELECT_SCENE).To<SelectMissionScene>();
        commandBinder.Bind(EventId.PURCHASE_UNLOCK_PURCHASES).To<UnlockPurchases>();
        commandBinder.Bind(EventId.PURCHASE_ADD_PACKAGE).To<AddPackage>();
		commandBinder.Bind(EventId.BACK_BUTTON_PRESSED).To<BackButtonPressed>();
	}
}
