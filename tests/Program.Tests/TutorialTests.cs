/*
 * These tests drive the tutorial through a test harness. Each test starts a fresh game with
 * TestGame.Start, builds the tutorial with TutorialScene, and advances simulated time with
 * TestGame.Run. Input comes from EngineHost taps and key presses and from LeanTouch swipes. The
 * assertions check House state, camera placement, hint visibility, loaded scenes and progress
 * markers in the saved user state. Together they pin the order intro pan, hidden object search,
 * ringing phone, alert, staff picks and mission transition, along with the timing of each hint.
 */
using Lean.Touch;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Searches the serialized "user_state" PlayerPrefs string for a marker substring, so it only
    /// sees progress that has already been written to PlayerPrefs.
    /// </summary>
    static bool Saved(string marker) => PlayerPrefs.GetString("user_state").Contains(marker);

    [Fact]
    public void TutorialHousePansHandsOverToTheSearchAndLaunchesTheTruckMission()
    {
        TestGame.Start();
        // Every configured mission scene is marked unlocked before the tutorial scene is built.
        foreach (var scene in TestGame.Get<Configuration>().mission.idMissionSceneMap.Values) scene.unlocked = true;
        var s = TutorialScene.Build();
        var house = TestGame.Get<House>();
        var mission = TestGame.Get<Mission>();
        // One second in, the intro is still running and the camera y lies strictly between 0.01
        // and 3.99, so the pan has started but not finished.
        TestGame.Run(1);
        Assert.Equal(House.State.TutorialNonInteractive, house.state);
        Assert.Equal("truck_default", mission.selectedScene.id);
        Assert.Equal(MissionTypeId.RescueCat, mission.lastMissionType);
        Assert.True(s.house.cameraController.inputLocked);
        Assert.InRange(s.camera.transform.position.y, 0.01f, 3.99f);

        // At 10.2 s in total the intro has handed over to the search, with the camera at the
        // origin, orthographic size 3 and one item under the asker.
        TestGame.Run(9.2f);
        Assert.Equal(House.State.HiddenObject, house.state);
        Assert.Equal(new Vector2(0, 0), (Vector2)s.camera.transform.position);
        Assert.Equal(3f, s.camera.orthographicSize);
        Assert.True(s.zoomHint.activeSelf);
        Assert.Equal(1, s.asker.transform.parent.Find("item").childCount);

        // Asker, first location, asker: the first item is found and the search for the second
        // begins. A downward swipe of 100 then settles the camera at y 6 within 1.1 s.
        EngineHost.Tap(s.asker);
        EngineHost.Tap(s.locations[0]);
        EngineHost.Tap(s.asker);
        LeanTouch.RaiseSwipe(new Vector2(0, -100));
        TestGame.Run(1.1f);
        Assert.Equal(6f, s.camera.transform.position.y, 3);
        // Finding the second item rings the phone. Tapping it and waiting 3 s reaches Alert with
        // two characters busy.
        EngineHost.Tap(s.locations[1]);
        Assert.Equal(House.State.AlertPhoneIsRinging, house.state);
        EngineHost.Tap(s.phone);
        TestGame.Run(3);
        Assert.Equal(House.State.Alert, house.state);
        Assert.Equal(2, house.amountCharactersBusy);
        var alertHint = s.house.alertHintContainer;
        // The alert hint appears 1.2 s later on the first alert view. The first staff tap hides
        // it, and the second staff tap starts the mission transition.
        TestGame.Run(1.2f);
        Assert.True(alertHint.activeSelf);
        Assert.Equal(s.house.alertViews[0].transform.position, alertHint.transform.position);
        EngineHost.Tap(s.staff[0]);
        Assert.False(alertHint.activeSelf);
        EngineHost.Tap(s.staff[1]);
        Assert.Equal(House.State.TransitionToMission, house.state);

        // Six seconds later the transition has saved "tuth0f", loaded the truck scene and unloaded
        // the tutorial house. The extra rooms must match dock, workshop, helipad in that exact
        // order.
        TestGame.Run(6);
        Assert.True(Saved("tuth0f"));
        Assert.Equal(MissionVehicleId.Truck, mission.selectedScene.vehicle);
        Assert.True(SceneManager.GetSceneByName(mission.selectedScene.name).IsValid());
        Assert.False(SceneManager.GetSceneByName("Tutorial_House").IsValid());
        Assert.Equal(new[] { "dock", "workshop", "helipad" }, house.extraUnlockedRooms);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TutorialSearchHintsTapFindAndSwipeAndRingsAfterTheSecondFind()
    {
        TestGame.Start();
        var s = TutorialScene.Build();
        var view = s.search;
        // The tapping hint is still hidden at 11.5 s and shown by 12.5 s, 2.5 units above the
        // asker.
        TestGame.Run(11.5f);
        Assert.False(view.tappingHint.activeSelf);
        TestGame.Run(1);
        Assert.True(view.tappingHint.activeSelf);
        Assert.Equal(s.asker.transform.position.y + 2.5f, view.tappingHint.transform.position.y);

        EngineHost.Tap(s.asker);
        Assert.False(view.tappingHint.activeSelf);
        // The find hint appears between 4.5 and 5.5 s after the asker tap, placed on the first
        // location.
        TestGame.Run(4.5f);
        Assert.False(view.hintContainer.activeSelf);
        TestGame.Run(1);
        Assert.True(view.hintContainer.activeSelf);
        Assert.Equal(s.locations[0].transform.position, view.hintContainer.transform.position);

        EngineHost.Tap(s.locations[0]);
        Assert.False(view.hintContainer.activeSelf);
        // The tapping hint stays hidden while a popup is active. It shows again 2.1 s after
        // RemoveActivePopup.
        TestGame.Run(3);
        Assert.False(view.tappingHint.activeSelf);
        TestGame.Get<UIState>().RemoveActivePopup();
        TestGame.Run(2.1f);
        Assert.True(view.tappingHint.activeSelf);

        EngineHost.Tap(s.asker);
        Assert.True(view.swipingHint.activeSelf);
        // An upward swipe leaves the swiping hint visible. A downward swipe hides it at once, with
        // no time advanced and despite its small x part.
        LeanTouch.RaiseSwipe(new Vector2(0, 100));
        TestGame.Run(0.3f);
        Assert.True(view.swipingHint.activeSelf);
        LeanTouch.RaiseSwipe(new Vector2(10, -100));
        Assert.False(view.swipingHint.activeSelf);

        EngineHost.Tap(s.locations[1]);
        Assert.Equal(House.State.AlertPhoneIsRinging, TestGame.Get<House>().state);
        // Once the phone rings, the find hint stays hidden for the next 5 s.
        TestGame.Run(5);
        Assert.False(view.hintContainer.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ZoomOutHintShowsOnTheFirstZoomInOnlyAndTheHouseButtonWaitsForTheSecondVisit()
    {
        TestGame.Start();
        var s = TutorialScene.Build();
        TestGame.Run(10.2f); // the intro's scripted zoom-in shows the hint
        EngineHost.Tap(s.asker);
        EngineHost.Tap(s.locations[0]);
        EngineHost.Tap(s.asker); // the search for the second item frees the camera
        EngineHost.Tap(s.zoomOut);
        Assert.False(s.zoomHint.activeSelf);

        // The second half restarts in "05_House" with a hand-built camera controller and two
        // touchable nodes. The hint starts active, but the view hides it within 0.1 s.
        TestGame.Start();
        TestGame.InScene("05_House");
        TestGame.Build<Camera>("Camera");
        var outNode = TutorialScene.Node("out", 0, 10, true);
        var inNode = TutorialScene.Node("in", 0, 3, false);
        var controller = TestGame.Build<CameraControllerHouseView>("CameraController", c => { c.startNode = outNode; });
        // Binds a TouchableCameraNode to the controller and node and returns a trigger object
        // wired to OnTouched, which EngineHost.Tap can hit.
        GameObject Touchable(CameraNode node)
        {
            var t = TestGame.Build<TouchableCameraNode>("touch", x => { x.cameraController = controller; x.cameraNode = node; });
            return TutorialScene.Trigger(t.transform, t.OnTouched);
        }
        GameObject zoomIn = Touchable(inNode), zoomOut = Touchable(outNode);
        var hint = TutorialScene.Hint("hint");
        hint.SetActive(true);
        TestGame.Build<TutorialZoomOutButtonView>("ZoomOutButton", v => v.hintContainer = hint);
        TestGame.Run(0.1f);
        Assert.False(hint.activeSelf);
        // Only the first zoom-in shows the hint and saves "tutz0f". After a zoom-out, a later
        // zoom-in leaves it hidden.
        EngineHost.Tap(zoomIn);
        Assert.True(hint.activeSelf);
        Assert.True(Saved("tutz0f"));
        EngineHost.Tap(zoomOut);
        Assert.False(hint.activeSelf);
        EngineHost.Tap(zoomIn);
        Assert.False(hint.activeSelf);

        TestGame.InScene("Mission_Truck_City");
        // Each call builds a fresh button and view. The first view hides its button and saves
        // "tutm0h", and the second finds the marker and leaves its button visible.
        GameObject HouseButton() { var b = new GameObject("house"); TestGame.Build<TutorialHideHouseButtonView>("ui", v => v.houseButton = b); return b; }
        Assert.False(HouseButton().activeSelf);
        Assert.True(Saved("tutm0h"));
        Assert.True(HouseButton().activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TutorialHouseHasNoAlertTimerAndNoBackAction()
    {
        TestGame.Start();
        TutorialScene.Build();
        // Eleven seconds reaches the search. Escape and 61 more seconds change neither the state
        // nor the loaded scenes.
        TestGame.Run(11);
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(61);
        Assert.Equal(House.State.HiddenObject, TestGame.Get<House>().state);
        Assert.True(SceneManager.GetSceneByName("Tutorial_House").IsValid());
        Assert.False(SceneManager.GetSceneByName("04_Home").IsValid());
    }

    [Fact]
    public void LeavingTheTutorialGivesVehicleRoomsOnlyWithVehicleChoiceOrVideoAds()
    {
        // Leave sets up a user with video ads off, the given vehicle choice setting, a bought boat
        // pack and a prior "gym" room, then loads the truck mission. With the choice on the rooms
        // become workshop then dock, and with it off they are empty, so "gym" is gone in both
        // cases.
        string[] Leave(bool select)
        {
            TestGame.Start();
            var user = TestGame.Get<UserState>();
            user.enableVideoAds = false;
            user.enableSelectVehicle = select;
            user.purchases.boughtPackages.Add(PurchasePackages.BOAT_PACK);
            var house = TestGame.Get<House>();
            house.extraUnlockedRooms.Add("gym");
            TutorialScene.Build().house.LoadScene("Mission_Truck_City");
            TestGame.Run(0.2f);
            return house.extraUnlockedRooms.ToArray();
        }
        Assert.Equal(new[] { "workshop", "dock" }, Leave(true));
        Assert.Empty(Leave(false));
    }

    [Fact]
    public void TutorialSearchReportsAFailedSetUpWhenTheSecondRoomHoldsNoItem()
    {
        TestGame.Start();
        // Without a second location the search cannot be set up, and the failure is logged instead
        // of thrown.
        TutorialScene.Build(secondLocation: false);
        Assert.True(TestGame.Logged("Failed to set up tutorial hidden object game"));
    }
}
