/*
 * Handles LANGUAGE_CHANGED, whose event data is the new language code. It stores the code on the
 * user state, picks a uniform from the language if none is set yet, and requests a save. It then
 * sets the current language and region and loads the translation table from the
 * locale/translations resource.
 */
using DorteTro;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.command.impl;
using UnityEngine;

public class ChangeLanguage : EventCommand {
	[Inject]
	public UserState userState { get; set; }

	[Inject]
	public StorageService storageService { get; set;  }

	[Inject]
	public Localization localization { get; set;  }

	public override void Execute () {
		// Throws InvalidCastException when the event data is not a string; null passes the cast.
		string language = (string)evt.data;

		userState.language = language;

		if (userState.uniform == CharacterUniformId.None) {
			localization.uniformId = userState.uniform = SpineSkinLocalizationUtils.LanguageToUniform (userState.language);
		}
			
		dispatcher.Dispatch (EventId.SAVE_USER_STATE);

		Language.SetCurrent (language);
		localization.regionId = SpineSkinLocalizationUtils.LanguageToRegion (userState.language);
		InitLanguageFiles ();
	}

	private void InitLanguageFiles () {
		string currentLanguage = Language.GetCurrent ();
		var languageFile = (TextAsset)Resources.Load ("locale/translations", typeof(TextAsset));

		if (languageFile != null) {
			var translations = JsonMapper.ToObject<JsonData[]> (languageFile.text);

			Dictionary<string, string> translationList = new Dictionary<string, string> ();

			foreach (JsonData element in translations) {
				string originalText = (string)element ["id"];
				string translatedText = string.Empty;

				// Falls back to the English text when the current language is missing, and to an
				// empty string when English is missing too.
				if (((IDictionary)element).Contains (currentLanguage)) {
					translatedText = (string)element [currentLanguage];
				} else if (((IDictionary)element).Contains ("en")) {
					translatedText = (string)element ["en"];
				} else {
					translatedText = string.Empty;
				}

				// Add throws on a duplicate id, so each id may appear only once in the file.
				translationList.Add (originalText, translatedText);
			}

			Language.Instance ().InjectLanguage (currentLanguage, translationList);
		}

		DorteTro.LanguageHelper.SetUpLocalization (currentLanguage);
	}
}
