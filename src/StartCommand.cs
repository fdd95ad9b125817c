/*
 * Runs once on the start event. It dispatches config, user, language and purchase-unlock
 * initialization in that order, because later steps read what earlier ones loaded. It then
 * forwards back button presses as BACK_BUTTON_PRESSED events.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class StartCommand : EventCommand
{
	[Inject]
	public BackButtonService backButtonService { get; set; }

	public override void Execute()
	{
		Debug.Log("[StartCommand::Execute] Starting ...");
        dispatcher.Dispatch(EventId.INIT_CONFIG);
        dispatcher.Dispatch(EventId.INIT_USER);
        dispatcher.Dispatch(EventId.INIT_LANGUAGES);
        dispatcher.Dispatch(EventId.PURCHASE_UNLOCK_PURCHASES);
		
		backButtonService.onBackButtonPressed += () => dispatcher.Dispatch (EventId.BACK_BUTTON_PRESSED);
	}
}
