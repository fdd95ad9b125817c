/*
 * Test helper: builds what the 05_House scene file would hold (and 10_PersistentUI's transition cover),
 * wired as the scene wires them: floors, camera nodes, rooms (tag Room, RoomId, RoomView, three
 * locations, one in a closet, a staff character that asks, panics and boards), HouseView with boss,
 * vehicles and drivers, and the house's other views. Touchable objects carry a TouchTrigger or Button.
 * Registers blank placeholder prefabs under Prefabs/Items/<id> and clips under Audio/<id>.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Boarding = AlertCharacterController.VehicleCharacterControllerData;
using IdleState = IdleCharacterController.StateConfiguration;
using static CameraNode.Connection;

/// <summary>
/// The fields expose what Build creates so that tests can tap and inspect it. Each Build makes a
/// new instance with its own hierarchy under a root named "House".
/// </summary>
public class HouseScene
{
    /// <summary>
    /// Groups the objects AddRoom creates for one room. Instances are kept in rooms under the room
    /// id.
    /// </summary>
    public class Room
    {
        /// <summary>
        /// content is what RoomView shows when the room is unlocked, locks is shown while it is
        /// locked, and backdrop is the touch target inside content that moves the camera to the
        /// room.
        /// </summary>
        public GameObject content, locks, backdrop;
        public RoomUnveilController veil;
        public CharacterItemAskerController asker;
        public AlertCharacterController character;
        public CharacterSetupView staff;
        /// <summary>
        /// Holds the room's three locations: Small, Large, and the closet's Medium.
        /// </summary>
        public HiddenObjectLocation[] locations;
        public HiddenObjectLocationContainer closet;
    }

    /// <summary>Floors bottom to top: the ground floor and the roof stay, the others stack when one of their rooms is unlocked.</summary>
    public static readonly string[][] Floors = { new[] { "workshop", "dock" }, new[] { "controlroom" }, new[] { "livingroom" }, new[] { "gym" }, new[] { "helipad" } };

    /// <summary>
    /// Filled by AddRoom while the floors are built. The prank section of Fill reads
    /// rooms["workshop"], so it must come after the floors.
    /// </summary>
    public readonly Dictionary<string, Room> rooms = new();
    /// <summary>
    /// Must hold all three vehicles before BoardingFor runs, because BoardingFor reads the boat,
    /// truck and helicopter from it.
    /// </summary>
    public readonly Dictionary<MissionVehicleId, HouseVehicleController> vehicles = new();
    /// <summary>
    /// Kept in Floors order, so floors[i] holds Floors[i].
    /// </summary>
    public readonly List<DynamicFloorsView.Floor> floors = new();
    public HouseView house;
    public Camera camera;
    public CameraControllerHouseView cameraController;
    public CameraNode overview;
    public GameObject radio;
    public SkyBackgroundView sky;
    public ItemUIView itemUI;
    public PrankGuyCharacterController prankGuy;
    public PrankGuyItemController prankItem;
    public HouseCatsView cats;
    public HouseButtonsUIView buttons;
    public SelectVehicleView selectVehicle;
    public readonly Dictionary<MissionVehicleId, SelectVehicleButton> vehicleButtons = new();

    /// <summary>
    /// Parent of every object built here. It stays inactive until Fill ends.
    /// </summary>
    Transform root;

    /// <summary>Builds both scenes' objects (the game must be started) and wakes them as a scene load does.</summary>
    public static HouseScene Build()
    {
        // Creates one prefab for each configured item id, at the path the game loads it from. Each
        // has a child sprite with 1×1 bounds.
        foreach (string id in TestGame.Get<Configuration>().hiddenObject.items.Keys)
        {
            var prefab = new GameObject(id);
            prefab.AddComponent<HiddenObjectItem>();
            Go("Sprite", prefab.transform).AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds(Vector3.zero, Vector3.one) };
            EngineHost.RegisterResource(HiddenObjectItem.GetResourcePath(id), prefab);
        }
        // Each AudioId loads as a clip named after it, one second long.
        foreach (AudioId id in Enum.GetValues(typeof(AudioId)))
            EngineHost.RegisterResource("Audio/" + id, new AudioClip { name = id.ToString(), length = 1f });

        TestGame.Transition();

        // The house scene is entered before any of its objects are created.
        TestGame.InScene(SceneNames.House);
        var scene = new HouseScene { root = new GameObject("House").transform };
        // Unity runs Awake for components added to an inactive object only once the object becomes
        // active. Every reference is therefore set before any component wakes, and all of them
        // wake together when the root is activated.
        scene.root.gameObject.SetActive(false);
        scene.Fill();
        scene.root.gameObject.SetActive(true);
        return scene;
    }

    /// <summary>
    /// The order matters. The camera controller comes before the nodes and touch targets that use
    /// it, the vehicles before any BoardingFor, the floors (and with them the rooms) before the
    /// prank section, and the hidden-object view after the rooms.
    /// </summary>
    void Fill()
    {
        camera = Go("Camera", root).AddComponent<Camera>();
        // The tag lets Camera.main find this camera.
        camera.gameObject.tag = "MainCamera";
        cameraController = Go("CameraController", root).AddComponent<CameraControllerHouseView>();
        // The overview node is at height 15 and, because it is zoomed out, has size 20.
        overview = Node(root, "Overview", 0, 15, true);
        Go("Swipe", root).AddComponent<SwipeControllerHouse>().cameraController = cameraController;
        house = Go("HouseView", root).AddComponent<HouseView>();
        house.cameraController = cameraController;

        var figure = Figure("Boss", root, 0);
        // The boss is at x 0. Touching it picks up the phone.
        var boss = house.boss = figure.gameObject.AddComponent<BossCharacterController>();
        boss.characterContainer = figure.gameObject;
        boss.spineCharacterController = figure;
        boss.skeletonAnimation = figure.skeletonAnimation;
        boss.followTruckPosition = Mark("BossFollow", root, 30);
        Touch(figure.gameObject, () => house.OnPickUpPhone());
        cameraController.alertNode = Node(root, "AlertNode", 0, 0);

        // The truck is at x -8, the helicopter at (0, 50) and the boat at x 8. Positions are local
        // to the root at the origin, so they are also world positions.
        var truck = Go("Truck", root, -8).AddComponent<HouseTruckController>();
        truck.truckContainer = truck.gameObject;
        truck.offScreenPosition = Go("TruckOff", root, 60);
        truck.spineController = Spine<TruckSpineController>(truck.gameObject, (c, a) => c.skeletonAnimation = a);
        truck.boss = boss;
        // IdleTouch looks up the SkeletonAnimation on the vehicle, so it must run after Spine has
        // added one.
        truck.idleTouchDecoration = IdleTouch(truck.gameObject);
        var heli = Go("Heli", root, 0, 50).AddComponent<HouseHelicopterController>();
        heli.container = heli.gameObject;
        heli.spineController = Spine<HeliSpineController>(heli.gameObject, (c, a) => c.skeletonAnimation = a);
        heli.heliUp = Mark("HeliUp", root, 0, 60);
        heli.heliOut = Mark("HeliOut", root, 60, 70);
        heli.idleTouchDecoration = IdleTouch(heli.gameObject);
        var boat = Go("Boat", root, 8).AddComponent<HouseBoatController>();
        boat.boatContainer = boat.container = boat.gameObject;
        boat.offScreenPosition = Go("BoatOff", root, 60);
        boat.bossJumpOff = Mark("JumpOff", root, 6);
        boat.bossJumpTo = Mark("JumpTo", root, 9);
        boat.bossBoatContainer = Go("BossBoat", root, 9);
        boat.boss = boss;
        vehicles[MissionVehicleId.Truck] = truck;
        vehicles[MissionVehicleId.Helicopter] = heli;
        vehicles[MissionVehicleId.Boat] = boat;
        // The boss's boat entry is at x -7. Its truck and helicopter entries are 1 to the right of
        // each vehicle, at -7 and 1.
        boss.vehicleController = BoardingFor(figure.gameObject, -7);

        // Floor i starts at height i×100. Where it ends up is set by DynamicFloorsView using
        // floorPositions.
        for (int i = 0; i < Floors.Length; i++) floors.Add(Floor(Floors[i], i * 100));
        var floorsView = Go("Floors", root).AddComponent<DynamicFloorsView>();
        floorsView.start = floors[0];
        floorsView.roof = floors[Floors.Length - 1];
        // GetRange(1, 3) takes floors 1 to 3 (controlroom, livingroom, gym) as the floors that can
        // stack. Floor 0 is the ground floor and floor 4 the roof.
        floorsView.extraFloors = floors.GetRange(1, Floors.Length - 2);
        // Four positions at heights 10, 20, 30 and 40, one for each floor above the ground floor.
        for (int i = 1; i < Floors.Length; i++) floorsView.floorPositions.Add(Go("FloorPosition", root, 0, i * 10));
        // The camera starts on the ground floor's left node at x -5.
        cameraController.startNode = floors[0].cameraNodeConnector.nodeLeft;

        foreach (var pair in vehicles)
        {
            // Each driver stands 2 to the right of its vehicle, and its Door mark sits at the
            // vehicle's own origin.
            var driverFigure = Figure("Driver" + pair.Key, root, pair.Value.transform.position.x + 2);
            var driver = driverFigure.gameObject.AddComponent<DriverCharacterController>();
            driver.characterContainer = driverFigure.gameObject;
            driver.spineCharacterController = driverFigure;
            driver.idleCharacterController = Idle(driverFigure);
            driver.enterVehiclePosition = Mark("Door", pair.Value.transform);
            // Every vehicle has the same nodes: it zooms out to the overview and in to the start
            // node.
            house.vehicles.Add(new HouseView.VehicleDriverData { id = pair.Key, vehicle = pair.Value, driver = driver, zoomOutNode = overview, zoomInNode = cameraController.startNode });
        }

        Go("HiddenObjects", root).AddComponent<HiddenObjectView>(); // wakes after the rooms' controllers list their locations
        itemUI = Go("ItemUI", root).AddComponent<ItemUIView>();
        itemUI.content = Go("Content", itemUI.transform);
        itemUI.image = itemUI.content.AddComponent<Image>();

        sky = Go("Sky", root).AddComponent<SkyBackgroundView>();
        // One container for each SkyBackgroundId, named after the id.
        foreach (SkyBackgroundId id in Enum.GetValues(typeof(SkyBackgroundId)))
            sky.backgrounds.Add(new SkyBackgroundView.Background { id = id, container = Go(id.ToString(), sky.transform) });
        radio = Touch(Go("Radio", root), () => house.OnSwitchBackgroundMusic());

        var pranks = Go("Pranks", root).AddComponent<PrankGuyView>();
        pranks.controllers = new[] { prankGuy = Spine<PrankGuyCharacterController>(Go("PrankGuy", pranks.transform), (c, a) => c.skeletonAnimation = a) };
        prankGuy.container = Touch(Go("Figure", prankGuy.transform), prankGuy.OnTouch);
        // The prank guy's figure and items both start hidden.
        prankGuy.container.SetActive(false);
        prankGuy.itemsContainer = Go("Items", prankGuy.transform);
        prankItem = Spine<PrankGuyItemController>(Go("FartPillow", prankGuy.itemsContainer.transform, -3), (c, a) => c.skeletonAnimation = a);
        prankItem.container = prankGuy.itemsContainer;
        // The pillow shares the workshop staff's idle controller, so the rooms must already exist.
        prankItem.idleCharacterController = rooms["workshop"].character.idleCharacterController;
        Touch(prankItem.gameObject, prankItem.OnTouch);
        prankGuy.itemsContainer.SetActive(false);

        cats = Go("Cats", root).AddComponent<HouseCatsView>();
        // Two cats. Each gets its own pair of idle marks at x -2 and 2.
        cats.cats = new CatController[2];
        for (int i = 0; i < 2; i++)
        {
            var cat = Go("Cat" + i, cats.transform).AddComponent<CatController>();
            cat.container = cat.gameObject;
            cat.spineController = Spine<CatSpineController>(cat.gameObject, (c, a) => c.skeletonAnimation = a);
            cat.idlePositions = new[] { Mark("CatSpot", root, -2), Mark("CatSpot", root, 2) };
            cats.cats[i] = cat;
        }

        var canvas = Go("Canvas", root);
        buttons = Go("HouseButtons", canvas.transform).AddComponent<HouseButtonsUIView>();
        buttons.homeButton = Fade("Home", buttons.transform, () => house.OnHome());
        var zoomOut = Go("ZoomOutNode", root).AddComponent<TouchableCameraNode>();
        zoomOut.cameraController = cameraController;
        zoomOut.cameraNode = overview;
        buttons.zoomOutButton = Fade("ZoomOut", buttons.transform, zoomOut.OnTouched);
        buttons.alertButton = Fade("Alert", buttons.transform, () => house.OnPickUpPhone());

        selectVehicle = Go("SelectTransport", canvas.transform).AddComponent<SelectVehicleView>();
        // With a null action Fade adds no Button. The content stays hidden until the choice opens.
        selectVehicle.fadeableContent = Fade("Content", selectVehicle.transform, null);
        selectVehicle.fadeableContent.gameObject.SetActive(false);
        // One button for each vehicle, each with an ad overlay and a no-ad overlay. Clicking a
        // button calls its HandleClick.
        foreach (MissionVehicleId id in vehicles.Keys)
        {
            var button = Go(id.ToString(), selectVehicle.fadeableContent.transform).AddComponent<SelectVehicleButton>();
            button.vehicle = id;
            button.videoAdsOverlay = Go("Ad", button.transform);
            button.noVideoAdsOverlay = Go("NoAd", button.transform);
            button.gameObject.AddComponent<Button>().onClick.AddListener(button.HandleClick);
            selectVehicle.vehicleButtons.Add(button);
            vehicleButtons[id] = button;
        }
    }

    /// <summary>
    /// The floor root is named after its first room. It gets two nodes, at x -5 and x 5, joined
    /// only left and right. The first room is placed on the left node and a second room on the
    /// right, so workshop is at -5 and dock at 5.
    /// </summary>
    DynamicFloorsView.Floor Floor(string[] roomIds, float y)
    {
        var floor = new DynamicFloorsView.Floor { roomIds = new List<string>(roomIds), root = Go("Floor_" + roomIds[0], root, 0, y) };
        var connector = floor.cameraNodeConnector = floor.root.AddComponent<CameraNodeConnector>();
        connector.nodeLeft = Node(floor.root.transform, "Left", -5, 0);
        connector.nodeRight = Node(floor.root.transform, "Right", 5, 0);
        connector.nodeLeft.connections.Add(new CameraNode.Connection { direction = Direction.Right, node = connector.nodeRight });
        connector.nodeRight.connections.Add(new CameraNode.Connection { direction = Direction.Left, node = connector.nodeLeft });
        for (int i = 0; i < roomIds.Length; i++) AddRoom(roomIds[i], floor.root.transform, i == 0 ? connector.nodeLeft : connector.nodeRight);
        return floor;
    }

    void AddRoom(string id, Transform floor, CameraNode node)
    {
        // The room takes its x from its camera node, which makes the backdrop move the camera
        // straight onto the room.
        float x = node.transform.localPosition.x;
        var go = Go("Room_" + id, floor, x);
        go.tag = "Room";
        go.AddComponent<RoomId>().id = id;
        var room = rooms[id] = new Room { content = Go("Content", go.transform), locks = Go("Lock", go.transform) };
        var view = go.AddComponent<RoomView>();
        room.veil = Spine<RoomUnveilController>(Go("Veil", go.transform), (c, a) => c.spineAnimation = a);
        room.veil.backgroundImage = room.veil.gameObject.AddComponent<SpriteRenderer>();
        // When unveiling finishes, the RoomView is told about it.
        room.veil.onRoomUnveiled.AddListener(view.OnUnveiled);
        Touch(room.veil.gameObject, room.veil.OnTouch);
        // RoomView gets a single object in each list: content, locks and veil.
        view.lockedItems = new[] { room.content };
        view.lockingItems = new[] { room.locks };
        view.unveilItems = new[] { room.veil.gameObject };

        var touchNode = Go("Backdrop", room.content.transform).AddComponent<TouchableCameraNode>();
        touchNode.cameraController = cameraController;
        touchNode.cameraNode = node;
        room.backdrop = Touch(touchNode.gameObject, touchNode.OnTouched);

        // The staff stands at the centre of the room's content. Its asker, alert character and
        // prank collider share one idle controller.
        var figure = Figure("Staff", room.content.transform, 0);
        var idle = Idle(figure);
        var staff = figure.gameObject;
        var asker = room.asker = staff.AddComponent<CharacterItemAskerController>();
        asker.itemContainer = Go("Item", staff.transform);
        asker.askForItemContainer = Go("Bubble", staff.transform);
        asker.spineCharacterController = figure;
        asker.idleCharacterController = idle;
        Touch(staff, asker.OnClick);
        var character = room.character = staff.AddComponent<AlertCharacterController>();
        character.characterContainer = staff;
        character.spineCharacterController = figure;
        character.idleCharacterController = idle;
        var collider = character.prankCharacterCollider = Go("PrankCollider", staff.transform).AddComponent<PrankGuyCharacterCollider>();
        collider.spineController = figure;
        collider.idleController = idle;
        // Room staff use x 7 as their boat entry.
        character.vehicleController = BoardingFor(staff, 7);
        // Panic running goes between x -3 and x 3 inside the room.
        character.runningPositions = new[] { Go("Run", room.content.transform, -3), Go("Run", room.content.transform, 3) };
        character.touchTrigger = Touch(Go("Touch", staff.transform), character.OnTouched);
        // Names the room so that staff skins can follow that room's collection level.
        room.staff = staff.AddComponent<CharacterSetupView>();
        room.staff.roomId = id;
        room.staff.spineCharacterController = figure;

        Location(room.content.transform, HiddenObjectSizeId.Small, -2);
        Location(room.content.transform, HiddenObjectSizeId.Large, 2);
        // The closet is at x 3. Its Medium location is shown only while the closet is open.
        var closet = room.closet = Go("Closet", room.content.transform, 3).AddComponent<HiddenObjectLocationContainer>();
        closet.closedDecoration = Go("Closed", closet.transform);
        closet.openDecoration = Go("Open", closet.transform);
        closet.hiddenObjectLocation = Location(closet.transform, HiddenObjectSizeId.Medium, 0);
        Touch(closet.gameObject, closet.OnTouch);
        // The hierarchy is still inactive at this point, so includeInactive is needed to find the
        // locations.
        room.locations = room.content.GetComponentsInChildren<HiddenObjectLocation>(true);

        go.AddComponent<HiddenObjectRoomController>().itemAsker = room.asker;
        var alert = go.AddComponent<AlertView>();
        alert.alertLight = Go("AlertLight", go.transform).AddComponent<AlertLight>();
        alert.characterController = room.character;
    }

    static HiddenObjectLocation Location(Transform parent, HiddenObjectSizeId size, float x)
    {
        var location = Go("Location" + size, parent, x).AddComponent<HiddenObjectLocation>();
        location.size = size;
        location.defaultItem = Go("Default", location.transform);
        location.touchTrigger = Touch(Go("Trigger", location.transform), location.OnTouched);
        return location;
    }

    /// <summary>How a character boards each vehicle: a run to the truck's or helicopter's entry, a run to the boat.</summary>
    List<Boarding> BoardingFor(GameObject character, float x)
    {
        // The boat controller comes first, so the list is in the order boat, truck, helicopter.
        // The cast relies on vehicles[Boat] holding the HouseBoatController.
        var toBoat = character.AddComponent<AlertBoatCharacterController>();
        toBoat.characterContainer = character;
        toBoat.spineCharacterController = character.GetComponent<CharacterSpineController>();
        toBoat.enterBoatPosition = Mark("BoatEntry", root, x);
        toBoat.boat = (HouseBoatController)vehicles[MissionVehicleId.Boat];
        var boarding = new List<Boarding> { new Boarding { vehicle = MissionVehicleId.Boat, controller = toBoat } };
        foreach (var id in new[] { MissionVehicleId.Truck, MissionVehicleId.Helicopter })
        {
            var toVehicle = character.AddComponent<AlertHouseVehicleCharacterController>();
            toVehicle.characterContainer = character;
            toVehicle.spineCharacterController = toBoat.spineCharacterController;
            // Each land or air entry is 1 to the right of its vehicle: -7 for the truck and 1 for
            // the helicopter.
            toVehicle.enterVehiclePosition = Mark("Entry" + id, root, vehicles[id].transform.position.x + 1);
            toVehicle.vehicle = vehicles[id];
            boarding.Add(new Boarding { vehicle = id, controller = toVehicle });
        }
        return boarding;
    }

    static CharacterSpineController Figure(string name, Transform parent, float x)
    {
        return Spine<CharacterSpineController>(Go(name, parent, x), (c, a) => c.skeletonAnimation = a);
    }

    /// <summary>Idling that starts by itself: standing, or walking between two spots beside the figure.</summary>
    static IdleCharacterController Idle(CharacterSpineController figure)
    {
        var idle = figure.gameObject.AddComponent<IdleCharacterController>();
        idle.spineCharacterController = figure;
        idle.characterContainer = figure.gameObject;
        // The two idle spots are 2 to the left and right of the figure, in its parent's space.
        idle.positions = new List<GameObject> { Go("Spot", figure.transform.parent, figure.transform.localPosition.x - 2), Go("Spot", figure.transform.parent, figure.transform.localPosition.x + 2) };
        // Standing lasts 1 to 2 and walking has no duration set. Both states have probability 1.
        idle.stateConfigurations.Add(new IdleState { state = IdleCharacterController.State.Idle, probability = 1, durationMin = 1, durationMax = 2 });
        idle.stateConfigurations.Add(new IdleState { state = IdleCharacterController.State.Moving, probability = 1 });
        idle.autostart = true;
        return idle;
    }

    static VehicleIdleTouchDecoration IdleTouch(GameObject vehicle)
    {
        var idle = vehicle.AddComponent<VehicleIdleTouchDecoration>();
        // Every vehicle's touch plays TruckAlarm and switches between the "active" and "idle"
        // animations.
        idle.sounds = new[] { AudioId.TruckAlarm };
        idle.spineAnimationActiveId = "active";
        idle.spineAnimationIdleId = "idle";
        idle.spine = vehicle.GetComponent<SkeletonAnimation>();
        Touch(vehicle, idle.OnTouch);
        return idle;
    }

    static FadeableCanvasGroup Fade(string name, Transform parent, UnityAction onClick)
    {
        var fade = Go(name, parent).AddComponent<FadeableCanvasGroup>();
        // Only a non-null action gets a Button.
        if (onClick != null) fade.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
        return fade;
    }

    /// <summary>Adds a SkeletonAnimation and the component that plays it.</summary>
    static T Spine<T>(GameObject go, Action<T, SkeletonAnimation> link) where T : Component
    {
        var animation = go.AddComponent<SkeletonAnimation>();
        var component = go.AddComponent<T>();
        // Both components are on the object before link connects them.
        link(component, animation);
        return component;
    }

    static CameraNode Node(Transform parent, string name, float x, float y, bool zoomedOut = false)
    {
        var node = Go(name, parent, x, y).AddComponent<CameraNode>();
        node.zoomedOut = zoomedOut;
        // Zoomed-out nodes have camera size 20 and the others 5.
        node.cameraSize = zoomedOut ? 20 : 5;
        return node;
    }

    static CharacterMovementPosition Mark(string name, Transform parent, float x = 0, float y = 0) => Go(name, parent, x, y).AddComponent<CharacterMovementPosition>();

    static GameObject Touch(GameObject go, UnityAction onTouch)
    {
        // The 2D collider is what lets a tap hit the object. The object is returned so the call
        // can be nested.
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<TouchTrigger>().onTouchEvent.AddListener(onTouch);
        return go;
    }

    static GameObject Go(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // With worldPositionStays false, x and y are local to the parent. A null parent puts the
        // object at the top level.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }
}
