/* Stand-in for the Unity engine (UnityEngine): Application (language from the UI culture, OpenURL/Quit recorded for the host, Quit writes PlayerPrefs), SystemLanguage, RuntimePlatform. */
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish,
        Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public enum RuntimePlatform { IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// Fixed to Android on any host; Unity reports the platform the player is actually running
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Fixed strings here; Unity reads both values from the build settings.
        /// </summary>
        public static string identifier => "com.example.game";
        public static string version => "1.0";

        /// <summary>EngineHost.PersistentDataPath, else $UNITY_PERSISTENT_DATA_PATH, else ./PersistentData.</summary>
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return EngineHost.PersistentDataPath ?? (string.IsNullOrEmpty(env) ? Path.Combine(Environment.CurrentDirectory, "PersistentData") : env);
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                // An invariant UI culture, whose name is empty, is read as English; Unity asks the
                // operating system instead.
                if (culture.Name == "") return SystemLanguage.English;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "af": return SystemLanguage.Afrikaans;
                    case "ar": return SystemLanguage.Arabic;
                    case "eu": return SystemLanguage.Basque;
                    case "be": return SystemLanguage.Belarusian;
                    case "bg": return SystemLanguage.Bulgarian;
                    case "ca": return SystemLanguage.Catalan;
                    case "zh":
                        return culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK") || culture.Name.EndsWith("MO")
                            ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "cs": return SystemLanguage.Czech;
                    case "da": return SystemLanguage.Danish;
                    case "nl": return SystemLanguage.Dutch;
                    case "en": return SystemLanguage.English;
                    case "et": return SystemLanguage.Estonian;
                    case "fo": return SystemLanguage.Faroese;
                    case "fi": return SystemLanguage.Finnish;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "el": return SystemLanguage.Greek;
                    case "he": return SystemLanguage.Hebrew;
                    case "hu": return SystemLanguage.Hungarian;
                    case "is": return SystemLanguage.Icelandic;
                    case "id": return SystemLanguage.Indonesian;
                    case "it": return SystemLanguage.Italian;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "lv": return SystemLanguage.Latvian;
                    case "lt": return SystemLanguage.Lithuanian;
                    case "nb": case "nn": case "no": return SystemLanguage.Norwegian;
                    case "pl": return SystemLanguage.Polish;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ro": return SystemLanguage.Romanian;
                    case "ru": return SystemLanguage.Russian;
                    case "sr": case "hr": case "bs": return SystemLanguage.SerboCroatian;
                    case "sk": return SystemLanguage.Slovak;
                    case "sl": return SystemLanguage.Slovenian;
                    case "es": return SystemLanguage.Spanish;
                    case "sv": return SystemLanguage.Swedish;
                    case "th": return SystemLanguage.Thai;
                    case "tr": return SystemLanguage.Turkish;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "vi": return SystemLanguage.Vietnamese;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void OpenURL(string url)
        {
            // Only records and logs the URL; Unity opens it with the system's handler.
            EngineHost.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            // Only flags the request for the host, and the process keeps running, whereas Unity
            // quits the player.
            EngineHost.QuitRequested = true;
            PlayerPrefs.Save();
            Debug.Log("Application.Quit");
        }
    }
}
