/*
 * Test helper: builds what a mission scene file holds (the scene mission.selectedScene names): the MissionView with
 * its camera (ObjectFollower, parallax root) and AspectRatioWidthScaler, two scenery spawners with placeholder
 * prefabs, the MissionLocationsController, the vehicle of the scene (truck, boat or helicopter) with its TouchTrigger
 * and hose, the locations with their scenery, fires, crew, boss and cat, the finished screen and the home button.
 * Everything is built under an inactive root and woken at once, as a scene load wakes it. WheelDrive plays the
 * physics' part: it turns a wheel motor's speed into motion along x (a positive speed drives left).
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WheelDrive : MonoBehaviour
{
    public WheelJoint2D joint;
    /// <summary>
    /// Worked example: motorSpeed 100 with deltaTime 0.02 gives -100 × 0.02 × 0.02 = -0.04, so the
    /// body moves 0.04 left that frame; a negative speed moves it right.
    /// </summary>
    void Update() => transform.position += Vector3.right * (-joint.motor.motorSpeed * 0.02f * Time.deltaTime);
}

/// <summary>
/// Construct it with a vehicle, add locations with Fire, Cat, BoatFire or HeliFire, then call Wake;
/// Arrive and TouchAt drive it afterwards.
/// </summary>
public class MissionScene
{
    public GameObject root, wheel, vehicleTouch;
    public MissionView view;
    public Camera camera;
    public SceneryElementSpawner spawner;
    public ParallaxScrollingPlane plane;
    public MissionLocationsController locations;
    public Transform body;
    /// <summary>
    /// Travel sign along x: -1 (truck and helicopter) means leftward, 1 (boat) means rightward.
    /// Both the spawners' direction and Arrive's stopping test read it.
    /// </summary>
    public float direction = -1f;
    public TruckController truck;
    public MissionBoatController boat;
    public MissionHeliController heli;
    public HoseController hose;
    public FinishedMissionView finished;
    public Button home, next;

    /// <summary>Sets what the alarm leaves (the next vehicle, the selected scene) and builds that scene; add locations, then Wake.</summary>
    public MissionScene(MissionVehicleId vehicle)
    {
        // The transition and sounds are set up only when no UITransitionView exists yet, so
        // building a second scene in the same test skips this step.
        if (UnityEngine.Object.FindObjectOfType<UITransitionView>() == null)
        {
            TestGame.Transition();
            Screens.Sounds(Enum.GetValues<AudioId>());
        }
        // The vehicle is stored before the select-scene event is dispatched, and the selected
        // scene's name is read only after that dispatch.
        TestGame.Get<Mission>().nextVehicle = vehicle;
        TestGame.Dispatch(EventId.MISSION_SELECT_SCENE);
        TestGame.InScene(TestGame.Get<Mission>().selectedScene.name);
        root = new GameObject("Mission");
        // The root stays inactive while everything is built, so no component's Awake or OnEnable
        // runs until Wake, when all references below are already wired.
        root.SetActive(false);
        Transform r = root.transform;
        camera = Make<Camera>("Main Camera", r);
        // The tag is what Camera.main looks up.
        camera.tag = "MainCamera";
        var follower = camera.gameObject.AddComponent<ObjectFollower>();
        follower.x = true;
        plane = Make<ParallaxScrollingPlane>("Hills", r);
        plane.followFactor = 0.5f;
        camera.gameObject.AddComponent<ParallaxScrollingRoot>().planes = new[] { plane };
        locations = Make<MissionLocationsController>("Locations", r);
        view = Make<MissionView>("MissionView", r);
        view.mainCamera = camera;
        view.locations = locations;
        view.mainSpawner = spawner = Spawner("Scenery");
        view.foregroundSpawner = Spawner("Foreground");
        finished = Make<FinishedMissionView>("Finished", r);
        finished.content = Obj("Content", finished.transform);
        finished.content.SetActive(false);
        finished.backgroundImage = Make<Image>("Background", finished.transform);
        next = Make<Button>("Continue", finished.content.transform);
        next.onClick.AddListener(finished.OnContinue);
        home = Make<Button>("Home", r);
        home.onClick.AddListener(view.OnHome);

        // The helicopter has no wheel, so wheel and vehicleTouch both point at its touch object;
        // Arrive then collides that object with the gate.
        if (vehicle == MissionVehicleId.Helicopter)
        {
            heli = Make<MissionHeliController>("Helicopter", r);
            heli.container = Obj("Heli", heli.transform, 0, 2);
            body = heli.container.transform;
            heli.hooverContainer = Obj("Hover", body);
            heli.spine = Spine<HeliSpineController>(heli.hooverContainer);
            heli.touchTrigger = wheel = vehicleTouch = Touch("HeliTouch", body, 0, 0, 6, 3, heli.OnTouch, heli.OnTouchRelease);
            heli.touchFollower = wheel.AddComponent<TouchFollower>();
            heli.movementLimitTop = Make<CharacterMovementPosition>("Top", r, 0, 4);
            heli.movementLimitBottom = Make<CharacterMovementPosition>("Bottom", r, 0, 0);
            heli.objectFollower = follower;
        }
        else
        {
            // Truck and boat share this layout: a root named after the vehicle id, a Body child,
            // and a Wheel one unit below Body that carries the WheelJoint2D which WheelDrive
            // reads.
            var vehicleRoot = Obj(vehicle.ToString(), r);
            body = Obj("Body", vehicleRoot.transform).transform;
            wheel = Obj("Wheel", body, 0, -1);
            wheel.AddComponent<TruckWheel>();
            wheel.AddComponent<BoxCollider2D>();
            var joint = wheel.AddComponent<WheelJoint2D>();
            body.gameObject.AddComponent<WheelDrive>().joint = joint;
            if (vehicle == MissionVehicleId.Boat)
            {
                // The boat is the only vehicle that travels right.
                direction = 1f;
                boat = vehicleRoot.AddComponent<MissionBoatController>();
                // The motor starts at the boat's slowSpeed field as it stands at construction
                // time, because Awake has not run yet.
                joint.motor = new JointMotor2D { motorSpeed = boat.slowSpeed };
                boat.wheelJoints = new[] { joint };
                boat.objectFollower = follower;
                boat.waveMover = body.gameObject.AddComponent<WaveMover>();
                boat.waterParticles = new[] { Make<ParticleSystem>("Spray", body) };
                boat.driverSkeletonAnimation = Make<SkeletonAnimation>("Driver", body);
                boat.alarmLightSkeletonAnimation = Make<SkeletonAnimation>("Light", body);
                boat.touchTrigger = vehicleTouch = Touch("BoatTouch", body, 0, 0, 6, 3, boat.OnTouch, boat.OnTouchReleased);
            }
            else
            {
                truck = vehicleRoot.AddComponent<TruckController>();
                truck.truck = body.gameObject;
                body.gameObject.AddComponent<Rigidbody2D>();
                body.gameObject.AddComponent<SpringJoint2D>();
                truck.wheelJoints = new[] { joint };
                truck.objectFollower = follower;
                truck.spineController = Spine<TruckSpineController>(body.gameObject);
                truck.touchTrigger = vehicleTouch = Touch("TruckTouch", body, 0, 0, 6, 3, truck.OnTouch, truck.OnTouchReleased);
                truck.fixedLadder = Obj("Ladder", body, 1, 2);
                truck.fixedLadder.AddComponent<Rigidbody2D>();
                truck.movableLadder = Obj("LadderTop", truck.fixedLadder.transform);
            }
        }
        // The camera follows the body in every branch.
        follower.target = body.gameObject;
        // With direction -1 both spawners get Left; with 1 they get Right.
        foreach (var s in new[] { spawner, view.foregroundSpawner }) s.direction = direction < 0 ? SceneryElementSpawner.Direction.Left : SceneryElementSpawner.Direction.Right;
        // The hose is a child of the body, so it travels with the vehicle.
        hose = Make<HoseController>("Hose", body);
        hose.container = Obj("HoseContainer", hose.transform);
        hose.container.SetActive(false);
        hose.waterParticleSystem = Make<ParticleSystem>("Water", hose.transform);
        // The 80 by 40 area that starts and stops the water sits under the inactive container, so
        // it does nothing until the container is switched on. The TouchFollower goes on that same
        // area object.
        hose.follower = Touch("HoseArea", hose.container.transform, 0, 0, 80, 40, hose.StartWater, hose.StopWater).AddComponent<TouchFollower>();
        var aim = hose.interpolation = Make<Interpolation2D>("Aim", hose.transform);
        // Four corners at (±10, ±10) each carry a speed and the value 45.
        aim.upLeft = Corner(aim, -10, 10, 20); aim.upRight = Corner(aim, 10, 10, 30);
        aim.downLeft = Corner(aim, -10, -10, 10); aim.downRight = Corner(aim, 10, -10, 20);
    }

    /// <summary>
    /// Finds the location whose id matches the last entry in recentLocations. Last throws when that
    /// list is empty, and Find returns null when no added location has that id.
    /// </summary>
    public MissionLocation Selected => locations.locations.Find(l => l.id == TestGame.Get<Mission>().recentLocations.Last().id);

    /// <summary>A location of this id and type with its scenery (inactive until placed), arrival gate and camera nodes.</summary>
    public T Location<T>(string id, MissionTypeId type, out Transform scenery) where T : MissionLocation
    {
        var location = Make<T>(id, locations.transform);
        location.id = id;
        location.type = type;
        location.scenery = Make<SceneryElement>(id + " scenery", location.transform);
        location.scenery.width = 10;
        scenery = location.scenery.transform;
        // The scenery starts inactive; Arrive waits for it to become active.
        scenery.gameObject.SetActive(false);
        Make<Collision2DTrigger>("Gate", scenery).onCollision.AddListener(location.OnCollision);
        // Find locates the Gate child created on the line above. Its 2 by 10 collider is what the
        // vehicle hits.
        scenery.Find("Gate").gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 10);
        location.cameraNode = Make<CameraNode>("Node", scenery, 0, 3);
        location.cameraNode.cameraSize = 8;
        location.celebrationCameraNode = Make<CameraNode>("Party", scenery, 0, 2);
        locations.locations.Add(location);
        return location;
    }

    public FireMissionLocation Fire(string id)
    {
        // Two fires are placed at x = -3 and x = 3, the same pair as in BoatFire and HeliFire.
        var location = Location<FireMissionLocation>(id, MissionTypeId.ExtinguishFire, out Transform s);
        location.fires = new[] { FireView(s, -3), FireView(s, 3) };
        location.doorPosition = Make<CharacterMovementPosition>("Door", s, -2, 0);
        location.boundLeft = Make<CharacterMovementPosition>("Left", s, -6, 0);
        location.boundRight = Make<CharacterMovementPosition>("Right", s, 6, 0);
        location.truck = truck;
        location.hose = hose;
        // The crew object is a child of the vehicle body, so it rides along until the location's
        // code moves it.
        var crew = location.characters = Make<FireMissionCharacterController>(id + " crew", body);
        crew.truck = truck;
        crew.hose = hose;
        crew.boss = Boss(crew.transform);
        crew.staffRoot = crew.gameObject;
        crew.staffLead = Staff<FireMissionStaffController>(Obj("Lead", crew.transform));
        // The staff prefab is registered under "Prefabs/FireStaff".
        crew.staffPrefab = Prefab("FireStaff", go => Staff<FireMissionStaffController>(go));
        return location;
    }

    public CatMissionLocation Cat(string id, string skin)
    {
        var location = Location<CatMissionLocation>(id, MissionTypeId.RescueCat, out Transform s);
        location.catSkin = skin;
        location.truck = truck;
        location.staffLeft = Make<CharacterMovementPosition>("Left", s, -6, 0);
        location.staffRight = Make<CharacterMovementPosition>("Right", s, -1, 0);
        location.catPosition = Make<CharacterMovementPosition>("Branch", s, -4, 6);
        location.touchTrigger = Touch("CatTouch", s, 0, 0, 80, 40, location.OnTouch, location.OnTouchReleased);
        // The cat touch area starts inactive.
        location.touchTrigger.SetActive(false);
        // The cat starts at (-4, 6), the same point as the Branch position.
        var cat = location.cat = Make<CatController>("Cat", s, -4, 6);
        cat.container = Obj("CatBody", cat.transform);
        cat.spineController = Spine<CatSpineController>(cat.container);
        cat.jumpToPosition = Make<CharacterMovementPosition>("Basket", s, -1, 4);
        var crew = location.characters = Make<CatMissionCharacterController>(id + " crew", body);
        crew.truck = truck;
        crew.boss = Boss(crew.transform);
        crew.staffRoot = crew.gameObject;
        crew.staffLead = Staff<CatMissionStaffController>(Obj("Lead", crew.transform));
        crew.staffPrefab = Prefab("CatStaff", go => Staff<CatMissionStaffController>(go));
        return location;
    }

    public FireBoatMissionLocation BoatFire(string id)
    {
        var location = Location<FireBoatMissionLocation>(id, MissionTypeId.BoatFireFighting, out Transform s);
        location.fires = new[] { FireView(s, -3), FireView(s, 3) };
        location.boat = boat;
        location.hose = hose;
        location.staticHose = Obj("StaticHose", body);
        // The boat boss stands at x = -8, and its final position is at x = -3.
        var boss = location.boss = Make<BoatMissionBossController>("Boss", s, -8, 0);
        boss.characterContainer = Obj("BossCharacter", boss.transform);
        boss.skeletonAnimation = boss.characterContainer.AddComponent<SkeletonAnimation>();
        boss.finalPosition = Obj("Final", s, -3, 0);
        return location;
    }

    /// <summary>
    /// Unlike the other builders, the mission type here is passed in rather than fixed.
    /// </summary>
    public FireHeliMissionLocation HeliFire(string id, MissionTypeId type)
    {
        var location = Location<FireHeliMissionLocation>(id, type, out Transform s);
        location.fires = new[] { FireView(s, -3), FireView(s, 3) };
        location.heli = heli;
        location.hose = hose;
        location.missionPosition = Make<CharacterMovementPosition>("Hover", s, 0, 4);
        return location;
    }

    /// <summary>
    /// Activates the root, which wakes every component built so far, then runs one frame so their
    /// first updates have happened before the test continues.
    /// </summary>
    public MissionScene Wake()
    {
        root.SetActive(true);
        EngineHost.Frame();
        return this;
    }

    /// <summary>Drives until the travel timer has placed the location's scenery and the vehicle reaches its gate.</summary>
    public void Arrive()
    {
        var location = Selected;
        // Waits up to 1500 frames for the selected location's scenery to become active. If it
        // never does, the loop simply ends.
        for (int i = 0; i < 1500 && !location.scenery.gameObject.activeSelf; i++) EngineHost.Frame();
        var gate = location.scenery.transform.Find("Gate").gameObject;
        // Drives while the gate is still ahead. Worked example: with direction -1, a gate at x =
        // -50 and the body at x = 0 give (-50 - 0) × -1 = 50 > 0, so driving continues until the
        // body reaches x ≤ -50. The loop stops after 3000 frames.
        for (int i = 0; i < 3000 && (gate.transform.position.x - body.position.x) * direction > 0; i++) EngineHost.Frame();
        // The collision is sent whether or not the loops above reached their goal.
        EngineHost.Collide(wheel, gate, true);
    }

    /// <summary>
    /// Converts a world point to screen coordinates through the scene camera, then presses there.
    /// </summary>
    public void TouchAt(Vector3 point) => EngineHost.TouchDown(camera.WorldToScreenPoint(point));

    /// <summary>
    /// Returns the name of the animation playing on track 0, or null when that track is empty.
    /// </summary>
    public static string Animation(SkeletonAnimation spine) => spine.state.GetCurrent(0)?.Animation.Name;

    public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // Passing false keeps local coordinates, so the localPosition set next is relative to the
        // parent.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Make<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component =>
        Obj(name, parent, x, y).AddComponent<T>();

    /// <summary>A prefab asset (out of every scene), as a scene's prefab reference holds it.</summary>
    public static GameObject Prefab(string name, Action<GameObject> setUp)
    {
        // The object has no parent, and setUp runs before it is registered, so the resource is
        // complete when it is added under "Prefabs/" + name.
        var go = new GameObject(name);
        setUp(go);
        EngineHost.RegisterResource("Prefabs/" + name, go);
        return go;
    }

    static GameObject Touch(string name, Transform parent, float x, float y, float width, float height, UnityAction down, UnityAction up)
    {
        // The touch object sits at z = -1, in front of the objects at z = 0.
        var go = Obj(name, parent, x, y, -1);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        var trigger = go.AddComponent<TouchTrigger>();
        trigger.onTouchEvent.AddListener(down);
        trigger.onTouchReleasedEvent.AddListener(up);
        return go;
    }

    SceneryElementSpawner Spawner(string name)
    {
        var s = Make<SceneryElementSpawner>(name, root.transform);
        s.positionAnchor = camera.transform;
        s.shiftDistance = 20;
        // Each spawner gets one prefab whose element width (20) equals the shift distance.
        s.prefabs = new[] { Prefab(name + " element", go => go.AddComponent<SceneryElement>().width = 20) };
        return s;
    }

    static Interpolation2DPosition Corner(Interpolation2D aim, float x, float y, float speed)
    {
        var corner = Make<Interpolation2DPosition>("Corner", aim.transform, x, y);
        // The first value is the corner's speed; the second is 45 for every corner.
        corner.values = new[] { speed, 45f };
        return corner;
    }

    static LocationFireView FireView(Transform scenery, float x)
    {
        var fire = Make<LocationFireView>("Fire", scenery, x, 1);
        fire.fire = Obj("Flame", fire.transform);
        fire.smoke = Make<ParticleSystem>("Smoke", fire.transform);
        // EmissionModule is a struct, but its setters write through to the particle system, so
        // setting the rate on this copy takes effect.
        var emission = fire.smoke.emission;
        emission.rateOverTime = 10f;
        fire.smoke.Play();
        return fire;
    }

    /// <summary>
    /// Adds a SkeletonAnimation and a T to the same object and links them.
    /// </summary>
    static T Spine<T>(GameObject go) where T : Component
    {
        var spine = go.AddComponent<SkeletonAnimation>();
        var controller = go.AddComponent<T>();
        ((dynamic)controller).skeletonAnimation = spine;
        return controller;
    }

    static TruckMissionBossController Boss(Transform parent)
    {
        var boss = Make<TruckMissionBossController>("Boss", parent);
        boss.characterContainer = Obj("BossCharacter", boss.transform);
        // Spine adds the SkeletonAnimation to characterContainer, so the GetComponent on the next
        // line returns that same instance.
        boss.spineCharacterController = Spine<CharacterSpineController>(boss.characterContainer);
        boss.skeletonAnimation = boss.characterContainer.GetComponent<SkeletonAnimation>();
        boss.hopOffPosition = Obj("HopOff", boss.transform, 2, -1);
        boss.finalPosition = Obj("Final", boss.transform, -3, -1);
        return boss;
    }

    /// <summary>A crew member (fire or cat staff): its character and the route points on the truck.</summary>
    static T Staff<T>(GameObject go) where T : Component
    {
        // dynamic lets fire and cat staff share one builder, since both expose the same member
        // names; the result is cast back to T.
        dynamic staff = go.AddComponent<T>();
        GameObject character = Obj("Character", go.transform);
        staff.characterContainer = character;
        staff.spineCharacterController = Spine<CharacterSpineController>(character);
        staff.truckStartPosition = Obj("Start", go.transform, 0, 1);
        staff.truckGroundPosition = Obj("Ground", go.transform, 2, -1);
        staff.truckBackPosition = Obj("Back", go.transform, 3, -1);
        staff.truckCornerPosition = Obj("Corner", go.transform, 3, 1);
        // The route points lie at fixed offsets from the staff object: start (0, 1), ground (2,
        // -1), back (3, -1), corner (3, 1) and ladder basket (-1, 4).
        staff.truckLadderBasketPosition = Obj("Basket", go.transform, -1, 4);
        return (T)staff;
    }
}
