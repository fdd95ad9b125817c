/*
 * Chooses a language and loads its strings from a JSON resource into Language. SetUpLocalization
 * resolves the code, taking it from the system language when none is given and falling back to
 * "en" when it is unsupported. It then sets that code as current and calls InitLanguageFiles.
 * InitLanguageFiles reads "locale/translations", builds a key-to-text map for the current
 * language, injects it, and raises OnLanguageChanged so listeners refresh. Because the map is
 * built for whatever Language.GetCurrent returns, the current language must be set before the
 * files are loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace DorteTro
{
	public class LanguageHelper {
		public const string LOCALIZATION_FILE_NAME = "translations";

		public LanguageHelper() {
		}

		public static void SetUpLocalization(string isoLanguageCode = null) {
			if (isoLanguageCode == null) {
				isoLanguageCode = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();
			}

			// Catches system codes that have no translations. For example, Czech maps to "cs",
			// which is not in the list, so "en" is used.
			if (!Language.supportedLanguages.Contains (isoLanguageCode)) {
				isoLanguageCode = Language.DEFAULT_LANGUAGE;
			}

			Debug.LogFormat ("[SetUpLocalization] Setting up localization for id={0}", isoLanguageCode);
			Language.SetCurrent (isoLanguageCode);

			LanguageHelper.InitLanguageFiles ();
		}

		public static void InitLanguageFiles()
		{
			// When the asset is missing, nothing is injected and OnLanguageChanged is not raised.
			var jsonFile = (TextAsset)Resources.Load("locale/" + LOCALIZATION_FILE_NAME, typeof(TextAsset));
			if (jsonFile != null) {
				// Expects a top-level JSON array of objects, each with an "id" field and one field
				// per language code.
				JsonData[] items = JsonMapper.ToObject<JsonData[]>(jsonFile.text);

				var languageMap = new Dictionary<string, string>();
				var selectedLanguage = Language.GetCurrent();

				foreach (JsonData item in items) {
					var id = (string)item ["id"];

					string content;
					// Each entry falls back to its English text, then to empty. An empty value
					// makes HasText false, so GetText returns empty for that key.
					if (((IDictionary)item).Contains(selectedLanguage))
					{
						content = (string)item [selectedLanguage];
					} else if (((IDictionary)item).Contains("en")) {
						content = (string)item ["en"];
					} else {
						content = string.Empty;
					}

					// For duplicate ids the later entry wins, with a warning.
					if (languageMap.ContainsKey (id) == true) {
						Debug.LogWarningFormat ("[InitLanguageFiles] Replacing content for key={0}", id);
					}
					languageMap [id] = content;
				}

				// Only the current language's map is stored, so after switching language
				// InitLanguageFiles has to run again.
				Language.Instance().InjectLanguage(selectedLanguage, languageMap);
				Language.OnLanguageChanged();

			} else {
				Debug.LogWarningFormat("[InitLanguageFiles] Failed to open localization file");
			}
		}

		/// <summary>
		/// Maps Unity's SystemLanguage to a two-letter code, and unlisted languages keep "en". Both
		/// Chinese variants give "zh". Several returned codes are not supported and are turned into
		/// "en" by SetUpLocalization.
		/// </summary>
		public static string Get2LetterISOCodeFromSystemLanguage() {
			SystemLanguage l = Application.systemLanguage;
			string code = Language.DEFAULT_LANGUAGE;
			switch(l)
			{
			case SystemLanguage.Afrikaans: code = "af"; break;
			case SystemLanguage.Arabic: code = "ar"; break;
			case SystemLanguage.Basque: code = "eu"; break;
			case SystemLanguage.Belarusian: code = "be"; break;
			case SystemLanguage.Bulgarian: code = "bg"; break;
			case SystemLanguage.Catalan: code = "ca"; break;
			case SystemLanguage.ChineseSimplified: code = "zh"; break;
			case SystemLanguage.ChineseTraditional: code = "zh"; break;
			case SystemLanguage.Czech: code = "cs"; break;
			case SystemLanguage.Danish: code = "da"; break;
			case SystemLanguage.Dutch: code = "nl"; break;
			case SystemLanguage.English: code = "en"; break;
			case SystemLanguage.Estonian: code = "et"; break;
			case SystemLanguage.Faroese: code = "fo"; break;
			case SystemLanguage.Finnish: code = "fi"; break;
			case SystemLanguage.French: code = "fr"; break;
			case SystemLanguage.German: code = "de"; break;
			case SystemLanguage.Greek: code = "el"; break;
			case SystemLanguage.Hebrew: code = "iw"; break;
			case SystemLanguage.Hungarian: code = "hu"; break;
			case SystemLanguage.Icelandic: code = "is"; break;
			case SystemLanguage.Indonesian: code = "in"; break;
			case SystemLanguage.Italian: code = "it"; break;
			case SystemLanguage.Japanese: code = "ja"; break;
			case SystemLanguage.Korean: code = "ko"; break;
			case SystemLanguage.Latvian: code = "lv"; break;
			case SystemLanguage.Lithuanian: code = "lt"; break;
			case SystemLanguage.Norwegian: code = "no"; break;
			case SystemLanguage.Polish: code = "pl"; break;
			case SystemLanguage.Portuguese: code = "pt"; break;
			case SystemLanguage.Romanian: code = "ro"; break;
			case SystemLanguage.Russian: code = "ru"; break;
			case SystemLanguage.SerboCroatian: code = "sh"; break;
			case SystemLanguage.Slovak: code = "sk"; break;
			case SystemLanguage.Slovenian: code = "sl"; break;
			case SystemLanguage.Spanish: code = "es"; break;
			case SystemLanguage.Swedish: code = "sv"; break;
			case SystemLanguage.Thai: code = "th"; break;
			case SystemLanguage.Turkish: code = "tr"; break;
			case SystemLanguage.Ukrainian: code = "uk"; break;
			case SystemLanguage.Unknown: code = "en"; break;
			case SystemLanguage.Vietnamese: code = "vi"; break;
			}
			return code;
		}
	}
}
