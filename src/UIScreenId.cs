/// <summary>
/// Names the UI screens that UIEventId.UI_SCREENS_SHOW and UI_SCREENS_HIDE address; None is the
/// id of a screen mediator that names no screen.
/// </summary>
public enum UIScreenId
{
	None,
	Home,
	ParentArea,
	RateUs,
	SelectTransport
}
