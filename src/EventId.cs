/*
 * Names the dispatcher events the game's commands and mediators use: each value is the event's
 * own name, so any two different ids are different dispatch keys.
 */
public static class EventId
{
    /// <summary>
    /// The dispatcher matches listeners by this string value, so a dispatch reaches a listener only
    /// when both use the same constant or an equal literal. Keeping each value equal to its own
    /// name also keeps every key distinct, since no two constant names in the class can be the
    /// same.
    /// </summary>
    public const string INIT_CONFIG = "INIT_CONFIG";
    public const string INIT_USER = "INIT_USER";
    public const string INIT_LANGUAGES = "INIT_LANGUAGES";
    public const string INIT_PURCHASES = "INIT_PURCHASES";
    public const string RESET_USER = "RESET_USER";
    public const string SAVE_USER_STATE = "SAVE_USER_STATE";
    public const string LANGUAGE_CHANGED = "LANGUAGE_CHANGED";
    public const string BACK_BUTTON_PRESSED = "BACK_BUTTON_PRESSED";

    /// <summary>
    /// UITransitionMediator listens for both transition events. SHOW covers the screen and then
    /// runs the pending uiState.continueAction; HIDE uncovers it. A SHOW sent while the screen is
    /// already covered plays no sound, but it still goes through view.Show, whose covered callback
    /// runs whatever continueAction is pending by then.
    /// </summary>
    public const string UI_TRANSITION_SHOW = "UI_TRANSITION_SHOW";
    public const string UI_TRANSITION_HIDE = "UI_TRANSITION_HIDE";
    public const string UI_POPUP_STATUS_CHANGED = "UI_POPUP_STATUS_CHANGED";

    public const string OPEN_IAP_POPUP = "OPEN_IAP_POPUP";
    public const string OPEN_COLLECTION_POPUP = "OPEN_COLLECTION_POPUP";
    public const string PURCHASE_ADD_PACKAGE = "PURCHASE_ADD_PACKAGE";
    public const string PURCHASE_UNLOCK_PURCHASES = "PURCHASE_UNLOCK_PURCHASES";

    public const string HO_SET_UP_AVAILABLE_ITEMS = "HO_SET_UP_AVAILABLE_ITEMS";
    public const string HO_INITIALIZE_NEW_ITEM_SET = "HO_INITIALIZE_NEW_ITEM_SET";
    public const string HO_SET_NEW_CURRENT_ITEM = "HO_SET_NEW_CURRENT_ITEM";
    public const string HO_SEARCH_STARTED = "HO_SEARCH_STARTED";
    public const string HO_ITEM_FOUND = "HO_ITEM_FOUND";
    public const string HO_COLLECT_CURRENT_ITEM = "HO_COLLECT_CURRENT_ITEM";

    public const string HOUSE_STATE_UPDATED = "HOUSE_STATE_UPDATED";
    public const string HOUSE_ZOOM_IN = "HOUSE_ZOOM_IN";
    public const string HOUSE_ZOOM_OUT = "HOUSE_ZOOM_OUT";
    public const string HOUSE_START_ALARM = "HOUSE_START_ALARM";
    public const string HOUSE_PHONE_PICKED_UP = "HOUSE_PHONE_PICKED_UP";
    public const string HOUSE_UPDATE_STAFF_SKIN = "HOUSE_UPDATE_STAFF_SKIN";

    public const string MISSION_SELECT_SCENE = "MISSION_SELECT_SCENE";
    public const string MISSION_FINISHED = "MISSION_FINISHED";
}
