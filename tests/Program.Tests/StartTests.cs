/*
 * Boots the game under chosen UI cultures and stored user states, then checks language, uniform,
 * region, saving, reset, back-key handling and the text helpers. StartIn swaps CurrentUICulture
 * only around TestGame.Start and restores it in a finally block, so even a failing start leaves
 * the culture as it was. Stored reads the user state the game saved to PlayerPrefs.
 */
using System.Globalization;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static void StartIn(string culture, bool keepData = false, System.Action beforeStart = null)
    {
        var saved = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try { TestGame.Start(keepData, beforeStart); }
        finally { CultureInfo.CurrentUICulture = saved; }
    }

    /// <summary>
    /// Deserializes the saved user state JSON with LitJson, reading it fresh on each call.
    /// </summary>
    static UserState Stored() => JsonMapper.ToObject<UserState>(PlayerPrefs.GetString("user_state"));

    [Fact]
    public void NewUserGetsTheSystemLanguageWhenSupportedElseEnglish()
    {
        // A Japanese system culture gives a new user Japanese, the third uniform and the Asia
        // region. All of these are saved, and both Language classes translate with it.
        StartIn("ja-JP");
        TestGame.Run(0.2f);
        var user = TestGame.Get<UserState>();
        var localization = TestGame.Get<Localization>();
        Assert.Equal(("ja", CharacterUniformId.Uniform3, true), (user.language, user.uniform, user.enableVideoAds));
        Assert.Equal((CharacterUniformId.Uniform3, LocalizationRegionId.Asia), (localization.uniformId, localization.regionId));
        Assert.Equal(("ja", CharacterUniformId.Uniform3), (Stored().language, Stored().uniform));
        Assert.Equal(("設定", "設定"), (Language.GetText("settings"), DorteTro.Language.GetText("settings")));
        Assert.True(SceneManager.GetSceneByName("02_FoxIntro").IsValid() && SceneManager.GetSceneByName("10_PersistentUI").IsValid());
        TestGame.AssertNoErrors();

        // A Polish culture is not supported, so the new user falls back to English and the World
        // region.
        StartIn("pl-PL");
        Assert.Equal(("en", LocalizationRegionId.World), (TestGame.Get<UserState>().language, TestGame.Get<Localization>().regionId));
        Assert.Equal(("en", "Settings"), (Stored().language, DorteTro.Language.GetText("settings")));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void SavedUserKeepsItsLanguageAndUniformAndUnlocksItsPurchases()
    {
        var saved = new UserState { language = "de", uniform = CharacterUniformId.Uniform2, musicActive = false };
        saved.purchases.unlockedIds.AddRange(new[] { "helipad", "heli_city" });
        // beforeStart runs after Start picks a fresh data folder and before the init object wakes,
        // so the game finds this saved user.
        StartIn("ja-JP", beforeStart: () => PlayerPrefs.SetString("user_state", JsonMapper.ToJson(saved)));
        var user = TestGame.Get<UserState>();
        var config = TestGame.Get<Configuration>();
        // The stored "de" wins over the ja-JP system culture.
        Assert.Equal(("de", "de", "de"), (user.language, Language.GetCurrent(), DorteTro.Language.GetCurrent()));
        Assert.Equal((CharacterUniformId.Uniform2, LocalizationRegionId.World), (TestGame.Get<Localization>().uniformId, TestGame.Get<Localization>().regionId));
        Assert.False(TestGame.Get<AudioService>().musicActive);
        // Only the stored unlocked ids are unlocked. The dock and the countryside scene stay
        // locked.
        Assert.True(config.hiddenObject.rooms["helipad"].unlocked && config.mission.idMissionSceneMap["heli_city"].unlocked);
        Assert.False(config.hiddenObject.rooms["dock"].unlocked || config.mission.idMissionSceneMap["heli_countryside"].unlocked);
        Assert.Equal("Einstellungen", Language.GetText("settings"));
        Assert.False(TestGame.Logged("Creating new user"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void UnparsableStoredUserIsReplacedByANewUser()
    {
        // Malformed stored JSON is logged, and a new user with a language is created and saved in
        // its place.
        TestGame.Start(beforeStart: () => PlayerPrefs.SetString("user_state", "{\"sessions\": [oops"));
        Assert.True(TestGame.Logged("Failed to parse userState") && TestGame.Logged("Creating new user"));
        Assert.True(Stored().enableSelectVehicle && Stored().language != null);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void SaveWritesTheUserAndResetClearsStoredDataAndQuits()
    {
        TestGame.Start();
        TestGame.Get<UserState>().AddProgressMarker("tutorial_done");
        // The SAVE event writes the user, and keepData restarts with the same data folder, so the
        // marker survives.
        TestGame.Dispatch(EventId.SAVE_USER_STATE);
        TestGame.Start(keepData: true);
        Assert.True(TestGame.Get<UserState>().HasProgressMarker("tutorial_done"));

        // RESET removes the stored user and asks the engine to quit. The next start creates a new
        // user.
        TestGame.Dispatch(EventId.RESET_USER);
        Assert.True(EngineHost.QuitRequested);
        Assert.False(PlayerPrefs.HasKey("user_state"));
        TestGame.Start(keepData: true);
        Assert.False(TestGame.Get<UserState>().HasProgressMarker("tutorial_done"));
        Assert.True(TestGame.Logged("Creating new user"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void EscapeRunsTheNewestBackActionOncePerLockTime()
    {
        TestGame.Start();
        string ran = "";
        var uiState = TestGame.Get<UIState>();
        // Actions are added in order and the newest runs first, so credits runs before home.
        uiState.AddBackButtonAction("home", () => ran += "home;");
        uiState.AddBackButtonAction("credits", () => ran += "credits;");
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(0.1f);
        Assert.Equal("credits;", ran);
        // A second press 0.1 s after the first is ignored. After a further 0.5 s the next press
        // runs home. A final press within that time adds nothing.
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(0.1f);
        Assert.Equal("credits;", ran);
        TestGame.Run(0.5f);
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(0.1f);
        Assert.Equal("credits;home;", ran);
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(0.6f);
        Assert.Equal("credits;home;", ran);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TextHelpersShowTranslationsAndTheDorteTroOneFollowsLanguageChanges()
    {
        StartIn("en-US");
        TestGame.InScene("08_Settings");
        // Builds a helper on an inactive object with a Label child, sets textID by reflection
        // before it wakes, and returns the label.
        Text Label<T>(string id) where T : MonoBehaviour
        {
            Text text = null;
            TestGame.Build<T>("Button", helper =>
            {
                typeof(T).GetField("textID").SetValue(helper, id);
                text = new GameObject("Label").AddComponent<Text>();
                text.transform.SetParent(helper.transform, false);
            });
            return text;
        }
        Text plain = Label<TextIDHelper>("settings"), dorteTro = Label<DorteTro.TextIDHelper>("credits");
        Assert.Equal(("Settings", "Credits"), (plain.text, dorteTro.text));

        // After the language changes to French, only the DorteTro helper updates at once. The
        // plain helper shows the new text after its object is deactivated and activated again.
        TestGame.Dispatch(EventId.LANGUAGE_CHANGED, "fr");
        Assert.Equal(("Settings", "Crédits"), (plain.text, dorteTro.text));
        plain.transform.parent.gameObject.SetActive(false);
        plain.transform.parent.gameObject.SetActive(true);
        Assert.Equal("Réglages", plain.text);
        // The language change is also saved in the stored user.
        Assert.Equal("fr", Stored().language);
        TestGame.AssertNoErrors();
    }
}
