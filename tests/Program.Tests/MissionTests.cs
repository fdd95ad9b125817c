/*
 * Drives the mission flow through TestGame and MissionScene. Each test starts the game, builds a
 * scene with one or more locations, advances simulated time with TestGame.Run, and asserts on
 * wheel motors, Spine animations, audio and which objects or scenes are active. Load is the shared
 * path: its callback adds locations to the scene before Wake runs, so the location choice sees
 * exactly those locations, and tests capture the typed locations they need through closures.
 * Mission and Config fetch live services, so a test that changes Config must do it after Start and
 * before the scene that reads it wakes. Most tests finish with TestGame.AssertNoErrors, so any
 * error logged during the run fails them.
 */
using System.Collections.Generic;
using System.Linq;
using DorteTro.Shared.Pool;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>A location that only notes the duration its mission was started with.</summary>
public class TimedLocation : MissionLocation
{
    /// <summary>
    /// Starts at -1 so a location whose StartMission never ran can be told apart from one started
    /// with 0, the value expected for MissionTypeId.None.
    /// </summary>
    public float duration = -1f;
    /// <summary>
    /// Stores the duration instead of running a mission, so the duration test can read exactly what
    /// the scene passed in.
    /// </summary>
    public override void StartMission(float missionDuration) => duration = missionDuration;
    public override MissionLocationData ToData()
    {
        var data = base.ToData();
        data.options[CatMissionLocation.OPTIONS_CAT_SKIN] = "";
        return data;
    }
}

public class MissionTests
{
    /// <summary>
    /// Expression-bodied, so TestGame.Get runs on every access and returns whatever instance is
    /// current after the latest Start.
    /// </summary>
    static Mission Mission => TestGame.Get<Mission>();
    static Configuration.Mission Config => TestGame.Get<Configuration>().mission;

    /// <summary>
    /// Every test begins here; the 0.2 s run lets the game advance a few frames before the test
    /// reads or changes its services.
    /// </summary>
    static void Start()
    {
        TestGame.Start();
        TestGame.Run(0.2f);
    }

    /// <summary>
    /// The callback runs on the scene before Wake, so the locations it adds already exist when the
    /// location is chosen; Wake's result is returned so callers can chain Arrive.
    /// </summary>
    static MissionScene Load(MissionVehicleId vehicle, System.Action<MissionScene> addLocations)
    {
        var scene = new MissionScene(vehicle);
        addLocations(scene);
        return scene.Wake();
    }

    /// <summary>
    /// Inclusive band of 0.05 around expected: Near(-10, -9.96) passes, Near(-10, -9.94) fails.
    /// </summary>
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.05f, expected + 0.05f);

    /// <summary>
    /// Maps Unity's 0..360 z angle into -180..180 so a clockwise tilt reads negative: 350 gives
    /// -10, 10 stays 10, 180 stays 180.
    /// </summary>
    static float Angle(Transform t) => t.eulerAngles.z > 180f ? t.eulerAngles.z - 360f : t.eulerAngles.z;

    static string Animation(Spine.Unity.SkeletonAnimation spine) => MissionScene.Animation(spine);

    [Fact]
    public void ChoosingALocationRecordsItAndStartsTheTravelTimer()
    {
        Start();
        // The previous mission was a fire, so the cat location of another type is the one expected
        // to be picked; the asserts check it was recorded with its type and cat skin.
        Mission.lastMissionType = MissionTypeId.ExtinguishFire;
        var scene = Load(MissionVehicleId.Truck, s => { s.Fire("house"); s.Cat("tree", "cat-grey"); });
        Assert.Equal("tree", Mission.recentLocations.Single().id);
        Assert.Equal(MissionTypeId.RescueCat, Mission.lastMissionType);
        Assert.Equal("cat-grey", Mission.lastRescuedCatSkinId);
        // Just under the minimum travel timeout the chosen location's scenery is still hidden.
        TestGame.Run(Config.missionTravelTimeoutMin - 0.1f);
        Assert.False(scene.Selected.scenery.gameObject.activeSelf);
        // The total wait is (min - 0.1) + (max - min + 0.2) = max + 0.1, so the scenery must be
        // visible whichever timeout between the two bounds applied.
        TestGame.Run(Config.missionTravelTimeoutMax - Config.missionTravelTimeoutMin + 0.2f);
        Assert.True(scene.Selected.scenery.gameObject.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheUnlockedRoomsCrewRidesAlongTouchingSpeedsTheTruckAndItStopsAtTheLocation()
    {
        Start();
        TestGame.Dispatch(EventId.LANGUAGE_CHANGED, "ja");
        // The unlock is dispatched before Load so the crew set up at wake already reflects it; the
        // staff and boss skins asserted below are the crew expected for that state.
        TestGame.Get<UserState>().purchases.unlockedIds.Add("helipad");
        TestGame.Dispatch(EventId.PURCHASE_UNLOCK_PURCHASES);
        FireMissionLocation fire = null;
        // The boss and the truck share one skeleton asset whose figure-big1 skin alone has an
        // attachment; an empty attachment list on the boss shows it did not end up on that skin.
        var art = new Spine.Unity.SkeletonDataAsset();
        art.GetSkeletonData(true).FindSkin("figure-big1").Attachments[new Spine.Skin.AttachmentKeyTuple(0, "body")] = new Spine.Attachment();
        var scene = Load(MissionVehicleId.Truck, s => (fire = s.Fire("house")).characters.boss.skeletonAnimation.skeletonDataAsset = s.truck.spineController.skeletonAnimation.skeletonDataAsset = art);
        Assert.Empty(fire.characters.boss.skeletonAnimation.skeleton.Skin.Attachments);
        Assert.Equal(new[] { "figure2", "figure4", "figure1" },
            fire.characters.GetComponentsInChildren<FireMissionStaffController>(true).Select(staff => staff.spineCharacterController.skeletonAnimation.skeleton.Skin.Name));
        Assert.Equal("figure-boss2", fire.characters.boss.skeletonAnimation.skeleton.Skin.Name);

        // First wheel joint of the truck; its motor speed is read in each phase below: slow, fast
        // while held, slow again, then 0 after arrival.
        var joint = scene.truck.wheelJoints[0];
        TestGame.Run(1.6f);
        Assert.Equal(scene.truck.slowSpeed, joint.motor.motorSpeed);
        // Holding a touch on the vehicle switches to fast speed and starts the alarm; TouchUp
        // returns to slow and stops it.
        scene.TouchAt(scene.vehicleTouch.transform.position);
        TestGame.Run(1.6f);
        Assert.Equal(scene.truck.fastSpeed, joint.motor.motorSpeed);
        Assert.True(Screens.Playing(AudioId.TruckAlarm));
        EngineHost.TouchUp();
        TestGame.Run(1.6f);
        Assert.Equal(scene.truck.slowSpeed, joint.motor.motorSpeed);
        Assert.False(Screens.Playing(AudioId.TruckAlarm));
        // After about 4.8 s of driving some scenery element has scrolled past x = -60, and the
        // plane's x is half the camera's x.
        Assert.True(scene.spawner.GetComponentsInChildren<SceneryElement>().Min(e => e.transform.position.x) < -60f);
        Assert.Equal(scene.camera.transform.position.x / 2, scene.plane.transform.position.x, 3);

        // Arrival timeline: by 2.1 s the touch area is gone and the camera matches the location's
        // camera node size and x, at 3.1 s the truck plays hop-off-boss, and by 4.3 s the wheels
        // have stopped.
        scene.Arrive();
        TestGame.Run(2.1f);
        Assert.False(scene.vehicleTouch.activeSelf);
        Assert.Equal(fire.cameraNode.cameraSize, scene.camera.orthographicSize);
        Assert.Equal(fire.cameraNode.x, scene.camera.transform.position.x, 3);
        TestGame.Run(1f);
        Assert.Equal("hop-off-boss", Animation(scene.truck.spineController.skeletonAnimation));
        TestGame.Run(1.2f);
        Assert.Equal(0f, joint.motor.motorSpeed);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void SprayingTheHosePutsTheFiresOutAndTheCrewCelebrates()
    {
        Start();
        FireMissionLocation fire = null;
        var scene = Load(MissionVehicleId.Truck, s => fire = s.Fire("house"));
        var bossPlayed = new List<string>();
        // Collects each completed boss animation name so their order can be checked after the run.
        fire.characters.boss.skeletonAnimation.state.Complete += entry => bossPlayed.Add(entry.Animation.Name);
        scene.Arrive();
        Assert.True(Screens.Playing(AudioId.FireBurning));
        TestGame.Run(11f);
        // After the first megaphone-pull (skipped itself by Skip(1)) at least one yell or growl
        // must have completed.
        Assert.Contains(bossPlayed.SkipWhile(name => name != "megaphone-pull").Skip(1), name => name == "megaphone-yell" || name == "megaphone-growl");
        // 11 s after arrival the ladder is near -10 degrees, the lead is shooting water and the
        // hose container is active, so spraying can begin.
        Near(-10f, Angle(scene.truck.fixedLadder.transform));
        Assert.Equal("shoot-water", Animation(fire.characters.staffLead.spineCharacterController.skeletonAnimation));
        Assert.True(scene.hose.container.activeSelf);

        Vector3 target = fire.fires[1].transform.position;
        // Touching the second fire places the hose aim within 0.05 of it and starts the spray
        // sound.
        scene.TouchAt(target);
        TestGame.Run(0.1f);
        Assert.True(Screens.Playing(AudioId.WaterHoseSpraying));
        Near(0f, scene.hose.TouchDistanceTo(target.x, target.y));
        // Holding for the full fireFightDuration puts out every fire even though only one was
        // touched; the burning sound stops and the finished screen shows.
        TestGame.Run(Config.fireFightDuration);
        Assert.All(fire.fires, f => Assert.False(f.fire.activeSelf));
        Assert.False(Screens.Playing(AudioId.FireBurning));
        Assert.True(scene.finished.content.activeSelf);
        TestGame.Run(4f);
        Assert.Equal("megaphone-happy", Animation(fire.characters.boss.skeletonAnimation));
        Assert.All(fire.characters.staffRoot.GetComponentsInChildren<FireMissionStaffController>(), s => Assert.False(float.IsNaN(s.characterContainer.transform.position.x)));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void HoldingRaisesTheLadderTheLeadClimbsAndTheNextTouchRescuesTheCat()
    {
        Start();
        CatMissionLocation cat = null;
        var scene = Load(MissionVehicleId.Truck, s => cat = s.Cat("tree", "cat-red"));
        scene.Arrive();
        // 3.1 s after arrival the cat carries the skin passed to Cat and its touch trigger is
        // live.
        TestGame.Run(3.1f);
        Assert.Equal("cat-red", cat.cat.spineController.skeletonAnimation.skeleton.Skin.Name);
        Assert.True(cat.touchTrigger.activeSelf);
        scene.TouchAt(cat.touchTrigger.transform.position);
        // Holding for catRescueDuration plus 0.1 s raises the ladder to about -10 degrees and
        // hides the trigger; after 6 s more the lead waits at lure-level and the mission is still
        // unfinished.
        TestGame.Run(Config.catRescueDuration + 0.1f);
        EngineHost.TouchUp();
        Near(-10f, Angle(scene.truck.fixedLadder.transform));
        Assert.False(cat.touchTrigger.activeSelf);
        TestGame.Run(6f);
        Assert.Equal("lure-level", Animation(cat.characters.staffLead.spineCharacterController.skeletonAnimation));
        Assert.False(scene.finished.content.activeSelf);

        // A separate tap on the trigger is what rescues: within 3 s the cat sits at its jump-to
        // position, the finished screen shows and the boss is happy.
        EngineHost.Tap(cat.touchTrigger);
        TestGame.Run(3f);
        Assert.Equal(cat.cat.jumpToPosition.transform.position, cat.cat.container.transform.position);
        Assert.True(scene.finished.content.activeSelf);
        Assert.Equal("megaphone-happy", Animation(cat.characters.boss.skeletonAnimation));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheBoatAndTheHelicopterArriveSprayAndPutTheFiresOut()
    {
        // Runs the whole flow once per vehicle, with a fresh Start on each pass.
        foreach (var vehicle in new[] { MissionVehicleId.Boat, MissionVehicleId.Helicopter })
        {
            Start();
            // With German as the language the alarm expected for both vehicles is the EU variant.
            TestGame.Dispatch(EventId.LANGUAGE_CHANGED, "de");
            FireBoatMissionLocation boatFire = null;
            FireHeliMissionLocation heliFire = null;
            var scene = Load(vehicle, s =>
            {
                if (vehicle == MissionVehicleId.Boat) boatFire = s.BoatFire("harbour");
                else heliFire = s.HeliFire("forest", MissionTypeId.HeliFireFightingTree);
            });
            // Touching the vehicle sounds its alarm; the boat's touch is released at once, the
            // helicopter's only after Arrive, and in both cases the alarm is silent 5 s later.
            scene.TouchAt(scene.vehicleTouch.transform.position);
            TestGame.Run(0.5f);
            Assert.True(Screens.Playing(boatFire != null ? AudioId.BoatAlarmEU : AudioId.HelicopterAlarmEU));
            if (boatFire != null) EngineHost.TouchUp();
            scene.Arrive();
            EngineHost.TouchUp();
            TestGame.Run(5f);
            Assert.False(Screens.Playing(boatFire != null ? AudioId.BoatAlarmEU : AudioId.HelicopterAlarmEU));
            // The stopped-motor check is made for the boat only.
            if (boatFire != null) Assert.Equal(0f, scene.boat.wheelJoints[0].motor.motorSpeed);
            var fires = boatFire != null ? boatFire.fires : heliFire.fires;
            scene.TouchAt(fires[0].transform.position);
            // Both vehicles get boatFireFightDuration plus 0.1 s of spraying from a touch on the
            // first fire, and every fire must be out by then.
            TestGame.Run(Config.boatFireFightDuration + 0.1f);
            Assert.All(fires, f => Assert.False(f.fire.activeSelf));
            Assert.True(scene.finished.content.activeSelf);
            TestGame.Run(3.5f);
            // 3.5 s later the boat's boss has reached its final x, while the helicopter plays
            // celebrate.
            if (boatFire != null)
                Assert.Equal(boatFire.boss.finalPosition.transform.position.x, boatFire.boss.characterContainer.transform.position.x, 3);
            else
                Assert.Equal("celebrate", Animation(scene.heli.spine.skeletonAnimation));
            TestGame.AssertNoErrors();
        }
    }

    [Fact]
    public void PuddlesSplashFromAPoolAndWaterDropletsFlyToTheTouch()
    {
        Start();
        // Built by hand rather than through Load so the puddle, water and periscope objects can be
        // created and wired before Wake.
        var scene = new MissionScene(MissionVehicleId.Truck);
        scene.Location<MissionLocation>("road", MissionTypeId.ExtinguishFire, out _);
        Transform root = scene.root.transform;
        var puddle = MissionScene.Make<MissionPuddleController>("Puddle", root, -5, -1);
        puddle.pool = MissionScene.Make<PrefabInstancePool>("Splashes", root);
        puddle.pool.prefab = MissionScene.Prefab("Splash", _ => { });
        var water = MissionScene.Make<WaterController>("Water", root);
        water.emissionRate = 10f;
        water.duration = 0.5f;
        water.spawnPoint = water.gameObject;
        water.targetFollower = MissionScene.Make<TouchFollower>("Target", root, 10, 5);
        // The 20 by 20 collider on the follower puts the later touch at its position inside a
        // collider.
        water.targetFollower.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(20, 20);
        water.pool = MissionScene.Make<PrefabInstancePool>("Droplets", root);
        water.pool.prefab = MissionScene.Prefab("Droplet", go => go.AddComponent<WaterParticle>());
        var periscope = MissionScene.Make<PeriscopeMissionDecoration>("Periscope", root);
        periscope.yOffset = periscope.movementDuration = 1f;
        scene.Wake();

        // A wheel collision makes the puddle show a splash as its first child; 1.6 s later it is
        // inactive and back under the pool, and the next collision puts that same object under the
        // puddle again.
        EngineHost.Collide(scene.wheel, puddle.gameObject, true);
        GameObject splash = puddle.transform.GetChild(0).gameObject;
        Assert.True(splash.activeSelf);
        TestGame.Run(1.6f);
        // Within those 1.6 s the periscope, with yOffset and movementDuration both 1, has a local
        // y between -1 and 0.
        Assert.InRange(periscope.transform.localPosition.y, -1f, 0f);
        Assert.False(splash.activeSelf);
        Assert.Equal(puddle.pool.transform, splash.transform.parent);
        EngineHost.Collide(scene.wheel, puddle.gameObject, true);
        Assert.Same(splash, puddle.transform.GetChild(0).gameObject);

        // Touching the follower sprays droplets: within 0.4 s at least one is past x = 1, and 2 s
        // later between 1 and 7 droplet objects, active or not, remain under the root.
        scene.TouchAt(water.targetFollower.transform.position);
        TestGame.Run(0.4f);
        Assert.Contains(water.GetComponentsInChildren<WaterParticle>(), droplet => droplet.transform.position.x > 1f);
        TestGame.Run(2f);
        Assert.InRange(scene.root.GetComponentsInChildren<WaterParticle>(true).Length, 1, 7);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheFinishedScreenShowsAndItsButtonReturnsToTheHouseAfterFourSeconds()
    {
        Start();
        var scene = new MissionScene(MissionVehicleId.Truck);
        scene.Location<MissionLocation>("road", MissionTypeId.ExtinguishFire, out _);
        // Music started before arrival; leaving for the house must stop it along with the cheer.
        TestGame.Get<AudioService>().PlayMusic(AudioId.MusicMission01);
        scene.Wake().Arrive();
        TestGame.Run(3.1f);
        Assert.True(scene.finished.content.activeSelf);
        Assert.True(Screens.Playing(AudioId.KidsCheer));
        // A tap 3.1 s after arrival does not leave: 1.5 s later the house is still not loaded.
        EngineHost.Tap(scene.next.gameObject);
        TestGame.Run(1.5f);
        Assert.False(SceneManager.GetSceneByName(SceneNames.House).IsValid());

        // The second tap comes 7.1 s after arrival (3.1 + 1.5 + 2.5); 1.5 s later the house is
        // loaded, the mission scene is gone and both sounds have stopped.
        TestGame.Run(2.5f);
        EngineHost.Tap(scene.next.gameObject);
        TestGame.Run(1.5f);
        Assert.True(SceneManager.GetSceneByName(SceneNames.House).IsValid());
        Assert.False(SceneManager.GetSceneByName(Mission.selectedScene.name).IsValid());
        Assert.False(Screens.Playing(AudioId.KidsCheer));
        Assert.False(Screens.Playing(AudioId.MusicMission01));
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TheBackKeyAndTheHomeButtonLeaveTheDriveForTheHouse()
    {
        Start();
        // Both exits run against fresh scenes after a single Start; each must destroy the root,
        // stop the music and load the house within 1.5 s.
        foreach (bool backKey in new[] { true, false })
        {
            var scene = Load(MissionVehicleId.Truck, s => s.Fire("house"));
            TestGame.Get<AudioService>().PlayMusic(AudioId.MusicMission01);
            TestGame.Run(1f);
            if (backKey) EngineHost.PressKey(KeyCode.Escape);
            else EngineHost.Tap(scene.home.gameObject);
            TestGame.Run(1.5f);
            // Compared with == so Unity's destroyed-object equality makes a destroyed root count
            // as null.
            Assert.True(scene.root == null);
            Assert.False(Screens.Playing(AudioId.MusicMission01));
            Assert.True(SceneManager.GetSceneByName(SceneNames.House).IsValid());
        }
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void ALocationIsChosenAmongTheNotRecentOnesOfAnotherTypeElseAmongAllOfTheScene()
    {
        Start();
        // A recent entry that is not in this scene; it must survive the third load, when the
        // scene's own recent entries are dropped.
        Mission.recentLocations.Add(new MissionLocationData { id = "elsewhere" });
        Mission.lastMissionType = MissionTypeId.ExtinguishFire;
        var picks = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            // Pick trace: first c, the only location not of the last type (fire); then a or b,
            // since c is now recent and the last type is cat; by the third load no candidate is
            // both not recent and of another type, so the pick falls back to the whole scene.
            var scene = Load(MissionVehicleId.Truck, s => { s.Fire("a"); s.Fire("b"); s.Cat("c", "cat-black"); });
            picks.Add(Mission.recentLocations.Last().id);
            // Destroying the root and running a frame clears this scene before the next Load.
            Object.Destroy(scene.root);
            EngineHost.Frame();
        }
        Assert.Equal("c", picks[0]);
        Assert.Contains(picks[1], new[] { "a", "b" });
        // After the fallback only 'elsewhere' and the newest pick remain recorded.
        Assert.Equal(new[] { "elsewhere", picks[2] }, Mission.recentLocations.Select(l => l.id));
    }

    [Fact]
    public void EachMissionTypeStartsWithTheDurationConfiguredForIt()
    {
        Start();
        // Each type gets a distinct duration so the asserted value identifies which setting was
        // used; both helicopter types share 5 and None expects 0.
        Config.missionTravelTimeoutMin = Config.missionTravelTimeoutMax = 0.1f;
        Config.fireFightDuration = 2f;
        Config.catRescueDuration = 3f;
        Config.boatFireFightDuration = 4f;
        Config.heliFireFightDuration = 5f;
        var durations = new Dictionary<MissionTypeId, float>
        {
            [MissionTypeId.None] = 0f, [MissionTypeId.ExtinguishFire] = 2f, [MissionTypeId.RescueCat] = 3f,
            [MissionTypeId.BoatFireFighting] = 4f, [MissionTypeId.HeliFireFighting] = 5f, [MissionTypeId.HeliFireFightingTree] = 5f,
        };
        foreach (var pair in durations)
        {
            TimedLocation location = null;
            var scene = Load(MissionVehicleId.Truck, s => location = s.Location<TimedLocation>("spot", pair.Key, out _));
            scene.Arrive();
            // By 3.1 s after arrival StartMission has been called with the configured duration.
            TestGame.Run(3.1f);
            Assert.Equal(pair.Value, location.duration);
            Object.Destroy(scene.root);
            EngineHost.Frame();
        }
    }

    [Fact]
    public void SprayingWorksOnTheUnextinguishedFireNearestTheTouchAtTheRateOfAllFiresAndPausesWhenReleased()
    {
        Start();
        // With fireFightDuration 2, progress rises by 1 per second: 0.5 s of spray gives 0.5 on
        // the touched fire and leaves the other at 0.
        Config.fireFightDuration = 2f;
        FireMissionLocation fire = null;
        var scene = Load(MissionVehicleId.Truck, s => fire = s.Fire("house"));
        scene.Arrive();
        TestGame.Run(11f);
        LocationFireView left = fire.fires[0], right = fire.fires[1];
        scene.TouchAt(right.transform.position);
        TestGame.Run(0.5f);
        Near(0.5f, right.progress);
        Assert.Equal(0f, left.progress);
        Near(0.65f, right.fire.transform.localScale.x);
        // Releasing pauses both progress and the spray sound for the next 1 s.
        EngineHost.TouchUp();
        TestGame.Run(1f);
        Near(0.5f, right.progress);
        Assert.False(Screens.Playing(AudioId.WaterHoseSpraying));
        // A 0.7 s touch spends 0.5 s finishing the right fire, which turns off its flame and
        // smoke, and the remaining 0.2 s moves on to the nearest unextinguished fire, the left
        // one, at 0.2.
        scene.TouchAt(right.transform.position);
        TestGame.Run(0.7f);
        Assert.False(right.fire.activeSelf);
        Assert.False(right.smoke.isPlaying);
        Near(0.2f, left.progress);
        Assert.True(left.fire.activeSelf);
    }

    [Fact]
    public void TheLadderRisesOnlyWhileHeldAndAFingerHeldOnAfterItDoesNotRescue()
    {
        Start();
        // With catRescueDuration 2, 1 s of holding lifts the ladder halfway: about -5 degrees and
        // the movable part at -1.5; the 1 s released keeps it there.
        Config.catRescueDuration = 2f;
        CatMissionLocation cat = null;
        var scene = Load(MissionVehicleId.Truck, s => cat = s.Cat("tree", "cat-red"));
        scene.Arrive();
        TestGame.Run(3.1f);
        Transform ladder = scene.truck.fixedLadder.transform, top = scene.truck.movableLadder.transform;
        scene.TouchAt(cat.touchTrigger.transform.position);
        TestGame.Run(1f);
        EngineHost.TouchUp();
        TestGame.Run(1f);
        Near(-5f, Angle(ladder));
        Near(-1.5f, top.localPosition.x);
        // 1.1 s more of holding brings the movable part to -3 and hides the trigger; that touch is
        // never lifted, so 6 s later the trigger is back and the mission is still unfinished.
        scene.TouchAt(cat.touchTrigger.transform.position);
        TestGame.Run(1.1f);
        Near(-3f, top.localPosition.x);
        Assert.False(cat.touchTrigger.activeSelf);
        TestGame.Run(6f);
        Assert.True(cat.touchTrigger.activeSelf);
        Assert.False(scene.finished.content.activeSelf);
    }
}
