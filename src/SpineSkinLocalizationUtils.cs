/*
 * Maps a language code to the uniform and background region used for Spine character skins;
 * SpineSkineUtils turns these enum values into skin names.
 */
using Spine;

public static class SpineSkinLocalizationUtils
{
    public static CharacterUniformId LanguageToUniform(string language)
    {
        switch (language)
        {
            // ja, th, zh and ko share Uniform3 and the Asia region; any other code, null included,
            // falls to the default.
            case "ja":
            case "th":
            case "zh":
            case "ko":
                return CharacterUniformId.Uniform3;
            case "sv":
            case "es":
                return CharacterUniformId.Uniform2;
            default:
                return CharacterUniformId.Uniform1;
        }
    }

    public static LocalizationRegionId LanguageToRegion(string language)
    {
        switch (language)
        {
            case "ja":
            case "th":
            case "zh":
            case "ko":
                return LocalizationRegionId.Asia;
            default:
                return LocalizationRegionId.World;
        }
    }

}
