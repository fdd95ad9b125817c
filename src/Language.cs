/*
 * Lazily created singleton holding per-language string tables and the current locale.
 * InjectLanguage fills the tables; GetText looks a key up in the current language's table and can
 * replace ${name} placeholders. SetCurrent accepts only codes in supportedLanguages, falling back
 * to "en".
 */
using System.Collections.Generic;
using UnityEngine;

public class Language
{
    public const string DEFAULT_LANGUAGE = "en";
    private static Language instance;
    public static List<string> supportedLanguages = new List<string>()
    {
        DEFAULT_LANGUAGE,
        "de", // German
        "es", // Spanish
        "fr", // French
        "it", // Italian
        "nl", // Dutch
        "pt", // Portuguese
        "sv", // Swedish
        "tr", // Turkish
        "zh", // Chinese
        "ru", // Russian
        "ja", // Japanese
        "ko", // Korean
        "th"  // Thai
    };

    /// <summary>
    /// Static, so every table lives beyond any instance; maps a language code to its key-to-text
    /// table.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> languageKeys =
        new Dictionary<string, Dictionary<string, string>>();

    public string currentLanguage = DEFAULT_LANGUAGE;

    private Language()
    {
    }

    public static Language Instance()
    {
        if (instance == null)
        {
            instance = new Language();
        }

        return instance;
    }

    public static string GetText(string key, Dictionary<string, string> replacements = null)
    {
        // An empty key returns an empty string at once, without the error log below.
        if (key == string.Empty) return string.Empty;

        if (Instance().HasText(key))
        {
            return replacements == null ? languageKeys[Instance().currentLanguage][key] : Substitute(
                languageKeys[Instance().currentLanguage][key],
                replacements
                );
        }
        else
        {
            // Missing, null and empty texts all end here: logged with a stack trace, giving an
            // empty string.
            Debug.LogErrorFormat("[Language] Failed to find key for id={0}", key);
            Debug.Log("StackTraceUtility.ExtractStackTrace (): " + UnityEngine.StackTraceUtility.ExtractStackTrace());
            return string.Empty;
        }
    }

    public static string GetCurrent() => Instance().currentLanguage;

    public static string SetCurrent(string locale)
    {
        string desiredLanguage = DEFAULT_LANGUAGE;

        // e.g. SetCurrent("pl") sets and returns "en", since "pl" isn't listed.
        if (supportedLanguages.Contains(locale))
        {
            desiredLanguage = locale;
        }

        return Instance().currentLanguage = desiredLanguage;
    }

    private bool HasText(string key)
    {
        // A language never injected fails the ContainsKey check, so GetText logs and returns empty
        // instead of throwing.
        return
            (languageKeys != null)
            && (languageKeys.ContainsKey(currentLanguage))
            && (languageKeys[currentLanguage].ContainsKey(key))
            && (languageKeys[currentLanguage][key] != null)
            && (languageKeys[currentLanguage][key].Length > 0)
        ;
    }

    private static string Substitute(string text, Dictionary<string, string> replacements)
    {
        if (text == null) return string.Empty;

        foreach (var pair in replacements)
        {
            // e.g. "You have ${count} coins" with count = "3" becomes "You have 3 coins"; a value
            // holding another placeholder may be replaced again by a later pair.
            text = text.Replace("${" + pair.Key + "}", pair.Value);
        }

        return text;
    }

    public void InjectLanguage(string language, Dictionary<string, string> values)
    {
        // Replaces any earlier table for that language; the dictionary reference itself is stored,
        // so later edits to it show through.
        languageKeys[language] = values;
    }

    public Dictionary<string, string> GetTextMap(string language)
    {
        // Throws KeyNotFoundException for a language never injected.
        return languageKeys[language];
    }
}
