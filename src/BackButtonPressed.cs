/*
 * Runs on the back button event: takes the action returned by UIState.PopBackButtonAction and
 * invokes it at once.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class BackButtonPressed : EventCommand
{
    [Inject]
	public UIState uiState { get; set; }

    public override void Execute()
    {
        Debug.Log("[BackButtonPressed] Invoking back button action");
        uiState.PopBackButtonAction().Invoke();
    }
}
