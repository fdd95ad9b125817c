/* The collections popup, the finished-mission screen, the item display and house buttons, the debug view and the
   fake buy button. */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests
{
    /// <summary>Placeholder prefabs: each item of the configuration with a sprite named after it, and the popup's cell.</summary>
    static void RegisterItems()
    {
        // Registered under HiddenObjectItem.GetResourcePath so the popup loads these objects;
        // Shown reads the sprite names back.
        foreach (string id in TestGame.Get<Configuration>().hiddenObject.items.Keys)
        {
            var item = new GameObject(id);
            item.AddComponent<SpriteRenderer>().sprite = new Sprite { name = id };
            item.AddComponent<HiddenObjectItem>();
            EngineHost.RegisterResource(HiddenObjectItem.GetResourcePath(id), item);
        }
        var cell = new GameObject("CollectionItem").AddComponent<CollectionItem>();
        Screens.Fill(cell);
        EngineHost.RegisterResource("Prefabs/CollectionItem", cell.gameObject);
    }

    static CollectionsPopupView BuildCollections() => Screens.Build<CollectionsPopupView>("10_PersistentUI", v =>
    {
        v.specialCharacters = new List<SpecialCharacterContainer>();
        foreach (var badge in new[] { v.bronzeAnimation, v.silverAnimation, v.goldAnimation }) badge.AddComponent<Image>();
        v.levelUpCharacterShine.SetActive(false);
    });

    /// <summary>
    /// Row 1 then row 2, the order the asserts list items in.
    /// </summary>
    static List<CollectionItem> Items(CollectionsPopupView view) =>
        view.row1.GetComponentsInChildren<CollectionItem>().Concat(view.row2.GetComponentsInChildren<CollectionItem>()).ToList();

    /// <summary>
    /// Each item's sprite name, with '+' appended when IsActive is true, e.g. wrench+, toolbox+,
    /// tire.
    /// </summary>
    static string[] Shown(CollectionsPopupView view) => Items(view).Select(i => i.image.sprite.name + (i.IsActive ? "+" : "")).ToArray();

    /// <summary>
    /// Three badge toggles followed by the silver and gold frames; upgradeLevel 3 lights all five,
    /// level 2 gives true, true, false, true, false.
    /// </summary>
    static bool[] Badges(CollectionsPopupView view) =>
        new[] { view.bronzeBadge.isOn, view.silverBadge.isOn, view.goldBadge.isOn, view.silverFrame.activeSelf, view.goldFrame.activeSelf };

    /// <summary>What the house does when the searched item is touched.</summary>
    static void Find(string id, string roomId)
    {
        TestGame.Get<HiddenObjects>().currentItem = new HiddenObjects.Item { id = id, roomId = roomId };
        TestGame.Dispatch(EventId.HO_COLLECT_CURRENT_ITEM);
        TestGame.Dispatch(EventId.HO_ITEM_FOUND);
    }

    static void Back()
    {
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(0.1f);
    }

    [Fact]
    public void CollectionsPopupPagesRoomsAndLevelsUpWhenAFoundItemCompletesOne()
    {
        TestGame.Start();
        RegisterItems();
        var view = BuildCollections();
        var uiState = TestGame.Get<UIState>();
        var skinUpdates = Screens.Heard(EventId.HOUSE_UPDATE_STAFF_SKIN);

        Screens.Build<HomeView>("04_Home").OnRewards();
        Assert.True(view.content.activeSelf);
        Assert.True(uiState.popupActive);
        // The first page is the workshop; right, right, left, left shows headset, wrench, headset,
        // wrench, so two steps right from the workshop return to it.
        Assert.Equal(new[] { "wrench", "toolbox", "tire" }, Shown(view));
        Assert.Equal("figure2", view.staffGuy.Skeleton.Skin.Name);
        foreach (var (right, room) in new[] { (true, "headset"), (true, "wrench"), (false, "headset"), (false, "wrench") })
        {
            if (right) view.OnArrowRight(); else view.OnArrowLeft();
            TestGame.Run(1f);
            Assert.Equal(room, Shown(view)[0]);
        }
        Back();
        Assert.False(view.content.activeSelf);
        Assert.False(uiState.popupActive);

        // Two finds leave the workshop incomplete: no skin update is sent and both show as
        // collected.
        foreach (string id in new[] { "wrench", "toolbox" })
        {
            Find(id, "workshop");
            TestGame.Run(0.1f);
            view.OnClose();
        }
        Assert.False(uiState.popupActive);
        Assert.Empty(skinUpdates);
        Assert.Equal(new[] { "wrench+", "toolbox+", "tire" }, Shown(view));
        // The third find completes the room: the staff cheers at once, one skin update is sent,
        // and after 7 s all three items are collected, bronze is lit and the shine and
        // popup-level-up show.
        Find("tire", "workshop");
        Assert.Equal("cheer", view.staffGuy.AnimationState.GetCurrent(0).Animation.Name);
        Assert.Single(skinUpdates);
        TestGame.Run(7f);
        Assert.Equal(new[] { "wrench+", "toolbox+", "tire+" }, Shown(view));
        Assert.Equal(new[] { true, false, false, false, false }, Badges(view));
        Assert.True(view.levelUpCharacterShine.activeSelf);
        Assert.Equal("popup-level-up", view.staffGuy.AnimationState.GetCurrent(0).Animation.Name);
        view.OnClose();
        Assert.False(uiState.popupActive);
        Assert.False(view.content.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void CollectionBadgesFollowTheStoredLevelAndOnlyAFindThatCompletesARoomLevelsUp()
    {
        TestGame.Start();
        RegisterItems();
        var view = BuildCollections();
        var skinUpdates = Screens.Heard(EventId.HOUSE_UPDATE_STAFF_SKIN);
        var user = TestGame.Get<UserState>();
        // Stored levels alone drive the badges: workshop at 3 lights all five, controlroom at 2
        // lights bronze, silver and the silver frame.
        user.collections.Add(new UserState.Collection { id = "workshop", upgradeLevel = 3 });
        user.collections.Add(new UserState.Collection { id = "controlroom", upgradeLevel = 2, collectedItems = { "headset" } });

        TestGame.Dispatch(EventId.OPEN_COLLECTION_POPUP);
        Assert.Equal(new[] { true, true, true, true, true }, Badges(view));
        view.OnArrowLeft();
        TestGame.Run(7f);
        Assert.Equal(new[] { "headset+", "radio", "map" }, Shown(view));
        Assert.Equal(new[] { true, true, false, true, false }, Badges(view));
        view.OnClose();

        // Finding radio still leaves map uncollected, so the badges stay the same, no shine shows
        // and no skin update is sent.
        Find("radio", "controlroom");
        TestGame.Run(7f);
        Assert.Equal(new[] { "headset+", "radio+", "map" }, Shown(view));
        Assert.Equal(new[] { true, true, false, true, false }, Badges(view));
        Assert.False(view.levelUpCharacterShine.activeSelf);
        Assert.Empty(skinUpdates);
    }

    [Fact]
    public void FinishedMissionCheersThenReturnsToTheHouseOnATapAfterFourSecondsOrAfterFifteen()
    {
        // Tap path: an early tap followed by 4.1 s still shows no house, then a second tap loads
        // it within 1.6 s; no-tap path: nothing at 14.5 s, the house by 16.1 s.
        foreach (bool tap in new[] { true, false })
        {
            Screens.Start();
            Screens.Sounds(AudioId.KidsCheer);
            var view = Screens.Build<FinishedMissionView>("Mission_Truck_City", v => v.content.SetActive(false));
            TestGame.Dispatch(EventId.MISSION_FINISHED);
            Assert.True(view.content.activeSelf);
            Assert.True(Screens.Playing(AudioId.KidsCheer));
            if (tap) view.OnContinue();
            TestGame.Run(tap ? 4.1f : 14.5f);
            Assert.Equal(0, Screens.Loaded("05_House"));
            if (tap) view.OnContinue();
            TestGame.Run(1.6f);
            Assert.Equal(1, Screens.Loaded("05_House"));
            Assert.Equal(0, Screens.Loaded("Mission_Truck_City"));
            Assert.False(Screens.Playing(AudioId.KidsCheer));
            TestGame.AssertNoErrors();
        }
    }

    [Fact]
    public void ItemDisplayShowsTheSearchedItemAndHouseButtonsFollowZoomAndPhone()
    {
        TestGame.Start();
        RegisterItems();
        var item = Screens.Build<ItemUIView>("05_House");
        var buttons = Screens.Build<HouseButtonsUIView>("05_House", v => v.alertButton.gameObject.SetActive(false));
        TestGame.Run(0.1f);
        Assert.False(item.content.activeSelf);

        // A search start shows the searched item's sprite; after 3.6 s its scale is back to one,
        // and a find hides it.
        TestGame.Get<HiddenObjects>().currentItem = new HiddenObjects.Item { id = "radio", roomId = "controlroom" };
        TestGame.Dispatch(EventId.HO_SEARCH_STARTED);
        Assert.True(item.content.activeSelf);
        Assert.Equal("radio", item.image.sprite.name);
        TestGame.Run(3.6f);
        Assert.Equal(Vector3.one, item.content.transform.localScale);
        TestGame.Dispatch(EventId.HO_ITEM_FOUND);
        Assert.False(item.content.activeSelf);

        // Zooming in hides home and shows zoom-out; zooming out does the reverse.
        foreach (var (zoom, home) in new[] { (EventId.HOUSE_ZOOM_IN, false), (EventId.HOUSE_ZOOM_OUT, true) })
        {
            TestGame.Dispatch(zoom);
            TestGame.Run(0.6f);
            Assert.Equal(home, buttons.homeButton.gameObject.activeSelf);
            Assert.Equal(!home, buttons.zoomOutButton.gameObject.activeSelf);
        }
        var house = TestGame.Get<House>();
        // The alert button shows while the phone rings and in the alert state, and hides while the
        // phone is answered.
        foreach (var (state, alert) in new[] { (House.State.AlertPhoneIsRinging, true), (House.State.Alert, true), (House.State.AlertAnsweringPhone, false) })
        {
            house.state = state;
            TestGame.Dispatch(EventId.HOUSE_STATE_UPDATED);
            TestGame.Run(0.6f);
            Assert.Equal(alert, buttons.alertButton.gameObject.activeSelf);
        }
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void DebugViewClearsStoredDataAndTheFakeBuyButtonHidesWithoutBuying()
    {
        TestGame.Start();
        TestGame.Run(0.1f);
        // 0.1 s after start user_state is stored; ClearPlayerPrefs removes it.
        Assert.True(PlayerPrefs.HasKey("user_state"));
        Screens.Build<DebugView>("10_PersistentUI").ClearPlayerPrefs();
        Assert.False(PlayerPrefs.HasKey("user_state"));

        // The fake buy button starts hidden; TestPurchase hides it again without recording any
        // bought package.
        var fake = Screens.Build<FakeBuyButtonView>("10_PersistentUI");
        Assert.False(fake.gameObject.activeSelf);
        fake.gameObject.SetActive(true);
        fake.TestPurchase();
        Assert.False(fake.gameObject.activeSelf);
        Assert.Empty(TestGame.Get<UserState>().purchases.boughtPackages);
        TestGame.AssertNoErrors();

        Screens.Build<HomeView>("04_Home").LeaveApplication(); // quitting writes the cleared PlayerPrefs
        // Restarting with stored data kept finds no user state, so a new user is created.
        TestGame.Start(keepData: true);
        TestGame.Run(0.1f);
        Assert.True(TestGame.Logged("Creating new user"));
    }
}
