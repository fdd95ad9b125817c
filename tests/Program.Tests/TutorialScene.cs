/*
 * Test helper: what the Tutorial_House scene file would hold, built as its load would: the house
 * camera with its nodes and swipe control; the rooms workshop (below) and controlroom (above), each
 * tagged Room with one hidden-object location (the workshop's in a closet) and a staff character
 * with its AlertView, the workshop's also asking for items; the boss with the phone, the truck and
 * its driver, the tutorial house and search views with their hints, the zoom-out hint and node; and the
 * transition cover of 10_PersistentUI and blank prefabs of the workshop's items.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds the objects a tutorial test touches or checks. Build fills the fields, but locations[1]
/// stays null when the control room has no location.
/// </summary>
public class TutorialScene
{
    public TutorialHouseView house;
    public TutorialHiddenObjectView search;
    public Camera camera;
    public CameraNode first, second;
    public GameObject asker, phone, zoomHint, zoomOut;
    /// <summary>
    /// Index 0 is the workshop and index 1 the control room. Each entry is a touch trigger object.
    /// </summary>
    public GameObject[] locations = new GameObject[2], staff = new GameObject[2];
    /// <summary>
    /// Room(0) sets this, and Build passes it on as the house's only hidden-object container.
    /// </summary>
    HiddenObjectLocationContainer closet;

    /// <summary>
    /// TestGame.Build with the parent moved to second place: the object is built inactive and woken
    /// after setUp.
    /// </summary>
    static T Make<T>(string name, Transform parent, System.Action<T> setUp = null) where T : Component => TestGame.Build(name, setUp, parent);

    /// <summary>
    /// The touch events are created here so that AddListener has an event to add to. The
    /// BoxCollider2D gives the trigger its touchable area.
    /// </summary>
    internal static GameObject Trigger(Transform parent, UnityAction onTouch) => Make<TouchTrigger>("trigger", parent, t => {
        t.onTouchEvent = new UnityEvent();
        t.onTouchReleasedEvent = new UnityEvent();
        t.onTouchEvent.AddListener(onTouch);
        t.gameObject.AddComponent<BoxCollider2D>();
    }).gameObject;

    static CharacterSpineController Figure(string name, Transform parent, Vector3 position) => Make<CharacterSpineController>(name, parent, s => {
        s.transform.position = position;
        s.skeletonAnimation = s.gameObject.AddComponent<SkeletonAnimation>();
    });

    /// <summary>
    /// Gives the figure a single Idle state with probability 1 and a duration from 1 to 2.
    /// </summary>
    static IdleCharacterController Idle(CharacterSpineController s)
    {
        var idle = s.gameObject.AddComponent<IdleCharacterController>();
        idle.spineCharacterController = s;
        idle.characterContainer = s.gameObject;
        idle.positions = new List<GameObject>();
        idle.stateConfigurations = new List<IdleCharacterController.StateConfiguration> {
            new IdleCharacterController.StateConfiguration { state = IdleCharacterController.State.Idle, probability = 1, durationMin = 1, durationMax = 2 } };
        return idle;
    }

    /// <summary>
    /// One vehicle entry that ties the truck to a new controller on the given object.
    /// </summary>
    static List<AlertCharacterController.VehicleCharacterControllerData> ToTruck(GameObject go) => new List<AlertCharacterController.VehicleCharacterControllerData> {
        new AlertCharacterController.VehicleCharacterControllerData { vehicle = MissionVehicleId.Truck, controller = go.AddComponent<AlertVehicleCharacterController>() } };

    internal static CameraNode Node(string name, float y, float size, bool zoomedOut) =>
        Make<CameraNode>(name, null, n => { n.transform.position = new Vector3(0, y, 0); n.cameraSize = size; n.zoomedOut = zoomedOut; });

    /// <summary>
    /// Builds a room inactive and activates it at the end, so its components wake only after every
    /// reference is set. Index 0 is the workshop, which also gets the closet and the item asker.
    /// </summary>
    AlertView Room(int i, string id, float y, bool withLocation)
    {
        var room = new GameObject(id) { tag = "Room" };
        room.SetActive(false);
        room.transform.position = new Vector3(3, y, 0);
        room.AddComponent<RoomId>().id = id;
        var controller = room.AddComponent<HiddenObjectRoomController>();
        var holder = room.transform;
        // The workshop's location is parented to a closet with closed and open decorations, so
        // searching it involves the closet.
        if (i == 0)
            holder = (closet = Make<HiddenObjectLocationContainer>("closet", holder, c => {
                c.closedDecoration = Child("closed", c.transform);
                c.openDecoration = Child("open", c.transform);
            })).transform;
        if (withLocation)
        {
            var location = Make<HiddenObjectLocation>("location", holder, l => {
                l.size = HiddenObjectSizeId.Large;
                l.touchTrigger = Trigger(l.transform, l.OnTouched);
            });
            locations[i] = location.touchTrigger;
            // The closet links to its location so the two can work together.
            if (i == 0) closet.hiddenObjectLocation = location;
        }

        var figure = Figure("staff", room.transform, new Vector3(2, y, 0));
        var idle = Idle(figure);
        var character = figure.gameObject.AddComponent<AlertCharacterController>();
        character.characterContainer = figure.gameObject;
        character.spineCharacterController = figure;
        character.idleCharacterController = idle;
        character.prankCharacterCollider = Make<PrankGuyCharacterCollider>("prank", figure.transform);
        character.vehicleController = ToTruck(figure.gameObject);
        character.runningPositions = new[] { room };
        // The same trigger is stored in staff[i] and used as the character's touch trigger.
        character.touchTrigger = staff[i] = Trigger(figure.transform, character.OnTouched);
        if (i == 0)
        {
            // Only the workshop's staff asks for items. Its room controller gets the asker, and
            // asker holds the trigger that calls OnClick.
            var itemAsker = figure.gameObject.AddComponent<CharacterItemAskerController>();
            itemAsker.itemContainer = Child("item", figure.transform);
            itemAsker.askForItemContainer = Child("bubble", figure.transform);
            itemAsker.spineCharacterController = figure;
            itemAsker.idleCharacterController = idle;
            controller.itemAsker = itemAsker;
            asker = Trigger(figure.transform, itemAsker.OnClick);
        }

        var alert = room.AddComponent<AlertView>();
        alert.alertLight = Make<AlertLight>("light", room.transform);
        alert.characterController = character;
        room.SetActive(true);
        return alert;
    }

    static GameObject Child(string name, Transform parent) { var go = new GameObject(name); go.transform.SetParent(parent, false); return go; }

    internal static GameObject Hint(string name) { var go = new GameObject(name); go.SetActive(false); return go; }

    /// <summary>Builds the scene; without a second location both items can only be hidden in the workshop.</summary>
    public static TutorialScene Build(bool secondLocation = true)
    {
        // Registers a blank prefab for each workshop item at the path
        // HiddenObjectItem.GetResourcePath gives. Each has a child SpriteRenderer with a new
        // sprite.
        foreach (var id in new[] { "wrench", "toolbox", "tire" })
        {
            var item = new GameObject(id);
            new GameObject("sprite").AddComponent<SpriteRenderer>().transform.SetParent(item.transform);
            item.GetComponentInChildren<SpriteRenderer>().sprite = new Sprite();
            item.AddComponent<HiddenObjectItem>();
            EngineHost.RegisterResource(HiddenObjectItem.GetResourcePath(id), item);
        }
        // Transition makes 10_PersistentUI active, so it must run before Tutorial_House is made
        // the active scene, or the scene objects would land in the wrong scene.
        TestGame.Transition();

        TestGame.InScene("Tutorial_House");
        var s = new TutorialScene();
        s.camera = Make<Camera>("HouseCamera", null, c => c.tag = "MainCamera");
        // Start and overview are zoomed-out nodes of size 10. The room nodes have size 3 at y 0
        // and 6, the same heights as the two rooms built below.
        var start = Node("start", 0, 10, true);
        var overview = Node("overview", 4, 10, true);
        s.first = Node("workshop", 0, 3, false);
        s.second = Node("controlroom", 6, 3, false);
        var cameraController = Make<CameraControllerHouseView>("CameraController", null, c => {
            c.startNode = start; c.alertNode = overview; });
        Make<SwipeControllerHouse>("Swipe", null, c => c.cameraController = cameraController);
        var alerts = new[] { s.Room(0, "workshop", 0, true), s.Room(1, "controlroom", 6, secondLocation) };
        s.zoomHint = Hint("zoom hint");
        Make<TutorialZoomOutButtonView>("ZoomOutButton", null, v => v.hintContainer = s.zoomHint);
        // Touching this node's trigger calls OnTouched on a node set to the overview node.
        var zoomOut = Make<TouchableCameraNode>("ZoomOutNode", null, t => { t.cameraController = cameraController; t.cameraNode = overview; });
        s.zoomOut = Trigger(zoomOut.transform, zoomOut.OnTouched);

        var bossFigure = Figure("boss", null, new Vector3(-2, 0, 0));
        var boss = bossFigure.gameObject.AddComponent<BossCharacterController>();
        boss.characterContainer = bossFigure.gameObject;
        boss.spineCharacterController = bossFigure;
        boss.skeletonAnimation = bossFigure.skeletonAnimation;
        boss.vehicleController = ToTruck(bossFigure.gameObject);
        // The boss gets its own follow position object to use with the truck.
        boss.followTruckPosition = Make<CharacterMovementPosition>("follow", null);
        var truck = Make<HouseTruckController>("truck", null, t => {
            t.truckContainer = t.gameObject;
            t.offScreenPosition = Child("offscreen", null);
            // The off-screen point sits at x 30, far to the right of the figures at x -4 to 3.
            t.offScreenPosition.transform.position = new Vector3(30, 0, 0);
            t.spineController = t.gameObject.AddComponent<TruckSpineController>();
            t.spineController.skeletonAnimation = t.gameObject.AddComponent<SkeletonAnimation>();
            t.boss = boss;
            t.idleTouchDecoration = t.gameObject.AddComponent<VehicleIdleTouchDecoration>();
        });
        var driverFigure = Figure("driver", null, new Vector3(-4, 0, 0));
        var driver = driverFigure.gameObject.AddComponent<DriverCharacterController>();
        driver.characterContainer = driverFigure.gameObject;
        driver.spineCharacterController = driverFigure;
        driver.idleCharacterController = Idle(driverFigure);
        // The driver's entry point is a child of the truck, so it moves with it.
        driver.enterVehiclePosition = Make<CharacterMovementPosition>("door", truck.transform);

        s.house = Make<TutorialHouseView>("House", null, h => {
            h.boss = boss;
            // The truck is the only vehicle. It zooms out to the overview node and in to the
            // workshop node.
            h.vehicles = new List<HouseView.VehicleDriverData> { new HouseView.VehicleDriverData {
                id = MissionVehicleId.Truck, vehicle = truck, driver = driver, zoomOutNode = overview, zoomInNode = s.first } };
            h.cameraController = cameraController;
            h.introPanStartNode = start;
            h.introPanFinishNode = overview;
            h.firstRoomNode = s.first;
            h.secondRoomNode = s.second;
            h.hiddenObjectContainers = new[] { s.closet };
            h.alertViews = alerts;
            h.alertHintContainer = Hint("alert hint");
        });
        // The phone trigger sits on the boss figure and calls the house view's OnPickUpPhone.
        s.phone = Trigger(bossFigure.transform, s.house.OnPickUpPhone);
        s.search = Make<TutorialHiddenObjectView>("HiddenObjects", null, v => {
            // The search view's asker is the workshop staff character, which is the one that asks
            // for items.
            v.askerContainer = alerts[0].characterController.gameObject;
            v.hintContainer = Hint("find hint");
            v.tappingHint = Hint("tap hint");
            v.swipingHint = Hint("swipe hint");
            // The swipe finger is a child of the swipe hint, which starts inactive.
            Make<TutorialFingerSwipeView>("finger", v.swipingHint.transform, f => f.trail = f.gameObject.AddComponent<TrailRenderer>());
            v.cameraController = cameraController;
        });
        return s;
    }
}
