/*
 * Stores the player's saved progress: settings, counters, collections with upgrade levels, bought
 * packages and progress markers. Vehicle unlocks are derived from bought packages rather than
 * stored. Adding a marker or a collection item skips duplicates. Update copies another state into
 * this instance field by field, sharing its lists rather than copying them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class UserState {

	public class Collection {
		public string id;
		public int upgradeLevel;
		public List<string> collectedItems = new List<string>();

		/// <summary>
		/// Maps upgrade levels 0 to 3 to Default, Bronze, Silver and Gold. Any other level,
		/// including negatives or 4, falls back to Gold.
		/// </summary>
		public CharacterHelmetId GetHelmetId () {
			switch (this.upgradeLevel) {
				case 0: return CharacterHelmetId.Default;
				case 1: return CharacterHelmetId.Bronze;
				case 2: return CharacterHelmetId.Silver;
				case 3: return CharacterHelmetId.Gold;
			}

			return CharacterHelmetId.Gold;
		}
	}

	public class Purchases {
		public List<string> boughtPackages = new List<string>();
		public List<string> unlockedIds = new List<string>();

		public bool HasBoughtAllVehicles () {
			// Premium alone counts as all vehicles. Otherwise both the helicopter and boat packs
			// are needed, so helicopter alone gives false.
			return this.boughtPackages.Contains(PurchasePackages.PREMIUM_PACK) || (this.boughtPackages.Contains(PurchasePackages.HELICOPTER_PACK) && this.boughtPackages.Contains(PurchasePackages.BOAT_PACK));
		}
	}

	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public const string STORAGE_ID = "user_state";
	[JsonIgnore(JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing)]
	public const int FORMAT_VERSION = 1;

	/// <summary>
	/// A new state starts at FORMAT_VERSION, and Update overwrites it with the other state's
	/// version.
	/// </summary>
	public int formatVersion = FORMAT_VERSION;
	public string language;
	public CharacterUniformId uniform;
	public int sessions;
	public int gameStarts;
	public bool hasAllIAP;
	public bool enableSelectVehicle;
	public bool enableVideoAds;

	public bool musicActive = true;
	public bool sfxActive = true;

	public List<UserState.Collection> collections = new List<UserState.Collection>();

	public UserState.Purchases purchases = new UserState.Purchases();
	public List<string> progressMarker = new List<string>();

	public List<MissionVehicleId> GetUnlockedVehicles () {
		// Truck is always unlocked, and Premium unlocks both other vehicles. Bought packages of
		// only boatPack yield Truck and Boat.
		var vehicles = new List<MissionVehicleId>() {
			MissionVehicleId.Truck
		};

		List<string> boughtPackages = this.purchases.boughtPackages;
		if (boughtPackages.Contains(PurchasePackages.HELICOPTER_PACK) || boughtPackages.Contains(PurchasePackages.PREMIUM_PACK)) {
			vehicles.Add(MissionVehicleId.Helicopter);
		}

		if (boughtPackages.Contains(PurchasePackages.BOAT_PACK) || boughtPackages.Contains(PurchasePackages.PREMIUM_PACK)) {
			vehicles.Add(MissionVehicleId.Boat);
		}

		return vehicles;
	}

	public void AddProgressMarker (string id) {
		if (this.progressMarker.Contains(id) == false) {
			this.progressMarker.Add(id);
		}
	}

	public bool HasProgressMarker (string id) {
		return this.progressMarker.Contains(id);
	}

	public int GetCollectionUpgradeLevel (string collectionId) {
		var upgradeLevel = 0;
		List<Collection> matchingCollections = this.collections.FindAll(obj => obj.id == collectionId);

		// Only an exact single match counts. A missing id or a duplicated collection id both give
		// level 0.
		if (matchingCollections.Count == 1) {
			upgradeLevel = matchingCollections[0].upgradeLevel;
		}

		return upgradeLevel;
	}

	public void AddItemToCollection (string itemId, string collectionId) {
		List<Collection> matchingCollections = this.collections.FindAll(obj => obj.id == collectionId);
		Collection collection;

		// Creates the collection on first use at upgrade level 0. With duplicate ids, the first
		// one receives the item.
		if (matchingCollections.Count == 0) {
			collection = new Collection() {
				id = collectionId
			};
			this.collections.Add(collection);
		}
		else {
			collection = matchingCollections[0];
		}

		if (collection.collectedItems.Contains(itemId) == false) {
			collection.collectedItems.Add(itemId);
		}
	}

	public void Update (UserState newState) {
		this.formatVersion = newState.formatVersion;
		this.language = newState.language;
		this.uniform = newState.uniform;
		this.sessions = newState.sessions;
		this.gameStarts = newState.gameStarts;
		this.musicActive = newState.musicActive;
		this.sfxActive = newState.sfxActive;
		this.enableSelectVehicle = newState.enableSelectVehicle;
		this.enableVideoAds = newState.enableVideoAds;
		this.hasAllIAP = newState.hasAllIAP;
		// These lists are taken by reference, so later changes made through either state show in
		// both.
		this.collections = newState.collections;
		this.purchases = newState.purchases;
		this.progressMarker = newState.progressMarker;
	}
}
