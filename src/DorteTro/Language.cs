/*
 * Stores translated strings per language code and serves lookups for the currently selected
 * language. The text map is static and shared, while the current language lives on a lazily
 * created singleton. InjectLanguage fills the map for one language, SetCurrent picks the language,
 * and GetText reads from that language's map, optionally filling ${name} placeholders. Missing or
 * empty texts come back as an empty string, and the key is logged with a stack trace.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DorteTro
{
	public class Language {
		private static void DoNothing()
		{
		}

		public const string DEFAULT_LANGUAGE = "en";
		/// <summary>
		/// Starts with a no-op handler so it can be invoked before any listener subscribes with +=.
		/// </summary>
		public static System.Action OnLanguageChanged = DoNothing;
		private static Dictionary<string, Dictionary<string, string>> languageKeys = new Dictionary<string, Dictionary<string, string>>();
		public static List<string> supportedLanguages = new List<string> {
			"en",
			"de",
			"es",
			"fr",
			"it",
			"nl",
			"pt",
			"sv",
			"tr",
			"zh",
			"ru",
			"ja",
			"ko",
			"th"
		};

		private static Language instance = null;
		public string currentLanguage = Language.DEFAULT_LANGUAGE;

		private Language()
		{
		}

		public static Language Instance() {
			if (Language.instance == null) {
				Language.instance = new Language();
			}
			return Language.instance;
		}

		/// <summary>
		/// Returns empty for an empty key or when HasText fails. For example, the text "Hi ${name}"
		/// with {"name": "Ana"} gives "Hi Ana".
		/// </summary>
		public static string GetText(string key, Dictionary<string, string> replacements = null)
		{
			if (key == string.Empty) {
				return string.Empty;
			}
			if (Language.Instance().HasText(key)) {
				if (replacements == null) {
					return languageKeys[Language.Instance().currentLanguage][key];
				} else {
					var text = languageKeys[Language.Instance().currentLanguage][key];
					return Language.Substitute(text, replacements);
				}
			} else {
				Debug.LogFormat("[Language::GetText] key={0}", key);
				Debug.Log("StackTraceUtility.ExtractStackTrace (): " + StackTraceUtility.ExtractStackTrace ());
				return string.Empty;
			}
		}

		public static string GetCurrent()
		{
			return Language.Instance().currentLanguage;
		}

		/// <summary>
		/// Any locale not in supportedLanguages falls back to "en", and the language actually
		/// chosen is returned. This neither loads texts nor raises OnLanguageChanged.
		/// </summary>
		public static string SetCurrent(string locale)
		{
			var language = Language.DEFAULT_LANGUAGE;
			if (supportedLanguages.Contains(locale))
			{
				language = locale;
			}
			return Language.Instance().currentLanguage = language;
		}

		/// <summary>
		/// True only when the current language's map exists and holds a non-null, non-empty value
		/// for the key.
		/// </summary>
		private bool HasText(string key) {
			if (languageKeys != null &&
				languageKeys.ContainsKey(currentLanguage) &&
				languageKeys[currentLanguage].ContainsKey(key) &&
				languageKeys[currentLanguage][key] != null &&
				languageKeys[currentLanguage][key].Length > 0)
				return true;

			return false;
		}

		private static string Substitute(string text, Dictionary<string, string> replacements)
		{
			if (text == null)
			{
				return string.Empty;
			}
			foreach (var pair in replacements)
			{
				text = text.Replace("${" + pair.Key + "}", pair.Value);
			}
			return text;
		}

		/// <summary>
		/// Replaces any map already stored for that language as a whole.
		/// </summary>
		public void InjectLanguage(string language, Dictionary<string, string> values) {
			languageKeys [language] = values;
		}

		/// <summary>
		/// Throws KeyNotFoundException for a language that was never injected.
		/// </summary>
		public Dictionary<string, string> GetTextMap(string language) {
			return languageKeys [language];
		}
	}
}
