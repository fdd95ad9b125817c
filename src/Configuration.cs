/*
 * The game's configuration, built from ConfigService once the config files are loaded: the
 * hidden-object game (rooms, items, collections, draw probabilities, item amounts, history length
 * and alarm timeouts), the mission scenes with mission durations and travel timeouts, and the
 * purchasable packages. Global values are read from global.json.
 * UnlockPurchases later marks bought rooms and mission scenes as unlocked in place.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class Configuration {

	public HiddenObject hiddenObject = new HiddenObject();
	public Mission mission = new Mission();
	public Purchase purchases = new Purchase();

	public class HiddenObject {
		public Dictionary<string, RoomData> rooms = new Dictionary<string, RoomData>();
		public Dictionary<string, HiddenObjects.Item> items = new Dictionary<string, HiddenObjects.Item>();
		/// <summary>
		/// Item ids by room id; a room's collection is complete when all of them are collected.
		/// </summary>
		public Dictionary<string, List<string>> collections = new Dictionary<string, List<string>>();
		/// <summary>
		/// Draw weights by collection upgrade level: bronze, silver, gold.
		/// </summary>
		public List<int> drawProbabilities = new List<int>();
		public int amountItemsSpawnMin;
		public int amountItemsSpawnMax;
		public int itemHistoryLength;
		/// <summary>
		/// Seconds of searching before the alarm starts.
		/// </summary>
		public float timeoutMin;
		public float timeoutMax;

		/// <summary>
		/// Ids of the unlocked rooms, in rooms order.
		/// </summary>
		public List<string> GetUnlockedRoomIds () {
			List<string> ids = new List<string>();
			foreach (RoomData room in rooms.Values) {
				if (room.unlocked) {
					ids.Add(room.id);
				}
			}
			return ids;
		}

		public static HiddenObject FromConfigService (ConfigService configService) {
			HiddenObject config = new HiddenObject();
			config.rooms = configService.GetRooms();
			config.items = configService.GetItems();
			config.collections = configService.GetCollections();
			config.drawProbabilities = configService.GetDrawProbabilities();
			config.amountItemsSpawnMin = configService.GetGlobalInt("amountItemsSpawnMin");
			config.amountItemsSpawnMax = configService.GetGlobalInt("amountItemsSpawnMax");
			config.itemHistoryLength = configService.GetGlobalInt("itemHistoryLength");
			config.timeoutMin = configService.GetGlobalFloat("timeoutMin");
			config.timeoutMax = configService.GetGlobalFloat("timeoutMax");

			return config;
		}
	}

	public class Mission {
		public Dictionary<string, MissionScene> idMissionSceneMap = new Dictionary<string, MissionScene>();
		/// <summary>
		/// Seconds of driving before the mission location comes into view.
		/// </summary>
		public float missionTravelTimeoutMin;
		public float missionTravelTimeoutMax;
		/// <summary>
		/// Seconds each kind of mission lasts once the location is reached.
		/// </summary>
		public float fireFightDuration;
		public float catRescueDuration;
		public float boatFireFightDuration;
		public float heliFireFightDuration;

		public class MissionScene {
			public string id;
			/// <summary>
			/// The scene to load for this mission.
			/// </summary>
			public string name;
			public MissionVehicleId vehicle;
			public bool unlocked;

			public static MissionScene FromJsonData (JsonData data) {
				MissionScene scene = new MissionScene();
				scene.id = (string) data["id"];
				scene.name = (string) data["name"];
				// Enum.Parse throws on a vehicle string that names no MissionVehicleId member.
				scene.vehicle = (MissionVehicleId) Enum.Parse(typeof(MissionVehicleId), (string) data["vehicle"]);
				scene.unlocked = (bool) data["unlocked"];

				return scene;
			}
		}

		public static Mission FromConfigService (ConfigService configService) {
			Mission config = new Mission();
			config.idMissionSceneMap = configService.GetMissionScenes();
			config.missionTravelTimeoutMin = configService.GetGlobalFloat("missionTravelTimeoutMin");
			config.missionTravelTimeoutMax = configService.GetGlobalFloat("missionTravelTimeoutMax");
			config.fireFightDuration = configService.GetGlobalFloat("fireFightDuration");
			config.catRescueDuration = configService.GetGlobalFloat("catRescueDuration");
			config.boatFireFightDuration = configService.GetGlobalFloat("boatFireFightDuration");
			config.heliFireFightDuration = configService.GetGlobalFloat("heliFireFightDuration");

			return config;
		}
	}

	public class Purchase {
		public List<Package> packages = new List<Package>();

		public class Package {
			public string id;
			public string storeId;
			/// <summary>
			/// Room and mission-scene ids the package unlocks.
			/// </summary>
			public List<string> unlockedIds = new List<string>();
			/// <summary>
			/// Ids of the packages owned along with this one.
			/// </summary>
			public List<string> unlockedPackages = new List<string>();
			/// <summary>
			/// Mission-scene ids to play next once the package is added.
			/// </summary>
			public List<string> suggestedMissions = new List<string>();

			public static Package FromJson (JsonData data) {
				Package package = new Package();
				package.id = (string) data["id"];
				package.storeId = (string) data["storeId"];
				package.unlockedIds = ToStringList(data["unlockedIds"]);
				package.unlockedPackages = ToStringList(data["unlockedPackages"]);
				package.suggestedMissions = ToStringList(data["suggestedMissions"]);

				return package;
			}
		}

		public static Purchase FromConfigService (ConfigService configService) {
			Purchase config = new Purchase();
			config.packages = configService.GetPurchasePackages();

			return config;
		}
	}

	private static List<string> ToStringList (JsonData array) {
		List<string> list = new List<string>();
		foreach (JsonData entry in array) {
			list.Add((string) entry);
		}
		return list;
	}
}
