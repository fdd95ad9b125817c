/*
 * Scene-flow tests for the screens, driven through the Screens helper and the TestGame clock. Each
 * test starts the game, which brings up the persistent UI with its transition, builds a view in a
 * named scene, calls its handlers or presses Escape, advances time with TestGame.Run, and then
 * checks loaded-scene counts, dispatched events, playing sounds, opened URLs and saved
 * PlayerPrefs. Views are built by hand rather than loaded, so OnLoad registers a builder for each
 * scene the game itself switches to. Most tests end with AssertNoErrors so that an error logged
 * during the run fails the test.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using LitJson;
using UnityEngine;
using Xunit;

public class ScreensTests
{
    /// <summary>
    /// Resolved from the running game on every access, so after a new Screens.Start these give the
    /// new game's instances.
    /// </summary>
    static UIState UI => TestGame.Get<UIState>();
    static UserState User => TestGame.Get<UserState>();

    static void Back()
    {
        EngineHost.PressKey(KeyCode.Escape);
        // 0.6 s lets the transition finish before the caller checks which scenes are loaded.
        TestGame.Run(0.6f);
    }

    static void SetUpCredits(CreditsView v)
    {
        // The credits view is given two DOTweenAnimation components with the ids LabelIntro and
        // LabelOutro, plus three anchors placed left to right at x -10, -5 and 10.
        v.panel.AddComponent<DOTweenAnimation>().id = "LabelIntro";
        v.panel.AddComponent<DOTweenAnimation>().id = "LabelOutro";
        v.leftPosition.transform.position = new Vector3(-10, 0, 0);
        v.halfLeftPosition.transform.position = new Vector3(-5, 0, 0);
        v.rightPosition.transform.position = new Vector3(10, 0, 0);
    }

    [Fact]
    public void TransitionCoversRunsThePendingSwitchOnceAndUncovers()
    {
        var transition = Screens.Start();
        var cover = transition.cover.GetComponent<CanvasGroup>();
        int ran = 0;
        UI.continueAction = () => ran++;
        // The cover turns on at once, but the pending action waits until the cover has faded in,
        // so ran is still 0.
        TestGame.Dispatch(EventId.UI_TRANSITION_SHOW);
        Assert.True(transition.cover.gameObject.activeSelf);
        Assert.Equal(0, ran);
        TestGame.Run(0.6f);
        Assert.Equal((1, 1f), (ran, cover.alpha));
        // The action is cleared once it has run, so the second SHOW below has nothing to run and
        // ran stays 1.
        Assert.Null(UI.continueAction);
        TestGame.Dispatch(EventId.UI_TRANSITION_SHOW);
        TestGame.Run(0.6f);
        Assert.Equal(1, ran);
        // HIDE fades the cover back to alpha 0 and then turns it off.
        TestGame.Dispatch(EventId.UI_TRANSITION_HIDE);
        TestGame.Run(0.6f);
        Assert.False(transition.cover.gameObject.activeSelf);
        Assert.Equal(0f, cover.alpha);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void IntroPlaysTheLogoMovieAndGivesWayToHome()
    {
        TestGame.Start();
        // The builders are registered before time runs, so each view exists as soon as the game
        // loads its scene.
        Screens.OnLoad<FoxIntroView>("02_FoxIntro");
        Screens.OnLoad<HomeView>("04_Home");
        TestGame.Run(0.5f);
        Assert.True(TestGame.Logged("PlayFullScreenMovie logo.mp4"));
        Assert.Equal((0, 1, 1), (Screens.Loaded("02_FoxIntro"), Screens.Loaded("10_PersistentUI"), Screens.Loaded("04_Home")));
        Assert.NotNull(Object.FindObjectOfType<HomeView>());
        // Once Home is up no "Main Camera" object is left.
        Assert.Null(GameObject.Find("Main Camera"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void GameIntroOpensHomeAfterFourSecondsOrOnSkip()
    {
        Screens.Start();
        Screens.Build<GameIntroView>("03_GameIntro");
        // At 3.9 s the intro is still showing; the extra 0.2 s crosses the four-second mark and
        // Home replaces it.
        TestGame.Run(3.9f);
        Assert.Equal((1, 0), (Screens.Loaded("03_GameIntro"), Screens.Loaded("04_Home")));
        TestGame.Run(0.2f);
        Assert.Equal((0, 1), (Screens.Loaded("03_GameIntro"), Screens.Loaded("04_Home")));

        Screens.Start();
        Screens.Build<GameIntroView>("03_GameIntro");
        TestGame.Run(0.1f);
        // Skip opens Home within 0.1 s instead of waiting the four seconds.
        Object.FindObjectOfType<GameIntroView>().OnSkipClick();
        TestGame.Run(0.1f);
        Assert.Equal((0, 1), (Screens.Loaded("03_GameIntro"), Screens.Loaded("04_Home")));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void HomeStartsTheTutorialHouseFirstThroughTheTransition()
    {
        var transition = Screens.Start();
        // Clips are registered before the audio service first uses them.
        Screens.Sounds(AudioId.MusicHouse01, AudioId.FireBurningStart);
        var home = Screens.Build<HomeView>("04_Home");
        TestGame.Run(0.1f);
        Assert.Equal("04_Home", UI.currentScene);
        Assert.True(Screens.Playing(AudioId.MusicHouse01) && Screens.Playing(AudioId.FireBurningStart));
        Assert.True(TestGame.Logged("currentActivity.showPromptFromUnity(True)"));
        home.OnStart();
        // Settings, tapped right after Start, is ignored: afterwards only Tutorial_House is
        // loaded, not 08_Settings.
        home.OnSettings();
        Assert.True(transition.covered);
        TestGame.Run(1f);
        Assert.Equal((1, 0, 0), (Screens.Loaded("Tutorial_House"), Screens.Loaded("04_Home"), Screens.Loaded("08_Settings")));
        Assert.False(Screens.Playing(AudioId.FireBurningStart));
        // Leaving Home stops the fire sound and hides the prompt again.
        Assert.True(TestGame.Logged("currentActivity.showPromptFromUnity(False)"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void HomeGoesToTheHouseWithTheRoomsOfTheVehiclesOnceTheTutorialIsDone()
    {
        Screens.Start();
        var house = TestGame.Get<House>();
        // The "tuth0f" marker counts as a finished tutorial, so Start goes to 05_House instead of
        // Tutorial_House.
        User.AddProgressMarker("tuth0f");
        User.purchases.boughtPackages.Add(PurchasePackages.BOAT_PACK);
        house.extraUnlockedRooms.Add("gym");
        User.enableVideoAds = User.enableSelectVehicle = false;
        Screens.Build<HomeView>("04_Home").OnStart();
        TestGame.Run(1f);
        // With vehicle selection off, the extra rooms added beforehand are cleared.
        Assert.Empty(house.extraUnlockedRooms);
        Assert.Equal((1, 0), (Screens.Loaded("05_House"), Screens.Loaded("04_Home")));

        User.enableSelectVehicle = true;
        Screens.Build<HomeView>("04_Home").OnStart();
        TestGame.Run(1f);
        // With vehicle selection on and the boat pack bought, the extra rooms become workshop and
        // dock.
        Assert.Equal(new[] { "workshop", "dock" }, house.extraUnlockedRooms);

        User.enableVideoAds = true;
        Screens.Build<HomeView>("04_Home").OnStart();
        TestGame.Run(1f);
        // With video ads also enabled, the list is expected as dock, workshop, helipad, in that
        // order.
        Assert.Equal(new[] { "dock", "workshop", "helipad" }, house.extraUnlockedRooms);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void HomeButtonsOpenRewardsShopParentAreaAndSettingsAndBackLeaves()
    {
        Screens.Start();
        var heard = Screens.Heard(EventId.OPEN_COLLECTION_POPUP, EventId.OPEN_IAP_POPUP, UIEventId.UI_SCREENS_SHOW);
        var home = Screens.Build<HomeView>("04_Home");
        home.OnRewards();
        home.OnOpenIAP();
        home.OnParentArea();
        Assert.Equal(new object[] { EventId.OPEN_COLLECTION_POPUP, EventId.OPEN_IAP_POPUP, UIEventId.UI_SCREENS_SHOW }, heard.Select(e => e.type));
        // Parent area is opened by dispatching UI_SCREENS_SHOW with a list holding just that
        // screen.
        Assert.Equal(new[] { UIScreenId.ParentArea }, (List<UIScreenId>)heard[2].data);
        Back();
        // Back on Home with nothing above it asks the app to quit.
        Assert.True(EngineHost.QuitRequested);

        Screens.Start();
        Screens.Build<HomeView>("04_Home").OnSettings();
        TestGame.Run(0.2f);
        Assert.Equal((1, 0), (Screens.Loaded("08_Settings"), Screens.Loaded("04_Home")));
        TestGame.AssertNoErrors();
    }

    /// <summary>One home visit: the banner view with three banners, the second an IAP banner; -1 or the shown one.</summary>
    static (BannerView view, int shown) Visit(int times = 1)
    {
        BannerView view = null;
        for (int i = 0; i < times; i++)
        {
            // The previous view is destroyed so that only one BannerView exists per visit.
            if (view != null) Object.Destroy(view.gameObject);
            view = Screens.Build<BannerView>("04_Home", v => v.banner = new[] { AppId.RhinoHero, AppId.None, AppId.Chomp }
                .Select((app, n) => Screens.Child<Banner>(v, b => { b.appId = app; b.checkForIAP = n == 1; b.gameObject.SetActive(false); })).ToArray());
            TestGame.Run(0.1f);
        }
        // Every banner starts hidden, so the index of the first active one tells which banner the
        // visit showed.
        return (view, System.Array.FindIndex(view.banner, b => b.gameObject.activeSelf));
    }

    [Fact]
    public void BannerShowsOnTheFifthVisitAndItsButtonsWork()
    {
        Screens.Start();
        var heard = Screens.Heard(EventId.OPEN_IAP_POPUP, UIEventId.UI_SCREENS_SHOW);
        // The first four visits show nothing and the fifth shows banner 0.
        Assert.Equal(-1, Visit(4).shown);
        var (view, shown) = Visit();
        Assert.Equal(0, shown);
        view.HandleOpenWithBanner(view.banner[0]);
        // The app store link opens only after a right answer to the parent gate; the banner is
        // hidden afterwards.
        Screens.Answer(view.parentGate, true);
        TestGame.Run(1f);
        Assert.Equal(new[] { AppId.RhinoHero.AppStoreURL() }, EngineHost.OpenedUrls);
        Assert.False(view.banner[0].gameObject.activeSelf);
        view.OnIAP();
        view.OnRateUS();
        Assert.Equal(new object[] { EventId.OPEN_IAP_POPUP, UIEventId.UI_SCREENS_SHOW }, heard.Select(e => e.type));
        Assert.Equal(new[] { UIScreenId.RateUs }, (List<UIScreenId>)heard[1].data);
        view.OnMoreApps();
        // A wrong answer opens nothing, so OpenedUrls still holds one link.
        Screens.Answer(view.parentGate, false);
        Assert.Single(EngineHost.OpenedUrls);
        view.OnMoreApps();
        Screens.Answer(view.parentGate, true);
        Assert.Equal(AppId.None.AppStoreURL(), EngineHost.OpenedUrls[1]);
        // Only the cross-link click is logged to Answers.
        Assert.Equal("ClickedCrossLinking", Fabric.Answers.Answers.Logged.Single().name);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void BannerVisitsAreSavedAndIapBannersSkippedWhenAllIsBought()
    {
        Screens.Start();
        var (view, shown) = Visit(5);
        view.OnRateUS();
        Assert.Equal(1, Visit(5).shown);
        Screens.Start(keepData: true);
        // Ten visits have been counted and saved under "BANNER", so a restart with kept data
        // carries on from them.
        Assert.Contains("\"homeScreenVisits\":10", PlayerPrefs.GetString("BANNER"));
        (view, shown) = Visit();
        Assert.Equal(1, shown);
        view.OnIAP();
        Assert.Equal(-1, Visit().shown);
        Assert.Equal(2, Visit(4).shown);
        // With the premium pack bought, the IAP banner at index 1 is expected to be passed over:
        // the banners shown after this are 0 and then 2.
        User.purchases.boughtPackages.Add(PurchasePackages.PREMIUM_PACK);
        Visit().view.OnRateUS();
        Assert.Equal(0, Visit(4).shown);
        Visit().view.OnRateUS();
        Assert.Equal(-1, Visit(5).shown);
        Assert.Equal(2, Visit(5).shown);
        TestGame.AssertNoErrors();
    }

    static SettingsView Settings(UniformSelectionCharacter[] uniforms = null) =>
        Screens.Build<SettingsView>("08_Settings", v =>
        {
            // The reset popup starts hidden, so the test can see that OnShowResetUserPopup opens
            // it.
            v.resetUserPopup.SetActive(false);
            if (uniforms == null) return;
            // The caller's array is filled with the two uniform characters so the test can touch
            // them and check their decorations.
            uniforms[0] = Screens.Child<UniformSelectionCharacter>(v.uniformSelection, c => c.uniform = CharacterUniformId.Uniform1);
            uniforms[1] = Screens.Child<UniformSelectionCharacter>(v.uniformSelection, c => c.uniform = CharacterUniformId.Uniform2);
            v.uniformSelection.characters = uniforms;
        });

    [Fact]
    public void SettingsSaveTheChoicesAndGoHomeInTheNewLanguage()
    {
        Screens.Start();
        var audio = TestGame.Get<AudioService>();
        var heard = Screens.Heard(EventId.LANGUAGE_CHANGED);
        var uniforms = new UniformSelectionCharacter[2];
        var view = Settings(uniforms);
        TestGame.Run(0.1f);
        Assert.True(view.musicToggle.isOn && view.soundFXToggle.isOn && view.videoAdsToggle.gameObject.activeSelf);
        view.musicToggle.isOn = false;
        view.OnMusicToggled();
        view.soundFXToggle.isOn = false;
        view.OnSoundFXToggled();
        view.videoAdsToggle.isOn = true;
        view.OnVideoAdsToggle();
        view.selectVehicleToggle.isOn = true;
        view.OnSelectVehicleToggle();
        uniforms[1].OnTouched();
        Assert.False(audio.musicActive || audio.effectsActive);
        Assert.True(uniforms[1].selectedDecoration.activeSelf && uniforms[0].deselectedDecoration.activeSelf);
        Assert.Equal(CharacterUniformId.Uniform2, TestGame.Get<Localization>().uniformId);
        // The choices are saved to "user_state" as soon as they are made, without leaving the
        // screen.
        var saved = JsonMapper.ToObject<UserState>(PlayerPrefs.GetString("user_state"));
        Assert.Equal((false, false, true, true, CharacterUniformId.Uniform2),
            (saved.musicActive, saved.sfxActive, saved.enableVideoAds, saved.enableSelectVehicle, saved.uniform));

        // The dropdown index is the position of "de" in the supported-language list, and
        // OnLanguageClick reads it from there.
        view.dropdown.value = Language.supportedLanguages.IndexOf("de");
        view.OnLanguageClick();
        TestGame.Run(0.2f);
        // The change is dispatched once with the new language code and stored in the user state
        // before Home loads.
        Assert.Equal("de", heard.Single().data);
        Assert.Equal("de", User.language);
        Assert.Equal((1, 0), (Screens.Loaded("04_Home"), Screens.Loaded("08_Settings")));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void SettingsResetOnlyAfterAskingAndTakeOnlyTheFirstSceneTap()
    {
        Screens.Start();
        var view = Settings();
        view.OnCredits();
        view.OnCredits();
        // Only the first scene tap of each round counts: here Credits wins over the second Credits
        // tap and Back.
        view.OnBackClick();
        TestGame.Run(0.2f);
        Assert.Equal((1, 0), (Screens.Loaded("09_Credits"), Screens.Loaded("04_Home")));
        view = Settings();
        view.OnBackClick();
        view.OnBackClick();
        view.OnCredits();
        TestGame.Run(0.2f);
        Assert.Equal((1, 1), (Screens.Loaded("09_Credits"), Screens.Loaded("04_Home")));

        User.purchases.boughtPackages.Add(PurchasePackages.PREMIUM_PACK);
        view = Settings();
        // Buying the premium pack hides the video-ads toggle.
        Assert.False(view.videoAdsToggle.gameObject.activeSelf);
        view.OnShowResetUserPopup();
        Assert.True(view.resetUserPopup.activeSelf);
        view.OnCloseResetUserPopup();
        Assert.False(view.resetUserPopup.activeSelf || EngineHost.QuitRequested);
        // Closing the popup neither quits nor resets; confirming deletes the saved user state and
        // asks the app to quit.
        view.OnResetUser();
        Assert.True(EngineHost.QuitRequested);
        Assert.False(PlayerPrefs.HasKey("user_state"));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void CreditsLoopTheSkinnedTeamNextSkipsAndBackReturnsToSettings()
    {
        Screens.Start();
        var view = Screens.Build<CreditsView>("09_Credits", SetUpCredits);
        // The first team member is shown at once with its figure skins set.
        Assert.Equal("Alex Berger", view.memberName.text);
        Assert.Equal("figure2", view.staffGuy.skeletonAnimation.skeleton.Skin.Name);
        Assert.Equal("figure-boss1", view.boss.skeletonAnimation.skeleton.Skin.Name);
        view.OnNext();
        TestGame.Run(0.5f);
        view.OnNext();
        TestGame.Run(0.6f);
        // The second Next tap moves one more member ahead.
        Assert.Equal("Sam Keller", view.memberName.text);
        var seen = new List<string>();
        var rigs = new HashSet<GameObject>();
        // 500 steps of 0.1 s give 50 s of cycling: each change of name is recorded, along with any
        // of the three rigs that turns on.
        for (int i = 0; i < 500; i++)
        {
            if (seen.LastOrDefault() != view.memberName.text) seen.Add(view.memberName.text);
            foreach (var rig in new[] { view.boss.characterContainer, view.prankGuy.skeletonAnimation.gameObject, view.bigGuy.skeletonAnimation.gameObject })
                if (rig.activeSelf) rigs.Add(rig);
            TestGame.Run(0.1f);
        }
        Assert.Equal("Sam Keller", seen[0]);
        // Nine members, with the first one coming around again as the ninth entry, so the list
        // loops.
        Assert.Equal(9, seen.Distinct().Count());
        Assert.Equal("Alex Berger", seen[8]);
        Assert.Equal(3, rigs.Count);
        Back();
        Assert.Equal((1, 0), (Screens.Loaded("08_Settings"), Screens.Loaded("09_Credits")));
        // Ten more seconds lets any leftover timer or tween run, so errors it logs are caught by
        // AssertNoErrors.
        TestGame.Run(10f);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void BackKeyRunsTheActionOfTheScreenOnTopOnly()
    {
        Screens.Start();
        Screens.OnLoad<HomeView>("04_Home");
        Screens.OnLoad<SettingsView>("08_Settings");
        Screens.OnLoad<CreditsView>("09_Credits", SetUpCredits);
        Screens.Build<HomeView>("04_Home").OnStart();
        TestGame.Run(1f);
        // The tutorial scene opened by OnStart is on top, so Escape runs its action rather than
        // Home's quit.
        Back();
        Assert.False(EngineHost.QuitRequested);
        Screens.Build<HomeView>("04_Home").OnSettings();
        TestGame.Run(0.2f);
        Object.FindObjectOfType<SettingsView>().OnCredits();
        TestGame.Run(0.2f);
        Back();
        // Each Back removes only the top screen: Credits returns to Settings, Settings returns to
        // Home, and only Back on Home quits.
        Assert.Equal((1, 0, 0), (Screens.Loaded("08_Settings"), Screens.Loaded("09_Credits"), Screens.Loaded("04_Home")));
        Back();
        Assert.Equal((0, 1), (Screens.Loaded("08_Settings"), Screens.Loaded("04_Home")));
        Assert.False(EngineHost.QuitRequested);
        Back();
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal(0, Screens.Loaded("08_Settings"));
        TestGame.AssertNoErrors();
    }
}
