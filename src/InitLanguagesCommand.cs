/*
 * Chooses a language only when the user state has none: the system language if it is supported,
 * otherwise English. It always dispatches LANGUAGE_CHANGED with the resulting code, so a saved
 * language is applied the same way as a newly chosen one.
 */
using strange.extensions.command.impl;
using UnityEngine;

public class InitLanguagesCommand : EventCommand
{
    [Inject]
    public UserState userState { get; set; }

    [Inject]
    public Localization localization { get; set; }

    public override void Execute()
    {
        Debug.Log("[InitLanguagesCommand] Initializing languages ...");

        if (string.IsNullOrEmpty(userState.language))
        {
            // system language
            string systemLanguage = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();

            if (Language.supportedLanguages.Contains(systemLanguage)) {
				Debug.LogFormat("[InitLanguagesCommand] Setting language to {0}", systemLanguage);
                userState.language = systemLanguage;
            } else {
				Debug.LogFormat("[InitLanguagesCommand] User language ({0}) no available -> Setting default language {1}", systemLanguage, "en");
				userState.language = "en";
            }
        }

        dispatcher.Dispatch(EventId.LANGUAGE_CHANGED, userState.language);
    }
}
