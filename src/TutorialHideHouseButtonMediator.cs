/*
 * Hides the house button the first time this mediator registers and shows it on later
 * registrations, using a saved progress marker to tell them apart.
 */
using strange.extensions.mediation.impl;

public class TutorialHideHouseButtonMediator : EventMediator
{
    [Inject] public TutorialHideHouseButtonView view { get; set; }
    [Inject] public UserState userState { get; set; }

    public override void OnRegister()
    {
        base.OnRegister();

        // Visibility is read before the marker is added, so the first registration hides the
        // button.
        view.SetHouseButtonVisible(userState.HasProgressMarker("tutm0h"));   
        if (!userState.HasProgressMarker("tutm0h"))
        {
            userState.AddProgressMarker("tutm0h");
            dispatcher.Dispatch(EventId.SAVE_USER_STATE);
        }
    }
}
