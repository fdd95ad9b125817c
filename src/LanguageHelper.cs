/*
 * Maps the device language that Unity reports to a two-letter code through one switch, starting
 * from "en" so any SystemLanguage value without a case yields English. The result isn't checked
 * against Language.supportedLanguages; passing it to Language.SetCurrent turns unsupported codes
 * such as "pl" or "da" back into "en". SpineSkinLocalizationUtils also switches on these same
 * codes to choose uniforms and regions.
 */
using UnityEngine;

public class LanguageHelper
{
    public static string Get2LetterISOCodeFromSystemLanguage()
    {
        SystemLanguage systemLanguage = Application.systemLanguage;
        // Default for every SystemLanguage value that no case below covers.
        string result = "en";

        // Of the codes produced here, only en, de, es, fr, it, nl, pt, sv, tr, zh, ru, ja, ko and
        // th appear in Language.supportedLanguages; the rest end up as English there.
        switch (systemLanguage)
        {
            case SystemLanguage.Afrikaans:
                result = "af";
                break;
            case SystemLanguage.Arabic:
                result = "ar";
                break;
            case SystemLanguage.Basque:
                result = "eu";
                break;
            case SystemLanguage.Belarusian:
                result = "be";
                break;
            case SystemLanguage.Bulgarian:
                result = "bg";
                break;
            case SystemLanguage.Catalan:
                result = "ca";
                break;
            // Both Chinese entries give "zh", the one Chinese code Language supports, so they
            // share a single text table.
            case SystemLanguage.Chinese:
                result = "zh";
                break;
            case SystemLanguage.ChineseSimplified:
                result = "zh";
                break;
            case SystemLanguage.Czech:
                result = "cs";
                break;
            case SystemLanguage.Danish:
                result = "da";
                break;
            case SystemLanguage.Dutch:
                result = "nl";
                break;
            // English, Unknown and unlisted languages all give the same "en", so a caller can't
            // tell an English device from an unrecognised one.
            case SystemLanguage.English:
                result = "en";
                break;
            case SystemLanguage.Estonian:
                result = "et";
                break;
            case SystemLanguage.Faroese:
                result = "fo";
                break;
            case SystemLanguage.Finnish:
                result = "fi";
                break;
            case SystemLanguage.French:
                result = "fr";
                break;
            case SystemLanguage.German:
                result = "de";
                break;
            case SystemLanguage.Greek:
                result = "el";
                break;
            // Hebrew gives "iw" rather than "he"; any table or lookup keyed on these codes must
            // use this form.
            case SystemLanguage.Hebrew:
                result = "iw";
                break;
            case SystemLanguage.Hungarian:
                result = "hu";
                break;
            case SystemLanguage.Icelandic:
                result = "is";
                break;
            // Indonesian gives "in" rather than "id", for the same reason as Hebrew above.
            case SystemLanguage.Indonesian:
                result = "in";
                break;
            case SystemLanguage.Italian:
                result = "it";
                break;
            case SystemLanguage.Japanese:
                result = "ja";
                break;
            case SystemLanguage.Korean:
                result = "ko";
                break;
            case SystemLanguage.Latvian:
                result = "lv";
                break;
            case SystemLanguage.Lithuanian:
                result = "lt";
                break;
            case SystemLanguage.Norwegian:
                result = "no";
                break;
            case SystemLanguage.Polish:
                result = "pl";
                break;
            case SystemLanguage.Portuguese:
                result = "pt";
                break;
            case SystemLanguage.Romanian:
                result = "ro";
                break;
            case SystemLanguage.Russian:
                result = "ru";
                break;
            case SystemLanguage.SerboCroatian:
                result = "sh";
                break;
            case SystemLanguage.Slovak:
                result = "sk";
                break;
            case SystemLanguage.Slovenian:
                result = "sl";
                break;
            case SystemLanguage.Spanish:
                result = "es";
                break;
            case SystemLanguage.Swedish:
                result = "sv";
                break;
            case SystemLanguage.Thai:
                result = "th";
                break;
            case SystemLanguage.Turkish:
                result = "tr";
                break;
            case SystemLanguage.Ukrainian:
                result = "uk";
                break;
            // Unknown is mapped to "en" explicitly, matching the default.
            case SystemLanguage.Unknown:
                result = "en";
                break;
            case SystemLanguage.Vietnamese:
                result = "vi";
                break;
        }

        // Every value returned here is two lower-case letters.
        return result;
    }
}
