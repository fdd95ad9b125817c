/// <summary>
/// Names the five purchasable packages and maps each package id to its store product code.
/// ToStoreId returns null for any other id, null included, so callers must check the result.
/// </summary>
public class PurchasePackages {

	public const string HELICOPTER_PACK = "helicopterPack";
	public const string BOAT_PACK = "boatPack";
	public const string ROOMS_ONE_PACK = "roomsOnePack";
	public const string ROOMS_TWO_PACK = "roomsTwoPack";
	public const string PREMIUM_PACK = "premiumPack";

	public static string ToStoreId (string id) {

		switch (id) {
			case HELICOPTER_PACK:
				return "HELI_PACK";
			case BOAT_PACK:
				return "BOAT_PACK";
			case ROOMS_ONE_PACK:
				return "LIVINGROOM_PACK";
			case ROOMS_TWO_PACK:
				return "GYM_PACK";
			case PREMIUM_PACK:
				return "PREMIUM_PACK";
		}

		return null;

	}

}
