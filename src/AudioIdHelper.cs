/// <summary>
/// True only for the codes de, fr, it, nl and sv; any other code, null included, yields false.
/// </summary>
public static class AudioIdHelper {

    public static bool UseEuropeanSound(string languageId) {
        switch (languageId) {
        case "de":
        case "fr":
        case "it":
        case "nl":
        case "sv":
            return true;
        }

        return false;
    }
}
