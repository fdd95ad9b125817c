/*
 * Xunit tests that drive the house through TestGame and EngineHost. Each test starts the game,
 * adjusts configuration or models, and usually builds the house with HouseScene. It then taps
 * objects, raises swipes, collisions or events, and advances game time with Run. Assertions read
 * model state, active flags, Spine animation names, logged lines and playing audio. The assembly
 * turns off parallel test runs, and every test reaches the game through static accessors such as
 * Get, so each one starts the game again and relies on that reset.
 */
using System;
using System.Linq;
using Lean.Touch;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static CameraNode.Connection;
using static House;
using static MissionVehicleId;
using static TestGame;

/// <summary>
/// Unless a test changes them, the free rooms are workshop and controlroom and dock is locked. The
/// tests show this by expecting two busy staff and two Large slots.
/// </summary>
public class HouseTests
{
    /// <summary>Starts the game, lets the test set models up as earlier play would, enters the house.</summary>
    static HouseScene EnterHouse(Action before = null, bool quickAlarm = false)
    {
        // Configuration is changed only after Start, because Start brings the game back to its
        // initial data. The 0.2 s run lets the start-up settle before any model is touched.
        Start();
        Run(0.2f);
        // With the minimum and maximum both set to 1, the alarm comes about one second after
        // entering, and PickUpPhone waits exactly that long.
        if (quickAlarm) Config.timeoutMin = Config.timeoutMax = 1;
        // Runs before Build, so the views find the adjusted models when they wake.
        before?.Invoke();
        var scene = HouseScene.Build();
        // One short run lets the freshly woken objects do their first frames before the test
        // inspects them.
        Run(0.1f);
        return scene;
    }

    static Configuration.HiddenObject Config => Get<Configuration>().hiddenObject;
    static House House => Get<House>();
    static HiddenObjects Hidden => Get<HiddenObjects>();
    /// <summary>
    /// Reads the current animation name from the SkeletonAnimation on the same object as the
    /// component.
    /// </summary>
    static string Animation(Component c) => MissionScene.Animation(c.GetComponent<SkeletonAnimation>());
    /// <summary>
    /// A scene counts as loaded when looking it up by name gives a valid scene.
    /// </summary>
    static bool Loaded(string scene) => SceneManager.GetSceneByName(scene).IsValid();
    static void InState(State state) => Assert.Equal(state, House.state);
    static void Tap(GameObject target) => EngineHost.Tap(target);
    static void Tap(Component target) => EngineHost.Tap(target.gameObject);

    /// <summary>Waits for the quick alarm, picks up the phone and waits for the vehicle choice to fade in.</summary>
    static void PickUpPhone(HouseScene scene)
    {
        // One second for the quick alarm to ring, a tap on the boss to answer, then 0.6 s for the
        // vehicle choice to fade in.
        Run(1f);
        Tap(scene.house.boss);
        Run(0.6f);
    }

    /// <summary>
    /// Instantiated items carry Unity's "(Clone)" suffix, which is why the match uses it. Single
    /// throws if the item is hidden in no location or in more than one.
    /// </summary>
    static HiddenObjectLocation LocationOf(HouseScene scene, string itemId) =>
        scene.rooms.Values.SelectMany(r => r.locations).Single(l => l.item != null && l.item.name == itemId + "(Clone)");

    /// <summary>Taps the asker, opens a closet (a second tap must not close it while searched), touches the location.</summary>
    static HiddenObjectLocation FindCurrentItem(HouseScene scene, Action<HiddenObjectLocation> searching = null)
    {
        // The location is looked up before the asker is tapped, while the item is already placed.
        var location = LocationOf(scene, Hidden.currentItem.id);
        Tap(scene.rooms[Hidden.currentItem.roomId].asker);
        searching?.Invoke(location);
        // If the location is hidden inside a closed closet, its parent (the closet) is tapped
        // twice. The first tap opens it, and the second checks that it stays open while that
        // location is searched.
        if (!location.gameObject.activeInHierarchy) for (int i = 0; i < 2; i++) Tap(location.transform.parent);
        Tap(location.touchTrigger);
        return location;
    }

    [Fact]
    public void RoomsShowLockedUnlockedOrUnveiledAndFloorsStack()
    {
        var scene = EnterHouse(() => {
            Config.rooms["livingroom"].unlocked = true; // as a bought room pack leaves them
            House.roomsToUnveil.Add("livingroom");
            House.extraUnlockedRooms.Add("helipad");
        });
        // Each room gives three digits (content, veil, locks), where 1 means active. So "100" is
        // open, "110" is unlocked but still veiled, and "001" is locked.
        string Shown(string id) => string.Concat(new[] { scene.rooms[id].content, scene.rooms[id].veil.gameObject, scene.rooms[id].locks }.Select(x => x.activeSelf ? "1" : "0"));
        // The helipad counts as open through extraUnlockedRooms even though its configuration is
        // untouched. Livingroom waits to be unveiled.
        Assert.Equal(new[] { "100", "100", "110", "001" }, new[] { "workshop", "helipad", "livingroom", "dock" }.Select(Shown));

        // controlroom and livingroom floors stack on the ground floor, the roof above them; gym's floor goes
        var f = scene.floors;
        Assert.Equal(new[] { 10f, 20f, 30f }, new[] { f[1], f[2], f[4] }.Select(x => x.root.transform.position.y));
        Assert.False(f[3].root.activeSelf);
        // The vertical links are not made by HouseScene. The test expects controlroom's left node
        // to point down to the ground floor, and the roof's right node to point down to
        // livingroom, passing over the hidden gym floor.
        Assert.Same(f[0].cameraNodeConnector.nodeLeft, f[1].cameraNodeConnector.nodeLeft.connections.Single(c => c.direction == Direction.Down).node);
        Assert.Same(f[2].cameraNodeConnector.nodeRight, f[4].cameraNodeConnector.nodeRight.connections.Single(c => c.direction == Direction.Down).node);

        // Tapping the veil and waiting 1.1 s reveals the room and empties the unveil list.
        Tap(scene.rooms["livingroom"].veil);
        Run(1.1f);
        Assert.Equal("100", Shown("livingroom"));
        Assert.Empty(House.roomsToUnveil);

        var started = Screens.Heard(EventId.HO_SEARCH_STARTED); // rooms set up again still start one search a tap
        UnityEngine.Object.FindObjectOfType<HiddenObjectView>().SetUpRooms(Config.rooms);
        Tap(scene.rooms[Hidden.currentItem.roomId].asker);
        Assert.Single(started);
        AssertNoErrors();
    }

    [Fact]
    public void CameraMovesOnTouchAndSwipeAndLocksWhileAPopupIsOpen()
    {
        var scene = EnterHouse();
        var camera = scene.camera;
        // The camera starts on the ground floor's left node at x -5.
        Assert.Equal(new Vector3(-5, 0, 0), camera.transform.position);
        Assert.True(scene.buttons.zoomOutButton.gameObject.activeSelf && Logged("Zooming in"));

        // A mostly horizontal swipe moves to the right node (x 5). The mostly vertical one that
        // follows moves to y 10, where the controlroom floor stacks.
        LeanTouch.RaiseSwipe(new Vector2(-300, 20));
        Run(1.1f);
        Assert.Equal(5, camera.transform.position.x);
        LeanTouch.RaiseSwipe(new Vector2(10, -300));
        Run(1.1f);
        Assert.Equal(10, camera.transform.position.y);

        // Zooming out takes the overview node's size of 20. The home button then shows and the
        // zoom-out button hides.
        Tap(scene.buttons.zoomOutButton);
        Run(1.1f);
        Assert.Equal(20, camera.orthographicSize);
        Assert.True(Logged("Zooming out") && scene.buttons.homeButton.gameObject.activeSelf && !scene.buttons.zoomOutButton.gameObject.activeSelf);

        var ui = Get<UIState>();
        // Two passes: first with a popup open, when the backdrop tap must leave the camera zoomed
        // out, then with it closed, when the same tap goes to workshop's node at (-5, 0) with size
        // 5.
        for (int open = 1; open >= 0; open--)
        {
            if (open == 1) ui.AddActivePopup(); else ui.RemoveActivePopup();
            Tap(scene.rooms["workshop"].backdrop);
            Run(1.1f);
            if (open == 1) Assert.Equal(20, camera.orthographicSize);
        }
        Assert.Equal((-5f, 0f, 5f), (camera.transform.position.x, camera.transform.position.y, camera.orthographicSize));
        AssertNoErrors();
    }

    [Fact]
    public void SearchAsksFindsCollectsEachItemThenRingsThePhone()
    {
        var scene = EnterHouse();
        var closet = scene.rooms["workshop"].closet;
        // The first tap opens the closet and shows its location, and the second closes it again.
        Tap(closet);
        Assert.True(closet.openDecoration.activeSelf && closet.hiddenObjectLocation.gameObject.activeSelf && !closet.closedDecoration.activeSelf);
        Tap(closet);
        Assert.True(closet.closedDecoration.activeSelf && !closet.hiddenObjectLocation.gameObject.activeSelf);

        int count = Hidden.currentItems.Count;
        // Expects three or four items for the default configuration.
        Assert.InRange(count, 3, 4);
        for (int n = 0; n < count; n++)
        {
            var item = Hidden.currentItem;
            // The asker shows the wanted item as its first child.
            Assert.Equal(item.id + "(Clone)", scene.rooms[item.roomId].asker.itemContainer.transform.GetChild(0).name);
            var location = FindCurrentItem(scene, l => {
                // While the item is searched, only its own location takes touches and the item UI
                // is shown.
                Assert.Equal(new[] { l }, scene.rooms.Values.SelectMany(r => r.locations).Where(x => x.touchIsActive));
                Assert.True(scene.itemUI.content.activeSelf);
            });
            Assert.False(location.touchIsActive || scene.itemUI.content.activeSelf);
            Assert.Equal(item.id, Hidden.itemHistory.Last());
            // The collected item's room id is expected in the saved user state.
            Assert.Contains(item.roomId, PlayerPrefs.GetString(UserState.STORAGE_ID));
            Assert.DoesNotContain(item, Hidden.currentItems);
        }
        // Once the last item is collected, the phone rings and the alert button shows.
        InState(State.AlertPhoneIsRinging);
        Assert.True(Screens.Playing(AudioId.TelephoneRings) && scene.buttons.alertButton.gameObject.activeSelf);
        AssertNoErrors();
    }

    [Fact]
    public void AlarmRingsBossAnswersStaffBoardsAndTheMissionLoads()
    {
        // With vehicle choice off, answering the phone goes straight on without the selection
        // view.
        var scene = EnterHouse(() => Get<UserState>().enableSelectVehicle = false);
        // The default alarm is expected between 29.7 s and 30.4 s of play.
        EngineHost.Run(29.7f, 0.1f);
        InState(State.HiddenObject);
        EngineHost.Run(30.4f, 0.1f);
        InState(State.AlertPhoneIsRinging);

        Tap(scene.house.boss);
        InState(State.AlertAnsweringPhone);
        Assert.Equal("phone-answer", Animation(scene.house.boss));
        Run(1.1f);
        InState(State.Alert);
        Assert.True(Screens.Playing(AudioId.StationAlert) && !Screens.Playing(AudioId.TelephoneRings));
        // Two staff panic, one for each free room.
        Assert.Equal(2, House.amountCharactersBusy);
        Assert.Equal("panic", Animation(scene.rooms["workshop"].character));
        Tap(scene.rooms["workshop"].backdrop); // camera locked on the vehicle's zoom-out node
        Run(1f);
        // The camera stays at height 15 instead of moving to the workshop.
        Assert.True(Logged("node=AlertNode") && scene.camera.transform.position.y == 15);

        var mission = Get<Mission>().selectedScene;
        Assert.Equal(Truck, mission.vehicle);
        var staff = scene.rooms["workshop"].character;
        Tap(staff.touchTrigger);
        Run(3f); // runs to the truck's entry, gets in and is hidden
        // The truck's entry mark is 1 to the right of the truck at x -8, so the staff ends at x
        // -7.
        Assert.Equal(-7f, staff.transform.position.x);
        Assert.True(!staff.gameObject.activeSelf && Animation(scene.vehicles[Truck]) == "hop-in");
        InState(State.Alert);
        // Boarding the second and last busy staff starts the transition. The mission loads five
        // seconds later and the house is unloaded.
        Tap(scene.rooms["controlroom"].character.touchTrigger);
        Run(3f);
        InState(State.TransitionToMission);
        Assert.Equal("drive-driver", Animation(scene.vehicles[Truck]));
        Run(5f);
        Assert.True(Loaded(mission.name));
        Assert.False(Loaded(SceneNames.House));
        Assert.False(Screens.Playing(AudioId.StationAlert));
        AssertNoErrors();
    }

    [Fact]
    public void VehicleChoiceOffersLockedVehiclesBehindAnAdAndStartsTheAlarm()
    {
        // Quick alarm, default user state.
        var scene = EnterHouse(quickAlarm: true); // a new user has vehicle choice and video ads on
        PickUpPhone(scene);
        var buttons = scene.vehicleButtons;
        Assert.True(scene.selectVehicle.fadeableContent.gameObject.activeSelf && buttons.Values.All(b => b.gameObject.activeSelf));
        // The truck is offered without an ad, the helicopter behind one.
        Assert.True(buttons[Truck].noVideoAdsOverlay.activeSelf && buttons[Helicopter].videoAdsOverlay.activeSelf);

        // Picking an ad-gated vehicle selects it at once but waits in AlertHandlePickUpPhone until
        // the ad is logged as watched. Only then is the phone answered and the choice hidden.
        Tap(buttons[Helicopter]);
        Assert.Equal(Helicopter, Get<Mission>().selectedScene.vehicle);
        InState(State.AlertHandlePickUpPhone);
        Run(0.6f);
        Assert.True(Logged("[MediatingVideoAdsService] Ad watched"));
        InState(State.AlertAnsweringPhone);
        Assert.False(scene.selectVehicle.fadeableContent.gameObject.activeSelf);

        Run(1f);
        foreach (var room in new[] { "workshop", "controlroom" }) Tap(scene.rooms[room].character.touchTrigger);
        Run(7f);
        Assert.True(Loaded(Get<Mission>().selectedScene.name));
        AssertNoErrors();
    }

    [Fact]
    public void HouseLifeCyclesSkyAndRadioSkinsStaffAndShowsPranksAndCats()
    {
        var mission = Get<Mission>;
        // Sets up the models as if the last mission had rescued a ginger cat.
        var scene = EnterHouse(() => { mission().lastMissionType = MissionTypeId.RescueCat; mission().lastRescuedCatSkinId = "cat-ginger"; });
        // The sky is expected yellow on this visit and pink on the next one, built after returning
        // home at the end.
        Assert.Equal(SkyBackgroundId.Yellow, scene.sky.backgrounds.Single(b => b.container.activeSelf).id);
        Tap(scene.radio);
        Assert.Equal(AudioId.MusicHouse02, House.currentBackgroundMusic);
        Assert.True(Screens.Playing(AudioId.MusicHouse02));

        var staff = scene.rooms["workshop"].staff.spineCharacterController.skeletonAnimation;
        Assert.Equal("figure2", staff.skeleton.Skin.Name);
        var silver = new Spine.Skin.AttachmentKeyTuple(0, "silver");
        // An attachment is added to the helmet-silver skin so that the test can see whether the
        // staff's skin receives it.
        staff.skeleton.Data.FindSkin("helmet-silver").Attachments[silver] = new Spine.Attachment();
        // At upgrade level 2 the workshop staff wears the silver helmet, and at level 3 it is
        // expected to come off.
        var workshop = new UserState.Collection { id = "workshop", upgradeLevel = 2 };
        Get<UserState>().collections.Add(workshop);
        Dispatch(EventId.HOUSE_UPDATE_STAFF_SKIN);
        Assert.True(Logged("helmetId=Silver for roomId=workshop"));
        Assert.Contains(silver, staff.skeleton.Skin.Attachments.Keys);
        workshop.upgradeLevel = 3;
        Dispatch(EventId.HOUSE_UPDATE_STAFF_SKIN);
        Assert.DoesNotContain(silver, staff.skeleton.Skin.Attachments.Keys);

        // Exactly one cat shows, wearing the rescued skin.
        var cat = scene.cats.cats.Single(c => c.gameObject.activeSelf);
        Assert.Equal("cat-ginger", cat.GetComponent<SkeletonAnimation>().skeleton.Skin.Name);

        var prankSpine = scene.prankGuy.skeletonAnimation; // a uniform's parts stay out of the shared base skin
        // The uniform1 skin gets an attachment. After switching through both uniforms, the prank
        // guy's base skin must stay empty.
        prankSpine.skeleton.data.FindSkin("uniform1").Attachments[new Spine.Skin.AttachmentKeyTuple(0, "coat")] = new Spine.Attachment();
        foreach (var uniform in new[] { CharacterUniformId.Uniform1, CharacterUniformId.Uniform2 }) scene.prankGuy.SetSkin(new CharacterSkinData { uniform = uniform });
        Assert.Empty(prankSpine.skeleton.Skin.Attachments);

        // The prank guy is expected to appear within 12.1 s. Touching him and raising the Spine
        // "drop" event shows his items.
        Run(12.1f);
        Assert.True(scene.prankGuy.container.activeSelf);
        Tap(scene.prankGuy.container);
        scene.prankGuy.GetComponent<SkeletonAnimation>().state.RaiseEvent("drop");
        Assert.True(scene.prankGuy.itemsContainer.activeSelf);
        Run(1.1f);
        Assert.False(scene.prankGuy.container.activeSelf);
        var collider = scene.rooms["workshop"].character.prankCharacterCollider;
        // The fart pillow touching the workshop staff's collider makes the staff play "shocked".
        // The items hide about two seconds later.
        EngineHost.Collide(scene.prankItem.gameObject, collider.gameObject, true);
        Assert.Equal("shocked", Animation(collider.spineController));
        Run(2.1f);
        Assert.False(scene.prankGuy.itemsContainer.activeSelf);

        while (Animation(cat) == "walk") EngineHost.Frame();
        // The loop above waits until the current walk ends. This one waits until a new walk has
        // begun moving, so Rescue interrupts a walk.
        var from = cat.transform.position;
        while (Animation(cat) != "walk" || cat.transform.position == from) { from = cat.transform.position; EngineHost.Frame(); }
        // The basket sits one unit above the cat's position at that moment.
        cat.jumpToPosition = Build<CharacterMovementPosition>("Basket", b => b.transform.position = from + Vector3.up);
        cat.Rescue(() => {}); // the jump ends where it aims, the walk stopped
        Run(3f);
        Assert.True(cat.jumpToPosition.transform.position == cat.transform.position);
        // Hides the cat, sets an idle state, clears its Spine tracks and shows it again. The idle
        // must start once the cat is shown, even if it was asked for while hidden.
        void Hidden(CatController.IdleState idle) { cat.gameObject.SetActive(false); cat.SetIdleState(idle); cat.GetComponent<SkeletonAnimation>().state.ClearTracks(); cat.gameObject.SetActive(true); }
        Hidden(CatController.IdleState.Normal);
        cat.SetIdleState(CatController.IdleState.Move);
        Hidden(CatController.IdleState.Normal); // asked while hidden, the idle starts when shown
        Assert.NotNull(Animation(cat));

        // Escape leaves for the home scene. Rebuilding afterwards is a second visit.
        EngineHost.PressKey(KeyCode.Escape);
        Run(1f);
        Assert.True(Loaded(SceneNames.Home) && !Loaded(SceneNames.House));
        scene = HouseScene.Build();
        Run(0.1f);
        Assert.Equal(SkyBackgroundId.Pink, scene.sky.backgrounds.Single(b => b.container.activeSelf).id);
        AssertNoErrors();
    }

    [Fact]
    public void ItemsHideInTheSmallestFreeLocationThatFitsOrAreDropped()
    {
        var scene = EnterHouse(() => { Config.amountItemsSpawnMin = 6; Config.amountItemsSpawnMax = 7; });
        // Two free rooms with three locations each give six slots, so six items fit, each in a
        // location of its own size.
        Assert.Equal(6, Hidden.currentItems.Count);
        Assert.All(Hidden.currentItems, item => Assert.Equal(item.size, LocationOf(scene, item.id).size));

        scene = EnterHouse(() => {
            Config.amountItemsSpawnMin = 6; Config.amountItemsSpawnMax = 7;
            foreach (var item in Config.items.Values) item.size = HiddenObjectSizeId.Large;
        });
        // With every item Large, only the one Large location in each free room is usable, so two
        // are hidden and the rest are dropped.
        Assert.Equal(2, Hidden.currentItems.Count);
        Assert.All(Hidden.currentItems, item => Assert.Equal(HiddenObjectSizeId.Large, LocationOf(scene, item.id).size));
        Assert.Contains(Hidden.currentItem, Hidden.currentItems);
        AssertNoErrors();
    }

    [Fact]
    public void ItemSetDrawIsWeightedByCollectionLevelAndSkipsRecentItems()
    {
        Start();
        // Three items in rooms that have no collection entry, so their weights are equal.
        Hidden.availableItems.AddRange(new[] { "a", "b", "c" }.Select(id => new HiddenObjects.Item { id = id, roomId = "room_" + id }));
        Config.amountItemsSpawnMin = 2; Config.amountItemsSpawnMax = 3;
        string Draw() { Dispatch(EventId.HO_INITIALIZE_NEW_ITEM_SET); return string.Concat(Hidden.currentItems.Select(i => i.id)); }
        // equal weights: every ordered pair comes out, "ac" too
        Assert.Equal(6, Enumerable.Range(0, 300).Select(_ => Draw()).Distinct().Count());

        // With c removed, a and b remain, and b's room is at level 3. With weights 10 and 2, a
        // single draw gives a with 10/12 odds, about 500 of 600.
        Hidden.availableItems.RemoveAt(2);
        Get<UserState>().collections.Add(new UserState.Collection { id = "room_b", upgradeLevel = 3 });
        Config.amountItemsSpawnMin = 1; Config.amountItemsSpawnMax = 2;
        Assert.InRange(Enumerable.Range(0, 600).Count(_ => Draw() == "a"), 450, 550); // weights 10 and 2

        // An item in the history is skipped, leaving b.
        Hidden.itemHistory.Add("a");
        Assert.Equal("b", Draw());
        Hidden.itemHistory.Add("b");
        // With both items in the history and five asked for, the draw still gives both of them.
        Config.amountItemsSpawnMin = 5; Config.amountItemsSpawnMax = 6;
        Assert.Equal(2, Draw().Length);

        Start(); // the shipped data: each of three sets in a row is drawn from the free rooms' items outside the history
        Dispatch(EventId.HO_SET_UP_AVAILABLE_ITEMS);
        for (int set = 0; set < 3; set++)
        {
            Draw();
            var recent = Hidden.itemHistory.ToList();
            Assert.DoesNotContain(Hidden.currentItems, item => recent.Contains(item.id));
            // Collecting every drawn item fills the history that the next set must avoid.
            foreach (var item in Hidden.currentItems.ToList()) { Hidden.currentItem = item; Dispatch(EventId.HO_COLLECT_CURRENT_ITEM); }
        }
        AssertNoErrors();
    }

    [Fact]
    public void CompletingACollectionUpgradesItUpToGoldAndHistoryKeepsTheLatestItems()
    {
        Start();
        var user = Get<UserState>();
        var workshop = Config.collections["workshop"];
        // Four rounds of collecting the whole workshop collection. The level rises 0, 1, 2, 3 and
        // stays at 3, and each completion clears the collected list.
        for (int round = 1; round <= 4; round++)
        {
            foreach (var id in workshop)
            {
                Assert.Equal(Math.Min(round - 1, 3), user.GetCollectionUpgradeLevel("workshop"));
                Hidden.currentItems.Add(Hidden.currentItem = Config.items[id]);
                Dispatch(EventId.HO_COLLECT_CURRENT_ITEM);
                Assert.Empty(Hidden.currentItems);
            }
            Assert.Empty(user.collections.Single().collectedItems);
        }
        Assert.Equal(3, user.GetCollectionUpgradeLevel("workshop"));
        // The history keeps only the last itemHistoryLength ids.
        Assert.Equal(workshop.TakeLast(Config.itemHistoryLength), Hidden.itemHistory);
        // The level is also read back from the saved JSON.
        Assert.Equal(3, LitJson.JsonMapper.ToObject<UserState>(PlayerPrefs.GetString(UserState.STORAGE_ID)).collections[0].upgradeLevel);
    }

    [Fact]
    public void MissionSceneIsAnUnplayedUnlockedOneTheSuggestedOneOrOneForTheChosenVehicle()
    {
        Start();
        var mission = Get<Mission>();
        var scenes = Get<Configuration>().mission.idMissionSceneMap;
        string Select() { Dispatch(EventId.MISSION_SELECT_SCENE); return mission.selectedScene.id; }
        // Adds a vehicle-free scene so that there are enough unlocked scenes for four distinct
        // picks.
        scenes["parade"] = new Configuration.Mission.MissionScene { id = "parade", name = "Mission_Parade", vehicle = None };
        var picks = Enumerable.Range(0, 4).Select(_ => Select()).ToList();
        Assert.Equal(4, picks.Distinct().Count());
        Assert.All(picks, id => Assert.True(scenes[id].unlocked));
        // The fifth pick is expected to restart the recent list, leaving it with one entry.
        Select();
        Assert.Single(mission.recentSceneIds);

        mission.suggestedSceneIds.Add("heli_city");
        // A pending vehicle wins over a suggestion. The suggestion is used on the next pick and
        // then removed.
        mission.nextVehicle = Truck;
        Assert.Equal(Truck, scenes[Select()].vehicle);
        Assert.Equal("heli_city", Select());
        Assert.Empty(mission.suggestedSceneIds);
        // Asking for the boat gives boat_ocean, and the pending vehicle resets to None.
        mission.nextVehicle = Boat;
        Assert.Equal("boat_ocean", Select());
        Assert.Equal(None, mission.nextVehicle);
    }

    [Fact]
    public void OnlyUnlockedRoomsPanicAndTheVehicleLeavesOnceTheLastHasBoarded()
    {
        var scene = EnterHouse(quickAlarm: true);
        PickUpPhone(scene);
        Tap(scene.vehicleButtons[Boat]);
        Run(1.2f);
        InState(State.Alert);
        Assert.Equal(2, House.amountCharactersBusy); // the locked dock's staff stays calm

        Tap(scene.rooms["workshop"].character.touchTrigger);
        // A staff member still running to the boat counts as busy until boarded.
        Assert.Equal(2, House.amountCharactersBusy); // running to the boat
        Run(2f);
        Assert.Equal(1, House.amountCharactersBusy);
        InState(State.Alert);
        Tap(scene.rooms["controlroom"].character.touchTrigger);
        Run(2f);
        InState(State.TransitionToMission);
        Run(8f);
        Assert.True(Loaded(SceneNames.MISSION_BOAT_OCEAN));
        AssertNoErrors();
    }

    [Fact]
    public void AlarmWaitsForRingingStateAndForOpenPopupsToClose()
    {
        var scene = EnterHouse();
        var ui = Get<UIState>();
        // Tapping the boss before any alarm changes nothing.
        Tap(scene.house.boss);
        InState(State.HiddenObject);
        // An open popup holds back the ring, even after every item is found. Closing it rings at
        // once.
        ui.AddActivePopup();
        while (Hidden.currentItems.Count > 0) FindCurrentItem(scene);
        InState(State.HiddenObject);
        ui.RemoveActivePopup();
        InState(State.AlertPhoneIsRinging);

        // The same hold applies to the timed quick alarm.
        scene = EnterHouse(quickAlarm: true);
        ui = Get<UIState>();
        ui.AddActivePopup();
        Run(1f);
        InState(State.HiddenObject);
        ui.RemoveActivePopup();
        InState(State.AlertPhoneIsRinging);
        PickUpPhone(scene);
        Tap(scene.vehicleButtons[Truck]);
        InState(State.AlertAnsweringPhone);
        Run(0.1f);
        // Soon after the phone is answered, the room's asker shows no item.
        Assert.Equal(0, scene.rooms[Hidden.currentItem.roomId].asker.itemContainer.transform.childCount);

        // The ghost asker is built alone and given one movement node on its own object.
        var ghost = Build<GhostItemAskerController>("Ghost", g => { Screens.Fill(g); g.movementNodes = new[] { g.gameObject.AddComponent<CharacterMovementPosition>() }; });
        ghost.AskForItem(((GameObject)UnityEngine.Object.Instantiate(Resources.Load(HiddenObjectItem.GetResourcePath("wrench")))).GetComponent<HiddenObjectItem>());
        ghost.OnClick();
        Assert.True(Screens.Playing(AudioId.StaffAskForItem));
        // Clearing while it asks must stop its request sound.
        ghost.Clear(); // cleared while it asks, as the phone is answered
        Assert.False(Screens.Playing(AudioId.StaffAskForItem));
        AssertNoErrors();
    }

    [Fact]
    public void DecorationsAnswerTouches()
    {
        var scene = EnterHouse();
        var light = Build<LightDecoration>("Light", l => { l.on = new GameObject("On"); l.off = new GameObject("Off"); });
        bool on = light.on.activeSelf;
        light.OnTouch();
        Assert.True(light.on.activeSelf != on && light.off.activeSelf == on);

        DoorDecoration Door() => Build<DoorDecoration>("Door", d => { d.open = new GameObject("Open"); d.closed = new GameObject("Closed"); });
        var doors = new[] { Door(), Door() };
        // Each door closes the others when opened, so opening the second closes the first.
        foreach (var door in doors) door.closeOnOpen = doors;
        doors[0].OnTouch();
        doors[1].OnTouch();
        Assert.True(doors[1].open.activeSelf && !doors[0].open.activeSelf && doors[0].closed.activeSelf);

        T Animated<T>(Action<T, SkeletonAnimation> setUp) where T : Component =>
            Build<T>(typeof(T).Name, c => setUp(c, c.gameObject.AddComponent<SkeletonAnimation>()));
        var toilet = Animated<ToiletDecoration>((c, a) => c.fountainAnimation = a);
        toilet.OnTouch();
        Assert.StartsWith("blast", Animation(toilet));
        var tap = Animated<WatertapDecoration>((c, a) => c.waterAnimation = a);
        Run(0.1f);
        string water = Animation(tap);
        tap.OnTouch();
        // A tap toggles the water between "on" and "idle", whichever it started in.
        Assert.Equal(water == "on" ? "idle" : "on", Animation(tap));
        var truckDoor = Animated<TruckDoorDecoration>((c, a) => c.spine = a);
        Run(0.1f);
        truckDoor.OnTouched();
        Assert.Equal("roll-up", Animation(truckDoor));
        // The door rolls down only when touched after the roll-up (0.6 s later here).
        Run(0.6f);
        truckDoor.OnTouched();
        Assert.Equal("roll-down", Animation(truckDoor));

        var ramp = Build<LiftingRampDecoration>("Ramp", r => r.transform.localPosition = new Vector3(0, 0.8f, 0));
        // Five touches, 1.1 s apart, from a start height of 0.8 are expected to leave the ramp at
        // height 0, tilted 4 degrees.
        for (int i = 0; i < 5; i++) { ramp.OnTouch(); Run(1.1f); }
        Assert.Equal((0f, 4f), (ramp.transform.localPosition.y, MathF.Round(ramp.transform.eulerAngles.z, 3)));

        // Every vehicle's idle touch plays TruckAlarm and the "active" animation. The alarm is
        // expected to have stopped within 3.1 s.
        Tap(scene.vehicles[Truck]);
        Assert.True(Screens.Playing(AudioId.TruckAlarm));
        Assert.Equal("active", Animation(scene.vehicles[Truck]));
        Run(3.1f);
        Assert.False(Screens.Playing(AudioId.TruckAlarm));
        AssertNoErrors();
    }

    [Fact]
    public void WithoutVideoAdsOnlyOwnedVehiclesAreOfferedAndTheTruckAloneSkipsTheChoice()
    {
        // Two passes with video ads off: first owning the helicopter pack, then owning nothing.
        for (int pack = 1; pack >= 0; pack--)
        {
            var scene = EnterHouse(() => {
                Get<UserState>().enableVideoAds = false;
                if (pack == 1) Get<UserState>().purchases.boughtPackages.Add(PurchasePackages.HELICOPTER_PACK);
            }, quickAlarm: true);
            PickUpPhone(scene);
            Assert.Equal(pack == 1, scene.selectVehicle.fadeableContent.gameObject.activeSelf);
            if (pack == 1)
            {
                var offered = scene.vehicleButtons.Values.Where(b => b.gameObject.activeSelf && b.noVideoAdsOverlay.activeSelf);
                // Only owned vehicles show, in the order truck then helicopter. Without the pack
                // only the truck is left, and the choice is skipped.
                Assert.Equal(new[] { Truck, Helicopter }, offered.Select(b => b.vehicle));
                Tap(scene.vehicleButtons[Helicopter]);
            }
            // Without ads, answering happens immediately in both passes.
            InState(State.AlertAnsweringPhone); // at once: no ad
            Assert.False(Logged("ShowAd"));
            AssertNoErrors();
        }
    }
}
