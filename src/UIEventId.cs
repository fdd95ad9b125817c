/*
 * Names the dispatcher events that UIScreenMediator handles to show or hide screens by id.
 */
using strange.extensions.dispatcher.eventdispatcher.api;

public static class UIEventId
{
    public static string UI_SCREENS_SHOW = "UI_SCREENS_SHOW";
    public static string UI_SCREENS_HIDE = "UI_SCREENS_HIDE";
}
