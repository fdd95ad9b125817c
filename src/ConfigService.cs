/*
 * Reads JSON arrays from Resources under config/ and turns them into game data. LoadConfigFiles
 * must run first: it caches the rooms, items, mission-scene and package arrays by name, and
 * flattens the global array into an id-to-value map. The getters build a fresh dictionary or list
 * from the cached JSON on every call. The global getters look values up by id and fall back to a
 * default.
 */
using System.Collections.Generic;
using static Configuration.Mission;
using static Configuration.Purchase;
using LitJson;
using UnityEngine;
using Item = HiddenObjects.Item;

public class ConfigService
{
  private const string CONFIG_PATH = "config/";
  private const string CONFIG_NAME_GLOBAL = "global";
  private const string CONFIG_NAME_ROOMS = "rooms";
  private const string CONFIG_NAME_ITEMS = "items";
  private const string CONFIG_NAME_MISSION_SCENES = "mission_scenes";
  private const string CONFIG_NAME_PURCHASES_PACKAGES = "purchase_packages";
  private static readonly string[] CONFIG_IDS = {
    CONFIG_NAME_ROOMS,
    CONFIG_NAME_ITEMS,
    CONFIG_NAME_MISSION_SCENES,
    CONFIG_NAME_PURCHASES_PACKAGES
  };

  /// <summary>
  /// The typed getters read these arrays by name, so a key is missing until LoadConfigFiles has
  /// run.
  /// </summary>
  private Dictionary<string, JsonData[]> _configMap = new Dictionary<string, JsonData[]>();
  private Dictionary<string, JsonData> _globalMap = new Dictionary<string, JsonData>();
  private JsonData[] _global;

  public void LoadConfigFiles()
  {
    foreach (string configID in CONFIG_IDS)
    {
      Debug.LogFormat("[ConfigService::LoadConfigFiles] Loading configuration file with id={0}", configID);
      _configMap[configID] = LoadConfig(configID);
    }
    ParseGlobal();
  }

  private void ParseGlobal()
  {
    _global = LoadConfig(CONFIG_NAME_GLOBAL);
    _globalMap.Clear();
    foreach (JsonData item in _global)
    {
      // Each global entry is an object with id and value; a repeated id keeps the last value in
      // file order.
      _globalMap[(string)item["id"]] = item["value"];
    }
  }

  /// <summary>
  /// defaultValue is returned only when the id is absent; a present value is parsed from its text
  /// form.
  /// </summary>
  public int GetGlobalInt(string id, int defaultValue = 0)
  {
    int result = defaultValue;
    if (_globalMap.ContainsKey(id))
    {
      int.TryParse(_globalMap[id].ToString(), out result);
    }

    return result;
  }

  public float GetGlobalFloat(string id, float defaultValue = 0f)
  {
    float result = defaultValue;
    if (_globalMap.ContainsKey(id))
    {
      float.TryParse(_globalMap[id].ToString(), out result);
    }

    return result;
  }

  public string GetGlobalString(string id, string defaultValue = null)
  {
    return !_globalMap.ContainsKey(id) ? defaultValue : _globalMap[id].ToString();
  }

  public Dictionary<string, RoomData> GetRooms()
  {
    Dictionary<string, RoomData> config = new Dictionary<string, RoomData>();
    JsonData[] roomsJson = _configMap[CONFIG_NAME_ROOMS];
    foreach (JsonData json in roomsJson)
    {
      string id = (string)json["id"];
      // Keyed by each entry's id, so a duplicated id keeps the last entry.
      config[id] = RoomData.FromJson(json);
    }
    return config;
  }

  public Dictionary<string, Item> GetItems()
  {
    Dictionary<string, Item> config = new Dictionary<string, Item>();
    JsonData[] itemsJson = _configMap[CONFIG_NAME_ITEMS];
    foreach (JsonData json in itemsJson)
    {
      string id = (string)json["id"];
      config[id] = Item.FromJson(json);
    }
    return config;
  }

  /// <summary>
  /// There are always three entries, in bronze, silver, gold order. A missing key gives 0, so a
  /// global file with only drawProbabilityGold = 10 yields [0, 0, 10].
  /// </summary>
  public List<int> GetDrawProbabilities()
  {
    List<int> drawProbabilities = new List<int>();

    drawProbabilities.Add(GetGlobalInt("drawProbabilityBronze"));
    drawProbabilities.Add(GetGlobalInt("drawProbabilitySilver"));
    drawProbabilities.Add(GetGlobalInt("drawProbabilityGold"));

    return drawProbabilities;
  }

  /// <summary>
  /// Groups item ids by roomId in items-file order; items {a, room1}, {b, room2}, {c, room1} give
  /// room1 -&gt; [a, c] and room2 -&gt; [b].
  /// </summary>
  public Dictionary<string, List<string>> GetCollections()
  {
    Dictionary<string, List<string>> collections = new Dictionary<string, List<string>>();
    JsonData[] itemsJson = _configMap[CONFIG_NAME_ITEMS];
    foreach (JsonData json in itemsJson)
    {
      string roomId = (string)json["roomId"];
      string id = (string)json["id"];

      if (!collections.ContainsKey(roomId))
      {
        collections.Add(roomId, new List<string>());
      }

      collections[roomId].Add(id);
    }

    return collections;
  }

  public Dictionary<string, MissionScene> GetMissionScenes()
  {
    Dictionary<string, MissionScene> config = new Dictionary<string, MissionScene>();
    JsonData[] missionScenesJson = _configMap[CONFIG_NAME_MISSION_SCENES];
    foreach (JsonData json in missionScenesJson)
    {
      MissionScene scene = MissionScene.FromJsonData(json);
      // Keyed by the id that MissionScene parses, not one read from the JSON here.
      config[scene.id] = scene;
    }
    return config;
  }

  public List<Package> GetPurchasePackages()
  {
    // A list rather than a map, so file order and duplicate packages are kept.
    List<Package> config = new List<Package>();
    JsonData[] packagesJson = _configMap[CONFIG_NAME_PURCHASES_PACKAGES];
    foreach (JsonData json in packagesJson)
    {
      config.Add(Package.FromJson(json));
    }
    return config;
  }

  private JsonData[] LoadConfig(string configName)
  {
    return LoadConfig<JsonData[]>(configName);
  }

  /// <summary>
  /// Loads config/&lt;name&gt; as a TextAsset and maps its text to T with LitJson; a missing asset
  /// logs a warning and yields null.
  /// </summary>
  private T LoadConfig<T>(string configName) where T : class
  {
    TextAsset configJson = (TextAsset)Resources.Load(CONFIG_PATH + configName, typeof(TextAsset));
    T config = null;
    if (configJson != null)
    {
      config = JsonMapper.ToObject<T>(configJson.text);
    }
    else
    {
      Debug.LogWarningFormat("[ConfigService::LoadConfig] Failed to load config={0}", configName);
    }
    return config;
  }
}
