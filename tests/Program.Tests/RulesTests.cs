/*
 * Tests for the rule-holding services, each built and checked on its own: user state collections,
 * progress markers and JSON round trip, config file lookups, the UI back-button stack and popup
 * count, the slider bar, language lookup with fallback, and file-backed storage. The slider and
 * storage tests use the TestGame and EngineHost harness, which is started or reset first so state
 * from earlier tests does not carry over.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void UserStateCollectionsAndMarkers()
    {
        var user = new UserState();
        user.AddItemToCollection("wrench", "workshop");
        user.AddItemToCollection("wrench", "workshop");
        user.AddItemToCollection("tire", "workshop");
        user.AddProgressMarker("intro");
        // A repeated progress marker is stored once, which Assert.Single below checks.
        user.AddProgressMarker("intro");
        Assert.Equal(new[] { "wrench", "tire" }, user.collections.Single().collectedItems);
        Assert.Single(user.progressMarker);
        user.collections[0].upgradeLevel = 2;
        Assert.Equal(2, user.GetCollectionUpgradeLevel("workshop"));
        Assert.Equal(0, user.GetCollectionUpgradeLevel("dock"));
        // A second collection with the same id makes the lookup answer 0, so an id matching more
        // than one collection reads like a missing one rather than resolving to the first match.
        user.collections.Add(new UserState.Collection { id = "workshop", upgradeLevel = 3 });
        Assert.Equal(0, user.GetCollectionUpgradeLevel("workshop"));
        // Levels 0 to 3 map to Default, Bronze, Silver and Gold in turn; 4 and -1 are also
        // expected to give Gold.
        Assert.Equal(new[] { CharacterHelmetId.Default, CharacterHelmetId.Bronze, CharacterHelmetId.Silver, CharacterHelmetId.Gold, CharacterHelmetId.Gold, CharacterHelmetId.Gold },
            new[] { 0, 1, 2, 3, 4, -1 }.Select(level => new UserState.Collection { upgradeLevel = level }.GetHelmetId()));
    }

    [Fact]
    public void UserStateSurvivesJsonAndUpdateTakesTheOtherStatesLists()
    {
        // Every field is set away from its default so the JSON round trip and Update can be seen
        // to carry each one.
        var user = new UserState { language = "sv", uniform = CharacterUniformId.Uniform3, sessions = 4, sfxActive = false, formatVersion = 0 };
        user.AddItemToCollection("map", "controlroom");
        user.purchases.unlockedIds.Add("dock");
        var loaded = JsonMapper.ToObject<UserState>(JsonMapper.ToJson(user));
        var target = new UserState();
        // Update copies the scalar fields and takes the other state's objects themselves:
        // purchases is the same instance, and a marker added to loaded afterwards shows up in
        // target.
        target.Update(loaded);
        Assert.Equal(("sv", CharacterUniformId.Uniform3, 4, false, 0), (target.language, target.uniform, target.sessions, target.sfxActive, target.formatVersion));
        Assert.Equal("map", target.collections[0].collectedItems[0]);
        Assert.Same(loaded.purchases, target.purchases);
        loaded.AddProgressMarker("shared");
        Assert.True(target.HasProgressMarker("shared"));
    }

    [Fact]
    public void ConfigServiceReadsTheConfigFiles()
    {
        var config = new ConfigService();
        // LoadConfigFiles is called before any getter.
        config.LoadConfigFiles();
        // Five lookups are traced: drawProbabilityGold reads 2, a missing int gives its default 7,
        // fireFightDuration reads 5 as a float and "5" as a string, and a missing string gives its
        // default "none".
        Assert.Equal((2, 7, 5f, "5", "none"), (config.GetGlobalInt("drawProbabilityGold"), config.GetGlobalInt("missing", 7),
            config.GetGlobalFloat("fireFightDuration"), config.GetGlobalString("fireFightDuration"), config.GetGlobalString("missing", "none")));
        Assert.Equal(new[] { 10, 5, 2 }, config.GetDrawProbabilities());
        Assert.Equal(new[] { "wrench", "toolbox", "tire" }, config.GetCollections()["workshop"]);
        // The number of items equals the sum of the collection lengths.
        Assert.Equal(config.GetItems().Count, config.GetCollections().Values.Sum(items => items.Count));
        Assert.True(config.GetRooms()["workshop"].unlocked && !config.GetRooms()["dock"].unlocked);
        Assert.Equal("Mission_Boat_Ocean", config.GetMissionScenes()["boat_ocean"].name);
        Assert.Equal(new[] { "helicopterPack", "boatPack", "roomsOnePack", "roomsTwoPack", "premiumPack" }, config.GetPurchasePackages().Select(p => p.id));
    }

    [Fact]
    public void UIStateBackActionsPopNewestFirstAndPopupsNeverCountBelowZero()
    {
        // Adding a popup to a UIState that has no subscriber must not throw.
        new UIState().AddActivePopup();
        var ui = new UIState();
        int changes = 0;
        ui.onPopupStatusChanged += () => changes++;
        string ran = "";
        ui.AddBackButtonAction("house", () => ran += "house;");
        ui.AddBackButtonAction("iap", () => ran += "iap1;");
        ui.AddBackButtonAction("iap", () => ran += "iap2;");
        ui.AddBackButtonAction("credits", () => ran += "credits;");
        // Removing by key drops both "iap" entries, since neither iap1 nor iap2 ends up in ran.
        ui.RemoveBackButtonAction("iap");
        // Only two actions remain, so the third pop must return something that can be invoked and
        // adds nothing; the expected result also shows the newest action comes out first.
        for (int i = 0; i < 3; i++) ui.PopBackButtonAction()();
        Assert.Equal("credits;house;", ran);

        // Removing with no popup open must leave the count at zero, so one add and one remove
        // bring popupActive back to false; these three calls are expected to raise
        // onPopupStatusChanged three times in all.
        ui.RemoveActivePopup();
        ui.AddActivePopup();
        Assert.True(ui.popupActive);
        ui.RemoveActivePopup();
        Assert.False(ui.popupActive);
        Assert.Equal(3, changes);
    }

    [Fact]
    public void SliderBarFollowsTheValueInARangeSetAfterStart()
    {
        TestGame.Start();
        var slider = TestGame.Build<SimpleSlider>("Slider", s => { s.mask = new GameObject("Mask"); s.barHeight = 4; });
        // Start has run before max and val are set, so this checks that a range changed after
        // Start is still followed.
        TestGame.Run(0.1f);
        slider.max = 4;
        slider.val = 2;
        TestGame.Run(0.6f);
        // With barHeight 4 and val at half of max 4, the mask is expected at y -2 once 0.6 s of
        // updates have passed.
        Assert.Equal(-2f, slider.mask.transform.localPosition.y, 3);
    }

    [Fact]
    public void LanguageFallsBackToEnglishAndMissingTextIsEmpty()
    {
        // The two Language classes are separate instances, each given its own "nl" table; ${name}
        // is filled from the dictionary passed to GetText.
        Language.Instance().InjectLanguage("nl", new Dictionary<string, string> { ["hi"] = "Hallo ${name}", ["blank"] = "" });
        DorteTro.Language.Instance().InjectLanguage("nl", new Dictionary<string, string> { ["hi"] = "Hoi ${name}" });
        Assert.Equal(("nl", "nl"), (Language.SetCurrent("nl"), DorteTro.Language.SetCurrent("nl")));
        var name = new Dictionary<string, string> { ["name"] = "Ada" };
        Assert.Equal(("Hallo Ada", "Hoi Ada"), (Language.GetText("hi", name), DorteTro.Language.GetText("hi", name)));
        // A blank value, a missing key and an empty key all give "" rather than the key or null.
        Assert.Equal(("", "", "", ""), (Language.GetText("blank"), Language.GetText("missing"), DorteTro.Language.GetText("missing"), Language.GetText("")));
        // SetCurrent returns the language actually in force, so "pl" and null both fall back to
        // "en".
        Assert.Equal(("en", "en"), (Language.SetCurrent("pl"), DorteTro.Language.SetCurrent(null)));
    }

    [Fact]
    public void StorageGivesNullForAMissingKeyAndKeepsSavedStringsOnDisk()
    {
        EngineHost.Reset();
        // A fresh temp folder for each run, so Load before Save finds nothing.
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "storage-" + System.Guid.NewGuid().ToString("N"));
        var storage = new StorageService();
        Assert.Null(storage.Load("user_state"));
        storage.Save("user_state", "{}");
        // The second Reset and a new StorageService make the last read come from the saved file
        // rather than from the first instance.
        EngineHost.Reset();
        Assert.Equal("{}", new StorageService().Load("user_state"));
    }
}
