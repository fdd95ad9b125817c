/*
 * Drives the in-app purchase shop through the test game and checks what the player would see and
 * keep. StartWithShop boots the game and builds the UI transition, the parental gate, one package
 * view per configured package and the shop popup, then makes home the current scene. Tests open
 * the shop from home, the house or the banner. Buy touches a package, answers the gate correctly
 * and runs a tenth of a second more. Results are read from the shop's content, error and checkmark
 * objects, from the injected UserState, House, Mission and Configuration, and from the captured
 * log. The static shop field is shared, so each test calls StartWithShop before it uses gate or
 * Pack.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using DranoZa;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// StartWithShop sets this and every helper below reads it, so it always points at the popup of
    /// the latest start.
    /// </summary>
    static IAPPopupView shop;
    static FSGateView gate => shop.parentGate;
    /// <summary>
    /// First throws when no view has that id, so an id that is not among the configured packages
    /// fails the test at once.
    /// </summary>
    static IAPPackageView Pack(string id) => shop.packageViews.First(p => p.id == id);
    static Text NewText() => new GameObject("Text").AddComponent<Text>();
    /// <summary>
    /// Counts literal occurrences of text in the captured log. Regex.Escape keeps characters such
    /// as '.' or '(' from being read as pattern syntax. For example, two logged InitiatePurchase
    /// calls give 2.
    /// </summary>
    static int Times(string text) => Regex.Matches(TestGame.Log.ToString(), Regex.Escape(text)).Count;

    /// Starts the game with the shop and the UI transition as the persistent UI scene holds them, and home as the current scene.
    static HomeView StartWithShop(bool storeFails = false)
    {
        TestGame.Start();
        TestGame.Run(0.1f);
        TestGame.Transition();
        var g = TestGame.Build<FSGateView>("ParentGate", v => { v.headline = NewText(); v.task = NewText(); v.result = NewText(); v.container = new GameObject("Gate"); });
        var packages = TestGame.Get<Configuration>().purchases.packages.Select(p => TestGame.Build<IAPPackageView>(p.id, v =>
        {
            v.id = p.id; v.button = new GameObject("Buy").AddComponent<Button>(); v.priceText = NewText(); v.checkmark = new GameObject("Check");
        })).ToArray();
        if (storeFails) TestGame.Get<Configuration>().purchases.packages.Clear();
        // The popup gets no tween animations and the gate built above, which the banner test later
        // shares.
        shop = TestGame.Build<IAPPopupView>("IAPPopup", v =>
        {
            v.content = new GameObject("Content"); v.packageViews = packages; v.restoreButton = new GameObject("Restore");
            v.error = new GameObject("Error"); v.tweenInAnimations = new DOTweenAnimation[0]; v.parentGate = g;
        });
        // Home is built only after the shop, so it belongs to 04_Home while the shop stays in the
        // persistent UI scene.
        TestGame.InScene("04_Home");
        return TestGame.Build<HomeView>("Home", h =>
        {
            // Empty arrays give the home view nothing locked and no character items to handle.
            h.tutorialLockedItems = new GameObject[0];
            h.characters = new GameObject("Characters").AddComponent<UniformAwareView>();
            h.characters.items = new UniformAwareView.Item[0];
        });
    }

    static HouseView BuildHouse()
    {
        TestGame.InScene("05_House");
        return TestGame.Build<HouseView>("House", h =>
        {
            // The boss needs a SkeletonAnimation, which is added to its own object during setUp
            // before it wakes.
            h.boss = TestGame.Build<BossCharacterController>("Boss", b => b.skeletonAnimation = b.gameObject.AddComponent<SkeletonAnimation>());
            h.vehicles = new List<HouseView.VehicleDriverData>();
        });
    }

    /// Answers the parental gate's sum, rightly or not, and waits for its check.
    static void Answer(bool right = true)
    {
        // Answering only makes sense when the gate is showing, so a hidden gate fails here.
        Assert.True(gate.container.activeSelf);
        // Reads the two addends from the task text. For a text such as "3+4=", splitting on '+'
        // and '=' gives "3", "4" and "", and Take(2) keeps 3 and 4. The answer is then 7, or 8
        // when a wrong answer is wanted.
        int[] terms = gate.task.text.Split('+', '=').Take(2).Select(int.Parse).ToArray();
        gate.OnNumberClick((terms[0] + terms[1] + (right ? 0 : 1)).ToString());
        TestGame.Run(0.6f);
    }

    /// <summary>
    /// A purchase needs the package touch, the gate answer and a further run before its outcome can
    /// be checked.
    /// </summary>
    static void Buy(string id) { Pack(id).OnTouch(); Answer(); TestGame.Run(0.1f); }

    [Fact]
    public void HomeOpensTheShopWithStorePricesAndChecks()
    {
        var home = StartWithShop();
        // Opened before any run after start, the shop shows its error and leaves prices empty.
        // After 0.1 s, the second open shows content and the placeholder store price, and checks
        // the boat pack because UserState lists it as bought.
        home.OnOpenIAP();
        Assert.True(shop.error.activeSelf);
        Assert.Equal("", Pack(PurchasePackages.HELICOPTER_PACK).priceText.text);
        TestGame.Run(0.1f);
        TestGame.Get<UserState>().purchases.boughtPackages.Add(PurchasePackages.BOAT_PACK);
        home.OnOpenIAP();
        // The store must have started with all five configured products.
        Assert.True(TestGame.Logged("[UnityPurchasing] Initialize with 5 products"));
        Assert.True(shop.content.activeSelf);
        Assert.False(shop.error.activeSelf);
        Assert.True(Pack(PurchasePackages.BOAT_PACK).checkmark.activeSelf);
        Assert.False(Pack(PurchasePackages.BOAT_PACK).button.gameObject.activeSelf);
        Assert.Equal(Product.PlaceholderPrice, Pack(PurchasePackages.HELICOPTER_PACK).priceText.text);
        Assert.False(Pack(PurchasePackages.HELICOPTER_PACK).checkmark.activeSelf);
        // Once the shop is destroyed, touching a package must no longer open the gate, and the
        // dead shop must log no exception.
        Object.Destroy(shop.gameObject);
        TestGame.Run(0.1f);
        gate.container.SetActive(false);
        Pack(PurchasePackages.HELICOPTER_PACK).OnTouch();
        Assert.False(gate.container.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheHouseAndThePromoBannerOpenTheShop()
    {
        StartWithShop();
        BuildHouse().ShowIAPPopUp();
        Assert.True(shop.content.activeSelf);
        shop.Close();
        // Saved banner state is written before the banner is built. The banner view shares the
        // shop's gate and must bring up the shop's content.
        PlayerPrefs.SetString("BANNER", "{\"homeScreenVisits\":4}");
        var banner = TestGame.Build<BannerView>("Banner", b =>
        {
            b.banner = new[] { new GameObject("Promo").AddComponent<Banner>() };
            b.parentGate = shop.parentGate;
        });
        banner.OnIAP();
        Assert.True(shop.content.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void AnUnpaidPurchaseShowsTheErrorAndTheShopStaysUsable()
    {
        var home = StartWithShop();
        TestGame.Run(0.1f);
        home.OnOpenIAP();
        // This purchase is not paid, so the shop shows its error and records no package.
        Buy(PurchasePackages.HELICOPTER_PACK);
        Assert.True(shop.error.activeSelf);
        Assert.Empty(TestGame.Get<UserState>().purchases.boughtPackages);

        home.OnOpenIAP();
        Assert.False(shop.error.activeSelf);
        // Closing the gate and then giving a wrong answer must each stop the boat purchase. Only
        // the helicopter attempt has reached the store, so the count stays 1 until the correct
        // answer below.
        Pack(PurchasePackages.BOAT_PACK).OnTouch();
        gate.OnCloseClick();
        Pack(PurchasePackages.BOAT_PACK).OnTouch();
        Answer(right: false);
        Assert.False(gate.container.activeSelf);
        Assert.Equal(1, Times("InitiatePurchase"));
        Buy(PurchasePackages.BOAT_PACK);
        Assert.Equal(2, Times("InitiatePurchase"));
        Assert.True(shop.error.activeSelf);
        Assert.Empty(TestGame.Get<UserState>().purchases.boughtPackages);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void APaidPurchaseAddsUnlocksSavesAndReloadsTheHouse()
    {
        StartWithShop();
        var house = BuildHouse();
        TestGame.Run(0.1f);
        string asked = null;
        // Records which store id was bought. The lambda returns true because the id is non-null,
        // so the store reports a paid purchase, here for "HELI_PACK".
        StoreHost.PaidPurchase = p => (asked = p.definition.storeSpecificId) != null;
        house.ShowIAPPopUp();
        Buy(PurchasePackages.HELICOPTER_PACK);

        Assert.Equal("HELI_PACK", asked);
        var purchases = TestGame.Get<UserState>().purchases;
        // Buying the helicopter pack unlocks one room and two mission scenes. Only the room is
        // queued for unveiling, and only the countryside scene is suggested.
        Assert.Equal(new[] { PurchasePackages.HELICOPTER_PACK }, purchases.boughtPackages);
        Assert.Equal(new[] { "helipad", "heli_countryside", "heli_city" }, purchases.unlockedIds);
        Assert.Equal(new[] { "helipad" }, TestGame.Get<House>().roomsToUnveil);
        Assert.Equal(new[] { "heli_countryside" }, TestGame.Get<Mission>().suggestedSceneIds);
        // The purchase is persisted at once under the user state key.
        Assert.Contains(PurchasePackages.HELICOPTER_PACK, PlayerPrefs.GetString(UserState.STORAGE_ID));
        var configuration = TestGame.Get<Configuration>();
        Assert.True(configuration.hiddenObject.rooms["helipad"].unlocked);
        Assert.False(configuration.hiddenObject.rooms["dock"].unlocked);
        Assert.True(configuration.mission.idMissionSceneMap["heli_city"].unlocked);
        Assert.True(Pack(PurchasePackages.HELICOPTER_PACK).checkmark.activeSelf);

        // Two seconds later the old house object is gone (Unity's false for a destroyed object)
        // and 05_House is loaded again.
        TestGame.Run(2f);
        Assert.False(house);
        Assert.True(SceneManager.GetSceneByName("05_House").IsValid());
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ARestoreWithNothingShowsTheErrorAndStaysUsable()
    {
        var home = StartWithShop();
        TestGame.Run(0.1f);
        home.OnOpenIAP();
        // A restore also goes through the gate. With nothing to restore it ends on the error, and
        // it works again on a second try.
        shop.Restore();
        Answer();
        TestGame.Run(0.1f);
        Assert.True(shop.error.activeSelf);

        home.OnOpenIAP();
        shop.Restore();
        Answer();
        TestGame.Run(0.1f);
        Assert.Equal(2, Times("RestoreTransactions"));
        Assert.True(shop.error.activeSelf);
        Assert.Empty(TestGame.Get<UserState>().purchases.boughtPackages);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void VehiclesAndStoreIdsFollowTheBoughtPackages()
    {
        // A fresh user has only the truck.
        var state = new UserState();
        var bought = state.purchases.boughtPackages;
        Assert.Equal(new[] { MissionVehicleId.Truck }, state.GetUnlockedVehicles());
        bought.Add(PurchasePackages.BOAT_PACK);
        Assert.Equal(new[] { MissionVehicleId.Truck, MissionVehicleId.Boat }, state.GetUnlockedVehicles());
        Assert.False(state.purchases.HasBoughtAllVehicles());
        bought.Add(PurchasePackages.HELICOPTER_PACK);
        Assert.True(state.purchases.HasBoughtAllVehicles());
        // The premium pack alone unlocks every vehicle and counts as having bought all of them.
        bought.Clear();
        bought.Add(PurchasePackages.PREMIUM_PACK);
        Assert.Equal(new[] { MissionVehicleId.Truck, MissionVehicleId.Helicopter, MissionVehicleId.Boat }, state.GetUnlockedVehicles());
        Assert.True(state.purchases.HasBoughtAllVehicles());

        Assert.Equal("HELI_PACK", PurchasePackages.ToStoreId(PurchasePackages.HELICOPTER_PACK));
        Assert.Equal("BOAT_PACK", PurchasePackages.ToStoreId(PurchasePackages.BOAT_PACK));
        Assert.Equal("LIVINGROOM_PACK", PurchasePackages.ToStoreId(PurchasePackages.ROOMS_ONE_PACK));
        Assert.Equal("GYM_PACK", PurchasePackages.ToStoreId(PurchasePackages.ROOMS_TWO_PACK));
        Assert.Equal("PREMIUM_PACK", PurchasePackages.ToStoreId(PurchasePackages.PREMIUM_PACK));
        // ToStoreId maps internal package ids only. A store id such as "HELI_PACK", or null, gives
        // null.
        Assert.Null(PurchasePackages.ToStoreId("HELI_PACK"));
        Assert.Null(PurchasePackages.ToStoreId(null));
    }

    [Fact]
    public void AStoreThatFailedToStartBuysAndRestoresNothing()
    {
        var home = StartWithShop(storeFails: true);
        // The store would pay, but with no configured products it must start neither a purchase
        // nor a restore.
        StoreHost.PaidPurchase = p => true;
        TestGame.Run(0.1f);
        home.OnOpenIAP();
        Assert.True(shop.error.activeSelf);
        Buy(PurchasePackages.BOAT_PACK);
        shop.Restore();
        Answer();
        Assert.Equal(0, Times("InitiatePurchase") + Times("RestoreTransactions"));
        Assert.Empty(TestGame.Get<UserState>().purchases.boughtPackages);
    }

    [Fact]
    public void APackageThatUnlocksOthersChecksThemAndAPaidBuyOfItAddsAll()
    {
        var home = StartWithShop();
        TestGame.Run(0.1f);
        StoreHost.PaidPurchase = p => true;
        home.OnOpenIAP();
        // The premium pack checks every package view and unlocks and unveils every room.
        Buy(PurchasePackages.PREMIUM_PACK);
        Assert.All(shop.packageViews, p => Assert.True(p.checkmark.activeSelf));
        Assert.Equal(new[] { "helipad", "dock", "livingroom", "gym" }, TestGame.Get<House>().roomsToUnveil);
        Assert.All(TestGame.Get<Configuration>().hiddenObject.rooms.Values, r => Assert.True(r.unlocked));
        TestGame.AssertNoErrors();
    }
}
